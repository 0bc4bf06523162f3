namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>Reports a change of the list of measurements.</summary>
    public delegate void MeasurementCallbackHandler(MeasurementResultArgs args);
}
