/*
 * Emits a block move for a cast as one L_Lar statement with the destination, the source and an Int
 * count constant. The constructor fixes the count and the element type from the destination type.
 * Generate writes them into the statement's type slots and ends the count constant's lifetime
 * after that statement. CanFail and the empty HandleENO come from MoveCastPair, but this Generate
 * sets Eno itself.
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
	internal class MoveBlkCastPair : MoveCastPair
	{
		/// <summary>
		/// Count passed as the third operand: 12 for a Dtl destination; for any other destination
		/// it stays 0.
		/// </summary>
		private int m_len;

		/// <summary>
		/// Element type written to type slot 0: Byte for a Dtl destination, otherwise Void.
		/// </summary>
		private TypeClass m_elemTyp = TypeClass.Void;

		public MoveBlkCastPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType)
		{
			if (destType == TypeClass.Dtl)
			{
				m_len = 12;
				m_elemTyp = TypeClass.Byte;
			}
			m_Operator = PlusOperator.L_Lar;
		}

		public override IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
		{
			if (helper is null)
			{
				throw new ArgumentNullException("helper");
			}
			TraceConvertPair("MoveBlkCastPair");
			IIdent byteLenIdent = PlusFragment.CreateConstantRef(TypeClass.Int, helper.IdentManager, m_len, "Count");
			IPlusStatement result = helper.Generates(m_Operator, dstIdent, srcIdent, byteLenIdent);
			result.Types[0] = m_elemTyp;
			result.Types[1] = TypeClass.Int;
			// The count constant is used only by this statement, so its lifetime ends with it.
			result.AddEndLifetime(byteLenIdent);
			result.Eno = genENO;
			result.Cond = genEN;
			return result;
		}
	}
}
