namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    /// <summary>The flags of an address entry of the SDB address table.</summary>
    internal enum AddressFlag : uint
    {
        /// <summary>The first address entry of a module (the later entries of the module carry 0).</summary>
        StartOfModule = 1
    }
}
