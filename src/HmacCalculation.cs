/*
 * Computes an HMAC-SHA256 over a message with the given key. The MAC is truncated to the
 * configured size in bits, which is 256 by default or a size passed through the internal
 * constructor.
 */
using System.IO;
using Org.BouncyCastle.Crypto;
using static Org.BouncyCastle.Crypto.Fips.FipsShs;
using SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts;

namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider
{
    public class HmacCalculation : IHmacCalculation
    {
        private readonly uint _macBitSize;

        public HmacCalculation()
        {
            _macBitSize = 256U;
        }

        internal HmacCalculation(uint macBitSize)
        {
            _macBitSize = macBitSize;
        }

        public byte[] Calculate(byte[] key, byte[] message)
        {
            var calculator = CryptoServicesRegistrar.CreateService(new Key(Sha256HMac, key))
                .CreateMacFactory(Sha256HMac.WithMacSize((int)_macBitSize))
                .CreateCalculator();

            using (Stream stream = calculator.Stream)
            {
                stream.Write(message, 0, message.Length);
            }

            // With the default size the result is 32 bytes, and a 128-bit setting would give 16
            // bytes.
            return calculator.GetResult().Collect();
        }
    }
}
