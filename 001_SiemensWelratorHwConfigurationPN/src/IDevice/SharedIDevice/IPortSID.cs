using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the Port device item.
    /// </summary>
    internal interface IPortSID : ISubmoduleSID
    {
        /// <summary>
        /// Gets the interface submodule.
        /// </summary>
        IInterfaceSubmoduleSID InterfaceSubmodule { get; }
    }
}
