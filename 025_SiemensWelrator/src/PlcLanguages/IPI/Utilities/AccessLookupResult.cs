namespace Siemens.Welrator.PlcLanguages.IPI.Utilities
{
    /// <summary>
    /// Lookup results for an ap0 access off a given member.
    /// </summary>
    public enum AccessLookupResult : byte
    {
        /// <summary>
        /// No area information was supplied to member's xml.
        /// </summary>
        NotAvailable,

        /// <summary> An entry matching the provided object key could not be found in the targeting store file. </summary>
        NotFound,

        /// <summary>
        /// member's size is too small to hold the provided offset.
        /// </summary>
        OutOfRange,

        /// <summary>
        /// found valid area info.
        /// </summary>
        Ok,

        /// <summary>
        /// member offset is inside the cache member.
        /// To resolve correct offset information for that member, find the corresponding top-level member instead.
        /// </summary>
        InsideMember,
        // Members the callers name that this copy lacked.
        ArrayAccess = 5,
        DataNotAvailable = 6,
    }
}
