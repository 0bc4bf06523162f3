using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// An opened library of screen objects: its file, its state, its categories, and closing it.
	/// </summary>
	public interface ILibrary
	{
		/// <summary>The path of the library's file.</summary>
		string PathName { get; }
		LibraryStates State { get; }
		ICollection Categories { get; }
		void Delete();
	}
}
