using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Where a copy comes from and goes to.
	/// </summary>
	[Flags]
	public enum CopyTypes
	{
		None = 0,
		Normal = 1,
		Copy = 2,
		Clone = 4,
		CopyPaste = 8,
		Paste = 16,
		PasteEnds = 32,
		DeviceToDevice = 64,
		FileSystem = 128,
		FolderCopy = 256,
		InstanceToInstance = 512,
		MigrationCopy = 1024,
		NewObject = 2048,
		Remote = 4096,
		Template = 8192
	}
}
