namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The values of the interface attribute that tells whether the SDB 2002 carries the IRT data as data records.</summary>
    internal enum PnIRTDataSdb2002 : uint
    {
        No = 0,
        Yes = 1
    }
}
