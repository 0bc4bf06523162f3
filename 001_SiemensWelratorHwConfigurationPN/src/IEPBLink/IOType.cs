namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>The system data blocks of the link's "SystemDataList", by their number (the name of the list's child).</summary>
    internal enum IOType
    {
        SDB2000 = 2000
    }
}
