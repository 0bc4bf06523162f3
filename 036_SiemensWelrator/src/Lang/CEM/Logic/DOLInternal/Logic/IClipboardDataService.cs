/*
 * Turns an IOperandUsage into an IClipboardFormattable, and extracts an ident path string from a
 * tags XML string.
 */
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic
{
    public interface IClipboardDataService
    {
        IClipboardFormattable GetFormattable(IOperandUsage operand);

        string GetIdentPath(string cfTagsXml);
    }
}
