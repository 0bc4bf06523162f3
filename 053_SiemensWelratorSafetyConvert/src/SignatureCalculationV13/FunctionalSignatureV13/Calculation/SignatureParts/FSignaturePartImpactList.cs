/*
 * Adds the element's impact signature part as the only subpart, so that part becomes an observed
 * dependency and the graph sort orders it before this one. No calculation of its own is defined
 * here.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the impact list
	/// </summary>
	internal class FSignaturePartImpactList : FSignaturePartToCalculate
	{
		public FSignaturePartImpactList(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ImpactList))
		{
			// fElement is cast without a check, so an element lacking
			// IFSignatureCalculationPartProvider throws InvalidCastException in the constructor.
			AddSignaturePart(((IFSignatureCalculationPartProvider) fElement).GetImpactSignaturePart());
		}
	}
}
