namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities
{
    public interface IOpcUaConsumerFunctionalElement
    {
    }
}
