namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Reads the addresses of the modules of a working context.</summary>
    public interface IAddressDataAccessService
    {
        /// <summary>The addresses of the module (inputs first, by start address).</summary>
        IEnumerable<IPropertyContainer> GetAddresses(ICoreObject module);
    }
}
