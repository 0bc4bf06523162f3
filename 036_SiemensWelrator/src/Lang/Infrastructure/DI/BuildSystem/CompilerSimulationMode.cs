namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    /// <summary>
    /// How the stand-in entity compiler of the parallel make simulates compiling: not at all, with times
    /// taken from the legacy compile, or as configured by hand.
    /// </summary>
    public enum CompilerSimulationMode
    {
        Disabled,
        AutomatedLegacyBased,
        ManuelConfigurable
    }
}
