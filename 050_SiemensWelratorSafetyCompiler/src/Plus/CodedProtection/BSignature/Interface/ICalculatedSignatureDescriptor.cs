namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface {
  /// <summary>
  /// A signature descriptor containing the complete information so that the signature value can be calculated from
  /// these data.
  /// </summary>
  internal interface ICalculatedSignatureDescriptor : ISignatureDescriptorBase {

    /// <summary>
    /// Gets the identification data as described in the safety manual
    /// </summary>
    byte[] GetIdentificationData();

    /// <summary>
    /// Gets a value to be added to ordinary signature values (a.k.a. transient values)
    /// </summary>
    int GetAdditionalIntegrationValue(int signatureValueRaw);
  }


  /// <summary>
  /// Descriptor that also carries the propagation index and functional signature, so the value can
  /// be computed without stored state.
  /// </summary>
  internal interface ICalculatedPropagationSignatureDescriptor : ICalculatedSignatureDescriptor, ISignatureDescriptorBase {

    int ExpectationIndex { get; }

    ulong FunctionalSignature { get; }
  }
}
