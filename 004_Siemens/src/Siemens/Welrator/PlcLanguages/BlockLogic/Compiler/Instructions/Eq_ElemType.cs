/*
 * Emits a runtime comparison that tests whether the element type held by a VARIANT operand equals
 * the type of the other operand. Either operand may be the VARIANT: whichever one is VARIANT is
 * used as the variant side. The runtime type id is read with GET_RID, narrowed by
 * GenerateStatementsToGetImmediateType, and compared for equality with a constant built from the
 * other operand's compile-time RID. If the variant parameter fails validation, only an ASSIGN is
 * emitted.
 */
using System;

using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.ReferenceInterfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.ReferenceInterfaces.SimaticStructures;
using Siemens.Welrator.Lang.IdentManager.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.DataKinds;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeKinds;
using Siemens.Welrator.PlcLanguages.Analysis.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Support.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	/// <summary>
	/// IsENORelevant is false, so this comparison does not take part in ENO handling.
	/// </summary>
	internal class Eq_ElemType : VariantInstruction
	{
		internal override bool IsENORelevant => false;

		internal Eq_ElemType(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IInstructionCompilerStatement statement = null;
			IReference variantReference;
			IReference newCompareValueReference;
			int variantIndex;
			// Operand order is free: when parameter 0 is not VARIANT, parameter 1 is taken as the
			// variant and parameter 0 as the compare value.
			if ((ActualValues[0].Operand as IOperand).Type.TypeClass == TypeClass.VARIANT)
			{
				variantReference = ActualValues[0];
				newCompareValueReference = ActualValues[1];
				variantIndex = 0;
			}
			else
			{
				variantReference = ActualValues[1];
				newCompareValueReference = ActualValues[0];
				variantIndex = 1;
			}
			// Only the variant parameter is validated. On failure, an ASSIGN statement that
			// references the third actual value is still emitted, if one exists, before returning.
			if (!CheckParameters(instructionCompilerStatementList, new int[1]
			{
				variantIndex
			}))
			{
				if (ActualValues.Count > 2)
				{
					statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
					statement.AddReference(ActualValues[2]);
					instructionCompilerStatementList.Add(statement);
				}
				return;
			}
			// The runtime type id goes into a native DWORD temp tied to the variant's UId; GET_RID
			// fills it from the variant.
			InstructionCompilerReference typeIdReference = new InstructionCompilerReference(variantReference.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.DWORD));
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_RID);
			statement.AddReference(typeIdReference);
			statement.AddReference(variantReference);
			instructionCompilerStatementList.Add(statement);
			GenerateStatementsToGetImmediateType(instructionCompilerStatementList, typeIdReference);
			// The compare value's RID is rebuilt through RId2 with RefToKind.VALUE, so the
			// constant refers to the value kind of that type.
			int rid = (int)(newCompareValueReference.Operand as IOperand).Type.Rid;
			rid = (int)new RId2(new RId2((uint)rid), false, RefToKind.VALUE);
			bool isTypeOfA;
			// HandleStringRIDs may change the RID used for string types and reports through
			// isTypeOfA how the comparison must be generated; the result becomes a UDINT constant.
			IReference ridConstantReference = new InstructionCompilerReference(typeIdReference.UId, CompilerTempIdentProvider.CreateTempConstant(HandleStringRIDs((ulong)rid, out isTypeOfA), TypeClass.UDINT));
			GenerateMC7pToCompareVariantTypeWithRid(instructionCompilerStatementList, typeIdReference, ridConstantReference, Condition.EQ, isTypeOfA);
		}
	}
}
