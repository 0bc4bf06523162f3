/*
 * Two groups of string ids: property editor page ids, and names for eight property view pages.
 * Each page gets a tree node name, a text resource key and a page name, listed in the same order
 * in all three sets.
 */
namespace Siemens.TechTrace.Device.Plc.Constants
{
    internal static class LttPropertyEditorPageIds
    {
        /// <summary>
        /// nameof makes each value equal its own field name, so renaming the field also changes the
        /// id.
        /// </summary>
        public const string FolderPathHandling = nameof(FolderPathHandling);

        public const string SignalsGridHandling = nameof(SignalsGridHandling);
    }

    internal static class PropertyViewControlNames
    {
        public const string TreeNodeConfiguration = "TreeNodeConfiguration";
        public const string TreeNodeSignals = "TreeNodeSignals";
        public const string TreeNodeEvents = "TreeNodeEvents";
        public const string TreeNodeRecording = "TreeNodeRecording";
        public const string TreeNodeSampling = "TreeNodeSampling";
        public const string TreeNodeTrigger = "TreeNodeTrigger";
        /// <summary>
        /// Repeats the value of ConfigurationPaNames.TreeNodeTraceToCard.
        /// </summary>
        public const string TreeNodeTraceToCard = "TreeNodeTraceToCard";
        public const string TreeNodeLtt = "TreeNodeLtt";

        /// <summary>
        /// All resource keys share the "Resource." prefix; only configuration uses Node_ instead of
        /// Page_.
        /// </summary>
        public const string TextResourceConfiguration = "Resource.Node_Configuration";
        public const string TextResourceSignals = "Resource.Page_Signals";
        public const string TextResourceEvents = "Resource.Page_Events";
        public const string TextResourceRecording = "Resource.Page_Recording";
        public const string TextResourceSampling = "Resource.Page_Sampling";
        public const string TextResourceTrigger = "Resource.Page_Trigger";
        public const string TextResourceTraceToCard = "Resource.Page_TraceToCard";
        public const string TextResourceLtt = "Resource.Page_Ltt";

        /// <summary>
        /// Each page name is its tree node name without the TreeNode prefix.
        /// </summary>
        public const string PageConfiguration = "Configuration";
        public const string PageSignals = "Signals";
        public const string PageEvents = "Events";
        public const string PageRecording = "Recording";
        public const string PageSampling = "Sampling";
        public const string PageTrigger = "Trigger";
        public const string PageTraceToCard = "TraceToCard";
        public const string PageLtt = "Ltt";
    }
}
