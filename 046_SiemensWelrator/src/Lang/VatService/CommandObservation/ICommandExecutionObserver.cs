namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// Watches the command processor for the commands registered with it, when they start or when
    /// they have been executed.
    /// </summary>
    internal interface ICommandExecutionObserver
    {
        void Register(string commandId, ObservationEvent forEvent);

        void UnRegister(string commandId, ObservationEvent fromEvent);
    }
}
