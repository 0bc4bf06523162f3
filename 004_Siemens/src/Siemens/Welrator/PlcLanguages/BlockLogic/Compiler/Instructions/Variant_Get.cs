/*
 * Emits MC7plus statements that copy the value held in the VARIANT (third parameter) into the
 * second parameter, but only after a runtime type check passes. The RID of the second parameter is
 * first copied into a temp. It is then compared either against a callee-list type index (block
 * UDTs on V16 and later) or against a constant RID. A negated conditional jump skips to a closing
 * label when the check fails. For data-type access operands the destination is first resolved into
 * a temp pointer by CHK_RID and SRCHK_VLC. Two move sequences are then handed to
 * AddMC7pSeqDependentOnVariant.
 */
#region Using Directives
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Resources;
using Siemens.Welrator.PlcLanguages.LanguageContract.DebugInfoOrigin;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using PlusOp = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	/// <summary>
	/// This class generates commands for compilation of Variant_Get
	/// </summary>
	internal class Variant_Get : VariantInstruction
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Variant_Get"/> class.
		/// </summary>
		/// <param name="dependency">The Dependency</param>
		internal Variant_Get(BaseInstructionDependency dependency)
            : base(dependency)
		{
		}

		/// <summary>
		/// Does the actual generation of the statements for an MC7P device.
		/// </summary>
		/// <param name="instructionCompilerStatementList">the list, which contains all commands for the compilation</param>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// Parameter index 1 must be scalar; if CheckParameters reports a failure, nothing
			// further is emitted for this instruction.
			int[] scalarParameters = new[] { 1 };

			if (!CheckParameters(instructionCompilerStatementList, scalarParameters))
			{
				return;
			}

			// UDINT temp that receives a snapshot of the second parameter's RID, so the later
			// comparison works on this copy and not on the parameter itself.
			INativeIdent eqsNativeIdent = CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT);

			// copy rid of RID parameter, because of dirty bits
			InstructionCompilerReference moveRIDCompilerRef = new InstructionCompilerReference(ActualValues[1].UId, eqsNativeIdent);
			IInstructionCompilerStatement icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement
				(PlusOperator.MOVE_D);
			icarus.AddReference(moveRIDCompilerRef);
			icarus.AddReference(ActualValues[1]);
			instructionCompilerStatementList.Add(icarus);

			// determine the variant type
			bool srcOrDestIsDAtype = IsSrcOrDestTypeOperandDataTypeAccess(ActualValues[0].Operand);
			ISplSwType srcOrDestVariantType;
			IIECPLObject dummyOut;
			int operandUIDForTypeIDGeneration;
			// The expected type comes from the first operand, with its UId, when the third operand
			// is not ANY or the first operand is a data-type access; otherwise the third operand's
			// own type and UId are used. The chosen UId is the one attached to the generated type
			// constant or index.
			if (!(ActualValues[2].Operand as IOperand).Type.TypeClass.Equals(TypeClass.ANY) || srcOrDestIsDAtype)
			{
				srcOrDestVariantType = GetTypeForSrcOrDestTypeOperand(ActualValues[0].Operand as IOperand, out dummyOut);
				operandUIDForTypeIDGeneration = ActualValues[0].UId;
			}
			else
			{
				srcOrDestVariantType = (ActualValues[2].Operand as IOperand).Type;
				operandUIDForTypeIDGeneration = ActualValues[2].UId;
			}

			// generate an instruction that retrieves the calleeListIndex of the given type
			ICalleeListIndexRetriever calleeListIndexRetriever = new CalleeListIndexRetriever();
			uint typeRid = srcOrDestVariantType.Rid;
			bool typeIsBlockUDT = calleeListIndexRetriever.IsBlockUDT(typeRid);
			// Both the language level and the PLC's ES version must be at least V16, and the type
			// must be a block UDT. Only then is the RID copy checked against a callee-list index
			// instead of a fixed RID constant.
			if (LanguageLevel >= (int)Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel.STEP7_V16 &&
				ESLanguageLevelVersionOfPLC >= Siemens.Welrator.Lang.Model.LanguageLevelVersion.STEP7_V16 &&
				typeIsBlockUDT)
			{
				// generate MOVE_RID_OF macro
				GenerateCheckTypeIndexForUDT(instructionCompilerStatementList, calleeListIndexRetriever, moveRIDCompilerRef, typeRid,
					true, operandUIDForTypeIDGeneration);
			}
			else
			{
				if (IsTypeRIDRenumberable(typeRid))
				{
					// A RID to a renumberable type cannot be used if the callee perspective is not known
					DisableLibraryConformanceForBlock();
				}

				// compare to local (source) RID width variable check
				InstructionCompilerReference jumpIfAssignedLabelRef = new InstructionCompilerReference(operandUIDForTypeIDGeneration,
					CompilerTempIdentProvider.CreateTempConstant((ulong)srcOrDestVariantType.Rid, TypeClass.DWORD));
				if (jumpIfAssignedLabelRef != null)
				{
					// The equality comparison on DWORD produces the condition consumed by the
					// negated jump emitted right after.
					icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_C);
					icarus.Condition = Condition.Equal;
					icarus.Types = new[] { TypeClass.DWORD };
					icarus.AddReference(moveRIDCompilerRef);
					icarus.AddReference(new InstructionCompilerReference(jumpIfAssignedLabelRef, false));
					instructionCompilerStatementList.Add(icarus);
				}
			}
			IReference errorLabel = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());

			// Jumps to the closing label when the preceding type check is false, so no data is
			// moved on a mismatch.
			icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
			icarus.Negated = true;
			icarus.Cond = true;
			icarus.AddReference(errorLabel);
			instructionCompilerStatementList.Add(icarus);

			// For data-type access the move type becomes the first operand's declared type, and
			// the destination is located at runtime.
			if (srcOrDestIsDAtype)
			{
				srcOrDestVariantType = (ActualValues[0].Operand as IOperand).Type;
                //if the return val (ENO) is not set the macro accesses outside of the DB
                //initialize Fehlercode-Rückgabewert to 0
                IReference returnCodeRef = null;
                // SET_RET and RET_GET are emitted as a pair, only when ENO is generated, so the
                // return code is initialised before the check and read back after it.
                if(this.GenerateEno || this.AutomaticalENOGeneration)
                {
                    returnCodeRef = CompilerTempIdentProvider.GetNativeRef(0, TypeClass.INT);
                    icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET_RET);
                    icarus.AddReference(returnCodeRef);
                    instructionCompilerStatementList.Add(icarus);
                }
                icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHK_RID);
				icarus.AddReference(ActualValues[1]);
				instructionCompilerStatementList.Add(icarus);

				// Temp native pointer in STORAGE scope with slot -1; SRCHK_VLC writes the located
				// destination into it.
				IReference operandPVal = GetTempNativePointerRef(ActualValues[1].UId, OperandScope.STORAGE, -1);

				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SRCHK_VLC);
				icarus.Types = new[] { TypeClass.BOOL };
				icarus.AddReference(operandPVal);
				icarus.AddReference(ActualValues[1]);
				icarus.AddReference(ActualValues[0]);
				instructionCompilerStatementList.Add(icarus);

				// Overwrites the shared ActualValues entry, so the move references built below and
				// the call to AddMC7pSeqDependentOnVariant use the located pointer instead of the
				// original parameter.
				ActualValues[1] = operandPVal;
                //return the ENO
                if (this.GenerateEno || this.AutomaticalENOGeneration)
                {
                    icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RET_GET);
                    icarus.AddReference(returnCodeRef);
                    instructionCompilerStatementList.Add(icarus);
                }
			}

			// Both move lists use the same source and destination and differ only in the extra
			// trailing true argument on the second call.
			List<IInstructionCompilerStatement> moveDataStatementListMC7P =
				new List<IInstructionCompilerStatement>();
			IReference variant = new InstructionCompilerReference(ActualValues[2], false);
			IReference destination = new InstructionCompilerReference(ActualValues[1], false);
			GenerateMC7pToMoveData(moveDataStatementListMC7P, variant, destination, (variant.Operand as IOperand).Type.TypeClass,
				srcOrDestVariantType.TypeClass, false);

			List<IInstructionCompilerStatement> moveDataStatementListIECP = new List<IInstructionCompilerStatement>();
			// New reference objects are created for the second list instead of reusing the pair
			// built for the first.
			variant = new InstructionCompilerReference(ActualValues[2], false);
			destination = new InstructionCompilerReference(ActualValues[1], false);
			GenerateMC7pToMoveData(moveDataStatementListIECP, variant, destination, (variant.Operand as IOperand).Type.TypeClass,
				srcOrDestVariantType.TypeClass, false, true);

			AddMC7pSeqDependentOnVariant(instructionCompilerStatementList, ActualValues[1], moveDataStatementListMC7P, moveDataStatementListIECP);

			// A failed type check lands here, past all move statements.
			icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
			icarus.AddReference(errorLabel);
			instructionCompilerStatementList.Add(icarus);
		}
	}
}
