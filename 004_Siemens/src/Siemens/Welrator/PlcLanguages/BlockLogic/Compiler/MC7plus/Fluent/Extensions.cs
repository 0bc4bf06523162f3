/*
 * Extends PlusOperator with a fluent starting point: the operator is wrapped in a new
 * PlusStatement tagged with the given UId, and a RelFlagTypeOperand builder over the ident factory
 * is returned so operands can be chained.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent
{
    /// <summary>
    /// Provides factory extension methods used to define PlusExpandService constant implementations.
    /// </summary>
    public static class Extensions
    {
        public static RelFlagTypeOperand @_(this PlusOperator operation, IIdentFactory identFactory, int uid = 0)
        {
            IPlusStatement stm = new PlusStatement(operation);
            ((IBaseStatement)stm).UId = uid;
            return new RelFlagTypeOperand(identFactory, stm);
        }
    }
}
