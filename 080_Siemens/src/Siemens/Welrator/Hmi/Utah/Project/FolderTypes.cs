/*
 * Kinds of project folders, stored in IHmiFolder.FolderType and carried along by
 * CopyPasteFolderInfo.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The kinds of folders of an HMI project.</summary>
	public enum FolderTypes
	{
		/// <summary>
		/// First member, so it is default(FolderTypes), the value a null folder's copy information
		/// gets.
		/// </summary>
		AddNode,
		AdminFolder,
		BubbleFolder,
		Default,
		DeviceFolder,
		Folder,
		InstancedSystem,
		LibraryFolder,
		OtherClasses,
		PLCAliasFolder,
		Project,
		ProjectFolder,
		Required,
		SimpleFolder,
		SingleType,
		Special,
		Structural,
		StructuralFolder,
		StructuralFolderForDevice,
		Structure,
		StructureTypes,
		StyleFolder,
		SubsystemFolder,
		System,
		SystemFolder,
		Technological,
		TypeDefaultOneTime
	}
}
