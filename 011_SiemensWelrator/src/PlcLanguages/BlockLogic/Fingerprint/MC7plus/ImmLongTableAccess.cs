namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7plus
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Access implementation to create property value from Immediate Long Table of IPlusLoadableBinary with last 12 bytes defining the compiler version would be removed.
	/// </summary>
	internal sealed class ImmLongTableAccess : ILoadableBinaryPropertyAccess
	{
		private const int c_CountOfCompilerVersionBytes = 12;

		#region ILoadableBinaryPropertyAccess Members

		/// <summary>
		/// This method provides Immediate Long Table extended with CrcClosedImm of IPlusLoadableBinary without compilerVersionBytes .
		/// </summary>
		/// <param name="loadableBinary">The IPlusLoadableBinary to be handled.</param>
		/// <returns>Bytes of the long table is returned.</returns>
		public byte[] GetBytes(IPlusLoadableCodeBlockBinary loadableBinary)
		{
			if (loadableBinary == null)
			{
				throw new ArgumentNullException("loadableBinary");
			}

			byte[] immediateLongTable = loadableBinary.ImmediateLongTable;
			// A missing or empty table returns null, which the generic data source records as the
			// empty-property marker.
			if ((immediateLongTable == null) || (immediateLongTable.Length == 0))
			{
				return null;
			}

			// A table of 1 to 11 bytes cannot hold the trailing compiler version and is rejected
			// instead of being truncated.
			if (immediateLongTable.Length < c_CountOfCompilerVersionBytes)
			{
				throw new ArgumentException("Expect ImmediateLongTable with at least 12 bytes for compiler version", "loadableBinary");
			}

			// The last 12 bytes are dropped so that only a different compiler version does not
			// change the fingerprint; a 40-byte table keeps its first 28 bytes.
			IEnumerable<byte> firstTable = immediateLongTable.Take(immediateLongTable.Length - c_CountOfCompilerVersionBytes);

			// The closed-immediate CRC bytes are appended after the trimmed table, so a table of
			// exactly 12 bytes still contributes the CRC.
			return firstTable.Concat(BitConverter.GetBytes(loadableBinary.CrcClosedImm)).ToArray();
		}

		#endregion
	}
}
