using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.OpcUa.Base.Types;

namespace Siemens.Welrator.OpcUa.Base.PublicDomainExtensions
{
    /// <summary>
    /// Product-specific information that carries a product extension's own mapping of the node.
    /// </summary>
    public interface ISimaticExtensionProductSpecificInformation : ISimaticExtensionInformation
    {
        IOpcUaMapping OpcUaMapping { get; }
    }
}
