namespace Siemens.Welrator.OpcUa.BusinessLogic.Utilities
{
    public interface IClientInterfaceListType
    {
    }
}
