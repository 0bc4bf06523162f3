using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// One node of a client interface list and its consumer in the client base table, with the
    /// checks the consumer passed in the current compile (the client counterpart of the server's
    /// ProviderBaseItem).
    /// </summary>
    public class BaseItem
    {
        public IFOpcUaConsumer Consumer { get; set; }

        /// <summary>The list the node belongs to.</summary>
        public ICoreObject List { get; set; }

        public ListDataNode Node { get; set; }

        public bool PassedFrameCheck { get; set; }
        public bool PassedSingleCheck { get; set; }
    }
}
