using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.FolderBrowser
{
	/// <summary>
	/// The selected folder of the folder browser changed.
	/// </summary>
	public class FolderSelChangedEventArgs : EventArgs
	{
	}
}
