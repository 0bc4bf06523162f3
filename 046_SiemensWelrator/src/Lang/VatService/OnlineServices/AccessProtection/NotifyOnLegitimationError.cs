namespace Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection
{
    /// <summary>
    /// Method invoked when the legitimation for an online job on a var table fails (the device access invokes it with
    /// itself and the failure; the var table view signs in for it through the online access's event).
    /// </summary>
    internal delegate void NotifyOnLegitimationError(object sender, LegitimationErrorResultArgs args);
}
