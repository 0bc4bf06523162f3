/*
 * Collects the element signatures of all elements assigned to a label, that is the contents of a
 * basic block, as sub-parts. The constructor requires the element to be an IBasicBlock of
 * functional elements and adds the sub-parts straight away. No calculation override exists, so
 * combining them is left to the base class.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartLabelAssignedElements : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartLabelAssignedElements(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LabelAssignedElements))
    {
      // The as-cast plus null test makes an element of the wrong type fail with
      // FunctionalSignatureCalculationException, not with InvalidCastException.
      IBasicBlock<IFunctionalElement> block = fElement as IBasicBlock<IFunctionalElement>;
      if (block == null)
      {
        throw new FunctionalSignatureCalculationException("The given element must be of type IBasicBlock");
      }

      AddSubElementsAsPart(block);
    }

    /// <summary>
    /// Sub-parts are added in the block's enumeration order; an empty block adds none.
    /// </summary>
    private void AddSubElementsAsPart(IEnumerable<IFunctionalElement> container)
    {
      foreach (IFunctionalElement element in container)
      {
        // Elements based on unconnected parameters are skipped, so they never contribute to this
        // part.
        if (!(element is IUnconnectedParameterBased))
        {
          AddSignaturePart(element.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
        }
      }
    }
    #endregion    

  }
}
