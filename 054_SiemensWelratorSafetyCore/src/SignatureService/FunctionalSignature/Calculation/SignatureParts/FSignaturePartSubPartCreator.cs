using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature part that results in the creation of subparts and should not be calculated
  /// </summary>
  internal abstract class FSignaturePartSubPartCreator : BaseFSignaturePart
  {
    #region Properties
    /// <summary>
    /// Factory needed to get signature parts in concrete implementations
    /// </summary>
    protected IFSignaturePartFactory SignaturePartFactory
    {
      get;
    }

    /// <summary>
    /// Factory needed to create IFSignatureValue index elements for the base class
    /// </summary>
    protected IFSignatureFactory SignatureFactory
    {
      get; 
    }
    #endregion

    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartSubPartCreator
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IFEFSignatureCalculationDataProvider, the function element the signature part is concerning</param>
    /// <param name="typeSuffix">String containing the type suffix</param>
    protected FSignaturePartSubPartCreator(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement,
      string typeSuffix)
      : base(fElement, typeSuffix, fSignatureFactory.BitWidth, FSignatureOrderAlgorithm.OrderInvariant)
    {
      // Both factories are checked after the base call, because the base call already reads
      // fSignatureFactory.BitWidth; a null factory fails there first.
      if (null == signaturePartFactory)
      {
        throw new ArgumentNullException("signaturePartFactory");
      }

      if(null == fSignatureFactory)
      {
        throw new ArgumentNullException("fSignatureFactory");
      }

      // Both factories are set once here and never changed afterwards.
      SignaturePartFactory = signaturePartFactory;
      SignatureFactory = fSignatureFactory;
    }
    #endregion
  }
}
