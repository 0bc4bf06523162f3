namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>Reports the measurements a GetMeasurements call read, with the caller's tag.</summary>
    public delegate void MeasurementGetCallbackHandler(MeasurementGetResultArgs args, object userTag);
}
