namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Kinds of D-signature values used during code generation.
    /// </summary>
    public enum DSignatureType
    {
        Signature,
        SignatureTemp,
        Offset,
        Add,
        Sub,
        Corr
    }
}
