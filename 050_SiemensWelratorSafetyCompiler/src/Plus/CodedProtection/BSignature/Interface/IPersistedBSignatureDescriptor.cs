/*
 * CreateSignature builds an IPersistedBSignature from an int value, and the descriptor also
 * exposes its determiner and local constant definition.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface {
  internal interface IPersistedBSignatureDescriptor : IPersistedBSignatureChange, ISignatureDescriptorBase {

    IPersistedBSignature CreateSignature(int bSignatureValue);

    IPersistedSignatureDescriptorDeterminer DescriptorDeterminer { get; }

    LocalConstantDefinition LocalConstantDefinition { get; }

  }
}
