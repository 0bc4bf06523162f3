namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7plus
{
	using System;

	/// <summary>
	/// Access implementation for Callee List of loadable binary of a code block.
	/// </summary>
	internal class CalleeListAccess : ILoadableBinaryPropertyAccess
	{
		/// <summary>
		/// Gets Callee List from code block as bytes.
		/// </summary>
		/// <param name="loadableBinary"> The code block which is to be handled.</param>
		public byte[] GetBytes(IPlusLoadableCodeBlockBinary loadableBinary)
		{
			if (loadableBinary == null)
			{
				throw new ArgumentNullException("loadableBinary");
			}

			// The callee list is returned as is; a null or empty list is turned into the
			// empty-property marker by the generic data source.
			return loadableBinary.CalleeList;
		}
	}
}
