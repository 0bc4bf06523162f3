// ----------------------------------------------------------------------------
// List of all the commands defined by the Editor for block diagrams.
// ----------------------------------------------------------------------------

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Command ids for the block editor frame. Each is a C# const string, so its value is copied
    /// into every assembly that references it, and a changed value takes effect there only after
    /// those assemblies are rebuilt.
    /// </summary>
    public static class CommandStringsBEF
    {
        /// <summary>
        /// The three find-usage ids differ only in their last segment, so code telling them apart
        /// must compare the whole string.
        /// </summary>
        public const string CommandFindUsageRight  = "IECPL.BlockEditorFrame.UsageRight";
        public const string CommandFindUsageLeft   = "IECPL.BlockEditorFrame.UsageLeft";
        /// <summary>
        /// The constant name and the value use different word orders: the value ends in
        /// InternalUsage.
        /// </summary>
        public const string CommandFindUsageInternal = "IECPL.BlockEditorFrame.InternalUsage";
        public const string CommandGotoLocalUsage  = "IECPL.BlockEditorFrame.GotoLocalUsage";
        public const string CommandSearchAndReplace = "IECPL.BlockEditorFrame.SearchReplace";
        public const string CommandGotoDefinition  = "IECPL.BlockEditorFrame.GotoDefinition";

        /// <summary>
        /// The values of these three ids carry a Show prefix that the constant names leave out.
        /// </summary>
        public const string DefineTag              = "IECPL.BlockEditorFrame.ShowDefineTag";
        public const string RenameTag              = "IECPL.BlockEditorFrame.ShowRenameTag";
        public const string RewireTag              = "IECPL.BlockEditorFrame.ShowRewireTag";

        /// <summary>
        /// These values name networks and palettes rather than permanent operations, so code
        /// matching them must use the value, not the constant name.
        /// </summary>
        public const string CommandDeletePermanentOperation = "IECPL.BlockEditorFrame.DeleteNetwork";
        public const string CommandInsertPermanentOperation = "IECPL.BlockEditorFrame.InsertNetwork";
        public const string CommandPermOpOpenAllPalettes = "IECPL.BlockEditorFrame.OpenAllPalettes";
        public const string CommandPermOpClosePalettes = "IECPL.BlockEditorFrame.CloseAllPalettes";

        public const string CallUpdate = "IECPL.BlockEditorFrame.CallUpdate";

        /// <summary>
        /// command to open a block referenced by a boxcall
        /// </summary>
        public const string OpenBlock = "IECPL.BlockEditorFrame.CallOpen";

        /// <summary>
        /// command to monitor a block referenced by a boxcall
        /// </summary>
        public const string MonitorBlock = "IECPL.BlockEditorFrame.CallMonitor";

        /// <summary>
        /// Unlike OpenBlock and MonitorBlock, this value has no Call segment.
        /// </summary>
        public const string MonitorLoop = "IECPL.BlockEditorFrame.MonitorLoop";
    }
}
