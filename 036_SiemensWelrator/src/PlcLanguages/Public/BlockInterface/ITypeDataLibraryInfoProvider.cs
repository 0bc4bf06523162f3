using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
	/// <summary>
	/// Defines interface for TypeData to provide library information
	/// </summary>
    public interface ITypeDataLibraryInfoProvider
    {
		/// <summary>
		/// Gets external type from a library
		/// </summary>
		/// <returns>A library object(e.g. SDT) or null</returns>
        ICoreObject GetExternalTypeFromLibrary();
	}
}
