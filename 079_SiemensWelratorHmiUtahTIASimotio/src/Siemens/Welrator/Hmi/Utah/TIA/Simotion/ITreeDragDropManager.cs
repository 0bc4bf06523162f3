using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>Drag, drop and paste of workbench objects into the HMI objects of the tree.</summary>
	public interface ITreeDragDropManager
	{
		/// <summary>The effect a paste of the clipboard's workbench objects would have.</summary>
		DragDropEffects GetDragDropEffect();

		/// <summary>The workbench objects in the data object (null where it holds none).</summary>
		UmcDataObjects GetUmcDataObjects(IDataObject dataObj);
	}
}
