namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>Creates addresses of the modules of a working context (for the functions' own use).</summary>
    public interface IAddressInternalDataAccessService : IAddressDataAccessService
    {
        /// <summary>A new address of the IO type for the module, its start not set yet; null for no module.</summary>
        IPropertyContainer CreateAddress(ICoreObject module, IoType ioType);
    }
}
