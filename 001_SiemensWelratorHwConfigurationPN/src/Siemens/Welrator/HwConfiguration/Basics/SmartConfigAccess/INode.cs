using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess
{
    /// <summary>A node of a device item, by which it is attached to a subnet.</summary>
    public interface INode : IConfigObject
    {
        NodeType NodeType { get; }

        /// <summary>The subnet the node is attached to, or null.</summary>
        IConfigBase Subnet { get; }
    }
}
