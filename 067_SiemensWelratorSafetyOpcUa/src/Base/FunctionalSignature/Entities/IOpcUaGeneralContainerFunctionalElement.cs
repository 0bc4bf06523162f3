namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities
{
    public interface IOpcUaGeneralContainerFunctionalElement
    {
    }
}
