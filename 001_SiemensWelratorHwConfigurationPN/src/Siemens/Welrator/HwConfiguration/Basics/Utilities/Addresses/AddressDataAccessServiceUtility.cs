namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    using System.Linq;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>Reads single addresses of a module through an <see cref="IAddressDataAccessService"/>.</summary>
    public static class AddressDataAccessServiceUtility
    {
        /// <summary>
        /// The module's first output address for <see cref="IoType.Output"/>, else its first input address (as
        /// <see cref="AddressUtility.GetAddressObjectsOfModule"/> tells them apart); null where it has none.
        /// </summary>
        public static IPropertyContainer GetAddress(IAddressDataAccessService dataAccessService, ICoreObject module, IoType ioType)
        {
            if (dataAccessService == null || module == null)
            {
                return null;
            }
            return dataAccessService.GetAddresses(module).FirstOrDefault(address =>
                (address.GetIoType(IoType.None) == IoType.Output) == (ioType == IoType.Output));
        }
    }
}
