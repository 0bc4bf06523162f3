namespace Siemens.Welrator.Lang.Toolbox.ApplicationContext
{
    /// <summary>
    /// Determines if the current process was initiated by the Siemens.Automation.Openness library.
    /// </summary>
    public sealed class Openness : ApplicationContext<Openness>
    { }
}
