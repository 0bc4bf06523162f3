using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// The clipboard types the paste commands accept: table lines, tags and plain text.
    /// </summary>
    internal static class Const
    {
        internal const string VATCLIPBOARD_TYPE = VatStringDefs.ClipboardFormats.Vat;
        internal const string TAGSCLIPBOARD_TYPE = VatStringDefs.ClipboardFormats.Tags;
        internal const string TEXTCLIPBOARD_TYPE = VatStringDefs.ClipboardFormats.Text;
    }
}
