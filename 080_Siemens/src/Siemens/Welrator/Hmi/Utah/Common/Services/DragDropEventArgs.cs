using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>Hands a drop to a control's owner before the merger drops; the owner may do it itself.</summary>
	public class DragDropEventArgs : ProjectMergerDragEventArgs
	{
		public DragDropEventArgs(IProjectMerger merger, DragEventArgs dragEventArgs)
			: base(merger, dragEventArgs)
		{
		}

		/// <summary>Set by an owner that drops itself, so the merger's standard code is bypassed; null leaves the drop to the merger.</summary>
		public DragDefaultBehavior? DefaultBehavior { get; set; }
	}
}
