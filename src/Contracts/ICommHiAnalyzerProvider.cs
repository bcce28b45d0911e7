namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts
{
    public interface ICommHiAnalyzerProvider
    {
        byte[] GetCommHiAnalyzer();
    }
}
