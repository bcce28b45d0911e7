/*
 * Performs ECDH on NIST P-256 through the FIPS provider. GenerateKeyPair draws a new key pair from
 * a SHA-256 DRBG and stores it in instance fields. GetAnalyzingString exports the public point as
 * 64 bytes, X then Y. CalculateSharedKey combines the stored private key with a peer point given
 * in that same 64-byte form.
 */
using System.Linq;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Asymmetric;
using Org.BouncyCastle.Crypto.Fips;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;
using SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts;

namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider
{
    /// <summary>
    /// ECDH on P-256. GenerateKeyPair must run before GetAnalyzingString or CalculateSharedKey, or
    /// the key fields are null.
    /// </summary>
    public class DiffieHellmanCalculation : IDiffieHellmanCalculation
    {
        private const int LengthOfPublicKeyComponentInBytes = 32;

        private AsymmetricECPrivateKey _privateKey;

        private AsymmetricECPublicKey _publicKey;

        public byte[] GetAnalyzingString()
        {
            // ToByteArrayUnsigned drops leading zero bytes, so a coordinate whose top byte is zero
            // comes out at 31 bytes. Padding it back to 32 keeps X at offset 0 and Y at offset 32.
            var xcoordinate = CryptoHelper.ResizeArray(_publicKey.W.XCoord.ToBigInteger().ToByteArrayUnsigned(), LengthOfPublicKeyComponentInBytes);
            var ycoordinate = CryptoHelper.ResizeArray(_publicKey.W.YCoord.ToBigInteger().ToByteArrayUnsigned(), LengthOfPublicKeyComponentInBytes);

            return xcoordinate.Concat(ycoordinate).ToArray();
        }

        public byte[] CalculateSharedKey(byte[] otherPartysPublicKey)
        {
            var agreementCalculator = CryptoServicesRegistrar.CreateService(_privateKey)
                .CreateAgreementCalculator(FipsEC.Cdh);

            string hexPublicKey = System.BitConverter.ToString(otherPartysPublicKey).Replace("-", "");
            // Prefixing 0x04 turns the raw 64-byte X||Y into the SEC 1 uncompressed point
            // encoding, which X9ECPoint then decodes against the P-256 curve.
            hexPublicKey = "04" + hexPublicKey;
            var decoded = Hex.Decode(hexPublicKey);

            var curve = NistNamedCurves.GetByName("P-256").Curve;
            var ecPoint = new X9ECPoint(curve, decoded);

            AsymmetricECPublicKey ecPublicKeyParameters = new AsymmetricECPublicKey(FipsEC.Alg,
                FipsEC.DomainParams.P256, ecPoint.Point);

            return agreementCalculator.Calculate(ecPublicKeyParameters);
        }

        public void GenerateKeyPair()
        {
            var ecParameters = ECDomainParametersIndex.LookupDomainParameters(FipsEC.DomainParams.P256);

            var drbg = CreateDrbg();

            var keyPair = CryptoServicesRegistrar.CreateGenerator(
                new FipsEC.KeyGenerationParameters(ecParameters), drbg)
            .GenerateKeyPair();

            _privateKey = keyPair.PrivateKey;
            _publicKey = keyPair.PublicKey;
        }

        private SecureRandom CreateDrbg()
        {
            byte[] personalizationString = Strings.ToUtf8ByteArray("Personalization String");
            var entropyRandom = new SecureRandom();
            // The DRBG is seeded with 32 bytes from a SecureRandom, which also serves as its
            // ongoing entropy source. The personalization string and the additional input are
            // fixed constants.
            return CryptoServicesRegistrar.CreateService(FipsDrbg.Sha256)
                .FromEntropySource(entropyRandom, true)
                .SetPersonalizationString(personalizationString)
                .Build(entropyRandom.GenerateSeed(LengthOfPublicKeyComponentInBytes), true,
                    Strings.ToByteArray("Additional Input"));
        }
    }
}
