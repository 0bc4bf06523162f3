using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions.Dependencies;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Copies the variant in operand 0 into the typed target in operand 1 when the runtime type
    /// matches the target's type. Otherwise it clears the target where the target's type allows a
    /// clear.
    /// </summary>
    internal class VariantGet : VariantInstruction
    {
        internal VariantGet(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // When the parameter check fails, nothing is emitted and the target is left untouched.
            if (!CheckParameters(instructionCompilerStatementList, 0))
            {
                return;
            }

            var destType = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)ActualValues[1].Operand).Type;

            IReference ridReference;
            bool isStringRid = false;

            ICalleeListIndexRetriever calleeIndexRetriever = new CalleeListIndexRetriever();
            bool isOwnV3UdtBlock = calleeIndexRetriever.IsBlockUDT(destType.Rid);

            ///<summary>
            /// Block UDTs with version higher than v3.0 do not use OrgRID as their UID.
            /// Instead, their current RevRID is used as UID to make sure the right type
            /// is compared when a block is recompiled.
            /// Therefore we cannot compare the Variant Type with the UID like it was
            /// done with upper versions but with a move_rid_of instruction that moves
            /// the current RevRID of the Block UDT in the program.
            /// </summary>
            if (LanguageLevel >= 6 && ESLanguageLevelVersionOfPLC >= 14 && isOwnV3UdtBlock)
            {
                ridReference = GenerateMOVE_RID_OF_Macro(instructionCompilerStatementList, calleeIndexRetriever, destType.Rid, ActualValues[1].UId);
            }
            else
            {
                // An own block's type id can be renumbered, so a constant id makes the block
                // depend on it. For that reason the library conformance rule is turned off.
                if (IsTypeRIDRenumberable(destType.Rid))
                {
                    //Disable library conformance rule for the case of SRC_REF of an own block
                    DisableLibraryConformanceForBlock();
                }

                // HandleStringRIDs can change the id and reports through isStringRid whether the
                // compare should use string handling.
                ridReference = new InstructionCompilerReference(ActualValues[1].UId,
                    CompilerTempIdentProvider.CreateTempConstant(
                        HandleStringRIDs(destType.Rid, out isStringRid), TypeClass.DWord));
            }

            GenerateMC7pToCompareVariantTypeWithRid(instructionCompilerStatementList, ActualValues[0],
                ridReference, Condition.M1, isStringRid);

            IReference labelReference = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());
            IReference endLabelReference = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());

            IInstructionCompilerStatement statement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(
                    PlusOperator.JUMP);

            // The jump is negated and conditional: it is taken when the type compare did not
            // match, which skips the move and goes to the clear.
            statement.Negated = true;
            statement.Cond = true;

            statement.AddReference(labelReference);

            instructionCompilerStatementList.Add(statement);

            IReference destReference = new InstructionCompilerReference(ActualValues[1], false);

            // Both move sequences are built. AddMC7pSeqDependentOnVariant picks between them; the
            // last argument passed to GenerateMC7pToMoveData is the only difference.
            var seqTrueIdents = new List<IInstructionCompilerStatement>();
            GenerateMC7pToMoveData(seqTrueIdents, destReference, ActualValues[0], destType.TypeClass,
                destType.TypeClass, false, false);

            var seqFalseIdents = new List<IInstructionCompilerStatement>();
            GenerateMC7pToMoveData(seqFalseIdents, destReference, ActualValues[0], destType.TypeClass,
                destType.TypeClass, false, true);

            AddMC7pSeqDependentOnVariant(instructionCompilerStatementList, ActualValues[0],
                seqTrueIdents, seqFalseIdents);

            // The matched path jumps over the clear, so the copied value stays intact.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP);
            statement.AddReference(endLabelReference);
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP_DEST);
            statement.AddReference(labelReference);
            instructionCompilerStatementList.Add(statement);
            
            // The clear is emitted only for target types that BITARR_CLEAR accepts as operand 0.
            // For other types a mismatch leaves the target unchanged.
            if (InstructionInfoManager.GetAllowedTypes(PlusOperator.BITARR_CLEAR, 0).Contains(destType.TypeClass))
            {
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BITARR_CLEAR);
                statement.Types = new[] { destType.TypeClass };
                statement.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(statement);
            }
            
            
            // The end label is placed after the clear, so the matched path lands here with the
            // copied value intact.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP_DEST);
            statement.AddReference(endLabelReference);

            instructionCompilerStatementList.Add(statement);
        }
    }
}
