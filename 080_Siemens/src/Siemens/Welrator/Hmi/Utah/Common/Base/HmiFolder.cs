using System;
using System.Collections;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A folder of an HMI project (TypeResolver.Folder): it holds the objects of one type and the
	/// folders under it. A system folder is one a manager adds for its type (IFolderInfo.AddFolder: the
	/// type, its number among that type's system folders, its kind and name) under the object it belongs
	/// to, e.g. a device; the folders a user makes under it stand in it.
	/// </summary>
	public class HmiFolder : HmiObject, IHmiFolder
	{
		private Type sourceHmiType;
		private int subId;
		private bool isStructable = true;

		public HmiFolder()
		{
		}

		/// <summary>A folder for the objects of the type, as IFolderInfo.AddFolder gives it.</summary>
		public HmiFolder(Type sourceHmiType, int subId, FolderTypes folderType, bool isStructable)
		{
			this.sourceHmiType = sourceHmiType;
			this.subId = subId;
			this.FolderType = folderType;
			this.isStructable = isStructable;
		}

		[Browsable(false)]
		public Type SourceHmiType
		{
			get { return this.sourceHmiType; }
		}

		[Browsable(false)]
		public string SourceHmiTypeFullName
		{
			get { return this.sourceHmiType?.FullName; }
		}

		[Browsable(false)]
		public FolderTypes FolderType { get; set; }

		[Browsable(false)]
		public int SubId
		{
			get { return this.subId; }
		}

		[Browsable(false)]
		public FolderIdentifier FolderIdentifier
		{
			get { return new FolderIdentifier(this.sourceHmiType, this.subId, this.Name); }
		}

		/// <summary>The parent of the system folder the folder stands in.</summary>
		[Browsable(false)]
		public HmiObjectHandle FolderInstance
		{
			get
			{
				IHmiFolder systemFolder = this.GetSystemFolder();
				return systemFolder == null ? HmiObjectHandle.Empty : systemFolder.Parent;
			}
		}

		[Browsable(false)]
		public string DisplayName
		{
			get { return this.DisplayNameLocalized ?? this.Name; }
		}

		/// <summary>A folder whose parent is no folder: a system folder.</summary>
		[Browsable(false)]
		public bool IsRoot
		{
			get { return !(this.ParentObject is IHmiFolder); }
		}

		[Browsable(false)]
		public bool IsStructable
		{
			get { return this.isStructable; }
		}

		[Browsable(false)]
		public bool IsNameBuilding { get; set; }

		public bool CheckFolderType(Type hmiType)
		{
			return hmiType != null && this.sourceHmiType != null && this.sourceHmiType.IsAssignableFrom(hmiType);
		}

		public IHmiObjectCollection GetSubHmiObjects(Type hmiType)
		{
			return this.GetChildCollection(null, hmiType);
		}

		/// <summary>The folder's object type, and folders where the user may make them.</summary>
		public IEnumerator GetSubHmiTypes()
		{
			ArrayList types = new ArrayList();
			if (this.sourceHmiType != null)
			{
				types.Add(this.sourceHmiType);
			}
			if (this.isStructable)
			{
				types.Add(this.HmiType);
			}
			return types.GetEnumerator();
		}

		public FolderEditorTypes GetSystemFoldersEditorType()
		{
			return FolderEditorTypes.None;
		}

		public IHmiFolder GetSystemFolder()
		{
			IHmiFolder folder = this;
			while (!folder.IsRoot)
			{
				folder = (IHmiFolder)folder.Parent.GetHmiBaseObject(folder.Context);
			}
			return folder;
		}
	}
}
