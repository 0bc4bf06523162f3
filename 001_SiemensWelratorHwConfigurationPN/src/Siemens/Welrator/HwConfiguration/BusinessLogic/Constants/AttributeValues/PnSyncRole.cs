namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Sync Role attribute.</summary>
    public enum PnSyncRole
    {
        Master = 0,
        Off = 1,
        NoSync = 2
    }
}
