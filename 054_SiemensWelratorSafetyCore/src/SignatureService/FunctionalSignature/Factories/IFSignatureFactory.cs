using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
  internal interface IFSignatureFactory
  {
    #region Factory methods for signature providers

    /// <summary>
    /// Creates an FSignatureProvider which calculates itself the corresponding signature.
    /// The signature is expected to be already calculated during the generation of the target signature
    /// which is not available any more during library protection because corresponding user fbs are not available at all.
    /// Another situation is that a valid signature is not available because the link was deleted by the
    /// FB-Unlinker.
    /// </summary>
    /// <param name="fElement">functional element belonging to the fsignature provider.</param>
    /// <param name="sigType">signature type.</param>
    IFSignatureProvider CreateForReferenceObjectToLocalSignature(IFunctionalElement fElement, FSignatureType sigType);

    #endregion

    #region Factory methods for FSignatureCompilerStorage

    /// <summary>
    /// Returns the FSignatureCompilerStorage instance of the factory.
    /// </summary>
    IFunctionalSignatureCompilerStorage FunctionalSignatureCompilerStorage {get;}

    #endregion

    #region Factory methods for signature values

    /// <summary>
    /// mayBeZero tells the signature whether zero is allowed as a value.
    /// </summary>
    IFSignature CreateForConcreteElementFSignature(IFunctionalElement fElement, FSignatureType sigType, bool mayBeZero);

    IFSignatureContainer CreateFSignatureContainer(IFunctionalElement fElement, SignatureValidity validSignatures);

    #endregion

    #region Other factory methods

    /// <summary>
    /// Changing the algorithm or bit width reinitializes the factory, so signatures made before the
    /// call may no longer match ones made after it.
    /// </summary>
    void ChangeSignatureParametersAndReinitialize(FSignatureAlgorithm algorithm, FSignatureBitWidth bitWidth);

    /// <summary>
    /// Resets only the signatures of the given type; ResetAllSignatures covers every type.
    /// </summary>
    void ResetSignatures(FSignatureType signatureType);



    void ResetAllSignatures();

    #endregion

    #region Properties of the interface

    /// <summary>
    /// Returns the configured bit width for the signatures.
    /// </summary>
    FSignatureBitWidth BitWidth {get;}

    #endregion

    #region Factory method for signature value objects.

    /// <summary>
    /// An empty value is kept apart from a value created from zero.
    /// </summary>
    IFSignatureValue GetEmptySignatureValue();

    /// <summary>
    /// Overloads for int, uint and ulong. How a value wider than BitWidth is handled is left to the
    /// implementation.
    /// </summary>
    IFSignatureValue CreateFSignatureValue(int value);

    IFSignatureValue CreateFSignatureValue(uint value);

    IFSignatureValue CreateFSignatureValue(ulong value);


    #endregion

    /// <summary>
    /// Creates a new protection signature calculator.
    /// </summary>
    IFSignatureCrc CreateFSignatureCrc(FSignatureTypeGroup fSignatureTypeGroup);

    /// <summary>
    /// Creates a new general protection signature calculator.
    /// </summary>
    IFSignatureCrc CreateFSignatureCrc(FSignatureOrderAlgorithm orderAlgorithm = FSignatureOrderAlgorithm.OrderInvariant);

    /// <summary>
    /// Mappings depending to given FSignature Variants.
    /// </summary>
    IFSignatureTypeGroupMappings FSignatureTypeGroupMappings { get; }

    /// <summary>
    /// Provides compensation values depending to the specific element.
    /// If the element is of type <see cref="IBlockFunctionalElement"/> it returns only a for given signature type specific
    /// one, otherwise it also returns the signatures for the operand and the operation with the summed code signature.
    /// </summary>
    /// <param name="element">functional element instance</param>
    /// <returns>SignatureProivder instance</returns>
    IFSignatureCompensationValueProvider GetFSignatureCompensationValueProvider(IFunctionalElement element);

    /// <summary>
    /// Provides compensation values.
    /// </summary>
    /// <returns>SignatureProivder Instance</returns>
    IInterfaceCompensationValueProvider GetInterfaceCompensationValueProvider();
  }
}
