namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts
{
    public interface IHmacCalculation
    {
        byte[] Calculate(byte[] key, byte[] message);
    }
}
