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
        Corr,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AddDCorrSignature = 6,
        Calculated = 7,
        CalleDRef = 8,
        Correction = 9,
        DCorrectionMemberBitD = 10,
        IecBoolTemp = 11,
        Max = 12,
        Min = 13,
        NoTimer = 14,
        Summation = 15,
        TempD = 16,
        Timer = 17,
    }
}
