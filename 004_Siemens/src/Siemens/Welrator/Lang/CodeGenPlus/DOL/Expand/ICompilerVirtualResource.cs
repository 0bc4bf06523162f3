/*
 * Declares a virtual resource operand with a read-only scope and a settable location and number.
 */
using Siemens.Automation.IsSet;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal interface ICompilerVirtualResource : ICompilerOperand, ICompilerIdent
    {
        OperandScope Scope { get; }
        Location Location { get; set; }
        /// <summary>
        /// Unlike ICompilerNativeIndirect, Number here has a setter.
        /// </summary>
        uint Number { get; set; }
    }
}
