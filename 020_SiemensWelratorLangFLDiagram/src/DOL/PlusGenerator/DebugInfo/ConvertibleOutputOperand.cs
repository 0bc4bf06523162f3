/*
 * Output side of a convertible operand: it links the converted destination as output of a real
 * statement. When a conversion is finalized whose destination was calculated rather than read, the
 * calculated value is replaced by a fresh read of the destination through the operand source.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class ConvertibleOutputOperand : ConvertibleOperand
	{
		private readonly IDebugOperandSource m_OperandSource;

		public ConvertibleOutputOperand(LanguageElement convertStatusElement, IDebugOperand sourceValue,
			IPartStatusCalculator partStatusCalculator, IDebugOperandSource operandSource,
			IConvertDebugInfoCreator convertDebugInfoCreator)
			: base(convertStatusElement, sourceValue, partStatusCalculator, convertDebugInfoCreator)
		{
			m_OperandSource = operandSource;
		}

		/// <summary>
		/// Links at most once and does nothing while no conversion has produced a destination yet.
		/// The link result decides whether later calls are skipped.
		/// </summary>
		public override void LinkOperandToRealStatement(IRealStatement realStatement)
		{
			if (IsRealStatementLinked || DestOperand == null)
			{
				return;
			}
			IsRealStatementLinked = DestOperand.LinkOutputOperandToRealStatement(realStatement);
		}

		/// <summary>
		/// Returns the info unchanged when the destination was read or no conversion was performed.
		/// Otherwise it reads DestOperand as DestType, links the read value to the statement if
		/// there is one, and keeps the RLO.
		/// </summary>
		protected override ConvertDebugInfo FinalizeConvertImpl(ConvertDebugInfo convertDebugInfo)
		{
			if (!convertDebugInfo.IsDestValueCalculated || !convertDebugInfo.WasConversionPerformed)
			{
				return convertDebugInfo;
			}
			IDebugOperand destValue = m_OperandSource.ReadOperand(
				convertDebugInfo.DestOperand, convertDebugInfo.ConvertInfo.DestType);
			if (convertDebugInfo.ConvertStatement != null)
			{
				destValue.LinkOutputOperandToRealStatement(convertDebugInfo.ConvertStatement.ToRealStatement());
				IsRealStatementLinked = true;
			}
			return new ConvertDebugInfo(convertDebugInfo.ConvertInfo, convertDebugInfo.SrcOperand,
				convertDebugInfo.DestOperand, convertDebugInfo.ConvertStatement, convertDebugInfo.SrcValue,
				destValue, convertDebugInfo.RloAfterConvert, convertDebugInfo.IsDestValueCalculated);
		}
	}
}
