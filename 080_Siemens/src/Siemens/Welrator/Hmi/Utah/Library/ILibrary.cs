using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// An opened library of screen objects: its state, its categories, and closing it.
	/// </summary>
	public interface ILibrary
	{
		LibraryStates State { get; }
		ICollection Categories { get; }
		void Delete();
	}
}
