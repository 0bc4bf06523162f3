/*
 * Collects the element signatures of everything assigned to a label's basic block as subparts, so
 * that each one is sorted and calculated before this part. Only basic block elements are accepted.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the elements assigned to a label
	/// </summary>
	internal class FSignaturePartLabelAssignedElements : FSignaturePartToCalculate
	{
		public FSignaturePartLabelAssignedElements(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) 
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LabelAssignedElements))
		{
			// An element of any other kind throws FunctionalSignatureCalculationException here, so
			// the enumeration below always has a container.
			var bb = fElement as IBasicBlock<IFunctionalElement>;

			if (bb == null)
			{
				throw new FunctionalSignatureCalculationException("The given element must be of type IBasicBlock");
			}

			AddSubElementsAsPart(bb);
		}

		private void AddSubElementsAsPart(System.Collections.Generic.IEnumerable<IFunctionalElement> container)
		{
			foreach (IFunctionalElement functionalElement in container)
			{
				// Elements that are IUnconnectedParameterBased are skipped and add nothing to this
				// part. All other elements are added in the block's enumeration order.
				if (!(functionalElement is IUnconnectedParameterBased))
				{
					// AsPart turns each element's ElementSignature into a part, which this part
					// then observes.
					AddSignaturePart(functionalElement.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
				}
			}
		}
	}
}
