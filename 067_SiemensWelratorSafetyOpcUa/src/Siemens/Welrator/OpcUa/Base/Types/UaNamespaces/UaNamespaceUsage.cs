namespace Siemens.Welrator.OpcUa.Base.Types.UaNamespaces
{
    public class UaNamespaceUsage
    {
    }
}
