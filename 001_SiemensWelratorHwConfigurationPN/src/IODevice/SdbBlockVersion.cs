namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Versions of the blocks of a system data block: high byte major, low byte minor (0x0100 is 1.0, as a record's default).</summary>
    internal enum SdbBlockVersion
    {
        V1_0 = 0x0100,
        V1_1 = 0x0101,
        V1_2 = 0x0102
    }
}
