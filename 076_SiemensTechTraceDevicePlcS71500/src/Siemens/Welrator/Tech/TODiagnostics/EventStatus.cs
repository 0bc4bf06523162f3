namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>Whether an alarm came in or went.</summary>
    public enum EventStatus
    {
        ComesIn,
        Goes
    }
}
