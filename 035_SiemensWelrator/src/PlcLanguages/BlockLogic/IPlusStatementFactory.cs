using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Defines the factory for creation an IPlusStatement
    /// </summary>
    [PublicUse]
    public interface IPlusStatementFactory
    {
        /// <summary>
        /// Creates an (empty) plus statement
        /// </summary>
        IPlusStatement CreatePlusStatement();

        /// <summary>
        /// Creates a plus-statement with all neccessary statement data
        /// </summary>
        IPlusStatement CreatePlusStatement(int uid, PlusOperator plusOperator, bool cond, bool eno, bool negated, bool write, bool stw, IReference[] operands, TypeClass[] types, Condition condition, ICallInfo callInfo);

        /// <summary>
        /// Copies the plus statement
        /// </summary>
        IPlusStatement CopyPlusStatement(IPlusStatement plusStatement);
    }
}
