namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The event a trigger of the test and inspection server fires on (named by DebugTrendJob).
    /// </summary>
    public enum TriggerEvent
    {
        CyclicExecutionPoll
    }
}
