namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject
{
    /// <summary>
    /// Represents the DX virtual module as domain object.
    /// </summary>
    internal interface IDxVirtualModuleDomainObject : IDxDomainObjectRemovable
    {
        /// <summary>
        /// Gets the virtual submodule.
        /// </summary>
        IDxVirtualSubmoduleDomainObject VirtualSubmodule { get; }
    }
}
