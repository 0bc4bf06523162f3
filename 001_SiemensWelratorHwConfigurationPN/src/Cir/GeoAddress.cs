using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
    /// <summary>
    /// Helper structure for handling geo addresses more elegant.
    /// </summary>
    internal struct GeoAddress : IEquatable<GeoAddress>
    {
        #region Properties

        /// <see cref="IPnFrameData.StationNumber"/>
        public UInt16 StationNumber { get; set; }

        /// <see cref="IPnFrameData.IoSystemNumber"/>
        public UInt16 IoSystemNumber { get; set; }

        /// <see cref="IPnFrameData.PositionNumber"/>
        public UInt16 PositionNumber { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Tests a geo address for equality with another geo address.
        /// </summary>
        /// <param name="other">Another geo address to compare.</param>
        /// <returns>True if (*this == other), otherwise false.</returns>
        public bool Equals(GeoAddress other)
        {
            // All three parts must match. GetHashCode is not overridden, so value-based hashing
            // from the runtime applies when the struct is used as a key.
            return StationNumber == other.StationNumber && IoSystemNumber == other.IoSystemNumber && PositionNumber == other.PositionNumber;
        }

        #endregion
    }
}
