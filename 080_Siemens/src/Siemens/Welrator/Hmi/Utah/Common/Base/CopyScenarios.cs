using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The situations an object is copied in (flags: a copy can be in several at once).</summary>
	[Flags]
	public enum CopyScenarios : long
	{
		None = 0,
		Unknown = 0x1L,
		Copy = 0x2L,
		NormalCopy = 0x4L,
		Paste = 0x8L,
		PasteSpecial = 0x10L,
		Paste_Multi = 0x20L,
		CopyAndPaste = 0x40L,
		DragDrop = 0x80L,
		Move = 0x100L,
		Move_PLCChanged = 0x200L,
		PlcChanged = 0x400L,
		CopyPropertiesOut = 0x800L,
		CopyStruct = 0x1000L,
		DuplicateStruct = 0x2000L,
		DuplicateInProject = 0x4000L,
		CompareObjectsInProject = 0x8000L,
		LocalCopyPasteDuplicate = 0x10000L,
		FromFTCopy = 0x20000L,
		ModuleView = 0x40000L,
		Runtime_ModuleView = 0x80000L,
		CtrlClone_ModuleViewScreen = 0x100000L,
		FaceplateInstanceViaWizardFromGallery = 0x200000L,
		FaceplateInstanceViaWizardFromLibrary = 0x400000L,
		ProjectCopyFolder = 0x800000L,
		ProjectCopyTagGroup = 0x1000000L,
		ProjectCopyTagTable = 0x2000000L,
		ProjectCopyTagTables = 0x4000000L,
		RecycleBin = 0x8000000L,
		/// <summary>An object restored (from a backup or the recycle bin) as it was.</summary>
		Restore = 0x10000000L
	}
}
