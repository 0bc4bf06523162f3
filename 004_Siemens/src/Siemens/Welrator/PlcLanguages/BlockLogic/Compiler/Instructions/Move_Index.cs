/*
 * Emits the instruction that moves a type's RID, where parameter 1 is a constant holding the type
 * number. When the language level is at least 6, the PLC's ES language level is at least 14, and
 * the type number refers to a block UDT, generation is handed to the MOVE_RID_OF macro case, which
 * gets parameter 0 as its target. Otherwise one MOVE_RID_OF statement of type PLC_RID is emitted
 * with parameters 0 and 1. Before that, library conformance is disabled for the block when the
 * type's RID can be renumbered.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Move_Index : BaseInstruction
    {
        internal Move_Index(BaseInstructionDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// Stores the ENO relevance flag; unlike Move, this does not change automatic ENO
        /// generation on the dependency.
        /// </summary>
        internal Move_Index(BaseInstructionDependency dependency, bool isENORelevant) : base(dependency)
        {
            m_IsENORelevant = isENORelevant;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            var block = CompileUnit.Parent as IPlusCodeBlock;
            uint levelOfPLC = SimaticPlusBlockCompilerBase.GetLanguageLevel(block);

            var calleeRef = ActualValues[1];
            ICalleeListIndexRetriever calleeListIndexRetriever = new CalleeListIndexRetriever();

            uint typeNumber = 0;
            var typeConstant = calleeRef.Operand as IConstant;
            // The type number is read as a UDINT from the constant's value.
            typeNumber = typeConstant.ConstantValue.UDintVal;

            // All three conditions must hold; in particular, the block-UDT test is only reached
            // when both level thresholds are met.
            if (LanguageLevel >= 6 && ESLanguageLevelVersionOfPLC >= 14 && calleeListIndexRetriever.IsBlockUDT(typeNumber))
            {
                GenerateMOVE_RID_OF_Macro_CASE(instructionCompilerStatementList, calleeListIndexRetriever, typeNumber, ActualValues[0]);
                // Returning here keeps the plain MOVE_RID_OF statement and the conformance step
                // below from also being emitted.
                return;
            }

            if (IsTypeRIDRenumberable(typeNumber))
            {
                // Called before the statement is built, whenever the type's RID is renumberable.
                DisableLibraryConformanceForBlock();
            }

            IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_RID_OF);
            statement.Types = new[] { TypeClass.PLC_RID };
            statement.AddReference(ActualValues[0]);
            statement.AddReference(ActualValues[1]);
            instructionCompilerStatementList.Add(statement);
        }
    }
}
