namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The result of setting the number of a periphery module's instance DB (IFEngineInfo.SetIdbNumber): set, the module
    /// has no instance DB, the number lies outside the allowed range, or another block holds it.
    /// </summary>
    public enum IdbErrorStatus
    {
        Ok,
        ErrorDocumentNotFound,
        ErrorInvalidRange,
        ErrorNumberOccupied
    }
}
