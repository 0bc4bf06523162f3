using System;
using System.Collections;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A merger that also serves drag and drop: it listens on the registered controls, asks their
	/// owners for the target of a drag (GetTargetEvent) and lets them take over the drop (DragDropEvent).
	/// </summary>
	public interface IProjectMergerDragDrop : IProjectMerger
	{
		event EventHandler<GetTargetEventArgs> GetTargetEvent;

		event EventHandler<DragDropEventArgs> DragDropEvent;

		void RegisterForDragDrop(Control[] controls);

		void UnregisterDragDrop();

		/// <summary>Drops the root objects on the property of the target (empty: as children) with the effect.</summary>
		IList DropObjects(HmiObjectHandle target, string propertyName, IList rootObjectInfos, DragDropEffects effect, CanPasteResults canPasteResults, bool dropChildren);
	}
}
