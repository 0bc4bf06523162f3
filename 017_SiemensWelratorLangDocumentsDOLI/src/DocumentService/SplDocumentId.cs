/*
 * Identifies a document by a 64-bit serial number drawn from one static counter, so ids made by
 * New are distinct within the running process. The default value has serial number 0 and is
 * Invalid. The counter starts at 0 and Interlocked.Increment returns the incremented value, so the
 * first New returns 1 and 0 stays free for Invalid. Equality, the operators and hashing all use
 * the serial number alone.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
    /// <summary>
    /// An immutable and unique id of a document.
    /// </summary>
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public readonly struct SplDocumentId : IEquatable<SplDocumentId>
    {
        /// <summary>
        /// Holds the last number issued; it is shared by all threads and is changed only through
        /// Interlocked.
        /// </summary>
        private static long s_NextSerialNumber = 0;
        private long SerialNumber { get; }

        private SplDocumentId(long serialNumber)
        {
            this.SerialNumber = serialNumber;
        }

        /// <summary>
        /// Gets a new unique document id.
        /// </summary>
        /// <returns>A new unique <see cref="SplDocumentId"/>.</returns>
        public static SplDocumentId New()
        {
            // Thread-Safe.
            long newSerialNumber = Interlocked.Increment(ref s_NextSerialNumber);

            return new SplDocumentId(newSerialNumber);
        }

        /// <summary>
        /// Gets an invalid document id, which does not specify a valid document.
        /// </summary>
        public static SplDocumentId Invalid => default;

        #region ==================== Debugging Members ====================

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [ExcludeFromCodeCoverage]
        private string DebuggerDisplay
        {
            get
            {
                // Zero is the default struct value, which is Invalid.
                if (SerialNumber == 0L)
                {
                    return "{SplDocumentId, Invalid}";
                }

                return $"{{{nameof(SplDocumentId)}, S/N: {this.SerialNumber}}}";
            }
        }

        /// <inheritdoc/>
        [ExcludeFromCodeCoverage]
        public override string ToString()
        {
            return DebuggerDisplay;
        }

        #endregion

        /// <inheritdoc/>
        public static bool operator ==(SplDocumentId left, SplDocumentId right)
        {
            return left.Equals(right);
        }

        /// <inheritdoc/>
        public static bool operator !=(SplDocumentId left, SplDocumentId right)
        {
            return !left.Equals(right);
        }

        /// <inheritdoc/>
        public bool Equals(SplDocumentId other)
        {
            // Two ids are equal exactly when their serial numbers are equal, so a copied id equals
            // the original and default equals Invalid.
            return this.SerialNumber == other.SerialNumber;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is SplDocumentId other)
            {
                return this.Equals(other);
            }
            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the same single field that Equals compares, which keeps HashSet and
            // Dictionary lookups consistent with ==.
            return this.SerialNumber.GetHashCode();
        }
    }
}
