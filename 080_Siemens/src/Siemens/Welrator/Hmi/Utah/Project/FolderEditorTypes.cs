using System;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>Whether and how the editor of a folder's objects shows in the project tree.</summary>
	public enum FolderEditorTypes
	{
		None,
		NoEditor,
		HideEditor
	}
}
