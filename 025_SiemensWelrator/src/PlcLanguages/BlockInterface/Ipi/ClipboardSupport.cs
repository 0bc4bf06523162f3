namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// Some constants for supporting the clipboard.
    /// </summary>
    internal static class ClipboardSupport
    {
        /// <summary>
        /// The plc copy-paste clipboard format id.
        /// </summary>
        public const string ClipboardFormatID = @"Siemens.Welrator.Lang.BlockInterface.IECPLCopyMember";
    }
}
