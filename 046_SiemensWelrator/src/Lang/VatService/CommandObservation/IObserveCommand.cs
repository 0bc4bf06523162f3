namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// The observe command, as its users call it.
    /// </summary>
    public interface IObserveCommand
    {
    }
}
