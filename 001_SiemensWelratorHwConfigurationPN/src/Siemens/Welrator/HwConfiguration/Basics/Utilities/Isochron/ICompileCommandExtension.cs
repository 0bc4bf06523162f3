namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>Tells whether a compile runs, and when one finished.</summary>
    public interface ICompileCommandExtension
    {
        bool CompileIsRunning { get; }

        event CompileEventHandler CompileFinished;
    }
}
