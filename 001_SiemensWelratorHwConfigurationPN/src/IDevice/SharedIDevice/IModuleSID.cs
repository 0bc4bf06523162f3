using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// This interface represents the Module device item.
    /// </summary>
    internal interface IModuleSID : IDeviceItemSID
    {
        /// <summary>
        /// The submodules inside this module.
        /// </summary>
        IEnumerable<ISubmoduleSID> Submodules { get; }
    }
}
