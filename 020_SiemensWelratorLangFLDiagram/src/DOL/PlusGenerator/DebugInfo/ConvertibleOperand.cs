using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	/// <summary>
	/// This class represents an operand with (optional) integrated content conversion,
	/// combined with a RLO (power) calculation.
	/// 
	/// All operands (inputs and outputs) are ConvertibleOperands so after they are created
	/// they are continually passed back and forth between backend and FLDiagram compiler
	/// (as ContentConversionData or ConvertibleOutputOperand), until no conversions are pending
	/// and the TagBlockHeader (i.e. input group) or the cause statement (i.e. OUT block)
	/// is created.
	/// </summary>
	internal abstract class ConvertibleOperand : IConvertibleOperand
	{
		private readonly LanguageElement m_ConvertStatusElement;
		private readonly IPartStatusCalculator m_PartStatusCalculator;
		private readonly IConvertDebugInfoCreator m_ConvertDebugInfoCreator;

		private ConvertDebugInfo m_ConvertDebugInfo;

		/// <summary>
		/// This function links an operand to its real statement. It has to be abstract at this place, because
		/// we can hold input and output values, and the linking for those two types is very different.
		/// </summary>
		/// <param name="realStatement">
		/// The real statement to which this object will be linked.
		/// </param>
		public abstract void LinkOperandToRealStatement(IRealStatement realStatement);

		/// <summary>
		/// Internal (implementation) function of the virtual function
		/// which is called by client to conclude the conversion calculation
		/// via FinalizeConvert()
		/// </summary>
		/// <param name="convertDebugInfo">
		/// An information object which has been created by this before.
		/// </param>
		/// <returns>
		/// A ConvertDebugInformation object which DestOperand property is
		/// the value AFTER the conversion has been done
		/// </returns>
		protected abstract ConvertDebugInfo FinalizeConvertImpl(ConvertDebugInfo convertDebugInfo);

		protected ConvertibleOperand(LanguageElement convertStatusElement, IDebugOperand sourceValue,
			IPartStatusCalculator partStatusCalculator, IConvertDebugInfoCreator convertDebugInfoCreator)
		{
			m_ConvertStatusElement = convertStatusElement;
			m_PartStatusCalculator = partStatusCalculator;
			m_ConvertDebugInfoCreator = convertDebugInfoCreator;
			SrcOperand = sourceValue;
		}

		/// <summary>
		/// Returns the value before the conversion which may not be set if the operator does not perform a conversion
		/// </summary>
		public IDebugOperand SrcOperand
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the value after the conversion - may be null if no conversion was processed, yet.
		/// </summary>
		public IDebugOperand DestOperand
		{
			get
			{
				if (m_ConvertDebugInfo == null)
				{
					return null;
				}
				return m_ConvertDebugInfo.DestValue;
			}
		}

		/// <summary>
		/// Returns the rlo after the conversion - may be null if no conversion was processed, yet.
		/// </summary>
		public IDebugOperand RloAfterConvert
		{
			get
			{
				if (m_ConvertDebugInfo == null)
				{
					return null;
				}
				return m_ConvertDebugInfo.RloAfterConvert;
			}
		}

		public AfterConvertCallback AfterConvertCallback
		{
			get
			{
				return CalculateConvertAndAttach;
			}
		}

		public AfterConvertCallback ExplicitAfterConvertCallback
		{
			get
			{
				return CalculateExplicitConvertAndAttach;
			}
		}

		/// <summary>
		/// This concludes the conversion calculation of the operand.
		/// </summary>
		public void FinalizeConvert()
		{
			// With no callback received, the operand passes through unchanged before the subclass
			// finalizes it.
			if (m_ConvertDebugInfo == null)
			{
				m_ConvertDebugInfo = CreateNoConvertDebugInfo(null, null);
			}
			m_ConvertDebugInfo = FinalizeConvertImpl(m_ConvertDebugInfo);
		}


		/// <summary>
		/// The RLO is attached as the converted-value status of the element only when a real
		/// conversion happened.
		/// </summary>
		public void FinalizeConvertAndAttachRlo()
		{
			FinalizeConvert();
			if (m_ConvertDebugInfo.WasConversionPerformed && RloAfterConvert != null)
			{
				RloAfterConvert.Attach(m_ConvertStatusElement.CompileUnitId,
					m_ConvertStatusElement.ElementId, TypeClass.TYPE_BOOL, UIdMeaning.cConvertedValue);
			}
		}

		protected bool IsRealStatementLinked
		{
			get;
			set;
		}

		protected bool WasConversionPerformed
		{
			get
			{
				return m_ConvertDebugInfo != null && m_ConvertDebugInfo.WasConversionPerformed;
			}
		}

		/// <summary>
		/// Called after each conversion step. Successive steps chain: the previous DestValue
		/// becomes the new source, and RLOs are combined.
		/// </summary>
		private void CalculateConvertAndAttach(ConvertCallbackData convertData)
		{
			// A null ConvertInfo means no conversion; after an earlier step the stored result is
			// left as is.
			if (convertData.ConvertInfo == null)
			{
				if (!IsSuccessiveConversion)
				{
					// Use source also as destination (for no conversion)
					m_ConvertDebugInfo = CreateNoConvertDebugInfo(
						convertData.ConvertSource, convertData.ConvertDestination);
				}
			}
			else
			{
				IDebugOperand srcOperand = null;
				if (IsSuccessiveConversion)
				{
					srcOperand = m_ConvertDebugInfo.DestValue;
				}
				ConvertDebugInfo convertDebugInfo = m_ConvertDebugInfoCreator.CreateConvertDebugInfo(
					convertData.ConvertInfo, convertData.ConvertSource,
					convertData.ConvertDestination, convertData.ConvertStatement, srcOperand ?? SrcOperand);
				// Only conversions that can fail contribute an RLO; others give null here.
				IDebugOperand convertRlo =
					convertDebugInfo.ConvertInfo.ConvertCanFail ? convertDebugInfo.RloAfterConvert : null;
				// The source is linked only once, to the first statement that needs it.
				if (!IsRealStatementLinked && convertDebugInfo.ConvertStatement != null)
				{
					IsRealStatementLinked =
						SrcOperand.LinkInputOperandToRealStatement(convertDebugInfo.ConvertStatement.ToRealStatement());
				}
				if (IsSuccessiveConversion)
				{
					IDebugOperand previousRlo = m_ConvertDebugInfo.RloAfterConvert;
					// When both RLOs exist they are ANDed; if either is null the new one, possibly
					// null, is kept.
					if (convertDebugInfo.ConvertInfo.ConvertCanFail)
					{
						if (previousRlo != null && convertRlo != null)
						{
							// AND new RLO with stored one.
							convertRlo = m_PartStatusCalculator.And(previousRlo, convertDebugInfo.RloAfterConvert);
						}
					}
					else
					{
						// No new RLO -> use the old one from previous conversion.
						convertRlo = previousRlo;
					}
				}
				// Rebuilt rather than changed so the combined RLO is stored with the other fields
				// unchanged.
				convertDebugInfo = new ConvertDebugInfo(convertDebugInfo.ConvertInfo, convertDebugInfo.SrcOperand,
					convertDebugInfo.DestOperand, convertDebugInfo.ConvertStatement, convertDebugInfo.SrcValue,
					convertDebugInfo.DestValue, convertRlo, convertDebugInfo.IsDestValueCalculated);
				m_ConvertDebugInfo = convertDebugInfo;
			}
		}

		/// <summary>
		/// Unlike the implicit callback, any non-null RLO is kept whether or not the conversion can
		/// fail.
		/// </summary>
		private void CalculateExplicitConvertAndAttach(ConvertCallbackData convertData)
		{
			if (convertData.ConvertInfo == null)
			{
				if (!IsSuccessiveConversion)
				{
					// Use source also as destination (for no conversion)
					m_ConvertDebugInfo = CreateNoConvertDebugInfo(
						convertData.ConvertSource, convertData.ConvertDestination);
				}
			}
			else
			{
				IDebugOperand srcOperand = null;
				if (IsSuccessiveConversion)
				{
					srcOperand = m_ConvertDebugInfo.DestValue;
				}
				ConvertDebugInfo convertDebugInfo =
					m_ConvertDebugInfoCreator.CreateConvertDebugInfo(convertData.ConvertInfo,
					convertData.ConvertSource, convertData.ConvertDestination, convertData.ConvertStatement,
					srcOperand ?? SrcOperand);
				if (!IsRealStatementLinked && convertDebugInfo.ConvertStatement != null)
				{
					IsRealStatementLinked =
						SrcOperand.LinkInputOperandToRealStatement(convertDebugInfo.ConvertStatement.ToRealStatement());
				}
				if (IsSuccessiveConversion)
				{
					IDebugOperand previousRlo = m_ConvertDebugInfo.RloAfterConvert;
					IDebugOperand convertRlo = convertDebugInfo.RloAfterConvert;
					// With no earlier RLO the new result is stored without rebuilding.
					if (previousRlo != null)
					{
						if (convertRlo != null)
						{
							// AND new RLO with stored one.
							convertRlo = m_PartStatusCalculator.And(previousRlo, convertDebugInfo.RloAfterConvert);
						}
						else
						{
							// No new RLO -> use the old one from previous conversion.
							convertRlo = previousRlo;
						}
						convertDebugInfo = new ConvertDebugInfo(convertDebugInfo.ConvertInfo,
							convertDebugInfo.SrcOperand, convertDebugInfo.DestOperand,
							convertDebugInfo.ConvertStatement, convertDebugInfo.SrcValue,
							convertDebugInfo.DestValue, convertRlo, convertDebugInfo.IsDestValueCalculated);
					}
				}
				m_ConvertDebugInfo = convertDebugInfo;
			}
		}

		/// <summary>
		/// Source serves as both value before and after; WasConversionPerformed on the result
		/// depends on the null ConvertInfo.
		/// </summary>
		private ConvertDebugInfo CreateNoConvertDebugInfo(IIdent convertSource, IIdent convertDestination)
		{
			return new ConvertDebugInfo(null, convertSource, convertDestination, null,
				SrcOperand, SrcOperand, null, false);
		}

		/// <summary>
		/// True once any callback or finalize has stored a result.
		/// </summary>
		private bool IsSuccessiveConversion
		{
			get
			{
				return m_ConvertDebugInfo != null;
			}
		}
	}
}
