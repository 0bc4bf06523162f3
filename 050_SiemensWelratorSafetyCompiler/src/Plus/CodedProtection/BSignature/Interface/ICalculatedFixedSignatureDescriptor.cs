/*
 * A calculated signature descriptor that also states its fixed B signature type, the same type
 * that IFixedBSignatureDeterminer returns.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    internal interface ICalculatedFixedSignatureDescriptor : ICalculatedSignatureDescriptor, ISignatureDescriptorBase
    {
        FailsafeFixedBSignatureType FixedType { get; }
    }
}
