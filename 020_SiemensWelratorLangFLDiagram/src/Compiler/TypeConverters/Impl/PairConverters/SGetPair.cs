/*
 * Emits an LC_Lar statement with the destination, the source and a position operand, and reports
 * that the conversion can fail. A source that is a string char is first replaced by its temporary
 * parent ident. The position operand and the surrounding generation flow come from SXetPair; this
 * class supplies the operator, the trace label and the statement builder.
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
	internal class SGetPair : SXetPair
	{
		public SGetPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType)
		{
			m_Operator = PlusOperator.LC_Lar;
		}

		public override bool CanFail()
		{
			return true;
		}

		internal override void Trace()
		{
			TraceConvertPair("SGetPair.Generate");
		}

		protected override IPlusStatement GenerateStatement(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, IIdent posOperand)
		{
			IIdent realSrcIdent = srcIdent;
			ISimaticStorage welratorStorage = realSrcIdent as ISimaticStorage;
			// A null cast result, or a storage that is not a string char, leaves the source as
			// given.
			if (null != welratorStorage && welratorStorage.IsStringChar)
			{
				realSrcIdent = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions.IdentFactoryExtensions.GetTempParentIdent(identManager.IdentFactory, (realSrcIdent as ISimaticStorage));
			}
			return helper.Generates(m_Operator, dstIdent, realSrcIdent, posOperand);
		}
	}
}
