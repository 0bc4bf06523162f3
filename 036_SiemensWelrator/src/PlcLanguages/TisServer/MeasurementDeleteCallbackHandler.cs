namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>Reports the end of a DeleteMeasurements call, with the caller's tag.</summary>
    public delegate void MeasurementDeleteCallbackHandler(MeasurementResultArgs args, object userTag);
}
