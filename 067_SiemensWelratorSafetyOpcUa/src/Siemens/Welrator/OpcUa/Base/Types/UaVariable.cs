using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A variable node of a node set: its values (one for a scalar) and, for a method's InputArguments or
    /// OutputArguments property, the arguments among them.
    /// </summary>
    public class UaVariable : UaInstance
    {
        public UaVariable(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
            : base(parentNodeSet, nodeId, browseName)
        {
        }

        public IList<Variant> Values { get; } = new List<Variant>();

        public IEnumerable<Argument> Arguments => Values.Select(v => v?.Value).OfType<Argument>();

        public void AddValue(Variant value)
        {
            Values.Add(value);
        }
    }
}
