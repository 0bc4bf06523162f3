namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Versions of the media-redundancy parameter blocks: high byte major, low byte minor (0x0100 is 1.0).</summary>
    internal enum IoParaVersions
    {
        IoParaVersion10 = 0x0100,
        IoParaVersion11 = 0x0101
    }
}
