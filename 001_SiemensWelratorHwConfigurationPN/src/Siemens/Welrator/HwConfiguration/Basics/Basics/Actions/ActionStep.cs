namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Step numbers of an action's phases: preparing, the main work (a copy's), completing.</summary>
    public enum ActionStep
    {
        Prepare = 1000,
        CopyMain = 5000,
        Complete = 9000
    }
}
