#region Using Directives
using System;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	/// <summary>
	/// This class generates commands for compilation of VariantPut
	/// </summary>
	internal class VariantPut : VariantInstruction
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VariantPut"/> class.
		/// </summary>
		/// <param name="dependency">The Dependency</param>
		internal VariantPut(BaseInstructionDependency dependency)
            : base(dependency)
		{
		}

		/// <summary>
		/// Does the actual generation of the statements for an MC7P device.
		/// </summary>
		/// <param name="instructionCompilerStatementList">the list, which contains all commands for the compilation</param>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// Parameter 0 is the only one checked as a scalar here; parameter 1 is the variant
			// that receives the value.
			int[] scalarParameters = { 0 };

			// If the parameter check fails, nothing is generated and the instruction leaves no
			// statements of its own.
			if (!CheckParameters(instructionCompilerStatementList, scalarParameters))
			{
				return;
			}

			IInstructionCompilerStatement icarus;

			// get the type and position of the data to store
			ISplSwType type = (ActualValues[0].Operand as IOperand).Type;

			IReference ridRef;
			bool ridIsString = false;

			// generate an instruction that retrieves the calleeListIndex of the given type
			ICalleeListIndexRetriever calleeListIndexRetriever = new CalleeListIndexRetriever();
			uint typeRid = type.Rid;
			bool typeIsBlockUDT = calleeListIndexRetriever.IsBlockUDT(typeRid);
			// The MOVE_RID_OF macro is used only when the project language level, the PLC language
			// level and a block UDT type all allow it; otherwise the type identifier is emitted as
			// a constant.
			if (LanguageLevel >= (int)Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel.STEP7_V16 &&
				ESLanguageLevelVersionOfPLC >= Siemens.Welrator.Lang.Model.LanguageLevelVersion.STEP7_V16 &&
				typeIsBlockUDT)
			{
				// generate MOVE_RID_OF macro
				ridRef = GenerateMOVE_RID_OF_Macro(instructionCompilerStatementList, calleeListIndexRetriever, typeRid, ActualValues[0].UId);
			}
			else
			{
				// A renumberable type identifier baked in as a constant ties the block to one
				// numbering, so library conformance is switched off for the block.
				if (IsTypeRIDRenumberable(typeRid))
				{
					// A RID to a renumberable type cannot be used if the callee perspective is not known
					DisableLibraryConformanceForBlock();
				}
				// check if the given RID in the VARIANT is the same as the one wanted
				ridRef = new InstructionCompilerReference(ActualValues[0].UId,
					CompilerTempIdentProvider.CreateTempConstant(HandleStringRIDs(type.Rid, out ridIsString), TypeClass.DWORD));
			}
			// This compare sets the condition that the jump below tests, so nothing may be
			// inserted between the compare and the jump.
			GenerateMC7pToCompareVariantTypeWithRid(instructionCompilerStatementList, ActualValues[1], ridRef, Condition.Equal, ridIsString);

			IReference errorLabel = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());
			// A negated conditional jump skips the move and the heap release when the variant type
			// does not match the stored value's type.
			icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
			icarus.Negated = true;
			icarus.Cond = true;
			icarus.AddReference(errorLabel);
			instructionCompilerStatementList.Add(icarus);

			IReference destination = new InstructionCompilerReference(ActualValues[0], false);
			List<IInstructionCompilerStatement> moveDataStatementListMC7P = new List<IInstructionCompilerStatement>();
			// Two move sequences are built, one without and one with the IEC flag; which one runs
			// is decided by the variant at run time.
			GenerateMC7pToMoveData(moveDataStatementListMC7P, ActualValues[1], destination, type.TypeClass, type.TypeClass, false);

			List<IInstructionCompilerStatement> moveDataStatementListIECP = new List<IInstructionCompilerStatement>();
			GenerateMC7pToMoveData(moveDataStatementListIECP, ActualValues[1], destination, type.TypeClass, type.TypeClass, true);

			AddMC7pSeqDependentOnVariant(instructionCompilerStatementList, ActualValues[1], moveDataStatementListMC7P,
				moveDataStatementListIECP);

			// CLR_BWS is emitted only for type classes it accepts, which are those holding heap
			// memory, so other types get no release step.
			if (InstructionInfoManager.GetAllowedTypes(PlusOperator.CLR_BWS, 0).Contains(type.TypeClass))
			{
				// free space if the stored data is of a type which uses heap memory
				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CLR_BWS);
				icarus.Types = new[] { type.TypeClass };
				icarus.AddReference(ActualValues[0]);
				instructionCompilerStatementList.Add(icarus);
			}

			// The label is placed after all the work, so a type mismatch leaves the destination
			// untouched.
			icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
			icarus.AddReference(errorLabel);
			instructionCompilerStatementList.Add(icarus);
		}
	}
}
