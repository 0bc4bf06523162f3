namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// The observation event, as its users build and read it.
    /// </summary>
    public class ObservationEvent
    {
    }
}
