/*
 * Holds the format identifier string for browsable members on the clipboard; the string must match
 * on both copy and paste.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface
{
    internal static class ClipboardSupport
    {
        public const string ClipboardFormatID = "Clipboard::Siemens.Welrator.Lang.BlockInterface.BrowsableMember";
    }
}
