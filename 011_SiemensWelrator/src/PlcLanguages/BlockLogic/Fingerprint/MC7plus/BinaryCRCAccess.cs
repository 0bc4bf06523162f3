namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7plus
{
	using System;

	/// <summary>
	/// Access implementation for BinaryCRC of loadable binary of a code block.
	/// </summary>
	internal sealed class BinaryCRCAccess : ILoadableBinaryPropertyAccess
	{
		#region ILoadableBinaryPropertyAccess Membership

		/// <summary>
		/// This method provides CrcCode and CrcOpti of IPlusLoadableBinary of a CodeBlock.
		/// </summary>
		/// <param name="loadableBinary">The code block to be handled.</param>
		/// <returns>The CRC code and opti CRC code bytes returned in this specific order.</returns>
		public byte[] GetBytes(IPlusLoadableCodeBlockBinary loadableBinary)
		{
			if (loadableBinary == null)
			{
				throw new ArgumentNullException("loadableBinary");
			}

			// beware the order of the two following statements,
			// the order is defined by Rosetta and in FT Core
			// do not change this very old behavior
			byte[] crcCode = BitConverter.GetBytes(loadableBinary.CrcCode);
			byte[] crcCodeOpti = BitConverter.GetBytes(loadableBinary.CrcOpti);

			// With two 4-byte CRCs the result is 8 bytes: code CRC at offsets 0 to 3, optimized
			// CRC at 4 to 7.
			byte[] result = new byte[crcCode.Length + crcCodeOpti.Length];
			crcCode.CopyTo(result, 0);
			crcCodeOpti.CopyTo(result, crcCode.Length);

			return result;
		}

		#endregion
	}
}
