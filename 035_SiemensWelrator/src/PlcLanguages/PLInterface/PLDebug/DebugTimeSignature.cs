namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
    using System;

    /// <summary>
    /// Represents the time stamp of a trace.
    /// </summary>
    [PublicUse]
    public struct DebugTimeSignature : IEquatable<DebugTimeSignature>
    {
        /// <summary>
        /// The internal representation of the signature as defined by the PLC.
        /// </summary>
        private ulong m_Signature;

        /// <summary>
        /// True if the signature was created from a PLC time stamp.
        /// </summary>
        private bool m_IsValid;

        /// <summary>
        /// Initializes a new instance of the class based on the given time stamp from the PLC.
        /// </summary>
        /// <param name="signature">The time signature as defined by the PLC</param>
        public DebugTimeSignature(ulong signature)
        {
            m_Signature = signature;
            // Only this constructor marks the signature as valid; default(DebugTimeSignature)
            // stays invalid with a zero signature.
            m_IsValid = true;
        }

        /// <summary>
        /// Compares two <see cref="DebugTimeSignature"/> objects for equality.
        /// </summary>
        /// <param name="a">First object</param>
        /// <param name="b">Second object</param>
        /// <returns>True if equal, otherwise false.</returns>
        public static bool operator ==(DebugTimeSignature a, DebugTimeSignature b)
        {
            return a.Equals(b);
        }

        /// <summary>
        /// Compares two <see cref="DebugTimeSignature"/> objects for inequality.
        /// </summary>
        /// <param name="a">First object</param>
        /// <param name="b">Second object</param>
        /// <returns>True if unequal, otherwise false.</returns>
        public static bool operator !=(DebugTimeSignature a, DebugTimeSignature b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Converts a <see cref="DebugTimeSignature"/> into an <see cref="ulong"/>.
        /// </summary>
        /// <param name="x">the signature to convert</param>
        /// <returns>the internal representation (as defined by the plc)</returns>
        public static implicit operator ulong(DebugTimeSignature x)
        {
            if (!x.m_IsValid)
            {
                // An invalid signature converts to 0, the same as a valid signature of 0, so this
                // conversion loses the distinction.
                return 0;
            }

            return x.m_Signature;
        }

        /// <summary>
        /// converts an <see cref="ulong"/> into a <see cref="DebugTimeSignature"/>.
        /// </summary>
        /// <param name="x">the value to convert</param>
        /// <returns>the signature</returns>
        public static explicit operator DebugTimeSignature(ulong x)
        {
            return new DebugTimeSignature(x);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///    <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return (obj is DebugTimeSignature) && (this == (DebugTimeSignature)obj);
        }

        /// <summary>
        /// Determines whether the specified <see cref="DebugTimeSignature"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="DebugTimeSignature"/> to compare with this instance.</param>
        /// <returns>
        ///    <c>true</c> if the specified <see cref="DebugTimeSignature"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(DebugTimeSignature other)
        {
            // Validity takes part in equality, so a valid 0 and the default invalid value are not
            // equal.
            return m_Signature == other.m_Signature && m_IsValid == other.m_IsValid;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Adding 1 for invalid values keeps a valid 0 and an invalid 0 from hashing alike.
            return m_Signature.GetHashCode() + (m_IsValid ? 0 : 1);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            if (!m_IsValid)
            {
                return "Invalid";
            }

            // The raw value is shown next to its converted time, e.g. "<raw> - <time>".
            return m_Signature + " - " + (m_Signature).ConvertPLCToESTime();
        }
    }
}
