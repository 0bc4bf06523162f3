namespace Siemens.Welrator.Lang.Blocks.Services.Notification
{
    /// <summary>
    /// Observes the structures of a controller and passes their changes on to many listeners.
    /// </summary>
    internal interface IMuxPlcObserver
    {
    }
}
