namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;

    /// <summary>
    /// Represents the information that is required to configure the PLC broadcast for end of measurement
    /// information.
    /// </summary>
    [PublicUse]
    public sealed class BroadcastConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BroadcastConfiguration"/> class.
        /// </summary>
        /// <param name="traceGroupIdentifier">The unique identifier of the trace group for which broadcasts are generated.</param>
        /// <param name="networkInterface">The network interface through which broadcasts are sent.</param>
        /// <param name="portNumber">The UDP port used to report broadcast messages.</param>
        public BroadcastConfiguration(Guid traceGroupIdentifier, ushort networkInterface, ushort portNumber)
        {
            // No validation is done; Guid.Empty or port 0 are stored as given.
            this.TraceGroupIdentifier = traceGroupIdentifier;
            this.NetworkInterface = networkInterface;
            // The setters allow the values to be changed after construction, since the class is
            // mutable.
            this.PortNumber = portNumber;
        }

        /// <summary>
        /// Gets or sets the unique identifier of the trace group for which broadcasts are generated.
        /// </summary>
        public Guid TraceGroupIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the network interface through which broadcasts are sent.
        /// </summary>
        public ushort NetworkInterface { get; set; }

        /// <summary>
        /// Gets or sets the UDP port used to report broadcast messages.
        /// </summary>
        public ushort PortNumber { get; set; }
    }
}
