using System;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
	/// <summary>
	/// A bit pattern that is maximally 8 bytes long.
	/// </summary>
	internal struct BitPattern64 : IEquatable<BitPattern64>
	{
		public uint Bytes
		{
			get { return m_Bytes; }

			set
			{
				// The length is capped at 8 so that the shift in MaskedBytes stays within one
				// 64-bit word.
				if (value > 8)
				{
					throw new ArgumentException("Bytes must not exceed 8 bytes.");
				}
				m_Bytes = value;
			}
		}
		private uint m_Bytes;

		/// <summary>
		/// Bit pattern that needs to be accepted.
		/// </summary>
		public UInt64 Pattern { get; set; }

		/// <summary>
		/// Masking bit pattern
		/// </summary>
		public UInt64 Mask { get; set; }

		/// <summary>
		/// The pattern that has been finally masked.
		/// </summary>
		public UInt64 MaskedPattern
		{
			// This keeps only the pattern bits that are set in the mask and lie within the byte
			// length.
			get { return Pattern & MaskedMask; }
		}

		/// <summary>
		/// The finally masked mask pattern.
		/// </summary>
		public UInt64 MaskedMask
		{
			get { return Mask & MaskedBytes; }
		}

		/// <summary>
		/// Gets all Bytes
		/// </summary>
		public UInt64 MaskedBytes
		{
			// The low Bytes bytes are set to ones. For example, Bytes=2 shifts right by 48 and
			// gives 0xFFFF, and Bytes=8 shifts by 0 and keeps all 64 bits.
			get { return UInt64.MaxValue >> ((8 - (int)Bytes) * 8); }
		}

		/// <summary>
		/// Construction a bit pattern over a full 64 bits of data.
		/// </summary>
		/// <param name="pattern">Applicable bit pattern</param>
		public BitPattern64(UInt64 pattern) : this(8, pattern, UInt64.MaxValue) { }

		/// <summary>
		/// Construction a bit pattern over a full 64 bits of data.
		/// </summary>
		/// <param name="pattern">Applicable bit pattern</param>
		/// <param name="mask">Masking bit pattern</param>
		public BitPattern64(UInt64 pattern, ulong mask) : this(8, pattern, mask) { }

		/// <summary>
		/// Construction with pattern being not sensored later as 8-byte pattern, but
		/// earlier as a 1 to 8 byte sensored pattern.
		/// </summary>
		/// <param name="bytes">Bytes of 8-byte pattern to use</param>
		/// <param name="pattern">Applicable bit pattern</param>
		/// <param name="mask">Masking bit pattern</param>
		public BitPattern64(uint bytes, UInt64 pattern, UInt64 mask) : this()
		{
			Bytes = bytes;
			Pattern = pattern;
			Mask = mask;
		}

		/// <summary>
		/// Implement IEquatable interface.
		/// </summary>
		/// <param name="other">Other BitPattern64.</param>
		/// <returns>True if equal.</returns>
		bool IEquatable<BitPattern64>.Equals(BitPattern64 other)
		{
			return this == other;
		}

		/// <summary>
		/// Check if two BitPattern64 objects are equal.
		/// </summary>
		/// <param name="obj">Another object.</param>
		/// <returns>True if equal</returns>
		public override bool Equals(object obj)
		{
			if (obj is BitPattern64)
			{
				BitPattern64 x = (BitPattern64)obj;
				return this == x;
			}
			else return false;
		}

		/// <summary>
		/// Provides a 32-bit hash code.
		/// </summary>
		/// <returns>Hash code of BitPattern64 object.</returns>
		public override int GetHashCode()
		{
			// This hashes the same three fields that == compares, so equal values give equal hash
			// codes.
			return Mask.GetHashCode() ^ Pattern.GetHashCode() ^ Bytes.GetHashCode();
		}

		/// <summary>
		/// Returns a string description.
		/// </summary>
		/// <returns>String description</returns>
		public override string ToString()
		{
			return base.ToString() + ": Bytes=" + Bytes.ToString() +
				", Mask=" + Mask.ToString() + ", Pattern=" + Pattern.ToString() +
				", MaskedPattern=" + MaskedPattern.ToString();
		}

		/// <summary>
		/// Implement == operator
		/// </summary>
		/// <param name="x">One object</param>
		/// <param name="y">Another object</param>
		/// <returns>True if all equal.</returns>
		public static bool operator ==(BitPattern64 x, BitPattern64 y)
		{
			// Equality compares the raw Mask and Pattern, not the masked values. Two patterns that
			// differ only outside the mask or byte length are therefore unequal.
			return x.Mask == y.Mask && x.Pattern == y.Pattern && x.Bytes == y.Bytes;
		}

		/// <summary>
		/// Implement != operator
		/// </summary>
		/// <param name="x">One object</param>
		/// <param name="y">Another object</param>
		/// <returns>True if not all equal.</returns>
		public static bool operator !=(BitPattern64 x, BitPattern64 y)
		{
			return !(x == y);
		}
	} // BitPattern64
} // namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
