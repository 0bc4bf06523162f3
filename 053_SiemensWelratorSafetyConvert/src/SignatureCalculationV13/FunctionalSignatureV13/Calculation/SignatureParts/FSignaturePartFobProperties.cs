/*
 * Hashes the scheduling properties of a fob element into one CRC: event class, cycle time, phase
 * shift and priority. The CRC's final value becomes this part's signature. The constructor rejects
 * every other element type, which keeps the later casts valid.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the fob properties
	/// </summary>
	internal class FSignaturePartFobProperties : FSignaturePartToCalculate
	{
		public FSignaturePartFobProperties(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) 
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.FOBProperties))
		{
            // Checking here makes a wrong element fail at construction with a
            // FunctionalSignatureCalculationException, rather than with an InvalidCastException
            // during calculation.
            if (!(fElement is IFobFSignatureCalculationDataProvider))
            {
                throw new FunctionalSignatureCalculationException("An instance of FSignaturePartFobProperties needs a fob as source element");
            }
		}
		
        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
		{
            // A fresh CRC is created on each call, so the result starts from the factory's initial
            // state and not from an earlier run.
            var crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

            // The order of the four values is part of the signature, and swapping them changes the
            // CRC. The last three values are cast to UInt32 first.
            crc.CalcFuncSigCRC_NextValue(((IFobFSignatureCalculationDataProvider)ConcerningElement).EventClass);
            crc.CalcFuncSigCRC_NextValue((UInt32) ((IFobFSignatureCalculationDataProvider) ConcerningElement).CycleTime);
            crc.CalcFuncSigCRC_NextValue((UInt32) ((IFobFSignatureCalculationDataProvider) ConcerningElement).PhaseShift);
            crc.CalcFuncSigCRC_NextValue((UInt32) ((IFobFSignatureCalculationDataProvider) ConcerningElement).Priority);
            
            m_SignatureValue = crc.CalcFuncSigCRC_End();
            return true;
		}
	}
}
