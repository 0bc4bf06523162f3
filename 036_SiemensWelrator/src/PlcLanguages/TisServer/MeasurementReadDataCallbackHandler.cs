namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>Reports the data a ReadMeasurementData call read, with the caller's tag.</summary>
    public delegate void MeasurementReadDataCallbackHandler(MeasurementReadDataResultArgs args, object userTag);
}
