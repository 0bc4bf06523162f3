/*
 * Computes the interface signature of a block element by giving a fresh CRC and the element's
 * block to an injected calculator. It also exposes the block's value elements, taken from an
 * external container, for visualization. Both calculation and display depend on the concerning
 * element being a block data provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the block interface
	/// </summary>
	internal class FSignaturePartBlockInterface : FSignaturePartToCalculate, IPartValueElementsProvider
	{
        private readonly IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;
		private readonly IPartValueElementsContainer m_ChildContainerExternal;

		public FSignaturePartBlockInterface(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator, IPartValueElementsContainer childContainerExternal)
			: base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.Interface))
		{
			if (blockInterfaceSignatureCalculator == null) throw new ArgumentNullException("blockInterfaceSignatureCalculator");

            m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
			// The visualization members call into this container, so it must be non-null for them
			// to work.
			m_ChildContainerExternal = childContainerExternal;
		}

		public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
		{
			var dataProviders = ConcerningElement as IBlockFSignatureCalculationDataProvider;

			if (dataProviders != null)
			{
				// The calculator runs only when the part reports that it needs a value and has
				// none yet. Either way a block provider yields true, so a skipped calculation
				// still counts as success.
				if (NeedsCalculation && !IsCalculated)
				{
                    var crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

					m_SignatureValue = m_BlockInterfaceSignatureCalculator.CalculateInterfaceSignature(crc, dataProviders.GetFBlock(), signatureTypeGroup);
				}
				return true;
			}
			
			// An element that is not a block provider yields false and leaves the signature value
			// untouched.
			return false;
		}

		/// <summary>
		/// ConcerningElement is cast directly, so an element that is not a block provider throws
		/// InvalidCastException here instead of reporting that there is no data.
		/// </summary>
		protected override bool HasDataForVisualization { get { return m_ChildContainerExternal.GetValueElements(((IBlockFSignatureCalculationDataProvider) ConcerningElement).GetFBlock()).Any();  } }
		protected override string DataForVisualization
		{
			get 
			{ 
				// Each value element becomes text, and the texts are joined by a comma and a
				// newline; for two elements "a" and "b" the result is "a, \nb".
				return string.Join(", \n", m_ChildContainerExternal.GetValueElements(((IBlockFSignatureCalculationDataProvider) ConcerningElement).GetFBlock()).Select(t => t.ToString()));
			}
		}

		public IEnumerable<IVisualizationFormatterConsumer> ValueElements
		{
			get
			{
				var localElement = ((IBlockFSignatureCalculationDataProvider) ConcerningElement).GetFBlock();
				return m_ChildContainerExternal.GetValueElements(localElement);
			}
		}
	}
}
