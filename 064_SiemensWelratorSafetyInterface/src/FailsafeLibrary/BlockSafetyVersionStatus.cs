namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Indicates the state of the safety version of a library block.
    /// </summary>
    public enum BlockSafetyVersionStatus
    {
        /// <summary>
        /// Indicates that the safety version of the library block was correct or not applicable for the corresponding library block.
        /// </summary>
        CorrectVersion = 0,

        /// <summary>
        /// Indicates that the safety version of the library block was wrong for the corresponding library block.
        /// </summary>
        WrongVersion,

        /// <summary>
        /// Indicates that the safety version of the library block was undefined.
        /// </summary>
        Undefined,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Compatible = 3,
        Compliant = 4,
        FullyCompliant = 5,
        NotSafetyCompliant = 6,
        RevisionDeviates = 7,
        Valid = 8,
    }
}
