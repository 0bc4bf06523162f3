namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>The setting of an address verification that says what it is to do.</summary>
    public static class AddressVerificationMode
    {
        /// <summary>The name of the setting in <see cref="IAddressVerificationSet.ChangedAttributes"/>.</summary>
        public const string ObjectName = "AddressVerificationMode";
    }
}
