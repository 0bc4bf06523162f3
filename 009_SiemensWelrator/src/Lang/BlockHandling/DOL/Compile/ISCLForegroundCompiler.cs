namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// The foreground compiler of the structured text language (SCL): compiles a block while it is edited.
    /// </summary>
    public interface ISCLForegroundCompiler
    {
    }
}
