using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.ValueFormatting;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    /// <summary>
    /// This interface delivers string & format constants based on the mnemonic
    /// </summary>
    public interface IMnemonicConstants
    {
        /// <summary>
        /// Constructs range string based on mnemonic based operand range Mnemonic
        /// </summary>
        /// <param name="m">the operand range</param>
        /// <returns>range string</returns>
        string RangeString(OperandRange m);

        /// <summary>
        /// Constructs width string based on mnemonic based operand width 
        /// </summary>
        /// <param name="m">the operand width</param>
        /// <returns>width string</returns>
        string WidthString(OperandWidth m);

        /// <summary>
        /// Get value formatter to current mnemonic.
        /// </summary>
        /// <returns>value formatter</returns>
        IValueFormatter GetValueFormatter();
    }
}
