using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.FolderBrowser
{
	/// <summary>
	/// The folder browser obtained the shell's object of its dialog.
	/// </summary>
	public class IUnknownObtainedEventArgs : EventArgs
	{
	}
}
