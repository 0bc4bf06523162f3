using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface
{
    /// <summary>
    /// An STL statement as the editor object model sees it (implemented by AwlStatement): its operands and
    /// their checks.
    /// </summary>
    public interface IEOMSTLStatement
    {
        bool CheckIndirectAccess(IErrorLogger errorObject, ParserOperandClass operandSet, IReference operandRef);

        bool SetOperand(int operandNumber, int uid, IIdent ident);

        ParserOperandClass GetParserOperandClass();

        bool IsComplete(CompletionState state);
    }
}
