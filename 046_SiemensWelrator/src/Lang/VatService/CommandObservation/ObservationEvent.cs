namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// When an observer of a command is called: as the command starts or after it was executed.
    /// </summary>
    public enum ObservationEvent
    {
        CommandStarted,
        CommandExecuted
    }
}
