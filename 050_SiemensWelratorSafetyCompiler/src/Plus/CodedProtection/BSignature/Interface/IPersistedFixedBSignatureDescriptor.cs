/*
 * A persisted descriptor that also records the FailsafeFixedBSignatureType of its fixed signature.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    internal interface IPersistedFixedBSignatureDescriptor : IPersistedBSignatureDescriptor
    {
        FailsafeFixedBSignatureType FixedType { get; }

    }

}
