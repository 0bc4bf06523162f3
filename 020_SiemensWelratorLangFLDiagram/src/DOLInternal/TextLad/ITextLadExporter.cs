/*
 * Exports FLD block text and resource text, returning whether it succeeded.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad
{
    internal interface ITextLadExporter
    {
        bool TryExport(out string fldBlockText, out string resourceText);
    }
}
