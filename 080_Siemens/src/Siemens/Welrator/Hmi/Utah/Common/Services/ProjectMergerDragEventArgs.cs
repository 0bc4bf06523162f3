using System;
using System.Collections;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>The arguments of a drag that a drag-and-drop merger hands to a control's owner.</summary>
	public class ProjectMergerDragEventArgs : EventArgs
	{
		private readonly IProjectMerger merger;
		private readonly DragEventArgs dragEventArgs;

		public ProjectMergerDragEventArgs(IProjectMerger merger, DragEventArgs dragEventArgs)
		{
			this.merger = merger;
			this.dragEventArgs = dragEventArgs;
		}

		public IProjectMerger Merger { get { return this.merger; } }

		public DragEventArgs DragEventArgs { get { return this.dragEventArgs; } }

		/// <summary>The handles of the dragged root objects.</summary>
		public IList GetRootObjects()
		{
			return (this.merger != null) ? this.merger.GetRootObjects() : null;
		}

		/// <summary>
		/// Asks the merger whether the root objects can be pasted into the property of the target
		/// (result in canPasteResults) and gives the effect of the drop: a move where the drag
		/// allows it, else a copy; none where they can't be pasted.
		/// </summary>
		public DragDropEffects DetermineDragDropEffect(HmiObjectHandle target, string propertyName, IList rootObjectInfos, ref CanPasteResults canPasteResults)
		{
			canPasteResults = this.merger.CanPasteObjects(target, propertyName, rootObjectInfos);
			if(canPasteResults == CanPasteResults.CanPasteError || canPasteResults == CanPasteResults.Disabled)
			{
				return DragDropEffects.None;
			}
			DragDropEffects allowed = (this.dragEventArgs != null) ? this.dragEventArgs.AllowedEffect : DragDropEffects.Move;
			if((allowed & DragDropEffects.Move) != 0)
			{
				return DragDropEffects.Move;
			}
			return allowed & DragDropEffects.Copy;
		}
	}
}
