namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// Representation of an geo address.
    /// </summary>
    public interface IGeoAddressItem
    {
        /// <summary>
        /// Gets or sets the io system.
        /// </summary>
        /// <value>
        /// The io system.
        /// </value>
        ushort IoSystem { get; set; }

        /// <summary>
        /// Gets or sets the io device.
        /// </summary>
        /// <value>
        /// The io device.
        /// </value>
        ushort IoDevice { get; set; }

        /// <summary>
        /// Gets or sets the slot.
        /// </summary>
        /// <value>
        /// The slot.
        /// </value>
        ushort Slot { get; set; }

        /// <summary>
        /// Gets or sets the api.
        /// </summary>
        /// <value>
        /// The api.
        /// </value>
        uint Api { get; set; }

        /// <summary>
        /// Gets or sets the subslot.
        /// </summary>
        /// <value>
        /// The subslot.
        /// </value>
        ushort Subslot { get; set; }

        /// <summary>
        /// Indicates whether this instance is equal to another object.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>True if geo address are equal, otherwise false.</returns>
        bool Equals(object obj);
    }
}
