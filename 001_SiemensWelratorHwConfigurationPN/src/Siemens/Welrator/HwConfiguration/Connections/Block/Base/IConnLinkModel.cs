using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Connections.Block.Base
{
    /// <summary>
    /// The links of the connections: which connections a CPU or a communication module holds, and the end points
    /// (the local and the remote target) of a connection.
    /// </summary>
    public interface IConnLinkModel
    {
        /// <summary>The connections of the CPU of the type (all types where null).</summary>
        IConfigObjectCollection GetConnsFromCpu(IConfigBase cpu, IConfigObjectTypeInfo connectionType);

        /// <summary>The connections running over the communication module, of the type (all types where null).</summary>
        IConfigObjectCollection GetConnsFromCp(IConfigBase module, IConfigObjectTypeInfo connectionType);

        /// <summary>The end point of the connection on the own station.</summary>
        /// <summary>The connections of the type whose local end is the target (a CPU, an OPC server).</summary>
        IConfigObjectCollection GetConnsFromTarget(IConfigBase target, IConfigObjectTypeInfo connectionType);

        IConfigBase GetLocalTarget(IConfigBase connection);

        /// <summary>The end point of the connection on the partner station.</summary>
        IConfigBase GetRemoteTarget(IConfigBase connection);
    }
}
