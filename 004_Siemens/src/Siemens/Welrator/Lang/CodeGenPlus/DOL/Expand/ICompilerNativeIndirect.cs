/*
 * Declares an indirect native operand with scope, number, constant offset, and type-safety and
 * granted flags.
 */
using Siemens.Automation.IsSet;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal interface ICompilerNativeIndirect : ICompilerOperand, ICompilerIdent
    {
        OperandScope Scope { get; }
        /// <summary>
        /// Location and IsByteBool are the only members settable through this interface.
        /// </summary>
        Location Location { get; set; }
        uint Number { get; }
        bool TypeSafe { get; }
        bool Granted { get; }
        uint ConstOffset { get; }
        bool IsByteBool { get; set; }
    }
}
