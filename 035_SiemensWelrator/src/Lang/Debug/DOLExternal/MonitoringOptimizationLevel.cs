namespace Siemens.Welrator.Lang.Debug.DOLExternal
{
    /// <summary>
    /// How far a monitoring job optimizes its requests (the levels its users set and compare).
    /// </summary>
    public enum MonitoringOptimizationLevel
    {
        None,
        Normal,
        Disabled,
        OnRequest2,
        Off = Disabled,
    }
}
