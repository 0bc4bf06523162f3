namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
    /// <summary>
    /// A fixed B-signature that is written to and read from the block's XML.
    /// </summary>
    internal interface IPersistedFixedBSignature : IPersistedBSignature, IFixedBSignature
    {
    }
}
