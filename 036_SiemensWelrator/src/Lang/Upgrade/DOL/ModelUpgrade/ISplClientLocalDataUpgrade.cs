namespace Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade
{
    public interface ISplClientLocalDataUpgrade
    {
        /// <summary>The log the upgrade writes its messages to (the safety convert writes its own there too).</summary>
        Siemens.Welrator.Lang.Upgrade.DOL.IUpgradeLog UpgradeLog { get; }
    }
}
