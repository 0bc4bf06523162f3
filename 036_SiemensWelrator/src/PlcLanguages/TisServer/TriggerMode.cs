namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// How a trigger of the test and inspection server fires (named by DebugTrendJob).
    /// </summary>
    public enum TriggerMode
    {
        Polling
    }
}
