using System.Windows.Forms;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.WindowsForms;
using Tmp = System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	#region Enumerations

	/// <summary>
	/// Indicates whether the balloon appears in an absolute locaiton on the form, or will track
	/// a control or Microsoft Office ToolStrip Control as the user scrolls.
	/// </summary>
	public enum BalloonPosition { Absolute, Track };
    #endregion
}
