namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Sync Domain Configuration attribute.</summary>
    public enum PnSyncDomainConfiguration
    {
        IRTflexEnabled = 0,
        IRTtopEnabled = 1
    }
}
