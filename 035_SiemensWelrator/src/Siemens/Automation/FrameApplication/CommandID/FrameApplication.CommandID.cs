using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Automation.FrameApplication.CommandID
{
    // constants are used, so the CommandIDs can be used in the
    // cs command attribute at compile time
    /// <summary>
    /// CommandID values for 'Application' commands
    /// </summary>
    [SuppressMessage("Siemens.Naming", "NAM1026:NamespaceStartWithSiemensAutomation", Justification = "Issue:1236555")]
    [PublicUse]
    public static class Application
    {
        /// <summary>
        /// These values are compile-time constants so they can be used as arguments of command
        /// attributes; renaming a string breaks every handler bound to the old ID.
        /// </summary>
        public const string EditObject = "Application.EditObject";
        public const string ShowProperties = "Application.ShowProperties";
        public const string ShowPropertiesDialog = "Application.ShowPropertiesDialog";
        public const string Cut = "Application.Cut";
        public const string Copy = "Application.Copy";
        public const string Paste = "Application.Paste";
        public const string Delete = "Application.Delete";
        public const string Rename = "Application.Rename";
        public const string Compile = "Application.Compile";
        public const string CompileEx = "Application.CompileEx";
        public const string Download = "Application.Download";
        public const string DownloadEx = "Application.DownloadEx";
        public const string Upload = "Application.Upload";
        public const string UploadEx = "Application.UploadEx";
    }
    /// <summary>
    /// CommandID values for 'Common' commands (Catalog/Search+Replace)
    /// </summary>
    [SuppressMessage("Siemens.Naming", "NAM1026:NamespaceStartWithSiemensAutomation", Justification = "Issue:1236555")]
    [PublicUse]
    public static class Common
    {
        /// <summary>
        /// The Common IDs share names with the Application ones but differ in prefix, so a handler
        /// bound to one set never receives commands of the other.
        /// </summary>
        public const string Cut = "Common.Cut";
        public const string Copy = "Common.Copy";
        public const string Paste = "Common.Paste";
        public const string SubPaste = "Common.SubPaste";
        public const string Delete = "Common.Delete";
        public const string DocumentSelectionRequest = "Common.DocumentSelectionRequest";

    }
    /// <summary>
    /// CommandID values for 'DomainGrid' commands
    /// </summary>
    [SuppressMessage("Siemens.Naming", "NAM1026:NamespaceStartWithSiemensAutomation", Justification = "Issue:1236555")]
    [PublicUse]
    public static class DomainGrid
    {
        /// <summary>
        /// InsertNewRow and AddNewRow are separate command IDs; handlers for one are not triggered
        /// by the other.
        /// </summary>
        public const string InsertNewRow = "DomainGrid.InsertNewRow";
        public const string AddNewRow = "DomainGrid.AddNewRow";
    }

    /// <summary>
    /// CommandID values for commands of XRefService (the basic cross reference service of Plc Language, used by other editors or services e.g. lightserver)
    /// </summary>
    [SuppressMessage("Siemens.Naming", "NAM1026:NamespaceStartWithSiemensAutomation", Justification = "Issue:1236555")]
    [PublicUse]
    public static class XRefService
    {
        /// <summary>
        /// CommandId for ShowUsage Command
        /// </summary>
        public const string ShowUsage = "XRefService.ShowInfoView";

        /// <summary>
        /// CommandId for CrossReference Command
        /// </summary>
        public const string CrossReference = "XRefService.OpenMainView";
    }
}
