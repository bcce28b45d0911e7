// Stands in for the BC FIPS module, which no registry here serves; the work is handed on to Portable.BouncyCastle.
using System;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Asymmetric;
using Org.BouncyCastle.Crypto.Fips;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.IO;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;

namespace Org.BouncyCastle.Crypto
{
    public static class CryptoStatus
    {
        public static bool IsReady()
        {
            // A known-answer self-test: SHA-256 of "abc".
            byte[] digest = DigestUtilities.CalculateDigest("SHA-256", Strings.ToAsciiByteArray("abc"));

            return Arrays.AreEqual(digest, Hex.Decode("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad"));
        }
    }

    public static class CryptoServicesRegistrar
    {
        private static bool _approvedOnlyMode;

        public static void SetApprovedOnlyMode(bool approvedOnlyMode)
        {
            _approvedOnlyMode = approvedOnlyMode;
        }

        public static bool IsInApprovedOnlyMode()
        {
            return _approvedOnlyMode;
        }

        public static KeyPairGenerator CreateGenerator(FipsEC.KeyGenerationParameters parameters, SecureRandom random)
        {
            return new KeyPairGenerator(new ECKeyGenerationParameters(parameters.DomainParameters, random));
        }

        public static DrbgBuilder CreateService(FipsAlgorithm drbg)
        {
            return new DrbgBuilder(DigestUtilities.GetDigest(drbg.Name));
        }

        // The service for a private EC key (agreement, signature) or a MAC key.
        public static Service CreateService(ICipherParameters key, SecureRandom random = null)
        {
            return new Service(key, random);
        }
    }

    public class KeyPairGenerator
    {
        private readonly ECKeyPairGenerator _generator = new ECKeyPairGenerator();

        internal KeyPairGenerator(ECKeyGenerationParameters parameters)
        {
            _generator.Init(parameters);
        }

        public (AsymmetricECPrivateKey PrivateKey, AsymmetricECPublicKey PublicKey) GenerateKeyPair()
        {
            AsymmetricCipherKeyPair keyPair = _generator.GenerateKeyPair();

            return (new AsymmetricECPrivateKey((ECPrivateKeyParameters)keyPair.Private),
                new AsymmetricECPublicKey((ECPublicKeyParameters)keyPair.Public));
        }
    }

    public class DrbgBuilder
    {
        private readonly IDigest _digest;

        private SP800SecureRandomBuilder _builder;

        internal DrbgBuilder(IDigest digest)
        {
            _digest = digest;
        }

        public DrbgBuilder FromEntropySource(SecureRandom entropySource, bool predictionResistant)
        {
            _builder = new SP800SecureRandomBuilder(entropySource, predictionResistant);
            return this;
        }

        public DrbgBuilder SetPersonalizationString(byte[] personalizationString)
        {
            _builder.SetPersonalizationString(personalizationString);
            return this;
        }

        public SecureRandom Build(byte[] nonce, bool predictionResistant, byte[] additionalInput)
        {
            // The package's builder has no place for the additional input, so it goes unused.
            return _builder.BuildHash(_digest, nonce, predictionResistant);
        }
    }

    public class Service
    {
        private readonly ICipherParameters _key;

        private readonly SecureRandom _random;

        internal Service(ICipherParameters key, SecureRandom random)
        {
            _key = key;
            _random = random;
        }

        public AgreementCalculator CreateAgreementCalculator(FipsAlgorithm agreement)
        {
            IBasicAgreement basicAgreement = AgreementUtilities.GetBasicAgreement(agreement.Name);
            basicAgreement.Init(_key);
            return new AgreementCalculator(basicAgreement);
        }

        public CalculatorFactory CreateSignatureFactory(FipsAlgorithm signature)
        {
            return new CalculatorFactory(() =>
            {
                ISigner signer = SignerUtilities.GetSigner(signature.Name);
                signer.Init(true, new ParametersWithRandom(_key, _random));
                return new StreamCalculator(new SignerSink(signer), signer.GenerateSignature);
            });
        }

        public CalculatorFactory CreateMacFactory(FipsAlgorithm mac)
        {
            return new CalculatorFactory(() =>
            {
                IMac hmac = MacUtilities.GetMac(mac.Name);
                hmac.Init(_key);
                return new StreamCalculator(new MacSink(hmac), () => Arrays.CopyOf(MacUtilities.DoFinal(hmac), mac.MacSizeInBits / 8));
            });
        }
    }

    public class AgreementCalculator
    {
        private readonly IBasicAgreement _agreement;

        internal AgreementCalculator(IBasicAgreement agreement)
        {
            _agreement = agreement;
        }

        public byte[] Calculate(AsymmetricECPublicKey publicKey)
        {
            // The secret as field-size bytes, leading zeros kept.
            return BigIntegers.AsUnsignedByteArray(_agreement.GetFieldSize(), _agreement.CalculateAgreement(publicKey));
        }
    }

    public class CalculatorFactory
    {
        private readonly Func<StreamCalculator> _createCalculator;

        internal CalculatorFactory(Func<StreamCalculator> createCalculator)
        {
            _createCalculator = createCalculator;
        }

        public StreamCalculator CreateCalculator()
        {
            return _createCalculator();
        }
    }

    public class StreamCalculator
    {
        private readonly Func<byte[]> _collect;

        internal StreamCalculator(Stream stream, Func<byte[]> collect)
        {
            Stream = stream;
            _collect = collect;
        }

        public Stream Stream { get; }

        public IBlockResult GetResult()
        {
            return new SimpleBlockResult(_collect());
        }
    }
}

namespace Org.BouncyCastle.Crypto.Fips
{
    // An algorithm by the name that the package's utilities know it by.
    public class FipsAlgorithm
    {
        public FipsAlgorithm(string name, int macSizeInBits = 0)
        {
            Name = name;
            MacSizeInBits = macSizeInBits;
        }

        public string Name { get; }

        public int MacSizeInBits { get; }

        public FipsAlgorithm WithDigest(FipsAlgorithm digest)
        {
            return new FipsAlgorithm(digest.Name + "with" + Name);
        }

        public FipsAlgorithm WithMacSize(int macSizeInBits)
        {
            return new FipsAlgorithm(Name, macSizeInBits);
        }
    }

    public static class FipsDrbg
    {
        public static readonly FipsAlgorithm Sha256 = FipsShs.Sha256;
    }

    public static class FipsEC
    {
        public static readonly FipsAlgorithm Alg = new FipsAlgorithm("EC");

        public static readonly FipsAlgorithm Cdh = new FipsAlgorithm("ECCDH");

        public static readonly FipsAlgorithm Dsa = new FipsAlgorithm("ECDSA");

        public static class DomainParams
        {
            public static readonly DerObjectIdentifier P256 = SecObjectIdentifiers.SecP256r1;
        }

        public class KeyGenerationParameters
        {
            public KeyGenerationParameters(ECDomainParameters domainParameters)
            {
                DomainParameters = domainParameters;
            }

            internal ECDomainParameters DomainParameters { get; }
        }
    }

    public static class FipsShs
    {
        public static readonly FipsAlgorithm Sha256 = new FipsAlgorithm("SHA-256");

        public static readonly FipsAlgorithm Sha256HMac = new FipsAlgorithm("HMAC-SHA256", 256);

        public class Key : KeyParameter
        {
            public Key(FipsAlgorithm algorithm, byte[] bytes) : base(bytes)
            {
            }
        }
    }
}

namespace Org.BouncyCastle.Crypto.Asymmetric
{
    public static class ECDomainParametersIndex
    {
        public static ECDomainParameters LookupDomainParameters(DerObjectIdentifier curve)
        {
            return new ECNamedDomainParameters(curve, NistNamedCurves.GetByOid(curve));
        }
    }

    public static class AsymmetricKeyFactory
    {
        public static object CreatePrivateKey(byte[] privateKeyInfo)
        {
            AsymmetricKeyParameter key = PrivateKeyFactory.CreateKey(privateKeyInfo);
            ECPrivateKeyParameters ecKey = key as ECPrivateKeyParameters;

            return ecKey == null ? (object)key : new AsymmetricECPrivateKey(ecKey);
        }
    }

    public class AsymmetricECPrivateKey : ECPrivateKeyParameters
    {
        internal AsymmetricECPrivateKey(ECPrivateKeyParameters key) : base(key.D, key.Parameters)
        {
        }
    }

    public class AsymmetricECPublicKey : ECPublicKeyParameters
    {
        public AsymmetricECPublicKey(FipsAlgorithm algorithm, DerObjectIdentifier domainParameters, ECPoint w)
            : base(w, ECDomainParametersIndex.LookupDomainParameters(domainParameters))
        {
        }

        internal AsymmetricECPublicKey(ECPublicKeyParameters key) : base(key.Q, key.Parameters)
        {
        }

        // The base class keeps Q in affine form, so XCoord and YCoord are the real coordinates.
        public ECPoint W
        {
            get { return Q; }
        }
    }
}

namespace Org.BouncyCastle.OpenSsl
{
    public class OpenSslPemReader
    {
        private readonly PemReader _reader;

        public OpenSslPemReader(TextReader reader)
        {
            _reader = new PemReader(reader);
        }

        public object ReadObject()
        {
            object pemObject = _reader.ReadObject();
            AsymmetricCipherKeyPair keyPair = pemObject as AsymmetricCipherKeyPair;

            return keyPair == null ? pemObject : new PemKeyPair(PrivateKeyInfoFactory.CreatePrivateKeyInfo(keyPair.Private));
        }
    }

    public class PemKeyPair
    {
        internal PemKeyPair(PrivateKeyInfo privateKeyInfo)
        {
            PrivateKeyInfo = privateKeyInfo;
        }

        public PrivateKeyInfo PrivateKeyInfo { get; }
    }
}
