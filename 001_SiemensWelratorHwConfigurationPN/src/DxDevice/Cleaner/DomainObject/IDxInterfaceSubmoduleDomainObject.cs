using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;
using System.Collections.Generic;
using PnIoFrameClass = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoFrameClass;
using PnIrtSyncRole = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIrtSyncRole;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject
{
    /// <summary>
    /// Represents the DX interface submodule as domain object.
    /// </summary>
    internal interface IDxInterfaceSubmoduleDomainObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is provider.
        /// </summary>
        bool IsProvider { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is consumer.
        /// </summary>
        bool IsConsumer { get; set; }

        /// <summary>
        /// Gets or sets the PN IRT sync role.
        /// </summary>
        PnIrtSyncRole PnIrtSyncRole { get; set; }

        /// <summary>
        /// Gets or sets the PN IO frame class.
        /// </summary>
        PnIoFrameClass PnIoFrameClass { get; set; }

        /// <summary>
        /// Gets the direct data exchange objects.
        /// </summary>
        IEnumerable<IDirectDataExchangeDomainObject> DirectDataExchangeObjects { get; }

        /// <summary>
        /// Gets the virtual devices.
        /// </summary>
        IEnumerable<IDxVirtualDeviceDomainObject> VirtualDevices { get; }
    }
}
