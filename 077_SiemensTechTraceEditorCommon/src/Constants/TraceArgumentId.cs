namespace Siemens.TechTrace.Editor.Common.Constants
{
    /// <summary>
    /// IDs for components arguments in TracEditor.
    /// </summary>
    internal static class TraceArgumentId
    {
        /// <summary>
        /// The trace client id, allows identifying specific trace component instance.
        /// </summary>
        internal const string TraceClientId = "TraceClientId";
        
        /// <summary>
        /// Argument keys with no documentation; they are used only as string identifiers.
        /// </summary>
        internal const string InstallJob = "InstallJob";
        internal const string ReplacedConfiguration = "ReplacedConfiguration";
        internal const string TransferBroadcastInfo = "TransferBroadcastInfo";

        /// <summary>
        /// Identifies the distributed trace session to join.
        /// </summary>
        internal const string DistributedTraceId = "DistributedTraceId";
        
        /// <summary>
        /// The port to be used by outside trace tool instances for joining distributed trace:
        /// </summary>
        internal const string DistributedTracePort = "DistributedTracePort";
        
        /// <summary>
        /// The community GUID the collaboration connection to be used, the helper DLC will seek for last used interface by community:
        /// </summary>
        internal const string DistributedTraceNetworkInterfaceAddress = "DistributedTraceNetworkInterfaceAddress";

        /// <summary>
        /// The argument not used by trace (undo service).
        /// </summary>
        internal const string SuppressUndoLocationRestore = "SuppressUndoLocationRestore";

        /// <summary>
        /// The argument with named value types(map of type guids name).
        /// </summary>
        internal const string NamedValueTypeDefinitions = "NamedValueTypeDefinitions";
        
        /// <summary>
        /// When set true the editor will not activate a specific view after a specific creation sequence.
        /// </summary>
        internal const string DoNotNavigate = "DoNotNavigate";
    }
}
