using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// A folder of an HMI project: the kind of objects it holds, its kind of folder, the object it
	/// belongs to (e.g. its device) and the objects under it.
	/// </summary>
	public interface IHmiFolder : IHmiObject
	{
		/// <summary>The type of the objects the folder holds.</summary>
		Type SourceHmiType { get; }

		string SourceHmiTypeFullName { get; }

		/// <summary>The kind of folder; the project tree sets it when it creates a folder.</summary>
		FolderTypes FolderType { get; set; }

		/// <summary>Number of the folder among the system folders of its type.</summary>
		int SubId { get; }

		/// <summary>What tells the system folder apart (its objects' type, number and name).</summary>
		FolderIdentifier FolderIdentifier { get; }

		/// <summary>The object the folder belongs to (empty for a project folder).</summary>
		HmiObjectHandle FolderInstance { get; }

		string DisplayName { get; }

		bool IsRoot { get; }

		/// <summary>Whether the user may create folders under it.</summary>
		bool IsStructable { get; }

		/// <summary>Set while the folder is being created.</summary>
		bool Creating { get; }

		/// <summary>Set while the folder's name is being built.</summary>
		bool IsNameBuilding { get; set; }

		/// <summary>Whether the folder holds objects of the given type.</summary>
		bool CheckFolderType(Type hmiType);

		IHmiObjectCollection GetSubHmiObjects(Type hmiType);

		/// <summary>The types of the objects under the folder.</summary>
		IEnumerator GetSubHmiTypes();

		/// <summary>How the editor of the system folder's objects shows in the project tree.</summary>
		FolderEditorTypes GetSystemFoldersEditorType();

		/// <summary>The system folder the folder stands in (itself for a system folder).</summary>
		IHmiFolder GetSystemFolder();
	}
}
