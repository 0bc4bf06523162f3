using System;
using System.IO;

namespace Siemens.Welrator.PlcLanguages.PlusCodeGenerator
{
	/// <summary>
	/// Defines the library functions for the codegenerator
	/// </summary>
	public interface ILibraryTasks:IDisposable
	{
		/// <summary>
		/// Checks the signature.
		/// </summary>
		/// <param name="mc7Plus">The mc7 plus.</param>
		/// <param name="signature">The signature.</param>
		/// <returns></returns>
		bool CheckSignature(Stream mc7Plus, byte[] signature);

		/// <summary>
		/// Gets the decrypted stream.
		/// </summary>
		/// <param name="mc7Plus">The mc7 plus.</param>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		Stream GetDecryptedStream(Stream mc7Plus, byte[] key);
	}
}
