namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Type of a consistent state.
    /// If a block is consistent then we chack if the signature in F-Programm matches the signature in the 
    /// instance data block. 
    /// </summary>
    public enum FailsafeConsistencyType
    {
        /// <summary>
        /// Unknown state.
        /// </summary>
        UnKnown,

        /// <summary>
        /// A block is changed in the F-Programm, but the instance data block is still consistent 
        /// due to a wrong signature.
        /// </summary>
        Offline,

        /// <summary>
        /// A block is changed online, but the instance data block is still consistent with the changed block
        /// due to a wrong signature.This case exists parallel to the good one.
        /// </summary>
        Online,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Safety = 3,
    };
}
