namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>The VLAN user priority of IOCR frames by RT class.</summary>
    internal enum UserPriority
    {
        RTClass1 = 6
    }
}
