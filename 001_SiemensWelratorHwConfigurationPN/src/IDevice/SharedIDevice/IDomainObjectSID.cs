using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents a base interface for all domain objects. 
    /// Every domain object which is not an attribute should derive from this interface.
    /// </summary>
    internal interface IDomainObjectSID
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the core object.
        /// </summary>
        ICoreObject CoreObject { get; }

        /// <summary>
        /// Gets the config object.
        /// </summary>
        IConfigBase ConfigObject { get; }

        /// <summary>
        /// Gets the core or config object.
        /// </summary>
        /// <value>
        /// The core or config object.
        /// </value>
        CoreOrConfigObject CoreOrConfigObject { get; }

        /// <summary>
        /// Gets the HWCN basics facade.
        /// </summary>
        IHwcnBasicsFacade HwcnBasicsFacade { get; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        IDomainObjectSID Parent { get; }

        /// <summary>
        /// Gets the device.
        /// </summary>
        IDeviceSID Device { get; }
    }
}
