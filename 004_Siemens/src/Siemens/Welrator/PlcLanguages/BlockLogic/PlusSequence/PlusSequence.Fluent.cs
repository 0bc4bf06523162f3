namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;

    internal partial class PlusSequence
    {
        // Starts a statement of the operation for the fluent builders, as _(operation) does.
        private RelFlagTypeOperand Fluent(PlusOperator operation)
        {
            return _(operation);
        }
    }
}
