namespace Siemens.Welrator.Lang.Debug.DOLExternal
{
    /// <summary>
    /// The monitoring optimization level, as its users build and read it.
    /// </summary>
    public class MonitoringOptimizationLevel
    {
    }
}
