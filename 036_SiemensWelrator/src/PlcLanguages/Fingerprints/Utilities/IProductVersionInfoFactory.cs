namespace Siemens.Welrator.PlcLanguages.Fingerprints.Utilities
{
	using System.Reflection;

	/// <summary>
	/// Provides instances of <see cref="IProductVersionInfo"/> for given assembly.
	/// </summary>
	public interface IProductVersionInfoFactory
	{
		/// <summary>
		/// Provides the result for a specific assembly 
		/// </summary>
		/// <param name="fromAssembly">Assembly whose version info should be checked</param>
		/// <returns>Service object providing version informations</returns>
		IProductVersionInfo CreateInstance(Assembly fromAssembly);
		}
}
