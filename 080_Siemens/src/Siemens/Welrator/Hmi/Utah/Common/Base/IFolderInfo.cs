using System;

using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The information gathered about a folder while a project's folders are built: the folder asked
	/// about, and the sub folders and object types the object managers add to it.
	/// </summary>
	public interface IFolderInfo
	{
		/// <summary>The folder the information is for (e.g. a device, or a system folder of a type).</summary>
		IHmiFolder Id { get; }

		/// <summary>Adds a sub folder for the objects of the type, as system folder number subId of that type.</summary>
		void AddFolder(Type hmiType, int subId, FolderTypes folderType, string name, bool isStructable = true);

		/// <summary>Adds a type of the objects the folder holds.</summary>
		void AddType(Type hmiType);
	}
}
