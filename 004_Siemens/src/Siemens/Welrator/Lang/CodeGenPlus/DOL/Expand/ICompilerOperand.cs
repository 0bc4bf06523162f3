/*
 * Declares the base operand contract: a settable type, width and bit size on top of
 * ICompilerIdent.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    using Siemens.Automation.IsSet;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages;

    public interface ICompilerOperand : ICompilerIdent
    {
        ISplSwType Type { get; set; }
        OperandWidth Width { get; set; }
        /// <summary>
        /// Width and BitSize are set separately, and nothing here keeps them consistent.
        /// </summary>
        uint BitSize { get; set; }
    }
}
