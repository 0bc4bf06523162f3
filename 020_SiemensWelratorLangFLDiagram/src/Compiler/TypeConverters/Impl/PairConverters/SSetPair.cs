/*
 * Stores into a string through LC_Tar and reports that the conversion can fail. A destination that
 * is a string char is first replaced by its temporary parent ident. GenerateList wraps the single
 * statement from the base Generate in a list and copies genEN and genENO onto it.
 * GenerateSetLenToOne writes the position ident either through a pointer from
 * CreatePointerToStringLen or through an LS_Tar on the destination itself.
 * CreatePointerToStringLen builds that pointer and registers it with the temp provider for
 * freeing.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
	internal class SSetPair : SXetPair
	{
		public SSetPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType)
		{
			m_Operator = PlusOperator.LC_Tar;
		}

		public override bool CanFail()
		{
			return true;
		}

		internal override void Trace()
		{
			TraceConvertPair("SSetPair.Generate");
		}

		protected override IPlusStatement GenerateStatement(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, IIdent posOperand)
		{
			IIdent realDestIdent = dstIdent;
			ISimaticStorage welratorStorage = realDestIdent as ISimaticStorage;
			if (null != welratorStorage && welratorStorage.IsStringChar)
			{
				realDestIdent = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions.IdentFactoryExtensions.GetTempParentIdent(identManager.IdentFactory, (dstIdent as ISimaticStorage));
			}
			return helper.Generates(m_Operator, realDestIdent, srcIdent, posOperand);
		}

		public override List<IPlusStatement> GenerateList(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
		{
			List<IPlusStatement> statements = new List<IPlusStatement>(1);
			// base.Generate is SXetPair's; Cond and Eno are set afterwards, so they hold genEN and
			// genENO whatever that call assigned.
			IPlusStatement st = base.Generate(helper, srcIdent, dstIdent, genEN, genENO);
			statements.Add(st);
			st.Cond = genEN;
			st.Eno = genENO;
			return statements;
		}

		internal IPlusStatement GenerateSetLenToOne(ConvertHelperBase helper, ICompilerTempIdentProvider CompilerTempIdentProvider, IIdent dstIdent, int languageElementId)
		{
			IPlusStatement retStat = null;
			IIdent dstIdentMain = dstIdent;
			IIdent retIdent = null;
			// Both idents are passed as null, so the position comes only from the ident manager
			// and the SXetPair implementation.
			IIdent posIdent = GetPosIdent(helper.IdentManager, null, null);
			INativeIndirect nativeIndirect = dstIdent as INativeIndirect;
			// A native indirect ident with SlotOffsetIdentRefId 0 is the only case
			// CreatePointerToStringLen accepts, so this check keeps its NotImplementedException
			// from being reached.
			if (null != nativeIndirect && nativeIndirect.SlotOffsetIdentRefId == 0)
			{
				// With TypeClass.String the pointer gets a bit offset of 8, and it then becomes
				// the target of an L_Op move of the position, typed Byte.
				CreatePointerToStringLen(CompilerTempIdentProvider, helper, TypeClass.String, dstIdent, out retIdent);
				retStat = helper.CreateImplicitInstructionGenerator(languageElementId).Generates(PlusOperator.L_Op, retIdent, posIdent);
				retStat.Types[0] = TypeClass.Byte;
			}
			else
			{
				// Otherwise the destination is both the target and the first source of LS_Tar,
				// with the position as the next operand. Slot 0 gets the destination's type class
				// and slot 1 gets Int.
				retStat = helper.CreateImplicitInstructionGenerator(languageElementId).Generates(PlusOperator.LS_Tar, dstIdent, dstIdent, posIdent);
				retStat.Types[0] = (dstIdentMain as IOperand).Type.TypeClass;
				retStat.Types[1] = TypeClass.Int;
			}
			// The position ident's lifetime ends after the statement in both branches.
			retStat.AddEndLifetime(posIdent);
			return retStat;
		}

		internal static void CreatePointerToStringLen(ICompilerTempIdentProvider CompilerTempIdentProvider, ConvertHelperBase helper, TypeClass strType, IIdent InIdent, out IIdent retPtr)
		{
			IIdentManager identManager = helper.IdentManager;
			// Offset in bits: String gives 1 * 8 = 8, and any other type class gives 2 * 8 = 16.
			uint bit = (uint)((strType != TypeClass.String) ? 2 : 1);
			bit *= 8u;
			retPtr = null;
			INativeIndirect nativeIndirect = InIdent as INativeIndirect;
			if (null != nativeIndirect && nativeIndirect.SlotOffsetIdentRefId == 0)
			{
				bool isTypeSafe = false;
				// isTypeSafe stays false unless the ident is extended storage, in which case the
				// block-logic utilities decide it from the accessed area.
				if (InIdent is ISimaticStorageExtended)
				{
					isTypeSafe = ((IBaseIdentManagerInternal)InIdent).WorkingContext.DlcResolver.Get<Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface>().CreatePlusExpandUtilities().IsTypeSafe((InIdent as ISimaticStorageExtended).AccessedArea);
				}
				bool hasFixedAddressRef = false;
				int refId = InIdent.RefId;
				// The pointer reuses the input ident's RefId, has no fixed address reference and
				// uses ParentSpecificStatement.Incopy.
				retPtr = ((INativeIdentFactory)identManager.IdentFactory).CreateNativeIndirect(refId, bit, hasFixedAddressRef, isTypeSafe, ParentSpecificStatement.Incopy);
			}
			else
			{
				throw new NotImplementedException("unexpected access type for char to string destination");
			}
			// The pointer is registered for freeing only when it was created; the throw above
			// skips this step.
			CompilerTempIdentProvider.AddIdentToBeFreed(retPtr);
		}
	}
}
