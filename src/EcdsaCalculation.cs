/*
 * Produces ECDSA signatures over SHA-256 in a fixed binary form. SetAnalyzeString loads a private
 * key from its encoded bytes, and SignDigest uses the key set by the last such call. SignDigest
 * hashes and signs the message, then turns the DER signature into r followed by s, 32 bytes each.
 */
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Asymmetric;
using Org.BouncyCastle.Crypto.Fips;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts;

namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider
{
    public class EcdsaCalculation : IEcdsaCalculation
    {
        private const int LengthOfSignatureComponentInBytes = 32;
        private AsymmetricECPrivateKey _privateKey;

        public byte[] SignDigest(byte[] message)
        {
            var calculator = CryptoServicesRegistrar.CreateService(_privateKey, new SecureRandom())
                .CreateSignatureFactory(FipsEC.Dsa.WithDigest(FipsShs.Sha256))
                .CreateCalculator();

            using (Stream stream = calculator.Stream)
            {
                stream.Write(message, 0, message.Length);
            }

            return ConvertToBinarySignature(calculator.GetResult().Collect());
        }

        public void SetAnalyzeString(byte[] privateKey)
        {
            // The as cast leaves the field null when the bytes decode to a key that is not an EC
            // private key.
            _privateKey = AsymmetricKeyFactory.CreatePrivateKey(privateKey) as AsymmetricECPrivateKey;
        }

        private static byte[] ConvertToBinarySignature(byte[] asnSig)
        {
            // The DER signature is a sequence of two integers, r and s. Each is turned into
            // unsigned bytes and padded or trimmed to 32 bytes, so the result is always 64 bytes.
            var asn1Signature = (Asn1Sequence)Asn1Object.FromByteArray(asnSig);

            var rBytes = CryptoHelper.ResizeArray(((DerInteger)asn1Signature[0]).Value.ToByteArrayUnsigned(), LengthOfSignatureComponentInBytes);
            var sBytes = CryptoHelper.ResizeArray(((DerInteger)asn1Signature[1]).Value.ToByteArrayUnsigned(), LengthOfSignatureComponentInBytes);

            return rBytes.Concat(sBytes).ToArray();
        }
    }
}
