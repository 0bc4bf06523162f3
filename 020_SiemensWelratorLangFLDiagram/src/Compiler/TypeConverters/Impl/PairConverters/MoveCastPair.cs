/*
 * Implements a plain move cast. Generate emits one L_Op statement from the source ident to the
 * destination, typed as DestType, with the condition flag taken from genEN. CanFail reports false
 * and HandleENO is empty, so a subclass that keeps these overrides adds no ENO handling through
 * them.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
	internal class MoveCastPair : ConvertiblePair
	{
		public MoveCastPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType)
		{
			m_Operator = PlusOperator.L_Op;
		}

		public override bool CanFail()
		{
			return false;
		}

		public override IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
		{
			if (helper is null)
			{
				throw new ArgumentNullException("helper");
			}
			TraceConvertPair("MoveCastPair");
			IPlusStatement result = helper.Generates(m_Operator, dstIdent, srcIdent);
			result.Types[0] = DestType;
			result.Cond = genEN;
			return result;
		}

		/// <summary>
		/// Empty override: the base ENO handling is replaced by nothing.
		/// </summary>
		protected override void HandleENO(bool genENO, IPlusStatement st)
		{
		}
	}
}
