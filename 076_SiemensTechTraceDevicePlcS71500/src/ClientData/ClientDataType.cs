namespace Siemens.TechTrace.Device.Plc.S71500.ClientData
{
    /// <summary>
    /// Kinds of client data, which match the Standard and Ltt configuration containers.
    /// </summary>
    internal enum ClientDataType
    {
        Standard,
        Ltt,
        // The name the strategy tells a standard trace job's client data by when it finds the jobs on the device.
        Robust = Standard
    }
}
