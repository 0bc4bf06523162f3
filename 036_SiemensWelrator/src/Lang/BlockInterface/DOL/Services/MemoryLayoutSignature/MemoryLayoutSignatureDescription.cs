/*
 * Wraps a signature byte buffer whose first eight bytes, read with BitConverter, give a 64-bit
 * signature value; any further bytes are carried along unchanged. The constructor can subtract a
 * correction factor from that value before storing the buffer. DefaultSignature is a separate
 * implementation that always reports invalid with value 0.
 */
#region Using
using Siemens.Welrator.Lang.Toolbox;
using System;
using System.Linq;

#endregion Using

namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature
{
	public struct MemoryLayoutSignatureDescription: IMemoryLayoutSignatureDescription
	{
		#region Interface

		public static readonly IMemoryLayoutSignatureDescription DefaultSignature = new DefaultMemoryLayoutSignature();
	
		public MemoryLayoutSignatureDescription(byte [] signature, UInt64 correctionFactor = 0)
		{
			// A zero factor stores the caller's array as given. Otherwise a new array is built:
			// for example value 100 with factor 30 becomes 70 in the first eight bytes, followed
			// by the original remaining bytes.
			m_Signature = correctionFactor == 0 ? signature : ComputeCorrectedSignature(signature, correctionFactor);
		}

		#endregion Interface

		#region Implementation

		private readonly byte[] m_Signature;

		private static byte[] ComputeCorrectedSignature(byte[] signature, ulong correctionFactor)
		{
			return BitConverter.GetBytes(BitConverter.ToUInt64(signature, 0) - correctionFactor).Concat(signature.Skip(sizeof(UInt64))).ToArray();
		}

		private static ulong SignatureValueFromBuffer(byte[] signatureBuffer)
		{
			// A null buffer reads as eight zero bytes, so SignatureValue is 0.
			var valueBytes = signatureBuffer?.Take(sizeof(UInt64)).ToArray() ?? new byte [sizeof(UInt64)];

			return BitConverter.ToUInt64(valueBytes, 0);
		}

		/// <summary>
		/// Valid needs at least the eight bytes that hold the value; a null buffer counts as length
		/// 0.
		/// </summary>
		public bool IsValid => (m_Signature?.Length ?? 0) >= 8;
		public byte[] Signature => this.m_Signature;
		public ulong SignatureValue => SignatureValueFromBuffer(this.m_Signature);

		#endregion Implementation

		#region Support types

		struct DefaultMemoryLayoutSignature : IMemoryLayoutSignatureDescription
		{
			static readonly byte[] m_DefaultSignature = new byte[sizeof(UInt64)];

			public bool IsValid => false;
			public byte[] Signature => m_DefaultSignature;
			public ulong SignatureValue => 0;
		}
		#endregion Support types
	}
}
