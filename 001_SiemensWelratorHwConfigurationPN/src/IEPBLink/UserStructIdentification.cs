namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>The user structures of the link's SDB: the device one is the block type and parameter data record 0.</summary>
    internal enum UserStructIdentification
    {
        Device = 0
    }
}
