namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Loadable binary of a fail-safe block with its CRCs; the closed CRC is only meaningful when
    /// HasClosedLongConstants is true.
    /// </summary>
    public interface IFBlockLoadableBinary : IFObject, System.IEquatable<IFObject>, IRelatedFObjects, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the longconstants serialized in a binary data form.
        /// </summary>
        byte[] Longconstants { get; }

        /// <summary>
        /// Checksum of the failsafe opti code, that is used by the Javascriptmonitor.
        /// </summary>
        uint FailsafeOptiCrc{ get; set; }

        /// <summary>
        /// Checksum of the failsafe code, that is used by the Javascriptmonitor.
        /// </summary>
        uint FailsafeCodeCrc { get; set; }

        /// <summary>
        /// Indicates that the fail-safe binary has previously been closed and is valid.
        /// </summary>
        bool HasClosedLongConstants { get; }

        /// <summary>
        /// First Crc of the closed LongConstants.
        /// </summary>
        uint FailsafeClosedLongConstantsCrc { get; }
    }
}
