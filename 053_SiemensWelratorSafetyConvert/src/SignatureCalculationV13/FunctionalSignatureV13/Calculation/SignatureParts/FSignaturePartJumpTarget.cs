/*
 * Derives a jump element's signature from the name of its target label alone. A fresh CRC takes
 * the name, and its end value is stored as this part's signature, so two jumps to the same label
 * name get equal values.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the jump target
	/// </summary>
	internal class FSignaturePartJumpTarget : FSignaturePartToCalculate
	{
		public FSignaturePartJumpTarget(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) 
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.JumpProperties))
		{
		}

		public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
		{
            var crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

            // ConcerningElement is cast without a check, so a non-jump element throws
            // InvalidCastException when it is calculated, not when it is constructed.
            crc.CalcFuncSigCRC_NextValue(((IJumpFSignatureCalculationDataProvider) ConcerningElement).TargetLabelName);
			m_SignatureValue = crc.CalcFuncSigCRC_End();
			return true;
		}
	}
}
