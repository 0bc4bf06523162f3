namespace Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade
{
    public interface ISplClientModelUpgrade
    {
        /// <summary>The log the upgrade writes its messages to (the safety convert writes its own there too).</summary>
        Siemens.Welrator.Lang.Upgrade.DOL.IUpgradeLog UpgradeLog { get; }

        /// <summary>The old model's objects and the new objects the upgrade made of them (053's model conversion reads it).</summary>
        IUpgradeObjectMappings ObjectMappings { get; }

        /// <summary>The upgrade's one-to-one conversion of a client's objects (053's model conversion takes its default data type converter).</summary>
        Siemens.Welrator.Lang.Upgrade.DOL.UpgradeService.Configuration.ModelMapping.INullConvertFactory NullConvertFactory { get; }
    }
}
