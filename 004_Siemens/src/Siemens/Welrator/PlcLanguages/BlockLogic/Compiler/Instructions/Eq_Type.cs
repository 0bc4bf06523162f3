/*
 * Emits a runtime check of a VARIANT operand's type against the compile-time type of the other
 * operand, which may be either parameter 0 or parameter 1. If the target is new enough and the
 * type is a block UDT, the check is done through a type index by GenerateCheckTypeIndexForUDT
 * instead of a RID compare. Otherwise the variant's type is compared with a UDINT constant built
 * from the compare operand's RID, using Condition.NE; a renumberable RID turns off library
 * conformance for the block first.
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
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Support.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class Eq_Type : VariantInstruction
	{
		internal override bool IsENORelevant => false;

		internal Eq_Type(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IReference variantReference;
			IReference compareReference;
			// Whichever operand is VARIANT becomes the variant side; if parameter 0 is not
			// VARIANT, parameter 1 is assumed to be.
			if ((ActualValues[0].Operand as IOperand).Type.TypeClass == TypeClass.VARIANT)
			{
				variantReference = ActualValues[0];
				compareReference = ActualValues[1];
			}
			else
			{
				variantReference = ActualValues[1];
				compareReference = ActualValues[0];
			}
			ICalleeListIndexRetriever actualCalleeIndexRetriever = new CalleeListIndexRetriever();
			uint rid = (compareReference.Operand as IOperand).Type.Rid;
			bool isBlockUdt = actualCalleeIndexRetriever.IsBlockUDT(rid);
			// All three conditions must hold: language level at least 6, ES language level version
			// at least 14, and a block UDT RID. Level 6 with version 13, for example, falls
			// through to the plain RID compare.
			if (base.LanguageLevel >= 6 && base.ESLanguageLevelVersionOfPLC >= 14 && isBlockUdt)
			{
				GenerateCheckTypeIndexForUDT(instructionCompilerStatementList, actualCalleeIndexRetriever, variantReference, rid, true, compareReference.UId);
				return;
			}
			// A RID that can be renumbered makes the block depend on concrete numbering, which is
			// why library conformance is disabled before the RID constant is emitted.
			if (BaseInstruction.IsTypeRIDRenumberable(rid))
			{
				DisableLibraryConformanceForBlock();
			}
			bool isTypeOfA;
			// HandleStringRIDs produces the UDINT constant and sets isTypeOfA. Unlike Eq_ElemType,
			// the variant reference is passed straight to the compare helper without a GET_RID
			// step.
			IReference newCompareValueReference = new InstructionCompilerReference(compareReference.UId, CompilerTempIdentProvider.CreateTempConstant(HandleStringRIDs((compareReference.Operand as IOperand).Type.Rid, out isTypeOfA), TypeClass.UDINT));
			GenerateMC7pToCompareVariantTypeWithRid(instructionCompilerStatementList, variantReference, newCompareValueReference, Condition.NE, isTypeOfA);
		}
	}
}
