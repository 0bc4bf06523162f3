namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The block types an SDB strategy gives the version of (<c>GetBlockVersion</c>): 0 the address (slot) entries.</summary>
    internal enum BlockVersionNumber
    {
        AddressEntry = 0
    }
}
