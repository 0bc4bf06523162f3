/*
 * Two thin instruction wrappers around the VarefToVariant helper inherited from
 * VariantInstruction. Varef_To_Variant passes true and Varef_To_Variant_Read passes false, and
 * that flag is the only difference between them. Both report IsENORelevant as false.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions.Dependencies;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Varef_To_Variant : VariantInstruction
    {
        internal Varef_To_Variant(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        internal override bool IsENORelevant
        {
            get { return false; }
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // The true argument is the only thing that sets this apart from Varef_To_Variant_Read;
            // what the flag does is decided inside the inherited helper.
            VarefToVariant(instructionCompilerStatementList, true);
        }
    }

    internal class Varef_To_Variant_Read : VariantInstruction
    {
        internal Varef_To_Variant_Read(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        internal override bool IsENORelevant
        {
            get { return false; }
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            VarefToVariant(instructionCompilerStatementList, false);
        }
    }
}
