using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Nodes
{
    /// <summary>
    /// A tree node that stands for an instance node of a server's node set.
    /// </summary>
    public interface IUaDataNode
    {
        UaInstance UaInstance { get; }
    }
}
