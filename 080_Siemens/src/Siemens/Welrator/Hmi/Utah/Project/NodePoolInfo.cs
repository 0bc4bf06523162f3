using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// How the objects of a type show in the project tree: their node's names, icons, level and
	/// editor, as the project's info pool holds them.
	/// </summary>
	public class NodePoolInfo
	{
		/// <summary>The node's name in all languages.</summary>
		public string InternationalName { get; set; }

		/// <summary>The name new objects of the type get.</summary>
		public string DefaultName { get; set; }

		/// <summary>The text of the node's entry that adds an object.</summary>
		public string AddNewItem { get; set; }

		public Icon IconFolderClosed { get; set; }

		public Icon IconFolderOpen { get; set; }

		public bool IsTreeVisible { get; set; }

		public int TreeNodeLevel { get; set; }

		public FolderEditorTypes EditorType { get; set; }

		/// <summary>The path of the folder in the tree (internal names joined by '.'); empty at the top.</summary>
		public string TreePath { get; set; } = string.Empty;

		public string InternalName { get; set; }
	}
}
