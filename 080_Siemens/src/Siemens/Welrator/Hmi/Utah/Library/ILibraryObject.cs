using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;


namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// An object stored in a library category: its name, and the pasting of its objects into a folder
	/// of the project, with the copy modes for the object itself and for the objects it refers to.
	/// </summary>
	public interface ILibraryObject
	{
		string Name { get; }

		/// <summary>Pastes the object into the folder; gives the handles of the objects created.</summary>
		IList PasteObjects(IHmiFolder targetFolder, bool copyToSameName, CopyModes copyMode, CopyModes referencedObjectsCopyMode);
	}
}
