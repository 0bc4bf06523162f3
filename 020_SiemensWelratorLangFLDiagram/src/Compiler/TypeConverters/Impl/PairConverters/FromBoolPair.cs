/*
 * Converts a Bool source into DestType by emitting one IK_SelDW statement. Its operands are the
 * destination, the source and two Int constants, 0 and 1. Generate sets the statement's first type
 * slot to DestType and its condition flag from genEN.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
	internal class FromBoolPair : ConvertiblePair
	{
		public FromBoolPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType)
		{
			m_Operator = PlusOperator.IK_SelDW;
		}

		public override IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
		{
			if (helper is null)
			{
				throw new ArgumentNullException("helper");
			}
			TraceConvertPair("FromBoolPair");
			helper.IdentInfo.UnorderedTypeFromType(DestType);
			// Both constants are created through the ident manager on each call, and Generates
			// receives the operands in the order destination, source, zero, one.
			IIdent src1Ident = PlusFragment.CreateConstantRef(TypeClass.Int, helper.IdentManager, 0L, "zero");
			IIdent src2Ident = PlusFragment.CreateConstantRef(TypeClass.Int, helper.IdentManager, 1L, "one");
			IPlusStatement result = helper.Generates(m_Operator, dstIdent, srcIdent, src1Ident, src2Ident);
			// Only the first type slot is overwritten; the other slots stay as Generates returned
			// them.
			result.Types[0] = DestType;
			result.Cond = genEN;
			return result;
		}
	}
}
