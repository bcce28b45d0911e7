namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts
{
    public interface IEcdsaCalculation
    {
        byte[] SignDigest(byte[] message);

        void SetAnalyzeString(byte[] privateKey);
    }
}
