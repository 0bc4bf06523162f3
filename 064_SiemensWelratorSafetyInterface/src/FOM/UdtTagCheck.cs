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
    }
}
