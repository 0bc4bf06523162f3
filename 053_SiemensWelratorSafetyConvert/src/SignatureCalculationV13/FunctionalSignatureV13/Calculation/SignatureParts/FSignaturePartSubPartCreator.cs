/*
 * Base class for signature parts that build sub-parts; it keeps the part factory and the signature
 * factory for derived classes. It passes the signature factory's bit width and the order-invariant
 * algorithm to BaseFSignaturePart.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal abstract class FSignaturePartSubPartCreator : BaseFSignaturePart
  {
    protected IFSignaturePartFactory SignaturePartFactory { get; }

    protected IFSignatureFactory SignatureFactory { get; }

    protected FSignaturePartSubPartCreator(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement,
      string typeSuffix) : base(fElement, typeSuffix, fSignatureFactory.BitWidth, FSignatureOrderAlgorithm.OrderInvariant)
    {
      // Both factories are required, because derived parts use SignaturePartFactory and
      // SignatureFactory without further null checks.
      if (signaturePartFactory == null)
        throw new ArgumentNullException(nameof (signaturePartFactory));
      if (fSignatureFactory == null)
        throw new ArgumentNullException(nameof (fSignatureFactory));
      this.SignaturePartFactory = signaturePartFactory;
      this.SignatureFactory = fSignatureFactory;
    }
  }
}
