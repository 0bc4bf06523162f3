namespace Siemens.Welrator.OpcUa.Base.Types
{
    public class NodeId
    {
    }
}
