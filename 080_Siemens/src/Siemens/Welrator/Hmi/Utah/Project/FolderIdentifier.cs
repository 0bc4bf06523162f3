using System;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// What tells a system folder apart: the type of its objects, its number among that type's
	/// system folders, and the name it was added under (IFolderInfo.AddFolder).
	/// </summary>
	public class FolderIdentifier
	{
		public FolderIdentifier(Type hmiType, int subId, string folderName)
		{
			this.HmiType = hmiType;
			this.SubId = subId;
			this.FolderName = folderName;
		}

		public Type HmiType { get; }

		public int SubId { get; }

		public string FolderName { get; }
	}
}
