namespace Siemens.Welrator.OpcUa.BusinessLogic.Utilities
{
    public class ClientInterfaceListTypeResourcesBase
    {
    }
}
