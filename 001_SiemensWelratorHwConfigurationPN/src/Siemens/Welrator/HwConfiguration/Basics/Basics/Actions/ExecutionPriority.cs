namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The priority a multicast method handler is registered with: low (200, as the property view control ids are asked) before the default handlers (5000).</summary>
    public enum ExecutionPriority
    {
        Low = 200,
        Normal = 5000
    }
}
