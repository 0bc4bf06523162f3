using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	/// <summary>
	/// The flags of the shell's auto-completion of an edit field (values of SHAutoComplete).
	/// </summary>
	[Flags]
	public enum AutoCompleteFlags : uint
	{
		SHACF_FILESYSTEM = 0x00000001,
		SHACF_FILESYS_ONLY = 0x00000010
	}
}
