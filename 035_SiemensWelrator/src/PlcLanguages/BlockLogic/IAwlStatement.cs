using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A statement of the statement list (STL/AWL) language.
    /// </summary>
    public interface IAwlStatement : IStatement
    {
        bool BreakpointEnabled { get; set; }

        bool SetOperand(int operandNumber, int uid, IIdent ident);

        bool SetOperand(IReference operand, ICompileUnit compileUnit);

        IReference IndirectIdent { get; set; }

        ICallInfo AddCallInfo();

        // A reference of the statement to the ident (null for a null ident): AwlStatement and StlStatementDataCache have it,
        // the F-compiler's unit factory calls it.
        IReference CreateReference(int uid, IIdent operand);
    }
}
