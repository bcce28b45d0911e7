/*
 * Returns the raw bytes of a certificate file. The directory and the file are checked for
 * existence once, in the constructor, and the file is read in full on each GetCertificate call.
 */
using System.IO;
using SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts;

namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider
{
    public class CertificateProvider : ICertificateProvider
    {
        private readonly string _fileName;

        public CertificateProvider(string rootFilePath, string certificateFile)
        {
            if (!Directory.Exists(rootFilePath))
            {
                throw new DirectoryNotFoundException($"The directory {rootFilePath} is missing!");
            }

            _fileName = Path.Combine(rootFilePath, certificateFile);

            if (!File.Exists(_fileName))
            {
                throw new FileNotFoundException($"The certificate file {_fileName} is missing!");
            }
        }

        public byte[] GetCertificate()
        {
            // The bytes are not parsed, so their format is left to the caller.
            return File.ReadAllBytes(_fileName);
        }
    }
}
