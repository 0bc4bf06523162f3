using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// What a copied folder carries with its handle: the kind of objects it holds and its kind of
	/// folder, so the paste target (e.g. the workbench tree) can give it the right node type.
	/// </summary>
	[Serializable]
	public class CopyPasteFolderInfo
	{
		public CopyPasteFolderInfo(string sourceHmiTypeFullName, FolderTypes folderType)
		{
			this.SourceHmiTypeFullName = sourceHmiTypeFullName ?? string.Empty;
			this.FolderType = folderType;
		}

		/// <summary>The copy information of the folder.</summary>
		public CopyPasteFolderInfo(IHmiFolder folder)
			: this(folder?.SourceHmiTypeFullName, folder == null ? default(FolderTypes) : folder.FolderType)
		{
		}

		/// <summary>The full name of the type of the objects the folder holds.</summary>
		public string SourceHmiTypeFullName { get; }

		public FolderTypes FolderType { get; }
	}
}
