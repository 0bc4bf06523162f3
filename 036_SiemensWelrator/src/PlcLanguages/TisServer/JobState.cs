namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The state of a job of the test and inspection server (named by DebugValue).
    /// </summary>
    public enum JobState
    {
        Created,
        InError
    }
}
