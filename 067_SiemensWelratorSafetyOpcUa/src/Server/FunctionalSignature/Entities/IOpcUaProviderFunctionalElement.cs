namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities
{
    public interface IOpcUaProviderFunctionalElement
    {
    }
}
