using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.FolderBrowser
{
	/// <summary>
	/// The folder browser could not validate the folder the user typed.
	/// </summary>
	public class ValidateFailedEventArgs : EventArgs
	{
	}
}
