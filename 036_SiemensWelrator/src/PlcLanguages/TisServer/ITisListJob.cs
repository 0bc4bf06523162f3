namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;

    /// <summary>
    /// A tis job that holds a list of jobs.
    /// </summary>
    public interface ITisListJob : ITisJob
    {
        ITisJobList GetJobList();
    }
}
