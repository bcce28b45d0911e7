namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider.Contracts
{
    public interface IDiffieHellmanCalculation
    {
        byte[] GetAnalyzingString();

        byte[] CalculateSharedKey(byte[] otherPartysPublicKey);

        void GenerateKeyPair();
    }
}
