namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    /// <summary>
    /// A propagation expectation signature that is written to and read from the block's XML.
    /// </summary>
    internal interface IPersistedPropagationExpectationSignature : IPersistedBSignature, IPropagationExpectationSignature
    {
    }
}
