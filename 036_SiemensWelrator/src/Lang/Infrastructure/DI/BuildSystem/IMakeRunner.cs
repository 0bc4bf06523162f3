namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    /// <summary>
    /// Runs the make of one software target, as the build system's runner factory configures it for a compile.
    /// </summary>
    public interface IMakeRunner
    {
    }
}
