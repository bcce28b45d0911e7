namespace SHS.SAT.CommunicationFramework.Fapi.FapiUtilities.Contracts
{
    public interface IFapiAccessoryDecoder
    {
        byte[] RetrieveMessage(string fileName);
    }
}
