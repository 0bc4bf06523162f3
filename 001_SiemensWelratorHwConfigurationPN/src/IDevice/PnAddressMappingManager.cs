namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>The arguments of the address mapping actions of an I-device.</summary>
    internal static class PnAddressMappingManager
    {
        /// <summary>The virtual submodules the deletion of an address mapping removes.</summary>
        public const string ActionArgVirtualSubmodulesToDelete = "VirtualSubmodulesToDelete";
    }
}
