namespace Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade
{
    /// <summary>
    /// The upgrade's map from the objects of the old model to the objects it made of them in the new one (the safety
    /// conversion, 053, moves attributes, links and expandos onto the new objects through it).
    /// </summary>
    public interface IUpgradeObjectMappings
    {
        /// <summary>The new object made of the old one (the old object itself where it was kept as it is).</summary>
        Siemens.Automation.ObjectFrame.ICoreObject GetNewUpgradeObjectFor(Siemens.Automation.ObjectFrame.ICoreObject oldObject);

        /// <summary>Whether the upgrade has made a new object of the old one already.</summary>
        bool IsMapped(Siemens.Automation.ObjectFrame.ICoreObject oldObject);
    }
}
