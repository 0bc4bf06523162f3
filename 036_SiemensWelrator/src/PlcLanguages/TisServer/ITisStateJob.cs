namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// A tis job that runs the jobs appended to it together.
    /// </summary>
    public interface ITisStateJob : ITisJob
    {
        TisResult AppendJob(ITisJob job);
    }
}
