using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// Opens libraries of screen objects and lists the opened ones.
	/// </summary>
	public interface ILibraryService
	{
		ICollection Libraries { get; }
		ILibrary Open(LibraryTypes libraryType, string fileName);
	}
}
