namespace Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade
{
    /// <summary>
    /// A verification client of the safety conversion: after the safety upgrade plugin has run one of its three upgrade
    /// steps on a target, each client loaded for it is given the same step with the same arguments.
    /// </summary>
    public interface ISafetyConvertTestVerification
    {
        void UpgradeGlobalDataOfSplClient(Siemens.Automation.ObjectFrame.ICoreObject target, ISplClientGlobalDataUpgrade splClientGlobalDataUpgrade);

        void UpgradeLocalDataOfSplClient(Siemens.Automation.ObjectFrame.ICoreObject target, ISplClientLocalDataUpgrade splClientLocalDataUpgrade);

        void UpgradeModelOfSplClient(Siemens.Automation.ObjectFrame.ICoreObject target, SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade);
    }
}
