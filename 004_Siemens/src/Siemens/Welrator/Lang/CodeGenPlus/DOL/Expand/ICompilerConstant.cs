/*
 * Declares the constant operand contract: an ICompilerOperand that also exposes a settable
 * CompilerInitInfo.
 */
using Siemens.Automation.IsSet;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// ICompilerIdent is listed directly and again through ICompilerOperand; C# merges both into
    /// one base.
    /// </summary>
    internal interface ICompilerConstant : ICompilerOperand, ICompilerIdent 
    {
        CompilerInitInfo CompilerInitInfo { get; set; }
    }
}
