namespace Siemens.Welrator.Safety.OpcUa.Base.Download
{
    /// <summary>
    /// The connection type of the OPC UA server software. 
    /// The type is required for the compilation (Download) step.
    /// </summary>
    internal enum ConnectionType
    {
        /// <summary>
        /// A Static connection has its configuration fixed at compile time.
        /// </summary>
        Static,

        /// <summary>
        /// A Dynamic connection is set up at runtime. Which one applies changes what the download
        /// step produces.
        /// </summary>
        Dynamic
    }
}
