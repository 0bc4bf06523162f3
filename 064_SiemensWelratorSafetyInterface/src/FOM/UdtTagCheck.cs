namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Result of the check of a tag of a user data type.
    /// </summary>
    public enum UdtTagCheck
    {
        /// <summary>
        /// Any value other than 0 names the first check that failed.
        /// </summary>
        NoError = 0,
        ChannelLayoutError = 1,
        NoValidValueAfterStartAddress = 2,
        EndAddressAfterModuleEnd = 3,
        UdtEmpty = 4,
        UdtDoesNotContainOnlyFudts = 5,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        FailsafeStructCoversNoBit = 6,
        FailsafeStructCoversOuterModule = 7,
        NotApplicable = 8,
        Ok = 9,
        UdtIsNotChannelName = 10,
        UdtNotFailsafeCompliant = 11,
        UdtStructureDoesNotFittoCpuChannelStructure = 12,
    }
}
