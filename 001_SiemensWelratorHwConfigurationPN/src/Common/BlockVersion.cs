namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Versions of the parameter blocks: high byte major, low byte minor (0x0100 is 1.0).</summary>
    internal enum BlockVersion
    {
        BlockVersion10 = 0x0100,
        BlockVersion11 = 0x0101
    }
}
