/*
 * Answers the tree's drag-and-drop queries for Utah objects and carries out drops. ItemDragged and
 * ItemDraggedOver return 1 to allow and 0 to refuse, treating the drag as a copy only when Ctrl
 * alone is held. ItemDropped loads the dragged object into the formatter, hands its data object to
 * the project merger, and lets the merger place it under the destination. The formatter, formatter
 * service and merger are fetched on first use and cached.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
  public class DragDropSupport
  {
	TreeHandler treeHandler;
	IOEMSimotion simotion;
	IOEMSimotionIntegration simotionIntegration;

	IUtahFormatter formatter = null;
	IFormatterService formatterService = null;
	IProjectMerger merger = null;
	const int VK_CONTROL = 0x11;			// CTRL key
	const int VK_SHIFT = 0x10;			// SHIFT key

	public DragDropSupport(IOEMSimotion simotion)
	{
	  this.simotion = simotion;
	  if(this.simotion != null)
	  {
		this.simotionIntegration = this.simotion as IOEMSimotionIntegration;
	  }
	  this.treeHandler = (this.simotionIntegration!=null) ? this.simotionIntegration.TreeHandler as TreeHandler : null;
	}

	/// <summary>
	/// Returns 0 if there is no tree handler, the item is unknown, its Utah object cannot be found
	/// or the formatter rejects it; items that are neither Utah instance nor Utah folder return 1
	/// and leave the formatter as is.
	/// </summary>
	private int SetFormatter(Guid item, Guid type)
	{
	  int res = 1;
	  IntegratedUtahProjectList integratedUtahProjects = null;

	  if(this.treeHandler != null)
	  {
		integratedUtahProjects = this.simotionIntegration.IntegratedUtahProjects;
	  }
	  else
	  {
		// Drag and drop to another Main project not allowed
		return 0;
	  }

	  TreeItem treeItem = treeHandler.ItemList.GetTreeItem(item);

	  if(treeItem == null)
	  {
		return 0;
	  }

	  if (treeItem.IsUtahInstance || treeItem.IsUtahFolder)
	  {
		// Only for Utah objects
		IHmiObject hmiObject = null;

		if (treeItem.IsUtahFolder)
		{
			IHmiObjects folder = integratedUtahProjects.FolderManager;
			hmiObject = folder.GetHmiObject(treeItem.ObjectID);
		}
		else
		{
			string sourceHmiType = treeItem.SourceHmiType;
			IHmiObjects hmiObjects =  integratedUtahProjects.ManagerHost[sourceHmiType];
			hmiObject =  hmiObjects.GetHmiObject(treeItem.ObjectID);
		}

		if(hmiObject == null)
		{
		  return 0;
		}

		Formatter.Clear();

		// AddRootObjects tells whether the object can be copied.
		bool success = Formatter.AddRootObjects(new object[] { hmiObject.Handle });
		if(!success)
		{
		  return 0;
		}
	  }
	  return res;
	}

		public int ItemDraggedOver(Guid item, Guid type, Guid destination, Guid destinationType)
	{

	  // Kein Drop erlaubt
	  if(destination == treeHandler.OEM_ESObjectID_PmGlobCommon)
	  {
		return 0;
	  }

	  // Gegenstück reicht
		if(item == destination )
		{														 
		return 0;
	  }
	  
	  TreeItem parent = treeHandler.ItemList.GetTreeItem(item);;
	  TreeItem destinationItem = treeHandler.ItemList.GetTreeItem(destination);
	  
	  if(parent == null || destinationItem == null)
	  {
		return 0;
	  }

	  // This is an exact comparison, so Ctrl held together with Shift counts as no Ctrl and the
	  // drag is treated as a move.
	  bool ctrlPressed = (Control.ModifierKeys == Keys.Control);

	  // A device folder dropped on its own project folder is accepted only as a copy; without Ctrl
	  // it falls through and is refused below because the parent matches.
	  if( parent.IsDeviceFolder && destinationItem.IsProjectFolder && (parent.ParentID == destinationItem.ObjectID))
	  {
		if(ctrlPressed == true)
		{
		  return 1;
		}
	  }

	  if( parent.IsDeviceFolder && destinationItem.IsProjectFolder && (parent.ParentID != destinationItem.ObjectID)
		  && !ctrlPressed)
	  {
		return 1;
	  }

	  // Without Ctrl the drop is a move: onto the current parent it would change nothing and is
	  // refused, otherwise IsMoveAllowed decides.
	  if(!ctrlPressed)
	  {
		// Move allowed?
		if(parent.ParentID == destinationItem.ObjectID)
		{
		  return 0;
		}
		bool  isMoveAllowed = this.IsMoveAllowed(parent, destinationItem);
		if(!isMoveAllowed)
		{
		  return 0;
		}
	  }

	  // Walks up from the destination, refusing if the dragged folder is an ancestor; e.g. folder
	  // A onto A/B/C: C's parent is B, and B's parent is A, so the drop is refused.
	  if(!ctrlPressed && parent.IsUtahFolder && destinationItem.IsUtahFolder)
	  {
		// Kein Drop erlaubt auf Children
		TreeItem item2 = destinationItem;
		while(item2 != null)
		{
		  Guid idParent = item2.ParentID;
		  if(parent.ObjectID == idParent)
		  {
			return 0;
		  }
		  item2 = treeHandler.ItemList.GetTreeItem(idParent);
		}
	  }

	  int retValue = 0;
	  string[] childHmiTypes = destinationItem.ChildhmiTypes;
	  string temp = treeHandler.ItemTypes.GetUtahHmiType(type);
	  // Allows the drop only when the dragged type's Utah HMI type is one of the destination's
	  // child types; a null list refuses it.
	  for(int i=0;childHmiTypes != null && retValue == 0 && i<childHmiTypes.GetLength(0);i++)
	  {
		if (childHmiTypes[i] == temp)
		{
		  // Drag and Drop supported
		  retValue = 1;
		}
	  }
	  return retValue;
	}

	/// <summary>
	/// Created on first use from the main project's context and then reused, so SetFormatter and
	/// ItemDropped share one instance.
	/// </summary>
	public IUtahFormatter Formatter
	{
	  get
	  {
		if(formatter == null)
		{
		  formatter = FormatterService.GetFormatter(treeHandler.MainProject.ProjectContext);
		}
		return formatter;
	  }
	}

	public IFormatterService FormatterService
	{
	  get
	  {
		if(formatterService == null)
		{
		  formatterService = ((IUtahInterfaces)this.simotionIntegration).ApplicationContext.GetService(typeof(IFormatterService)) as IFormatterService;
		}
		return formatterService;
	  }
	}

	/// <summary>
	/// Cached after the first success; stays null while the formatter service or the main project
	/// context is missing. The FormatterService call above also fills the field used below.
	/// </summary>
	public IProjectMerger GetMyMerger()
	{
	  if(this.FormatterService != null)
	  {
		if((this.merger == null) && (this.treeHandler.MainProject != null)
		  && (this.treeHandler.MainProject.ProjectContext != null))
		{
		  merger = this.formatterService.GetProjectMerger(this.treeHandler.MainProject.ProjectContext);
		}
	  }
	  return merger;
	}
	
	public void ItemDropped(Guid item, Guid type, Guid destination, Guid destinationType, 
	  DragDropEffects dragDropEffect)
	{
	  if (dragDropEffect == DragDropEffects.None)
		return;

	  IHmiObject destinationHmiObject = this.treeHandler.GetHmiObject(destination);
	  if (destinationHmiObject == null)
		return;

	  IProjectMerger merger = this.GetMyMerger();
	  if ( (merger == null) || (this.FormatterService == null))
		return;
	  
	  // The formatter is cleared first so that only the dropped item's data object is merged.
	  this.Formatter.Clear();
	  if (SetFormatter(item, type) == 0)
		return;
	  // Must follow SetFormatter: the merger reads the formatter's data object, which now holds
	  // only the dragged item.
	  merger.DataObject = this.Formatter.DataObject;

	  IList rootObjectsInfo = merger.GetRootObjectInfos();

	  merger.SetParent(rootObjectsInfo, destinationHmiObject.Handle);

	  if ((merger.HasHmiObjects) && (merger is IProjectMergerDragDrop))
	  {
		// perform merge
		// for native merger dropTheChildren is ignored (instead) generic parameter is taken !
		(merger as IProjectMergerDragDrop).DropObjects(destinationHmiObject.Handle, "", rootObjectsInfo, dragDropEffect,  CanPasteResults.Yes, true);
	  }
	}

	public int ItemDragged(Guid item, Guid type)
	{
	  int res = 0;

	  if(this.simotion != null)
	  {
		Guid parent;
		Guid selection;		

		this.simotion.GetSelectedObjectRaw(out parent, out selection);

		string temp = type.ToString();
		TreeItem treeItem = null;
		// The selected object's tree item is used only when the selection Guid matches the dragged
		// type; otherwise the result stays 0.
		if(selection.ToString() == temp)
		{
		  treeItem = treeHandler.ItemList.GetTreeItem(parent);
		}

		if(treeItem != null)
		{
		  res = (treeItem.Copyable==false) ? 0 : 1;
		}
	  }
	  return res;
	}


	/// <summary>
	/// Each output is 1 only when that modifier alone is held.
	/// </summary>
	internal void  GetKeyState(out int key_shift, out int key_crtl)
	{
	  key_shift = (Control.ModifierKeys == Keys.Shift) ? 1 : 0;
	  key_crtl  = (Control.ModifierKeys == Keys.Control) ? 1 : 0; 
	}

	private bool IsMoveAllowed(TreeItem sourceItem, TreeItem destItem)
	{
	  bool res = true;
	  Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject sourceHmiObject = treeHandler.GetHmiObject(sourceItem.ObjectID);
	  Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject destHmiObject = treeHandler.GetHmiObject(destItem.ObjectID);
	  if((sourceHmiObject == null) || (destHmiObject == null))
	  {
		res = false;
	  }
	  else
	  {
		// A move is allowed only within one device and only for screens and tags; a source or
		// destination object that cannot be found refuses it.
		bool locMove = ((sourceHmiObject.DeviceNumber != destHmiObject.DeviceNumber))?false:true; // move, local or global
		res = locMove;  // local or global !

		Type sourceHmiType = sourceHmiObject.HmiType;
		Type screenHmiType = TypeResolver.Screen;
		Type tagHmiType = TypeResolver.Tag;
		if((sourceHmiType != screenHmiType) && (sourceHmiType != tagHmiType))
		{
		  res = false;
		}
	  }
	  return res;
	}
  }
}
