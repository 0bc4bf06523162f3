namespace Siemens.Welrator.OpcUa.BusinessLogic.Utilities
{
    public class ClientInterfaceListTypeBase
    {
    }
}
