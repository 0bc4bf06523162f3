namespace Siemens.Welrator.OpcUa.BusinessLogic.Base
{
    public interface IOpcUaService
    {
    }
}
