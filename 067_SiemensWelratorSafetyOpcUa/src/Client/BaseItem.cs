using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// One consumer of the client base table, with the checks it passed in the current compile
    /// (the client counterpart of the server's ProviderBaseItem).
    /// </summary>
    public class BaseItem
    {
        public IFOpcUaConsumer Consumer { get; set; }

        public bool PassedFrameCheck { get; set; }
        public bool PassedSingleCheck { get; set; }
    }
}
