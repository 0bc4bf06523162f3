using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject
{
    /// <summary>
    /// Represents the DX virtual device as domain object.
    /// </summary>
    internal interface IDxVirtualDeviceDomainObject : IDxDomainObjectRemovable
    {
        /// <summary>
        /// Gets the virtual modules.
        /// </summary>
        IEnumerable<IDxVirtualModuleDomainObject> VirtualModules { get; }
    }
}
