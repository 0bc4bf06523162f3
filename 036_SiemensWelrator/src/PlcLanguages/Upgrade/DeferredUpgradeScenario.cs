namespace Siemens.Welrator.PlcLanguages.Upgrade
{
    /// <summary>
    /// The situations in which an upgrade of the PLC languages is deferred.
    /// </summary>
    public enum DeferredUpgradeScenario
    {
        General,
        OnlineUpgradeWhileLoad,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BlockCompare = 2,
    }
}
