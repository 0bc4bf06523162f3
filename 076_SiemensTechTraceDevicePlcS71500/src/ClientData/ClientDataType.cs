namespace Siemens.TechTrace.Device.Plc.S71500.ClientData
{
    /// <summary>
    /// Kinds of client data, which match the Standard and Ltt configuration containers.
    /// </summary>
    internal enum ClientDataType
    {
        Standard,
        Ltt
    }
}
