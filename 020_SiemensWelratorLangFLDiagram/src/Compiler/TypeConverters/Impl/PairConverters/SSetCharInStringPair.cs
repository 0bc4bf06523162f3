/*
 * Writes a character into a string through an LC_Tar statement, mirroring the get variant. Here
 * the position comes from the destination storage. The destination, not the source, is replaced by
 * its temporary parent ident when it is a string char. SetTypes takes slot 0 from operand 0's own
 * type class instead of DestType, sets slot 1 to SrcType and sets slot 2 to the position operand's
 * type.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
	internal class SSetCharInStringPair : SXetCharInStringPair
	{
		public SSetCharInStringPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType)
		{
			m_Operator = PlusOperator.LC_Tar;
		}

		internal override void Trace()
		{
			TraceConvertPair("SSetCharInStringPair.Generate");
		}

		protected override IIdent GetPosIdent(IIdentManager identManager, IIdent srcIdent, IIdent dstIdent)
		{
			// The position is read from the destination, because that is where the character is
			// stored.
			return SXetCharInStringPair.GetStringCharPos(dstIdent as ISimaticStorage);
		}

		protected override IPlusStatement GenerateStatement(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, IIdent posOperand)
		{
			IIdent realDstIdent = dstIdent;
			ISimaticStorage welratorStorage = realDstIdent as ISimaticStorage;
			// Only a destination that is a string-char storage is redirected; the source is always
			// passed as given.
			if (null != welratorStorage && welratorStorage.IsStringChar)
			{
				realDstIdent = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions.IdentFactoryExtensions.GetTempParentIdent(identManager.IdentFactory, (dstIdent as ISimaticStorage));
			}
			return helper.Generates(m_Operator, realDstIdent, srcIdent, posOperand);
		}

		protected override void SetTypes(IPlusStatement st)
		{
			// Operand 0 is cast to IOperand; if it is not one, reading Type throws
			// NullReferenceException.
			TypeClass destIdentProps = (((IBaseStatement)st).Operands[0].Operand as IOperand).Type.TypeClass;
			st.Types[0] = destIdentProps;
			st.Types[1] = SrcType;
			st.Types[2] = (st.Types[2] = GetTypeForOperandIndex(st, 2));
		}
	}
}
