using System.Collections;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Drag and drop of objects between folders of the project.
	/// </summary>
	public interface IDragDrop
	{
		/// <summary>
		/// Moves the dragged objects into the folder; true when it succeeded.
		/// </summary>
		bool MoveDragData(IHmiObject dropFolder, IDataObject data);
		/// <summary>
		/// Pastes copies of the dragged objects into the folder; the number of objects inserted.
		/// </summary>
		int PasteDragData(IHmiObject dropFolder, IDataObject data);
		/// <summary>
		/// Puts the objects of the list into a data object for dragging.
		/// </summary>
		IDataObject SetDragData(IList iList);
	}
}
