using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// This interface offers methods to modify a VAT input string, e.g. Ctrl+C(opy)&amp;Ctrl+P(aste) or AutoComplete. It operates close to the language specific elements and has no knowledge about GUI controls.
    /// </summary>
    public interface IVatInputString
    {
        /// <summary>
        /// Returns the input with a prefix for the given format and operand type class.
        /// </summary>
        string SetFormatPrefix(string input, Format format, TypeClass opType);
        bool RepresentsAbsoluteOperand(string input);
        bool IsAFloatingPointNumber(string input);
        /// <summary>
        /// Switches between the behaviour for a debugging tool and the normal behaviour.
        /// </summary>
        void SetIsDebuggingTool(bool isDebuggingTool);
    }
}
