namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>What kind of problem, if any, an event shows.</summary>
    public enum EventProblemType
    {
        Default,
        Error,
        Aborted,
        ParsingError,
        Alarm
    }
}
