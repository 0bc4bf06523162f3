namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Compare State.
    /// </summary>
    public enum FailsafeCompareState
    {
        /// <summary>
        /// unknown - not used
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Both objects exist and has equal signatures and no equality check is made
        /// </summary>
        SignatureEqual,

        /// <summary>
        /// Both objects exist and have different signatures and no equality check is made
        /// </summary>
        SignatureDifferent,

        /// <summary>
        /// Object is only available in the offline project 
        /// </summary>
        OnlyOffline,

        /// <summary>
        /// Object is only available in the online PLC
        /// </summary>
        OnlyOnline,

        /// <summary>
        /// Both objects exist and were found to be equal without using the signature
        /// </summary>
        Equal,

        /// <summary>
        /// Both objects exist and no equality is made, for example because of the status "error"
        /// </summary>
        Different
    }
}
