namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts
{
    public interface ICertificateProvider
    {
        byte[] GetCertificate();
    }
}
