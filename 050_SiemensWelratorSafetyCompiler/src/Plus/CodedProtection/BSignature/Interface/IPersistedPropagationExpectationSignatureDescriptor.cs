/*
 * A persisted descriptor for a propagation expectation, identified by an int index.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    internal interface IPersistedPropagationExpectationSignatureDescriptor : IPersistedBSignatureDescriptor
    {
        int ExpectationIndex { get; }
    }
}
