using System;
using System.IO;
using System.Linq;
using System.Text;
using SHS.SAT.CommunicationFramework.Fapi.FapiUtilities.Contracts;

namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Example
{
    /// <summary>
    /// The caller's decoder: it returns the key file's bytes as they are.
    /// </summary>
    internal class FileDecoder : IFapiAccessoryDecoder
    {
        public byte[] RetrieveMessage(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Usage: &lt;directory&gt; &lt;key file&gt; &lt;certificate file&gt; &lt;message&gt;
        /// </summary>
        private static void Main(string[] args)
        {
            byte[] message = Encoding.UTF8.GetBytes(args[3]);

            new CommHiAnalyzerProviderManager().Initialize();

            Console.WriteLine($"certificate: {new CertificateProvider(args[0], args[2]).GetCertificate().Length} bytes");

            var ecdsa = new EcdsaCalculation();
            ecdsa.SetAnalyzeString(new BinaryCommHiAnalyzerProvider(args[0], args[1], new FileDecoder()).GetCommHiAnalyzer());
            Console.WriteLine($"signature: {Convert.ToHexStringLower(ecdsa.SignDigest(message))}");

            var first = new DiffieHellmanCalculation();
            var second = new DiffieHellmanCalculation();
            first.GenerateKeyPair();
            second.GenerateKeyPair();
            byte[] publicKey = first.GetAnalyzingString();
            byte[] sharedKey = first.CalculateSharedKey(second.GetAnalyzingString());
            Console.WriteLine($"public key: {Convert.ToHexStringLower(publicKey)}");
            Console.WriteLine($"shared key: {Convert.ToHexStringLower(sharedKey)}");
            Console.WriteLine($"both sides agree: {sharedKey.SequenceEqual(second.CalculateSharedKey(publicKey))}");

            Console.WriteLine($"hmac: {Convert.ToHexStringLower(new HmacCalculation().Calculate(sharedKey, message))}");
        }
    }
}
