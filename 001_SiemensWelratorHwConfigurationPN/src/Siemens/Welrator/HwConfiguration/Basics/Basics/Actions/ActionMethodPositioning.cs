namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Where a multicast method handler runs among the others (its priority): before, with or after the default handlers (5000).</summary>
    public enum ActionMethodPositioning
    {
        BeforeDefault = 1000,
        Default = 5000,
        AfterDefault = 9000
    }
}
