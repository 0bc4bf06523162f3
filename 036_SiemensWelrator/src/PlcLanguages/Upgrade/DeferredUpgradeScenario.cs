namespace Siemens.Welrator.PlcLanguages.Upgrade
{
    /// <summary>
    /// The situations in which an upgrade of the PLC languages is deferred.
    /// </summary>
    public enum DeferredUpgradeScenario
    {
        General,
        OnlineUpgradeWhileLoad
    }
}
