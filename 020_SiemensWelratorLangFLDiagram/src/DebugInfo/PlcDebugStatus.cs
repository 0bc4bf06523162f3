namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// The raw values of a binary debug status (the signal state the PLC reports for a contact,
    /// coil or power flow).
    /// </summary>
    internal static class PlcDebugStatus
    {
        public const int StatusOff = 0;

        public const int StatusOn = 1;
    }
}
