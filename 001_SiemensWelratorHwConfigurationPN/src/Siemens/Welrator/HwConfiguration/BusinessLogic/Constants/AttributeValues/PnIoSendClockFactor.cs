namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>
    /// Values of the PnIoSendClockFactor attribute (the send clock in units of 31.25 µs) that the functions name:
    /// factor 32, a send clock of 1 ms, which every PROFINET IO device supports.
    /// </summary>
    public static class PnIoSendClockFactor
    {
        public const long SendClockFactor32 = 32;
    }
}
