namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts
{
    public interface ICommHiAnalyzerProviderManager
    {
        void Initialize();
    }
}
