/*
 * Supplies an operator element's identifier as a ready-made part signature, wrapped into a
 * signature value by the factory, with no CRC calculation of its own. The constructor accepts only
 * operator data providers, which the casts in PartSignature and DataForVisualization rely on.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartOperator : FSignaturePartSubPartCreator
  {
    /// <summary>
    /// The type suffix passed to the base is the abbreviation of FSignaturePartType.IdentityValue.
    /// </summary>
    public FSignaturePartOperator(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.IdentityValue))
    {
      IOperatorSignatureCalculationDataProvider flag = fElement as IOperatorSignatureCalculationDataProvider;
      if (flag == null)
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartOperator needs an operator as source element");
    }

    public override bool HasPartSignature => true;

    /// <summary>
    /// A new signature value is built from the operator identifier on every read.
    /// </summary>
    public override IFSignatureValue PartSignature => SignatureFactory.CreateFSignatureValue(((IOperatorSignatureCalculationDataProvider) ConcerningElement).GetOperatorIdentifier());

    protected override string DataForVisualization => ((IOperatorSignatureCalculationDataProvider) ConcerningElement).GetDebugInfo();

    protected override bool HasDataForVisualization => true;
  }
}
