using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// A category of a library and the library objects in it.
	/// </summary>
	public interface ILibraryCategory
	{
		string Name { get; }
		ICollection LibraryObjects { get; }
	}
}
