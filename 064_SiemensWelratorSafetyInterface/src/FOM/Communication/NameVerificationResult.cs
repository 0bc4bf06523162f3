namespace Siemens.Welrator.Safety.Interface.FOM.Communication
{
    /// <summary>
    /// Result of the verification of a communication name.
    /// </summary>
    public enum NameVerificationResult
    {
        /// <summary>
        /// Only Ok counts as a valid name; every other value is a reason the name was rejected.
        /// </summary>
        Ok = 0,
        Empty = 1,
        InvalidCharacters = 2,
        TooLong = 3,
        CommNameNotUnique = 4,
        BlockNameNotUnique = 5,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        NotUnique = 6,
        Valid = 7,
    }
}
