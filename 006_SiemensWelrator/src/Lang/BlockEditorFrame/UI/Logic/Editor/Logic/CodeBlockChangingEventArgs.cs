using System;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
{
	/// <summary>
	/// Event arguments for changing block editor core object event.
	/// </summary>
	public class CodeBlockChangingEventArgs : EventArgs
	{
	}
}
