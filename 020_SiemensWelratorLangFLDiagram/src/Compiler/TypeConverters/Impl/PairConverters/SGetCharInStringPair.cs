/*
 * Reads a character out of a string through an LC_Lar statement, overriding hooks of
 * SXetCharInStringPair. GetPosIdent takes the position from the source storage through
 * GetStringCharPos. GenerateStatement replaces a string-char source with its temporary parent
 * ident before emitting the destination, the source and the position, and SetTypes fills the three
 * type slots.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
	internal class SGetCharInStringPair : SXetCharInStringPair
	{
		public SGetCharInStringPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType)
		{
			m_Operator = PlusOperator.LC_Lar;
		}

		internal override void Trace()
		{
			TraceConvertPair("SGetCharInStringPair.Generate");
		}

		protected override IIdent GetPosIdent(IIdentManager identManager, IIdent srcIdent, IIdent dstIdent)
		{
			// The 'as' cast gives null when srcIdent is not ISimaticStorage; what GetStringCharPos
			// returns then is decided there.
			return SXetCharInStringPair.GetStringCharPos(srcIdent as ISimaticStorage);
		}

		protected override IPlusStatement GenerateStatement(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, IIdent posOperand)
		{
			IIdent realSrcIdent = srcIdent;
			ISimaticStorage welratorStorage = realSrcIdent as ISimaticStorage;
			// Only a storage that is a string char is redirected; any other ident, including one
			// that is not storage, passes through unchanged.
			if (null != welratorStorage && welratorStorage.IsStringChar)
			{
				realSrcIdent = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions.IdentFactoryExtensions.GetTempParentIdent(identManager.IdentFactory, (realSrcIdent as ISimaticStorage));
			}
			return helper.Generates(m_Operator, dstIdent, realSrcIdent, posOperand);
		}

		protected override void SetTypes(IPlusStatement st)
		{
			// Slot 0 is DestType, while slots 1 and 2 take the types that GetTypeForOperandIndex
			// reports for operand 1 (the source) and operand 2 (the position).
			TypeClass srcIdentProps = GetTypeForOperandIndex(st, 1);
			st.Types[0] = DestType;
			st.Types[1] = srcIdentProps;
			st.Types[2] = GetTypeForOperandIndex(st, 2);
		}
	}
}
