namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject
{
    /// <summary>A virtual submodule of direct data exchange as the cleaner of obsolete DX objects sees it (it deletes it as it does the module).</summary>
    internal interface IDxVirtualSubmoduleDomainObject : IDxDomainObjectRemovable
    {
    }
}
