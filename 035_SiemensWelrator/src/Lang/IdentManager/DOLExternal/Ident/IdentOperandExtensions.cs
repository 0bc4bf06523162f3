namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// The operand side of an ident, as the compiler's instructions read an actual value's type.
    /// </summary>
    public static class IdentOperandExtensions
    {
        /// <summary>
        /// The ident as an operand; null for an ident that is no operand (a label, a block).
        /// </summary>
        public static IOperand AsIOperand(this IIdent ident)
        {
            return ident as IOperand;
        }
    }
}
