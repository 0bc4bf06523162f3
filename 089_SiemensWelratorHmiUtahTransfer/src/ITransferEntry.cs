using System.Net;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// <see cref="ITransferEntry"/> interface.
    /// </summary>
    public interface ITransferEntry
    {
        /// <summary>
        /// Gets or sets the ip address.
        /// </summary>
        IPAddress IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the boardcast address.
        /// </summary>
        IPAddress BoardcastAddress { get; set; }

        /// <summary>
        /// Gets or sets the subnet mask.
        /// </summary>
        string SubnetMask { get; set; }

        /// <summary>
        /// Gets or sets the gateway address.
        /// </summary>
        IPAddress GatewayAddress { get; set; }

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        string PhysicalAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the entry is a virtual device.
        /// </summary>
        bool IsVirtual { get; set; }
    }
}
