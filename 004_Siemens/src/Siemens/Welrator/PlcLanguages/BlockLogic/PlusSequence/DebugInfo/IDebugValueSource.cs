/*
 * Declares how the plus sequences get monitored values: reading an operand, native slot or the
 * result bit yields an IDebugValue that they pass to their display calls.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo
{
    /// <summary>
    /// The debug value source of the PLC languages (implemented by DebugValueSource).
    /// </summary>
    public interface IDebugValueSource
    {
        IDebugValue Read(IIdent operand);

        /// <summary>
        /// The sequences use this to read a slot at a chosen width, such as a BOOL bit or a DWORD
        /// offset.
        /// </summary>
        IDebugValue Read(IIdent operand, TypeClass explicitType);

        IDebugValue Read(INativeIdent native);

        IDebugValue ReadRlo();

        IDebugValue CreateDebugValue(IPlusStatement tcsStatement);

        IAwlStatement Context { get; set; }
    }
}
