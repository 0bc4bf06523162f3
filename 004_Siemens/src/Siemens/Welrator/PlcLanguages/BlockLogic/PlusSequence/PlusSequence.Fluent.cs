namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;

    internal partial class PlusSequence
    {
        // Starts a statement of the operation for the fluent builders, with the block's ident
        // factory; the statement is not added to the block's code.
        private RelFlagTypeOperand @_(PlusOperator operation)
        {
            return new RelFlagTypeOperand(this.m_IdentManager.IdentFactory, new PlusStatement(operation));
        }

        private RelFlagTypeOperand Fluent(PlusOperator operation)
        {
            return @_(operation);
        }
    }
}
