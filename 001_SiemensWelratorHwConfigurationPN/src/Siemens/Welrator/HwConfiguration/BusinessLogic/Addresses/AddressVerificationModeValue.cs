namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>What an address verification is to do (the value of <see cref="AddressVerificationMode.ObjectName"/>).</summary>
    public enum AddressVerificationModeValue
    {
        /// <summary>List the addresses (and the free ranges) of the addressee.</summary>
        AddressList
    }
}
