/*
 * Converts a value to Bool in two statements. The first is an L_Ll statement comparing the source
 * with an Int constant 0; its condition is BTENx and its first type slot is the unsigned form of
 * SrcType. The second is an Assign that carries only the destination. Generate returns the
 * comparison statement, not the assign.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
	internal class ToBoolPair : ConvertiblePair
	{
		public ToBoolPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType)
		{
			m_Operator = PlusOperator.L_Ll;
		}

		public override IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
		{
			if (helper is null)
			{
				throw new ArgumentNullException("helper");
			}
			TraceConvertPair("ToBoolPair");
			// The comparison uses the unsigned counterpart of the source type, as IdentInfo
			// reports it.
			TypeClass typeUsed = helper.IdentInfo.UnsignedTypeFromType(SrcType);
			IIdent src0Ident = PlusFragment.CreateConstantRef(TypeClass.Int, helper.IdentManager, 0L, "zero");
			IPlusStatement st0 = helper.Generates(m_Operator, srcIdent, src0Ident);
			st0.StatementCondition = Condition.BTENx;
			st0.Types[0] = typeUsed;
			// Emitted directly after the comparison with only the destination operand; the
			// statement from this call is not returned.
			helper.Generates(PlusOperator.Assign, dstIdent);
			return st0;
		}
	}
}
