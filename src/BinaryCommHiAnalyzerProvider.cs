/*
 * Loads a private key: the constructor checks that the directory and key file exist, and each
 * GetCommHiAnalyzer call reads the file again through the injected decoder. The decoded bytes are
 * taken as UTF-8 PEM text and parsed into a key pair, and the encoded private key info is
 * returned.
 */
using System.IO;
using System.Text;
using Org.BouncyCastle.OpenSsl;
using SHS.SAT.CommunicationFramework.Fapi.FapiUtilities.Contracts;
using SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts;

namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider
{
    public class BinaryCommHiAnalyzerProvider : ICommHiAnalyzerProvider
    {
        private readonly string _fileName;

        private readonly IFapiAccessoryDecoder _decoder;

        public BinaryCommHiAnalyzerProvider(string rootFilePath, string keyFile, IFapiAccessoryDecoder decoder)
        {
            if (!Directory.Exists(rootFilePath))
            {
                throw new DirectoryNotFoundException($"The directory {rootFilePath} is missing!");
            }

            _fileName = Path.Combine(rootFilePath, keyFile);

            if (!File.Exists(_fileName))
            {
                throw new FileNotFoundException($"The private key file {_fileName} is missing!");
            }

            _decoder = decoder;
        }

        public byte[] GetCommHiAnalyzer()
        {
            using (StringReader textReader = new StringReader(GetPemText()))
            {
                PemKeyPair pemKeyPair = GetKeyPair(textReader);

                // Returns an empty array rather than null when no key pair was parsed or the pair
                // has no private key info.
                return pemKeyPair?.PrivateKeyInfo?.GetEncoded() ?? new byte[0];
            }
        }

        private static PemKeyPair GetKeyPair(TextReader textReader)
        {
            // Only the first PEM object is read, and any object that is not a PemKeyPair becomes
            // null through the as cast.
            return new OpenSslPemReader(textReader).ReadObject() as PemKeyPair;
        }

        private string GetPemText()
        {
            return Encoding.UTF8.GetString(_decoder.RetrieveMessage(_fileName));
        }
    }
}
