using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.InterfacesUI;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Utils.HmiObjectExplorer;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Device;

using Siemens.Welrator.Hmi.Utah.TIA;
using Siemens.Welrator.Hmi.Utah.TIA.Simotion.Framework.Resources;
using MCOEMWorkbenchLib;
using System.Globalization;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using System.ComponentModel.Design;
using System.Diagnostics;


using Siemens.Welrator.Hmi.Utah.TIA.Step7;

using Siemens.Welrator.Hmi.Utah.Communication;

using Siemens.Welrator.Hmi.Utah.Text;

// The control property Visible is always false this control will not be positioned
// on the form, it is just used for the OEM integration.
#pragma warning disable WFC1005
namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion {
	///<summary>
	/// Responsible for controlling the Utah MCOEM TreeView. All calls from
	///	Simotion to Utah and vice versa run through this class.
	///	Not all methods really make sense here and
	/// some are just placeholders as they are mandatory.
	/// A special feature of this is: This class is considered
	/// as a control.
	///</summary>
	[Guid("F66646E9-41AD-4bac-AC1A-250E4A3C4EDA")]
	[ComVisible(false)]
	public class TreeHandler  : Control, ITreeHandler, MCOEMWorkbenchLib.IMCOEM_TreeEvents, IOEMConnection, IMessageTarget, IView, System.IServiceProvider {
		#region implements interface ITreeHandler

		private System.Guid item_click = System.Guid.Empty;

		/// <summary>
		/// Gets or sets the identifier of the folder currently clicked.
		/// </summary>
		/// <value>The click.</value>
		internal Guid ItemClick
		{
			get
			{
				return item_click;
			}
			set
			{
				item_click = value;
			}
		}

		/// <summary>
		/// The base handling runs first, and only then is the deferred rename applied.
		/// </summary>
		protected override void WndProc (ref Message m)
		{
			base.WndProc(ref m);
			// Any WM_COMMAND reaching this control triggers the pending rename, including the one
			// posted by ItemRenamed. When nothing is pending, ProcessLastRenaming returns at once,
			// so extra messages do no harm.
			if (WM_COMMAND == m.Msg)
			{
				ProcessLastRenaming();
			}
		}

		/// <summary>
		/// Process the renaming of a simotion tree item.
		/// </summary>
		private void ProcessLastRenaming()
		{
			try
			{
				// Both a missing request and a tree item that no longer exists end the rename
				// quietly.
				if (null == itemToRename) return;
				TreeItem item = itemList.GetTreeItem(itemToRename.itemToRename);
				if (null == item) return;

				IHmiObjects man = this.GetManager(itemToRename.itemToRename);
				IHmiObject hmiObject = man.GetHmiObject(itemToRename.itemToRename);
				using (UtahTransaction tx = UtahTransaction.CreateGlobalTransaction("Rename", this.AllProjects.ActiveHmiProject.ProjectContext))
				{
					hmiObject.Name = itemToRename.newName;
					// The transaction counts as successful only if the object really holds the new
					// name afterwards. A name the object refuses therefore does not finish as a
					// change.
					UtahTransaction.FinishUtahTransaction(tx, hmiObject.Name == itemToRename.newName);
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			finally
			{
				// The pending rename is cleared even when the rename threw. A failed request is
				// then not retried on the next WM_COMMAND.
				itemToRename = null;
			}
		}

		public System.Windows.Forms.Control Control {
			get { return this; }
		}

		public ISnapIn SnapIn {
			get { return this.AllProjects != null ? this.AllProjects.ProjectSnapIn : null; }
		}

		public System.IServiceProvider ServiceProvider {
			get { return this; }
		}

		public bool CanClose()
		{
            return true;
		}

		public bool Close()
		{
            return true;
		}

        object System.IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(ISelectionService))
            {
                return localSelectionService;
            }
            return null;
        }

		#endregion

		/// <summary>
		/// These fixed type ids identify the synthetic items this class adds. Other code tests
		/// TypeID against them.
		/// </summary>
		public static System.Guid CLSID_TYPE_INSERTHmiPROJECT = new System.Guid("{91EB8DD9-20FF-45f1-9B9A-8731F7F38910}");
		public static System.Guid CLSID_OBJECT_INSERTHmiPROJECT = new System.Guid("{9791D1C7-50C7-4268-A73B-F1EB66151EC5}");
		public static System.Guid CLSID_TYPE_HmiPROJECT = new System.Guid("{08FA65C8-3BB2-4919-BE1E-0910FA6F85E8}");
		public static System.Guid CLSID_TYPE_INSERTINSTANCEICON = new System.Guid("{1361264A-F7C7-4b95-BC9D-A4F4E3AB7A3A}");
		public static System.Guid CLSID_TYPE_INSERTFOLDERICON = new System.Guid("{9841F4AC-96A9-4929-A145-FB5E9539289D}");
		public static System.Guid CLSID_TYPE_INSERTHmiSCREENS = new System.Guid("{3E7AF190-4D0D-4896-A080-5248E17F2443}");

		/// <summary>
		/// True while a hmi project is inserted into the tree; expanding is delayed meanwhile.
		/// </summary>
		public static bool IsInsertingHmiProject = false;

		private System.Guid oem_CLSID_TYPE_SIMOTION_WATCH = System.Guid.Empty;
		private System.Guid oem_CLSID_TYPE_SIMOTION_INSERTSINGLEDRIVE = System.Guid.Empty;
		private System.Guid oem_CLSID_TYPE_SIMOTION_LIB = System.Guid.Empty;
		private System.Guid oem_ESObjectID_PmGlobCommon = System.Guid.Empty;

		public System.Guid OEM_CLSID_TYPE_SIMOTION_WATCH
		{
			get
			{
				// Guid.Empty marks "not fetched yet". If the host itself answers Guid.Empty, it is
				// asked again on every access.
				if (System.Guid.Empty == this.oem_CLSID_TYPE_SIMOTION_WATCH)
				{
					this.oem_CLSID_TYPE_SIMOTION_WATCH = this.simotionIntegration.GetGUIDForType(7u);
				}
				return this.oem_CLSID_TYPE_SIMOTION_WATCH;
			}
		}

		public System.Guid OEM_CLSID_TYPE_SIMOTION_INSERTSINGLEDRIVE
		{
			get
			{
				if (System.Guid.Empty == this.oem_CLSID_TYPE_SIMOTION_INSERTSINGLEDRIVE)
				{
					this.oem_CLSID_TYPE_SIMOTION_INSERTSINGLEDRIVE = this.simotionIntegration.GetGUIDForType(8u);
				}
				return this.oem_CLSID_TYPE_SIMOTION_INSERTSINGLEDRIVE;
			}
		}

		public System.Guid OEM_CLSID_TYPE_SIMOTION_LIB
		{
			get
			{
				if (System.Guid.Empty == this.oem_CLSID_TYPE_SIMOTION_LIB)
				{
					this.oem_CLSID_TYPE_SIMOTION_LIB = this.simotionIntegration.GetGUIDForType(6u);
				}
				return this.oem_CLSID_TYPE_SIMOTION_LIB;
			}
		}

		public System.Guid OEM_ESObjectID_PmGlobCommon
		{
			get
			{
				if (System.Guid.Empty == this.oem_ESObjectID_PmGlobCommon)
				{
					this.oem_ESObjectID_PmGlobCommon = this.simotionIntegration.GetGuidForPmGlobCommon();
				}
				return this.oem_ESObjectID_PmGlobCommon;
			}
		}

		public TreeHandler()
		{
			Visible = false;
		}

		#region implements interface IMessageTarget
		bool IMessageTarget.ProcessWMCommand(ref Message m)
		{
			// Evaluation must only happen if Projektnavigator visible (main simotion window) -
			// or else the menu commands 'open/save project' and such won't work.
			if (!simotion.HasProjectNavigatorFocus) return false;

            // Every known command reports true unless its handler says otherwise. The default
            // branch returns false so that unknown ids fall through to the host.
            bool retVal = true;
			int id = m.WParam.ToInt32();
			String StrID = "";
			// The numeric menu id from WParam is mapped back to the string command id that the
			// switch compares against.
			StrID = this.CommandMap.GetUtahID(id);

            const string openHwConfigId = "TIA.Simotion.OpenHWConfig";
            const string loadTargetDeviceId = "TIA.Simotion.LoadToTarget";
		    switch (StrID)
		    {
                case loadTargetDeviceId:
			        Guid projectID, managerId;
			        simotion.GetSelectedObjectRaw(out projectID, out managerId);
					// Only the project id of the current selection is passed to the online manager
					// as the single target.
					Guid[] selObjects = new Guid[] { projectID };
					this.simotionIntegration.OnlineManager.LoadTargetDevice(ref selObjects);
			        break;
                case openHwConfigId:
			        // The device is taken from the last clicked item, not from the current
			        // selection.
			        StartHwConfig(this.ItemClick);
                    break;
                case "Project.OpenEditor": // Open editor
					IHmiObject hmiObject = GetHmiObject(this.SelectedSimotionObject);
					ObjectEditCommandArgs e =
						new ObjectEditCommandArgs("Project.ObjectEdit", hmiObject, null);
					ICommandRouter router = this.AllProjects.CommandRouter;
					retVal = router.DispatchCommand(SnapIn, e);
					break;
				case "Project.AddInstance": // Insert instance
					this.CreateUtahInstance(this.ItemClick);
					break;
				case "Project.AddFolder": // Insert folder
					this.CreateUtahFolder(this.ItemClick);
					break;
				case "Project.Delete":
					Guid itemID = this.ItemClick;
					this.DeleteUtahObject(ref itemID);
					break;
				case "Project.Properties":
					try
					{
						IHmiObject propObject = this.GetHmiObject(this.SelectedSimotionObject);
						IProjectSnapin snapIn =
							this.SnapIn as IProjectSnapin;
						snapIn.PropertiesOfItems(propObject);
					}
					catch (Exception ex)
					{
						ErrorService.AddMessageToLogFile(this, ex);
					}
					break;
				case "Project.CsvImport":
				case "Project.CsvExport":
					try
					{
						// One branch serves both CSV commands. The export command id maps to the
						// export event, and everything else maps to the import event.
						string eventID = "Project.CsvExport" == StrID ? "ImExport.CsvExport" :
							"ImExport.CsvImport";
						IHmiFolder hmiRootFolder =
							this.GetHmiObject(this.SelectedSimotionObject) as IHmiFolder;
						ISnapInHost utahSnapIn = this.AllProjects.SnapInHost;
						ISnapIn snapInImport =
							utahSnapIn[Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Resolve(".Import.ImportSnapIn")];
						// 11.07.2006 CSV only for devices
						if ((null != hmiRootFolder) &&
							(hmiRootFolder.SourceHmiType == Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Device))
						{
							HmiObjectEventArgs myargs =
								new HmiObjectEventArgs(hmiRootFolder.Context, hmiRootFolder.FolderInstance);
							localEventManager[eventID].Targets.Invoke(this, myargs);
						}
					}
					catch (Exception ex)
					{
						ErrorService.AddMessageToLogFile(this, ex);
					}
					break;
				case "Project.ChangeDeviceType":
					try
					{
						IHmiFolder hmiRoot =
							this.GetHmiObject(this.SelectedSimotionObject) as IHmiFolder;
						// 11.07.2006 only for devices possible
						if ((null != hmiRoot) &&
							(hmiRoot.SourceHmiType == Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Device))
						{
                            HmiObjectEventArgs myargs =
								new HmiObjectEventArgs(hmiRoot.Context, hmiRoot.FolderInstance);
							localEventManager["ChangeDeviceType"].Targets.Invoke(this, myargs);
						}
					}
					catch (Exception ex)
					{
						ErrorService.AddMessageToLogFile(this, ex);
					}
					break;
				default:
                    retVal = false;
                    break;
			}
            return retVal;
		}
		#endregion

		/// <summary>
		/// Reads icons and texts from the resources in the current simotion language.
		/// </summary>
		private void ReadAllResources()
		{
			ResourceManager resources = new ResourceManager(this.GetType().FullName, this.GetType().Assembly);
			CultureInfo culture = this.simotion.CurrentSimotionLanguage;
			// A ResourceManager created with new is never null, so the block always runs. Only a
			// NullReferenceException is caught here; any other resource failure propagates to the
			// caller.
			if (null != resources)
			{
				try
				{
					this.defaultInstanceIcon = resources.GetObject("DefaultInstanceIcon", culture) as Icon;
					this.defaultFolderIcon = resources.GetObject("DefaultFolderIcon", culture) as Icon;
					this.simotionInsertIcon = resources.GetObject("SimotionInsertIcon", culture) as Icon;
					this.insertUtahFolderText = resources.GetObject("InsertUtahFolderText", culture) as string;
					this.insertIconHmiProjectText = resources.GetObject("InsertIconHmiProjectText", culture) as string;
					this.openUtahEditor = resources.GetObject("OpenUtahEditor", culture) as string;
					this.insertIconHmiScreensText = resources.GetObject("InsertIconHmiScreensText", culture) as string;
					this.openHwConfig = resources.GetObject("OpenHWConfig", culture) as string;
					this.insertUtahInstanceText = resources.GetObject("InsertUtahInstanceText", culture) as string;
					this.defaultHmiProjectIcon = resources.GetObject("DefaultHmiProjectIcon", culture) as Icon;
					this.utahDeviceDoesntGoOnlineIcon = resources.GetObject("UTAHDeviceDoesntGoOnline", culture) as Icon;
					this.utahDeviceIsOnlineIcon = resources.GetObject("UTAHDeviceIsOnline", culture) as Icon;
					this.utahDeviceNotReachableIcon = resources.GetObject("UTAHDeviceNotReachable", culture) as Icon;
					this.utahDeviceInkonsistentIcon = resources.GetObject("UTAHDeviceNotReachable", culture) as Icon;
				}
				catch (NullReferenceException ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
		}

		#region implements interface IMCOEM_TreeEvents

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.DblClicked(ref Guid item, ref Guid type, int keys)
		{
			TreeItem treeItem = this.itemList.GetTreeItem(item);
			if (null == treeItem)
			{
				return;
			}

			// A double click on a device folder opens the hardware configuration instead of an
			// editor.
			if (treeItem.IsDeviceFolder)
			{
				this.StartHwConfig(treeItem.ObjectID);
				return;
			}

			if (treeItem.IsUtahFolder)
			{
				try
				{
					// Items without an editor in the info pool ignore the double click.
					if (false == this.HasItemEditor(item))
					{
						return;
					}
					IHmiObjects folderManager = this.AllProjects.FolderManager;
					IHmiFolder folder = folderManager.GetHmiObject(treeItem.ObjectID) as IHmiFolder;
					// Structable folders only expand. An editor opens only for folders that are
					// not structable.
					if (!folder.IsStructable)
					{
						ICommandRouter router = this.AllProjects.CommandRouter;
						ObjectEditCommandArgs e =
							new ObjectEditCommandArgs("Project.ObjectEdit", folder, null);
						router.DispatchCommand(this, e);
					}
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
			else if (treeItem.IsInsertInstanceItem)
			{
				try
				{
					this.CreateUtahInstance(treeItem.ParentID);
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
			else if (treeItem.IsInsertFolderItem)
			{
				try
				{
					this.CreateUtahFolder(treeItem.ParentID);
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
			else if (treeItem.IsInsertHmiScreensItem)
			{
				try
				{
					UMCMenuTemplate menuTemplate = (this.simotion as UtahSnapIn).oemhmiObjectMenues[4];
					bool menuEnabled = (this.simotion as UtahSnapIn).OEMGetMenuState(menuTemplate);
					// When the screen menu entry is disabled, a message box explains why and the
					// wizard is not started.
					if (!menuEnabled)
					{
						this.simotionIntegration.MessageBox(MsgBoxCaptions.InsertHmiScreens, 0, 48,
							new MsgBoxMessages[] {
								MsgBoxMessages.InsertHmiScreensNotPossibleLine1,
								MsgBoxMessages.InsertHmiScreensNotPossibleLine2,
								MsgBoxMessages.InsertHmiScreensNotPossibleLine3,
								MsgBoxMessages.InsertHmiScreensNotPossibleLine4 });
						return;
					}
					if (null != this.simotionIntegration.ScreenModuleHandler)
					{
						(this.simotionIntegration.ScreenModuleHandler as ScreenModuleHandler).StartWizard(item, type);
					}
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
			else if (treeItem.IsOpenEditorIcon)
			{
				try
				{
					// The open-editor icon has no HMI object of its own. The editor belongs to its
					// parent folder.
					TreeItem parentItem = this.ItemList.GetTreeItem(treeItem.ParentID);
					if (null != parentItem)
					{
						IHmiObjects folderManager = this.AllProjects.FolderManager;
						IHmiFolder folder = folderManager.GetHmiObject(parentItem.ObjectID) as IHmiFolder;
						ICommandRouter router = this.AllProjects.CommandRouter;
						ObjectEditCommandArgs e =
							new ObjectEditCommandArgs("Project.ObjectEdit", folder, null);
						router.DispatchCommand(this, e);
					}
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
			else if (treeItem.IsUtahInstance)
			{
				this.ShowUtahInstance(ref item);
			}
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemClicked(ref Guid item, ref Guid type, int keys)
		{
			// Clicks are ignored while the project navigator does not have focus. A click still
			// proceeds when the host interface is null.
			if ((null != this.simotion) && !this.simotion.HasProjectNavigatorFocus)
			{
				return;
			}
			if (this.simotionIntegration.IntegratedUtahProjects.ActiveHmiProject != null)
			{
				this.UpdateSelectionService(item);
			}
			// ItemClick is stored before the context menu is built, because CreateContextMenu and
			// the menu commands read it instead of the selection.
			this.ItemClick = item;
			TreeItem treeItem = this.ItemList.GetTreeItem(item);
			this.ShowContextMenu(treeItem);
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemCopies(ref Guid item, ref Guid type)
		{
			this.UpdateSelectionService(item);
			(this.simotion as UtahSnapIn).ProcessUtahCommand("Edit.Copy", "");
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemCut(ref Guid item, ref Guid type)
		{
			this.UpdateSelectionService(item);
			(this.simotion as UtahSnapIn).ProcessUtahCommand("Edit.Cut", "");
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemDeleted(ref Guid item, ref Guid type)
		{
			this.UpdateSelectionService(item);
			this.DeleteUtahObject(ref item);
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemDragged(ref Guid item, ref Guid type, out int draggable)
		{
			// Dragging is refused (0) unless the drag support reports otherwise. An exception also
			// leaves it refused.
			draggable = 0;
			try
			{
				draggable = this.DragDropSupport.ItemDragged(item, type);
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemDraggedOver(ref Guid item, ref Guid type, ref Guid destination, ref Guid destinationType, out int draggable)
		{
			draggable = 0;
			try
			{
				// library objects on the clipboard may be dropped onto folders accepting their type
				System.Windows.Forms.IDataObject dataObject = Clipboard.GetDataObject();
				if ((null != dataObject) && TreeDragDropManager.CheckUtahLibraryFormatAvailable(dataObject))
				{
					TreeItem destinationItem = this.ItemList.GetTreeItem(destination);
					if (null == destinationItem)
					{
						return;
					}
					string[] childTypes = destinationItem.ChildhmiTypes;
					if (null == childTypes)
					{
						return;
					}
					string draggedType = this.ItemTypes.GetUtahHmiType(type);
					// For a device, the type must match and the device manager must also allow one
					// more device. When adding is refused, the drop is refused.
					if ("Siemens.Simatic.Hmi.Utah.Device.HmiDevice.Folder.InstanceSystem(0)" == draggedType)
					{
						IManagerHost managers = this.AllProjects.ManagerHost;
						IDeviceManager deviceManager = managers[TypeResolver.Device] as IDeviceManager;
						MultiLanguageString reason = default(MultiLanguageString);
						if (!deviceManager.IsAddingADeviceAllowed(ref reason))
						{
							return;
						}
					}
					// The dragged type must be listed exactly among the destination's child types.
					// This is an ordinal string comparison, so the strings built in
					// GetChildHmiTypes must match the ones from the type map.
					foreach (string childType in childTypes)
					{
						if (childType == draggedType)
						{
							draggable = 1;
							return;
						}
					}
					return;
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				// When the clipboard check throws, no fallback to the normal drag support takes
				// place.
				return;
			}

			try
			{
				draggable = this.DragDropSupport.ItemDraggedOver(item, type, destination, destinationType);
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemDropped(ref Guid item, ref Guid type, ref Guid destination, ref Guid destinationType)
		{
			try
			{
				System.Windows.Forms.IDataObject dataObject = Clipboard.GetDataObject();
				// Dropping library data is done as a paste into the destination. For that, the
				// destination becomes the current selection first.
				if ((null != dataObject) && TreeDragDropManager.CheckUtahLibraryFormatAvailable(dataObject))
				{
					this.UpdateSelectionService(destination);
					(this.simotion as UtahSnapIn).ProcessUtahCommand("Edit.Paste", "");
					return;
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				return;
			}

			try
			{
				DragDropEffects effect = DragDropEffects.None;
				if ((null != this.simotionIntegration) &&
					(null != this.simotionIntegration.TreeDragDropManager) &&
					(this.simotionIntegration.TreeDragDropManager as IOEMConnection).IsConnected)
				{
					effect = this.simotionIntegration.TreeDragDropManager.GetDragDropEffect();
				}

				// Shift forces a move, Control forces a copy, and Shift wins when both are held.
				// With neither key, the effect from the drag-drop manager is used, or None when it
				// is not connected.
				int shiftState = 0;
				int controlState = 0;
				this.DragDropSupport.GetKeyState(out shiftState, out controlState);
				if (shiftState != 0)
				{
					effect = DragDropEffects.Move;
				}
				else if (controlState != 0)
				{
					effect = DragDropEffects.Copy;
				}

				this.DragDropSupport.ItemDropped(item, type, destination, destinationType, effect);
				TreeItem droppedItem = this.itemList.GetTreeItem(item);
				// After the drop, the tool tips of open editors are refreshed with the dropped
				// item's text.
				this.UpdateAllOpenEditorToolTips(droppedItem);
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemExpanded(ref Guid item, ref Guid type, int expanded)
		{
			// Only the value 1 means expanded. Every other value is treated as a collapse.
			if (expanded == 1)
			{
				this.Expand(item);
				return;
			}
			this.Collapse(item);
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemPasted(ref Guid item, ref Guid type, ref Guid destination, ref Guid destinationType)
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			System.Windows.Forms.Cursor.Show();

			Guid target = Guid.Empty;
			Guid managerId = Guid.Empty;
			// An empty destination means "paste onto the current selection".
			if (Guid.Empty == destination)
			{
				this.simotion.GetSelectedObjectRaw(out target, out managerId);
			}
			else
			{
				target = destination;
			}

			// The same check used for dragging decides whether the paste is allowed. A result of 0
			// aborts silently, and the wait cursor set above is not reset here.
			int draggable = this.DragDropSupport.ItemDraggedOver(item, type, target, destinationType);
			if (draggable == 0)
			{
				return;
			}

			DragDropEffects effect = DragDropEffects.None;
			if ((null != this.simotionIntegration) &&
				(null != this.simotionIntegration.TreeDragDropManager) &&
				(this.simotionIntegration.TreeDragDropManager as IOEMConnection).IsConnected)
			{
				effect = this.simotionIntegration.TreeDragDropManager.GetDragDropEffect();
			}
			this.DragDropSupport.ItemDropped(item, type, target, destinationType, effect);
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemRenamed(ref Guid item, ref Guid type, string newName)
		{
			// the renaming is processed later on the posted WM_COMMAND message
			this.itemToRename = new ItemToRename(item, newName);
			// The rename is not applied inside this COM callback. The request is stored and a
			// WM_COMMAND with zero parameters is posted to this control, so WndProc applies it
			// later from the message loop. There is only one pending slot: a second rename
			// arriving before the message is handled replaces the first.
			User32.PostMessage(this.Handle, WM_COMMAND, new IntPtr(0), new IntPtr(0));
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemRenameReq(ref Guid item, ref Guid type, out int allowed)
		{
			// Renaming from the tree is always refused here.
			allowed = 0;
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.ItemSelected(ref Guid item, ref Guid type)
		{
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.MenuCommand(ref Guid item, ref Guid type, object pMenuItem)
		{
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.MenuMsg(string msg)
		{
		}

		void MCOEMWorkbenchLib.IMCOEM_TreeEvents.MenuPopup(ref Guid item, ref Guid type, object pMenu)
		{
		}

		/// <summary>
		/// Expands a tree item; the instances of a folder are inserted on the first expand.
		/// </summary>
		/// <param name="item">Identifier of tree item.</param>
		private void Expand(Guid item)
		{
			try
			{
				// While a project is being inserted, expand requests are only queued.
				// InsertUtahProject replays them through DelayExpand once the items exist.
				if (TreeHandler.IsInsertingHmiProject)
				{
					this.itemsToExpand.Add(item);
					return;
				}

				TreeItem treeItem = this.itemList.GetTreeItem(item);
				if (null == treeItem)
				{
					return;
				}

				treeItem.Expanded = true;
				// Instances are loaded only on the first expand of a tree item. The project item
				// is excluded because its children are the folders already created.
				if (!treeItem.ExpandedOnce)
				{
					if ((treeItem.TypeID != CLSID_TYPE_HmiPROJECT) && treeItem.IsUtahFolder)
					{
						this.InsertInstances(treeItem);
					}
					treeItem.ExpandedOnce = true;
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Marks a tree item as collapsed.
		/// </summary>
		/// <param name="item">Identifier of tree item.</param>
		private void Collapse(Guid item)
		{
			TreeItem treeItem = this.itemList.GetTreeItem(item);
			if (null != treeItem)
			{
				treeItem.Expanded = false;
			}
		}

		/// <summary>
		/// Inserts all items (except the first one) into the tree again.
		/// </summary>
		public void ReDrawTree()
		{
			// Index 0 is skipped because it holds the root node created with the item list. The
			// items are inserted without registering their types again.
			this.MakeItemsVisible(1, -1, false);
		}

		#endregion

		#region private variables

        private const int WM_COMMAND = 0x0111;
        private const string openHwConfigId = "TIA.Simotion.OpenHWConfig";
        private string openHwConfig = "";
        private const string loadTargetDeviceId = "TIA.Simotion.LoadToTarget";

		/// <summary>
		/// Source of all Utah Interfaces in integration scenario.
		/// </summary>
		private IOEMSimotionIntegration simotionIntegration = null;
		private IUtahInterfaces utahInterfaces = null;
		private IOEMSimotion simotion = null;
		private ICommandMap commandMap = null;

		private MCOEMWorkbenchLib.IMCOEM_Tree treeOCX = null;
		private MCOEMWorkbenchLib.IMCOEM_TreeManSnapIn treeMan = null;

		private uint cookieTree = 0;
		private TreeItem insertIconHmiProject = null;

        private string insertIconHmiScreensText = null;
		private TreeItemList itemList = null;
		private TypeMap itemTypes = null;

		private bool connected = false;

		private Siemens.Welrator.Hmi.Utah.Common.Services.LocalSelectionService localSelectionService = null;
        private IDockableFrame projectTree = null;

		private System.Collections.ArrayList itemsToExpand;

		private ItemToRename itemToRename = null;

		// resources from *.resx
		private Icon defaultInstanceIcon = null;
		private Icon defaultFolderIcon = null;
		private Icon simotionInsertIcon = null;
		private Icon defaultHmiProjectIcon = null;
		private Icon utahDeviceDoesntGoOnlineIcon = null;
		private Icon utahDeviceIsOnlineIcon = null;
		private Icon utahDeviceNotReachableIcon = null;
		private Icon utahDeviceInkonsistentIcon = null;
		private string insertIconHmiProjectText = null;
		private string insertUtahFolderText = null;
		private string insertUtahInstanceText = null;
		private string openUtahEditor = null;

		private IHmiFolder currentRootFolder = null;
		private IHmiProject currentProject = null;
		private IHmiFolder currentSingleDeviceFolder = null;
		private IDeviceProxyService deviceProxyService = null;

		private IEventManager localEventManager = null;
		private IEvent objectDeletedEvent = null;
		private IEvent objectCreatedEvent = null;
		private IEvent objectChangedEvent = null;
		private IEvent objectRenamedEvent = null;
		private DeviceTypeChangeEventHandler deviceTypeChangeEventHanlder = null;
		private ProjectDisplayModeEventHandler displayModeChangingEventHandler = null;
		private HmiObjectEventHandler objectModifiedEventHandler = null;

		public TreeItem hmiProjectItem = null;
		private TreeItem hmiSingleDeviceItem = null;
		private DragDropSupport dragDropSupport = null;
		#endregion
		#region private properties

		/// <summary>
		///  project tree item to insert the UtahProject-Insert icon.
		/// </summary>
		private TreeItem InsertHmiProjectIcon
		{
			get
			{
                if (this.insertIconHmiProject == null)
                {
                    this.insertIconHmiProject = new TreeItem(
                        OEM_ESObjectID_PmGlobCommon,
                        CLSID_OBJECT_INSERTHmiPROJECT,
                        CLSID_TYPE_INSERTHmiPROJECT,
                        -100,
                        OEM_ESObjectID_PmGlobCommon,
                        this.insertIconHmiProjectText,
                        this.insertIconHmiProjectText,
                        "SimotionProject.InsertHmiProjectIcon",
                        this.simotionInsertIcon, this.simotionInsertIcon, null, FolderEditorTypes.None);
                }
				return insertIconHmiProject;
			}
		}

		/// <summary>
		/// Returns the identifier of the currently selected object, or System.Guid.Empty.
		/// </summary>
		private Guid SelectedSimotionObject
		{
			get
			{
                if (this.simotion == null) return Guid.Empty;
                try
                {
                    Guid projectID = Guid.Empty;
                    Guid managerId = Guid.Empty;
                    this.simotion.GetSelectedObjectRaw(out projectID, out managerId);
                    return projectID;
                }
                catch (System.Runtime.InteropServices.COMException )
                {
                    return Guid.Empty;
                }
			}
		}

		/// <summary>
		/// Provides higher logic level for drag and drop
		/// </summary>
		public DragDropSupport DragDropSupport
		{
			get
			{
                if (this.simotion == null)
                {
                    return null;
                }

				if (this.dragDropSupport == null)
				{
					this.dragDropSupport = new DragDropSupport(this.simotion);
				}

				return this.dragDropSupport;
			}
		}

		/// <summary>
		/// Service to handle the hmi devices.
		/// </summary>
		private IDeviceProxyService DeviceProxyService
		{
			get
			{
                if (this.currentProject == null)
                {
                    return null;
                }
				// The service is looked up again on every access, and the field only caches the
				// last result. Without a current project the result is null.
				this.deviceProxyService =
					(IDeviceProxyService)this.currentProject.ProjectContext.GetService(typeof(IDeviceProxyService));
				return this.deviceProxyService;
			}
		}

		public System.Drawing.Icon SimotionInsertIcon
		{
			get { return this.simotionInsertIcon; }
		}

		public System.Drawing.Icon UtahDeviceDoesntGoOnlineIcon
		{
			get { return  this.utahDeviceDoesntGoOnlineIcon; }
		}

		public System.Drawing.Icon UtahDeviceIsOnlineIcon
		{
			get { return this.utahDeviceIsOnlineIcon; }
		}

		public System.Drawing.Icon UtahDeviceNotReachableIcon
		{
			get { return this.utahDeviceNotReachableIcon; }
		}

		public System.Drawing.Icon UtahDeviceInkonsistentIcon
		{
			get { return this.utahDeviceInkonsistentIcon; }
		}

		/// <summary>
		/// List of tree items.
		/// </summary>
		public TreeItemList ItemList
		{
			get { return this.itemList; }
		}

		/// <summary>
		/// Manager for type ids.
		/// </summary>
		public ITypeMap ItemTypes
		{
			get { return this.itemTypes; }
		}

		/// <summary>
		/// Gets the IntegratedUtahProjectList interface if integration scenario.
		/// </summary>
		private IntegratedUtahProjectList AllProjects
		{
			get
			{
                if (this.simotionIntegration != null && this.simotionIntegration.IntegratedUtahProjects != null)
                {
                    return this.simotionIntegration.IntegratedUtahProjects;
                }
                return null;
			}
		}


		#endregion

        /// <summary>
        /// starts hw config.
        /// </summary>
        /// <param name="deviceId">Id of tree item to open device.</param>
        private void StartHwConfig(Guid deviceId)
        {
            try
            {
                TreeItem deviceTreeItem = this.ItemList.GetTreeItem(deviceId);
                IManagerHost mainManagerHost = this.AllProjects.ManagerHost;
                IHmiObjects deviceManager = mainManagerHost[Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Device];
                IHmiObject hmiDevice = deviceManager.GetHmiObject(deviceTreeItem.InternationalText);
                IHmiDeviceProxy hmiDeviceProxy = hmiDevice as IHmiDeviceProxy;
                IStep7Service step7Service = this.utahInterfaces.ApplicationContext.GetService(typeof(IStep7Service)) as IStep7Service;
                step7Service.StartHwConfig(this.AllProjects.ActiveHmiProject.Project, hmiDeviceProxy.BaseHmiObject as IHmiDevice); 
            }
            catch (NullReferenceException ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }

        }

		#region private methods
		internal IHmiProject MainProject
		{
			get
			{
				if (null != ManagerHost)
				{
					IProjectManager projectManager
						= ManagerHost[Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.Project] as IProjectManager;
					if (null != projectManager)
						return projectManager.GetMainProject() as IHmiProject;
				}
				return null;
			}
		}

		private IManagerHost ManagerHost
		{
			get
			{
				// utahInterfaces must be set, so this is usable only after Connect.
				if (null != utahInterfaces.ApplicationContext)
					return utahInterfaces.ApplicationContext.GetService(typeof(IManagerHost)) as IManagerHost;

				return null;
			}
		}

		/// <summary>
		/// Gets all possible HMI types.
		/// This includes all subfolders and child objects.
		/// </summary>
		/// <param name="targetHandle"></param>
		/// <returns></returns>
		private Hashtable GetValidHmiTypes(HmiObjectHandle targetHandle)
		{
			Hashtable retVal = new Hashtable();
			if (HmiObjectHandle.Empty != targetHandle)
			{
				IEnumerator enumerator = this.ProjectNameService.GetValidHmiTypes(targetHandle);
				if (null != enumerator)
				{
					while (enumerator.MoveNext())
					{
						Type currentHmiType = enumerator.Current as Type;
						// The hashtable keeps each type once, with the type as both key and value.
						if ((null != currentHmiType) && (false == retVal.Contains(currentHmiType)))
						{
							retVal.Add(currentHmiType, currentHmiType);
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Check, if an item has an item editor.
		/// </summary>
		/// <param name="item">Item to check.</param>
		/// <returns>True, if a item editor exists (regardles of the item lock state).</returns>
		private bool HasItemEditor(Guid item)
		{
			bool retVal = false;
			try
			{
				IHmiObject hmiObject = this.GetHmiObject(item);
				if (null != hmiObject)
				{
					NodePoolInfo nodeInfo = this.GetNodeInfo(hmiObject);
					// A null node info makes this line throw NullReferenceException. That is
					// caught below, and the method reports no editor.
					if (nodeInfo.EditorType != FolderEditorTypes.NoEditor)
					{
						retVal = true;
					}
				}
			}
			catch (NullReferenceException ex)
			{
				// happens when closing project ...
				ErrorService.AddMessageToLogFile(this, ex);
			}
			return retVal;
		}


		/// <summary>
		/// gets the Hmi Name Service in order to get valid HmiTypes.
		/// </summary>
		private INameService ProjectNameService
		{
			get
			{
				if ((null != this.MainProject) && (null != this.MainProject.ProjectContext))
				{
					return this.MainProject.ProjectContext.GetService(typeof(INameService)) as INameService;
				}
				return null;
			}
		}

		/// <summary>
		/// Register events only, when the project was opened!
		/// </summary>
		private void RegisterForEvents()
		{
			try
			{
				this.localEventManager = this.AllProjects.EventManager;
				if (null == this.localEventManager)
				{
					return;
				}

				// register for the events of the object managers of the Utah Project
				// in order to update the structure of the tree view control.
				this.objectRenamedEvent = localEventManager.GetDelayedEvent("ObjectRenamed",
					1000, EventPromoteFlags.EpfNone, true);
				if (null != objectRenamedEvent)
				{
					objectRenamedEvent.Targets
						+= new RecordDelayEventHandler(ObjectRecordRenamedEventHandler);
				}

				this.objectDeletedEvent = localEventManager.GetDelayedEvent("ObjectDeleted",
					1000, EventPromoteFlags.EpfNone, true);
				if (null != objectDeletedEvent)
				{
					objectDeletedEvent.Targets
						+= new RecordDelayEventHandler(ObjectRecordDeletedEventHandler);
				}

				this.objectCreatedEvent = localEventManager.GetDelayedEvent("ObjectCreated",
					1000, EventPromoteFlags.EpfNone, true);
				if (null != objectCreatedEvent)
				{
					objectCreatedEvent.Targets
						+= new RecordDelayEventHandler(ObjectRecordCreatedEventHandler);
				}

				this.objectChangedEvent = localEventManager.GetDelayedEvent("ObjectChanged",
					1000, EventPromoteFlags.EpfNone, true);
				if (null != objectChangedEvent)
				{
					objectChangedEvent.Targets
						+= new RecordDelayEventHandler(ObjectRecordChangedEventHandler);
				}

				// change device type requests
				this.deviceTypeChangeEventHanlder =
					new DeviceTypeChangeEventHandler(DeviceTypeChangesEventHandler);
				// This indexer is not null-checked. If the event is missing, the exception stops
				// the remaining registrations, and the catch only logs it.
				localEventManager["DeviceTypeChanged"].Targets += deviceTypeChangeEventHanlder;

				this.displayModeChangingEventHandler =
					new ProjectDisplayModeEventHandler(this.OnDisplayModeChanged);
				this.localEventManager.GetEvent("Project.ViewDisplayModeChanged", true, EventPromoteFlags.EpfGlobal).Targets
					+= this.displayModeChangingEventHandler;

				IHmiObjectManagerEvents evt = this.AllProjects.FolderManager as IHmiObjectManagerEvents;
				if (null != evt)
				{
					this.objectModifiedEventHandler =
						new HmiObjectEventHandler(this.ObjectModifiedEventHandler);
					evt.ObjectModifiedEvent += objectModifiedEventHandler;
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// remove links to events
		/// </summary>
		private void UnRegisterForEvents()
		{
			try
			{
				if (null != this.objectRenamedEvent)
				{
					// A new delegate for the same method unsubscribes the earlier one, because
					// delegates compare by target and method.
					this.objectRenamedEvent.Targets
						-= new RecordDelayEventHandler(ObjectRecordRenamedEventHandler);
					this.objectRenamedEvent = null;
				}
				if (null != this.objectDeletedEvent)
				{
					this.objectDeletedEvent.Targets
						-= new RecordDelayEventHandler(ObjectRecordDeletedEventHandler);
					this.objectDeletedEvent = null;
				}
				if (null != this.objectCreatedEvent)
				{
					this.objectCreatedEvent.Targets
						-= new RecordDelayEventHandler(ObjectRecordCreatedEventHandler);
					this.objectCreatedEvent = null;
				}
				if (null != this.objectChangedEvent)
				{
					this.objectChangedEvent.Targets
						-= new RecordDelayEventHandler(ObjectRecordChangedEventHandler);
					this.objectChangedEvent = null;
				}
				if (null != this.objectModifiedEventHandler)
				{
					IHmiObjectManagerEvents evt = this.AllProjects.FolderManager as IHmiObjectManagerEvents;
					if (null != evt)
					{
						evt.ObjectModifiedEvent -= objectModifiedEventHandler;
					}
					this.objectModifiedEventHandler = null;
				}
				// The event manager is fetched again because DisconnectFromUtah may already have
				// cleared the field.
				this.localEventManager = this.AllProjects.EventManager;

				if (null != this.deviceTypeChangeEventHanlder)
				{
					if (null != this.localEventManager)
					{
						this.localEventManager["DeviceTypeChanged"].Targets -= deviceTypeChangeEventHanlder;
                    }
					this.deviceTypeChangeEventHanlder = null;
				}

				if (null != this.displayModeChangingEventHandler)
				{
					if (null != localEventManager)
					{
						localEventManager.GetEvent("Project.ViewDisplayModeChanged", true, EventPromoteFlags.EpfGlobal).Targets
							-= this.displayModeChangingEventHandler;
					}
					this.displayModeChangingEventHandler = null;
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
            }
		}

		/// <summary>
		/// one element of an events queue - indicates a change of an object.
		/// </summary>
		/// <param name="Sender">Soure object.</param>
		/// <param name="e">Changes.</param>
		private void ObjectChangedEventHandler(object Sender, ObjectChangedEventArgs e)
		{
			try
			{
				if (e.PropertyName == "Parent")
				{
					// Move: Remove from old parent and add at new parent
					this.ObjectDeletedEventHandler(Sender, e);
					this.ObjectCreatedEventHandler(Sender, e);

					// Errors are swallowed on purpose. The changed object may no longer exist, for
					// example after an undo.
					this.ActualizeSimotionDirtyFlag();
				}
			}
			catch (Exception)
			{
				//  es kann vorkommen dass z.B. ein Memberobjekt nicht mehr existiert - z.B. bei Annotations aufräumaktionen
				// denn ein Ooperation transaction Undo-.Funktion wird intern mit Load von der DB ausgeführt
			}

		}

		private void ObjectRecordChangedEventHandler(object sender, RecordEventArgs e)
		{
			if (e == null || e.Args == null)
				return;

			System.Collections.IList argsList = e.Args;
			// Entries that are not ObjectChangedEventArgs arrive as null. The handler then throws
			// internally, and that exception is swallowed.
			for (int i = 0; i < argsList.Count; i++)
			{
				this.ObjectChangedEventHandler(sender, argsList[i] as ObjectChangedEventArgs);
			}
			this.ActualizeSimotionDirtyFlag();
		}

		/// <summary>
		/// One element of a events queue - indicates a deleted object
		/// </summary>
		/// <param name="Sender">Source object</param>
		/// <param name="e">Deleted object</param>
		private void ObjectDeletedEventHandler(object Sender, HmiObjectEventArgs e)
		{
			try
			{
                IHmiObject deletedItem = e.Object;
				Guid deletedID = deletedItem.Id;

				//11.07.2006 close opened editors before delete and reload device
				if (TypeResolver.Device == deletedItem.HmiType)
				{
					// A device has no tree item under its own id. Its tree item is the device
					// folder, found by matching the name against the device items' text. Open
					// editors are closed before the item goes away.
					deletedID = this.GetDeviceFolderId(deletedItem);
					((this.simotion as UtahSnapIn)).CloseAllWrappers();
				}

				// The host tree item is removed only when the item list actually held it.
				if (this.ItemList.RemoveItem(deletedID))
				{
					this.RemoveItem(ref deletedID);
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		private void ObjectRecordDeletedEventHandler(object sender, RecordEventArgs e)
		{
			if (e == null || e.Args == null)
				return;

			System.Collections.IList argsList = e.Args;
			for (int i = 0; i < argsList.Count; i++)
			{
				this.ObjectDeletedEventHandler(sender, argsList[i] as HmiObjectEventArgs);
			}

			this.ActualizeSimotionDirtyFlag();

			// the last device was deleted - the hmi project should be closed
			if (this.HmiDevices.Length == 0)
			{
				((this.simotion as UtahSnapIn)).DeleteCurrentHmiProject();
			}
		}

		/// <summary>
		/// Handler for changes caused by arbitrary Renames
		/// </summary>
		/// <param name="Source">Source</param>
		/// <param name="e">Renamed object</param>
		private void ObjectRenamedEventHandler(object Source, ObjectRenamedEventArgs e)
		{
			try
			{
				TreeItem treeItem = this.ItemList.GetTreeItem(e.Object.Id);
				// Nothing is done when the tree text already equals the object name, so repeated
				// rename events are cheap.
				if ((null != treeItem) && (treeItem.Text != e.Object.Name))
				{
                    treeItem.InternationalText = treeItem.Text = e.Object.Name;
					Guid objectID = e.Object.Id;
                    IntPtr unmanagedDataPtr;
					// The host allocates the unmanaged block. It is copied into a managed struct
					// and then freed with FreeCoTaskMem; after the free, only the copy in data may
					// be used.
					treeMan.GetDataFromObjGUID(
							ref objectID,
							out unmanagedDataPtr);
					OEM_UMCTreeManItemData data =
						  (OEM_UMCTreeManItemData)Marshal.PtrToStructure(
							unmanagedDataPtr,
							typeof(OEM_UMCTreeManItemData));
					Marshal.FreeCoTaskMem(unmanagedDataPtr);
                    // The host item is written back only when its name really differs.
                    if (data.bstrObjName != e.Object.Name)
                    {
                        data.bstrObjName = e.Object.Name;
                        treeMan.SetDataFromObjGUID(ref objectID, data);
                    }

					// Update all tool tips on open editors, if the device name changed.
					if (treeItem.IsDeviceFolder)
					{
						UpdateAllOpenEditorToolTips(treeItem);
					}
					
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Get all open editors and update tool tips.
		/// It will update the tool tip with text of the parent device in case of tag and connection tables
		/// since they use the tooltip text to locate the new parent device.
		/// </summary>
		/// <param name="item">Project tree item containing new tool tip name.</param>
		private void UpdateAllOpenEditorToolTips(TreeItem item)
		{
			System.Collections.ArrayList frames = 
				(this.simotionIntegration.EditFrameGenerator as IFrameGeneratorEx).AllFrames;

			// Every open editor frame that has a host wrapper gets the item text through property
			// code 5. The frames are not filtered by device.
			for (int i = 0; frames != null && i < frames.Count; i++)
			{
				Frame frame = frames[i] as Frame;
				if ((null != frame) && (frame.SimotionWrapper != null))
				{
					(frame.SimotionWrapper as IOEMSimotionWrapper).ChangeProperty(
						5, item.Text);
				}
			}
		}


		private void ObjectRecordRenamedEventHandler(object sender, RecordEventArgs e)
		{
			if (e == null || e.Args == null)
				return;

			System.Collections.IList argsList = e.Args;
			for (int i = 0; i < argsList.Count; i++)
			{
				this.ObjectRenamedEventHandler(sender, argsList[i] as ObjectRenamedEventArgs);
			}

			this.ActualizeSimotionDirtyFlag();
		}

		/// <summary>
		/// One element of a events queue - indicates a created object
		/// </summary>
		/// <param name="source">Soure object</param>
		/// <param name="e">Created object</param>
		private void ObjectCreatedEventHandler(object source, HmiObjectEventArgs e)
		{
			try
			{
				IHmiObject o = e.Object;

				IHmiObjectState state = o as IHmiObjectState;
				// Objects already marked deleted, or objects without state, are never shown.
				if ((null == state) || (state.Deleted == true)) return;

				// hide invisible connections (proxy)
				IHmiConnection testconn = o.BaseHmiObject as IHmiConnection;
				if ((null != testconn) && (testconn.Visible == false)) return;

				// Only create representation of hmi objects the user has added afterwards
				if ((o is IHmiProject) || (o.Internal))
				{
					return;
				}

				// Only add representation of valid hmi objects, if a parent item exists 
				TreeItem treeItem = ItemList.GetTreeItem(o.Parent.Id);
				// Objects are shown only when their parent is already a Utah folder in the tree.
				// Objects under collapsed or hidden parts are therefore skipped.
				if (null == treeItem)
				{
					return;
				}
				if (false == treeItem.IsUtahFolder)
				{
					return;
				}

				Guid ProjectID = GetProjectID(o);
				IHmiFolder folder = o as IHmiFolder;
				if (null != folder)
				{
					TreeItem newFolder = CreateFolder(ProjectID, folder);
					// Add returns -1 when the item is not taken into the list. Nothing is inserted
					// into the host tree in that case.
					int pos = this.itemList.Add(newFolder);
					if (pos != -1)
					{
						// new folder, add insert icons
						this.InsertInsertIcons(folder);
						this.CreateChildFolders(folder);

						// Everything from the new folder's position to the end of the list is
						// inserted into the host tree. This also covers the insert icons and
						// subfolders just added after it.
						this.MakeItemsVisible(pos, -1, true /*simotion*/);
					}
				}
				else
				{
					// innheitliche HW behandlung CHMI Device wird in HWConfig verwaltet
					// nicht in ProjectView2
					if (o.HmiType.ToString() == "Siemens.Simatic.Hmi.Utah.Device.HmiDevice")
					{
						return;
					}

					// instance is a IHmiObject (not a folder)
					// the parent also must be a valid tree item
					this.ItemList.GetChildren(treeItem);
					// The return value of GetChildren is not used.
					TreeItem item = CreateItem(o, treeItem);
					if ((null != item) &&
						(this.itemList.Add(item) != -1))
					{
						this.InsertItem(item, true);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
            }
		}

		private void ObjectRecordCreatedEventHandler(object sender, RecordEventArgs e)
		{
			if (e == null || e.Args == null)
				return;

			System.Collections.IList argsList = e.Args;
			for (int i = 0; i < argsList.Count; i++)
			{
				this.ObjectCreatedEventHandler(sender, argsList[i] as HmiObjectEventArgs);
			}
			this.ActualizeSimotionDirtyFlag();
		}

		/// <summary>
		/// Eventhandler for device type changes
		/// </summary>
		/// <param name="Source">event source</param>
		/// <param name="e">event arguments</param>
		private void DeviceTypeChangesEventHandler(object Source, DeviceTypeChangeEventArgs e)
		{
			if (null != e.DeviceHmiObject)
			{
				// delete all HMI Device instances from tree and re-create them
				this.RecreateTreeNodes();
			}
		}

		/// <summary>
		/// Track layout switching between LevelView and TreeView.
		/// </summary>
		/// <param name="sender">event source</param>
		/// <param name="args">event arguments</param>
		private void OnDisplayModeChanged(object sender, ProjectDisplayModeEventArgs args)
		{
			if (args != null)
			{
				this.RecreateTreeNodes();
			}
		}

		private void ObjectModifiedEventHandler(object Sender, HmiObjectEventArgs e)
		{
			ObjectChangedEventArgs args = null;
			try
			{
				// The "as" cast yields null instead of throwing, so a plain HmiObjectEventArgs
				// gets the same fallback arguments as the catch below.
				args = e as ObjectChangedEventArgs;
				if (null == args)
				{
					args = new ObjectChangedEventArgs(e.Object, "", null);
				}
			}
			catch (SystemException ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				args = new ObjectChangedEventArgs(e.Object, "", null);
			}

			IHmiObject HmiObject = e.Object;
			// When the event arrives without an object but with a handle, the object is resolved
			// through the active project's context.
			if ((null == args.Object) && (null != this.AllProjects.ActiveHmiProject.ProjectContext) &&
				(args.Handle != HmiObjectHandle.Empty))
			{
				// Bug 16244: Creation of HMI-Object through GraphWorX failed because of delay queing
				HmiObject = args.Handle.GetHmiObject(this.AllProjects.ActiveHmiProject.ProjectContext);
			}

			// only if a member proxy was created
			if ((null != HmiObject) && args.PropertyName.Equals("Internal"))
			{
				if (HmiObject.Internal)
				{
					//12.07.2006 delete propper!
					this.ObjectDeletedEventHandler(Sender, e);
                    return;
				}
				// property internal was newly set to false - add an item
				ObjectCreatedEventArgs newe =	new ObjectCreatedEventArgs(HmiObject, false);
				this.ObjectCreatedEventHandler(this, newe);
            }
		}

		private void ActualizeSimotionDirtyFlag()
		{

			// The host project is marked dirty only when the HMI project itself needs saving.
			if (((this.currentProject as IContextSupport).IsSaveNeeded))
			{
				this.simotion.Dirty = 1;	// only set dirty flag if hmiproject or screens changed
			}
		}

		/// <summary>
		/// Factory method to create folder items.
		/// </summary>
		/// <param name="projectID">Identifier of the project.</param>
		/// <param name="folder">UTAH core data folder.</param>
		/// <returns>a new tree item.</returns>
		private TreeItem CreateFolder(Guid projectID, IHmiFolder folder)
		{
			// hide invalid instances of WTs
			if (false == this.DeviceProxyService.IsHmiTypeValidOnDevice(folder, folder.SourceHmiTypeFullName))
			{
				return null;
			}

			Icon iconFolderClosed = null;
			Icon iconFolderOpen = null;
			string itemText = folder.Name;

			NodePoolInfo nodeInfo = this.GetNodeInfo(folder);
			if (null != nodeInfo)
			{
                // Node pool settings for visibility, level, name and icons apply only to simple,
                // device and device-structural folders. Other folders keep the folder name and the
                // default icons.
                if (folder.FolderType == FolderTypes.SimpleFolder ||
                    folder.FolderType == FolderTypes.StructuralFolderForDevice ||
                    folder.FolderType == FolderTypes.DeviceFolder)
				{
					if (false == nodeInfo.IsTreeVisible)
					{
						return null;
					}
			
					if (false == TreeItem.CheckTreeNodeLevel(nodeInfo.TreeNodeLevel))
					{
						return null;
					}


					// A non-empty international name from the node pool replaces the folder name
					// as the display text.
					if (nodeInfo.InternationalName != "")
						itemText = nodeInfo.InternationalName;

					iconFolderClosed = nodeInfo.IconFolderClosed;
					iconFolderOpen = nodeInfo.IconFolderOpen;
				}
			}

			if (null == iconFolderClosed)
			{
				iconFolderClosed = this.defaultFolderIcon;
			}

			if (null == iconFolderOpen)
			{
				iconFolderOpen = this.defaultFolderIcon;
			}

            // A device-structural folder with an empty text falls back to the folder name.
            if (folder.FolderType == FolderTypes.StructuralFolderForDevice &&
                folder.SourceHmiType == TypeResolver.Device && itemText == string.Empty)
			{
				itemText = folder.Name;
			}

			string folderType = TreeItem.GetEnhancedFolderType(folder);
            Guid simotionType = Guid.Empty;
			// An unknown folder type string gets a fresh host type id. Later lookups with the same
			// string then reuse it.
			simotionType = this.ItemTypes.GetSimotionTypeGuid(folderType);
			if (simotionType == Guid.Empty)
			{
				simotionType = this.ItemTypes.CreateSimotionTypeGuid(folderType);
			}

            IHmiFolder parentFolder = this.AllProjects.FolderManager.GetHmiObject(folder.Parent.Id) as IHmiFolder;

            
			Guid parentId = parentFolder.Id;

            // In symbolic projects the root level is remapped. The single device folder hangs
            // under the host's global node, and every other root child hangs under that device
            // folder.
            if (parentFolder.IsRoot && (this.currentProject.ProjectType == ProjectTypes.SymbolicProject))
            {
                // Special Bug (36253) einfügen wird durch dieses doppelt moven vergurcht
                if (folder == this.currentSingleDeviceFolder)
                {
                    // ein Speudo Ornder für map das Device am Root - siehe Bug 36253 im Header Kommentar für Details
                    parentId = this.OEM_ESObjectID_PmGlobCommon;
                }
                else
                {
                    if (null != this.currentSingleDeviceFolder)
                    {
                        parentId = 
                            this.currentSingleDeviceFolder.Id;
                    }
                }
            }

            FolderEditorTypes editorType = FolderEditorTypes.None;
            if (null != nodeInfo)
            {
                editorType = nodeInfo.EditorType;
            }

            TreeItem item = new TreeItem(
                projectID,
                folder.Id,
                simotionType,
                nodeInfo.TreeNodeLevel,
                parentId,
                folder.Name,
                itemText,
                folderType,
                iconFolderClosed,
                iconFolderOpen,
                folder as IPropertyAccess,
				editorType);

			item.ChildhmiTypes = this.GetChildHmiTypes(folder);
			item.HmiObjectId = folder.FolderInstance.Id;
			return item;
		}

		/// <summary>
		/// Factory method to create item items.
		/// </summary>
		/// <param name="hmiObject">UTAH core data item.</param>
		/// <param name="parent">Parent tree item.</param>
		/// <returns>a new tree item.</returns>
		private TreeItem CreateItem(IHmiObject hmiObject, TreeItem parent)
		{
			if (null == hmiObject)
				return null;

            IHmiFolder parentFolder = this.AllProjects.FolderManager.GetHmiObject(hmiObject.Parent.Id) as IHmiFolder;
            FolderEditorTypes parentFolderEditorType = FolderEditorTypes.None;
            parentFolderEditorType = parentFolder.GetSystemFoldersEditorType();
            // When the system folder hides its editor, the instances are not shown as tree items.
            if (parentFolderEditorType == FolderEditorTypes.HideEditor)
            {
                return null;
            }


			Guid ProjectID = GetProjectID(hmiObject);
				
			Guid type = Guid.Empty;
			// The same lazy host type id scheme as for folders applies, keyed by the HMI type
			// name.
			type = this.ItemTypes.GetSimotionTypeGuid(hmiObject.HmiType.ToString());
			if (type == Guid.Empty)
			{
				type = this.ItemTypes.CreateSimotionTypeGuid(hmiObject.HmiType.ToString());
			}

            // This check comes after parentFolder has already been used above, so a missing parent
            // throws before reaching it.
            if (null == parentFolder) return null;

            IHmiFolder modelFolder = parentFolder;
            if (parentFolder.FolderType != FolderTypes.SimpleFolder)
            {
                modelFolder = this.GetSystemFolder(parentFolder);
            }

            if (null == modelFolder) return null;

			NodePoolInfo nodeInfo = this.GetNodeInfo(hmiObject);
			Icon icon = null;
			if (null != nodeInfo)
			{
				icon = nodeInfo.IconFolderClosed;
			}

			// Icon fallback order: node pool icon, then the parent's closed folder icon, then the
			// default instance icon.
			if ((null == icon) && (null != parent))
			{
				icon = parent.FolderClosed;
			}

			if (null == icon)
			{
				icon = this.defaultInstanceIcon;
			}

			TreeItem item = new TreeItem(ProjectID,
				hmiObject.Id,
				type,
                1000100,
				hmiObject.Parent.Id,
				hmiObject.Name,
				hmiObject.Name,
                hmiObject.HmiType.ToString(),
				icon,
				icon, 
				hmiObject as IPropertyAccess,
				FolderEditorTypes.None);

			return item;
		}

		/// <summary>
		/// Get the identifier associated to the project of a HMI object.
		/// </summary>
		/// <param name="hmiObject">HMI object to get project of.</param>
		/// <returns>identifier of project.</returns>
		private Guid GetProjectID(IHmiObject hmiObject)
		{
			IContext context = hmiObject.Context;
			IHmiObject projectObject = context.Project;
            

			return projectObject.Id;
		}

		/// <summary>
		/// Recursively create child folders
		/// </summary>
		/// <param name="parentFolder">Hmi folder must be != null.</param>
		private void CreateChildFolders(IHmiFolder parentFolder)
		{
			// Missing services end the recursion silently instead of throwing.
			if (null == parentFolder ||
				null == this.AllProjects.FolderManager ||
				!(this.AllProjects.FolderManager is IHmiObjectManagerDataAccess) ||
				null == this.DeviceProxyService)
			{
				return;
			}

			IHmiObjectManagerDataAccess objectManagerDataAccess
				= this.AllProjects.FolderManager as IHmiObjectManagerDataAccess;
			// Children are loaded sorted by name ascending, which fixes the order of the folders
			// in the list.
			MemberSelector ms
				= new MemberSelector(new ParentFilter(parentFolder.Handle),
				"Name ASC");
			IList folderChildren
				= DAHelper.LoadObjects(objectManagerDataAccess, ms);
			if (null != folderChildren)
			{
				for (int i = 0; i < folderChildren.Count; i++)
				{
					IHmiFolder child = folderChildren[i] as IHmiFolder;
					// Deleted children and children that the project snap-in reports as invisible
					// are skipped. Only folders are taken, not instances.
					if ((null != child) &&
                        (!(child as IHmiObjectState).Deleted) &&
                        (this.SnapIn is IProjectSnapin) &&
                        (this.SnapIn as IProjectSnapin).CheckIfChildVisible(parentFolder, child))
					{
						// Only a folder should be inserted to tree - no instance
						TreeItem item;

                        // SimoSym Generated Utah Projects are using always a Pseudo Orner with HmiMainDevice Type
                        // Thus we can't use the source HMI type to detect this special situation. (Bug 36074)
                        if ((this.currentProject.ProjectType == ProjectTypes.SymbolicProject) && 
                            (null == this.currentSingleDeviceFolder) && 
                            (child.SourceHmiType.ToString() == "Siemens.Simatic.Hmi.Utah.Device.HmiDevice"))
                        {
                            // special case: a Utah HmiDevice can be the root folder for symbolic project
                            // thus it gets hanged at the root folder.
                            // Thus in this case we will treat it as root folder - but actually it will get inserted at
                            // is propper place during the ItemMapping phase
                            this.currentSingleDeviceFolder = child;
                            item = this.hmiSingleDeviceItem = this.CreateFolder(this.currentProject.Id, child);   // A Folder item
                        }
                        else
                        {
                            item = this.CreateFolder(this.currentProject.Id, child);   // A Folder item
                        }
						// Insert icons are added right after each folder, before recursing. In the
						// list, a folder is therefore followed by its icons and then by its
						// subfolders.
						if ((null != item) &&
							(this.itemList.Add(item) != -1))
						{
							// child folders only need insert icons
							this.InsertInsertIcons(child);
							this.CreateChildFolders(child);
						}
					}
				}
			}
		}

		/// <summary>
		/// Init a freshly created utah folder.
		/// </summary>
		/// <param name="newFolder">newly created hmi folder.</param>
		/// <param name="parentFolder">folder the new one was created in.</param>
		private void InitUtahFolder(IHmiFolder newFolder, IHmiFolder parentFolder)
		{
			if ((null == newFolder) || (null == parentFolder))
			{
				return;
			}
			// Folders created directly under the project become project folders. All others become
			// structural, name-building folders.
			if (parentFolder.HmiType == TypeResolver.Project)
			{
				newFolder.FolderType = FolderTypes.ProjectFolder;
			}
			else
			{
				newFolder.FolderType = FolderTypes.StructuralFolder;
				newFolder.IsNameBuilding = true;
			}
		}

		/// <summary>
		/// Create instance items out of a folder item.
		/// </summary>
		/// <param name="parent">TreeItem as a folder.</param>
		/// <returns>number of created items.</returns>
		private int CreateInstanceItems(TreeItem parent)
		{
			int retVal = 0;
			try
			{
				IHmiObjects folderManager = this.AllProjects.FolderManager;
				IHmiFolder folder = folderManager.GetHmiObject(parent.ObjectID) as IHmiFolder;
				if (null == folder)
				{
					return retVal;
				}

				// handle the system folder of all known instance types
				IEnumerator enumHmiTypes = folder.GetSubHmiTypes();
				while (enumHmiTypes.MoveNext())
				{
					Type currentHmiType = enumHmiTypes.Current as Type;
					// Folder types are skipped because subfolders are already items. Only instance
					// types produce children here.
					if (currentHmiType != TypeResolver.Folder)
					{
						IManagerHost mainManagerHost = this.AllProjects.ManagerHost;
						IHmiObjects manager = mainManagerHost[currentHmiType];

						// The collection is disposed when the block ends, including on continue.
						using (IHmiObjectCollection collection = manager.GetHmiObjectCollection(null, folder.Handle, null))
						{
							// ignore empty collections
							if (0 == collection.Count)
							{
								continue;
							}

							// create childs from all folders and all instances
							IEnumerator currentCollection = collection.GetEnumerator();
							while (currentCollection.MoveNext())
							{
								IHmiObject currentHmiObject = currentCollection.Current as IHmiObject;
								// only create child items for visible objects
								IHmiConnection testconn = currentHmiObject.BaseHmiObject as IHmiConnection;
								// Connections marked invisible are skipped. All other objects are
								// shown.
								if ((null == testconn) || (testconn.Visible))
								{
									TreeItem item = CreateItem(currentHmiObject, parent);
									// CreateItem can return null, for example under a
									// hidden-editor folder. The count includes only items the list
									// accepted.
									if (this.itemList.Add(item) != -1)
									{
										retVal++;
									}
								}
							}
						}
					}
				}
				return retVal;
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				// On failure, the count of items added so far is returned. Callers use it to
				// insert exactly those items.
				return retVal;
			}
		}

		/// <summary>
		/// Get the HmiProject root folder.
		/// </summary>
		/// <returns>HmiProject root folder.</returns>
		private IHmiFolder GetRootFolder()
		{
			try
			{
				IHmiObjects m_folderManager = this.AllProjects.FolderManager;
                Guid folderId = this.AllProjects.ActiveHmiProject.Project.GuidOfStartFolder;

				IHmiFolder retVal = m_folderManager.GetHmiObject(folderId) as IHmiFolder;
				return retVal;
			}
			catch (Exception ex)
			{
                ErrorService.AddMessageToLogFile(this, ex);
				return null;
			}
		}

        /// <summary>
        /// Get the device folder in the utah folder hierarchy for the given folder.
        /// </summary>
        /// <param name="folder">A folder.</param>
        /// <returns>Root folder for the device.</returns>
        private IHmiFolder GetRootDevice(IHmiFolder folder)
        {
            if (null == folder)
            {
                return null;
            }

            // Bug 36010  1404011 moved here - thus a device can get imported even to the root folder
            Type folderType = folder.SourceHmiType;
            if (folderType.FullName == "Siemens.Simatic.Hmi.Utah.Device.HmiDevice")
            {
                return folder;
            }

            Guid projectId = this.AllProjects.ActiveHmiProject.Project.Id;
            IHmiObjects folderManager = this.AllProjects.FolderManager;
            IHmiFolder root = this.GetRootFolder();
            IHmiFolder parentFolder = folder;
            // The walk climbs through parents until it reaches the project root. The folder's own
            // type was already checked above, and null means no device lies above it.
            while (parentFolder != root)
            {
                parentFolder = folderManager.GetHmiObject(parentFolder.Parent.Id) as IHmiFolder;
                folderType = parentFolder.SourceHmiType;
                if (folderType.FullName == "Siemens.Simatic.Hmi.Utah.Device.HmiDevice")
                {
                    return parentFolder;
                }
            }
            return null;
		}

		/// <summary>
		/// Get the system folder for an item.
		/// </summary>
		/// <param name="folder">Utah folder as a start point.</param>
		/// <returns>system folder for the item.</returns>
		private IHmiFolder GetSystemFolder(IHmiFolder folder)
		{
			IHmiObjects folderManager = this.AllProjects.FolderManager;
			IHmiFolder systemFolder = folder;
			if (null != systemFolder)
			{
				// The walk climbs until it reaches a simple folder or the root. With a root that
				// is not simple, the root itself is returned.
				while ((systemFolder.FolderType != FolderTypes.SimpleFolder)
					&& (false == systemFolder.IsRoot))
				{
					systemFolder = folderManager.GetHmiObject(systemFolder.Parent.Id) as IHmiFolder;
				}
			}
			return systemFolder;
		}

		/// <summary>
		/// Get the types of all hmi types that can be a child of a folder.
		/// </summary>
		/// <param name="folder">folder to compute child types for.</param>
		/// <returns>array of child hmi types.</returns>
		private String[] GetChildHmiTypes(IHmiFolder folder)
		{
			INameService targets = this.AllProjects.NameService;
			ISnapInHost utahSnapIn = this.AllProjects.SnapInHost;
			IManagerHost managers = this.AllProjects.ManagerHost;

			ArrayList sourceHmiTypes = new ArrayList();
			IEnumerator searchSourceHmiTypes = targets.GetValidHmiTypes(folder.Handle);
			while (searchSourceHmiTypes.MoveNext())
			{
				Type hmiType = searchSourceHmiTypes.Current as Type;
				if (null != hmiType)
				{
					// HmiDevice isn't a valid one, but we wrap it with IDeviceFolder
					String pString = hmiType.ToString();
					// The device type is renamed to the device folder's type string. The drag-over
					// check compares against that exact string.
					if (pString == "Siemens.Simatic.Hmi.Utah.Device.HmiDevice")
					{
						pString += ".Folder.InstanceSystem(0)";
					}
					sourceHmiTypes.Add(pString);
				}
			}

			// A folder that is structable and has no instance may also contain folders of its own
			// kind. The type string depends on whether it is a simple folder.
			if (folder.FolderInstance.Id == Guid.Empty && folder.IsStructable)
			{
				String folderType = "";
				if (folder.FolderType == FolderTypes.SimpleFolder)
				{
					folderType = TreeItem.GetEnhancedStructuralFolderType(folder);
				}
				else
				{
					folderType = TreeItem.GetEnhancedFolderType(folder);
				}
				sourceHmiTypes.Add(folderType);
			}

			String[] retVal = (String[])sourceHmiTypes.ToArray(typeof(String));

            return retVal;
		}

        public IHmiObjects GetManager(Guid item)
        {
            try
            {
                TreeItem treeItem = this.itemList.GetTreeItem(item);
                if (treeItem.IsUtahFolder)
                {
                    return this.AllProjects.FolderManager;
                }

                IHmiFolder parentFolder = this.AllProjects.FolderManager.GetHmiObject(item) as IHmiFolder;
                if (null == parentFolder)
                {
                    parentFolder = this.AllProjects.FolderManager.GetHmiObject(treeItem.ParentID) as IHmiFolder;
                }
                parentFolder = this.GetSystemFolder(parentFolder);
                if (null == parentFolder)
                {
                    return null;
                }

                IHmiObjects retVal = this.AllProjects.ManagerHost[parentFolder.SourceHmiType];
                return retVal;
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
                return null;
            }
        }

        /// <summary>
        /// Post-Process mouse right clicks in order to show the context menu.
        /// </summary>
        /// <param name="treeItem">MCOEM Tree item that fired this method.</param>
        private void ShowContextMenu(TreeItem treeItem)
        {
            IContextMenuResource menu = null;
            // When this call reports true, no menu is built or shown here.
            if (SimPopupMenu.TrackPopupMenu())
            {
                return;
            }

            // Shift+Alt opens the object explorer for the main project instead of the context
            // menu. Ctrl+Alt opens a test form. Both work only while a project is loaded.
            Keys keyMaskHmiObjectExplorer = Keys.Shift | Keys.Alt;
            if (null != this.currentProject)
            {
                if (keyMaskHmiObjectExplorer
                    == (keyMaskHmiObjectExplorer & Control.ModifierKeys))
                {
                    using (Form objectExplorer = new HmiObjectExplorerForm(UtahApplication.MainProjectContext))
                    {
                        if (null != objectExplorer)
                        {
                            objectExplorer.ShowDialog();
                        }
                    }
                    return;
                }
                // special developer feature to start the Project Garbage Collector Test Form
                else if (Keys.Control == (Keys.Control & Control.ModifierKeys) &&
                    Keys.Alt == (Keys.Alt & Control.ModifierKeys))
                {
                    GarbageCollectorTest.Form1 f = new GarbageCollectorTest.Form1();
                    if (null != f)
                    {
                        f.Show();
                    }
                    return;
                }
            }

            POINT p;
            User32.GetCursorPos(out p);
            Point point = new Point(p.x, p.y);
            menu = this.CreateContextMenu(treeItem);
            if (null != menu)
            {
                menu.Show(this, point);
            }
        }

        /// <summary>
        /// Routine to create the local (TIA) context menu.
        /// Menu items that should be shared by multiple UTAH editors should be added
        /// here e.g. Shortcuts.
        /// </summary>
        /// <param name="treeItem">IMCOEM Tree item.</param>
        /// <returns>IMenuResource object, than be converted to OEM menu by OEM.</returns>
        public IContextMenuResource CreateContextMenu(TreeItem treeItem)
        {
            if (null == treeItem)
            {
                return null;
            }

            IContextMenuResource menu = null;
            try
            {
                IProjectSnapin iProjectSnapin = this.SnapIn as IProjectSnapin;
                if (null != iProjectSnapin)
                {
                    menu = iProjectSnapin.GetContextMenu();
                    IHmiObjects objects = null;

                    if (treeItem.IsUtahFolder)
                    {
                        objects = this.AllProjects.FolderManager;
                    }
                    else
                    {
                        // Non-folder items look up their manager by the clicked id. That id is
                        // assumed to be the same item as treeItem.
                        objects = this.GetManager(this.ItemClick);
                    }

                    IHmiObject hmiObject = null;
                    if (null != objects)
                    {
                        hmiObject = objects.GetHmiObject(this.ItemClick);
                    }

                    if (null != hmiObject)
                    {
                        IContextMenuResource menuResource =
                                iProjectSnapin.RefreshContextMenu(hmiObject, menu);

                        // 1. insert "Open Hardware Config" menu item
                        if (treeItem.IsDeviceFolder)
                        {
                            IMenuItemResource item =
                                (IMenuItemResource)(
                                    this.simotionIntegration.MenuGenerator as IMenuGenerator
                                ).Generate(openHwConfig, openHwConfigId, menuResource.ID,
                                openHwConfigId, null, false, true, null);
                            menuResource.AddItem(item);
                            IMenuItemResource newItem =
                                (IMenuItemResource)(
                                this.simotionIntegration.MenuGenerator as IMenuGenerator
                                ).Generate((this.simotion as UtahSnapIn).loadTargetDevice, loadTargetDeviceId, menuResource.ID,
                                loadTargetDeviceId, null, false, true, null);
                            menuResource.AddItem(newItem);

                            if (null != newItem)
                            {
                                uint state = 0;
                                this.simotion.OEMSnapInHost.GetProjectOnlineState(ref state);
                                // Loading to the target is enabled only while the host reports its
                                // project online state as ON.
                                if (state == (uint)UtahMenuFlags.ON)
                                {
                                    newItem.Enabled = true;
                                }
                                else
                                {
                                    newItem.Enabled = false;
                                }
                            }
                        }

                        // 2. If the engineering system in not online - 
                        // remove all "Warning" Menu items.
                        iProjectSnapin.CheckLockStateContextMenu(hmiObject);

                        // When no HMI object was found, the unrefreshed base menu is returned
                        // instead.
                        return menuResource;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
            return menu;
        }

        /// <summary>
        /// Front end to insert folder editor icon.
        /// </summary>
        /// <param name="folder">Folder to insert instance icon for.</param>
        /// <returns></returns>
        private bool InsertOpenEditorIcon(IHmiFolder folder)
        {
            if (null == folder)
            {
                return false;
            }

            bool hasEditor = false;
            FolderEditorTypes ft = folder.GetSystemFoldersEditorType();
            // The open-editor icon exists only where instances are hidden, so the editor is still
            // reachable. Screen folders are excluded.
            if ((ft == FolderEditorTypes.HideEditor) &&  // only insert open editor icon if the instances are hidden in the tree
                (folder.SourceHmiType.ToString() != "Siemens.Simatic.Hmi.Utah.GraphX.HmiScreen"))   // and if it isn't the screen folder
            {
                NodePoolInfo info = this.GetNodeInfo(folder);

                Guid eTyp = Guid.Empty;
                string folderType = TreeItem.GetEnhancedOpenEditorIconType(folder);
                eTyp = this.ItemTypes.GetSimotionTypeGuid(folderType);
                if (eTyp == Guid.Empty)
                {
                    eTyp = this.ItemTypes.CreateSimotionTypeGuid(folderType);
                }

                // use the folders icon if its defined
                Icon icon = (null != info) ? info.IconFolderClosed : null;
                if (null == icon)
                {
                    IHmiFolder systemfolder = this.GetSystemFolder(folder);
                    if (null != systemfolder)
                    {
                        NodePoolInfo systemFolderinfo = this.GetNodeInfo(systemfolder);
                        if (null != systemFolderinfo)
                        {
                            icon = systemFolderinfo.IconFolderClosed;
                        }
                    }
                }

                TreeItem item = new TreeItem(this.AllProjects.ActiveHmiProject.Project.Id,
                    Guid.NewGuid() /* unique object id for this folder*/,
                    eTyp,
                    -100,
                    folder.Id /* id of parent */,
                    this.openUtahEditor /* Name */,
                    this.openUtahEditor /* InternationalText */,
                    folderType, icon, icon, null, FolderEditorTypes.None);

                if (this.itemList.Add(item) != -1)
                {
                    hasEditor = true;
                }
            }

            return hasEditor;
        }

        /// <summary>
        /// Front end to insert HMI Screen Folder icon for Wizzard.
        /// </summary>
        /// <param name="folder">Folder to insert instance icon for.</param>
        /// <returns></returns>
        private bool InsertHmiScreensIcon(IHmiFolder folder)
        {
            if (null == folder)
            {
                return false;
            }
            bool bRetVal = false;
            TreeItem item = new TreeItem(
                this.AllProjects.ActiveHmiProject.Project.Id,
                Guid.NewGuid(), // unique object id for this folder
                TreeHandler.CLSID_TYPE_INSERTHmiSCREENS,//Type id for this item
                -100,
                folder.Id /* id of parent */,
                this.insertIconHmiScreensText /* Name */,
                this.insertIconHmiScreensText /* InternationalText */,
                TreeItem.GetEnhancedInsertHmiScreensIconType(folder),
                this.simotionInsertIcon, this.simotionInsertIcon, null, FolderEditorTypes.None);
            if (this.itemList.Add(item) != -1)
            {
                bRetVal = true;
            }
            return bRetVal;

        }

		/// <summary>
		/// Front end to insert instance icons into a subtree for certain HMI folders.
		/// </summary>
		/// <param name="folder">Folder to insert children to.</param>
		/// <returns>True, if no error occurred.</returns>
		private bool InsertInsertIcons(IHmiFolder folder)
		{
			try
			{
				if (null == folder)
				{
					return false;
				}

                // Only the root folder gets the screens wizard icon.
                if (folder.IsRoot)
				{
                    this.InsertHmiScreensIcon(folder);
				}

				bool retVal = false;

				INameService targets = this.AllProjects.NameService;
				ISnapInHost utahSnapIn = this.AllProjects.SnapInHost;
				IManagerHost managers = this.AllProjects.ManagerHost;

				Guid folderId = folder.Id;
				this.ItemList.GetTypeID(folderId);
				IEnumerator searchSourceHmiTypes = targets.GetValidHmiTypes(folder.Handle);

				FolderEditorTypes parentFolderEditorType = FolderEditorTypes.None;
				parentFolderEditorType = folder.GetSystemFoldersEditorType();
				NodePoolInfo parentNodeInfo = this.GetNodeInfo(folder);

                // Project folders get no insert-instance icons. The loop adds one icon per valid
                // type whose manager allows direct creation.
                if (folder.FolderType != FolderTypes.ProjectFolder)
				{
					while (searchSourceHmiTypes.MoveNext())
					{
						Type nextHmiType = searchSourceHmiTypes.Current as Type;
						if (null != nextHmiType)
						{
							// only create insert icons for types that allow direct creation
							if (this.CanInsertInstances(nextHmiType))
							{
								NodePoolInfo nodeInfo = this.GetNodeInfo(nextHmiType.FullName);
								// The localized text is a format string. The type's "add new"
								// label is put into its placeholder.
								string name = string.Format(this.insertUtahInstanceText, nodeInfo.AddNewItem);
								TreeItem item = new TreeItem(
									this.AllProjects.ActiveHmiProject.Project.Id,
									Guid.NewGuid(), // unique object id for this folder
									CLSID_TYPE_INSERTINSTANCEICON,//Type id for this item
									-100,
									folderId /* id of parent */,
									name /* Name */,
									name /* InternationalText */,
									TreeItem.GetEnhancedInsertInstanceIconType(folder),
									this.simotionInsertIcon, this.simotionInsertIcon, null, parentFolderEditorType);

								if (this.itemList.Add(item) != -1)
								{
									retVal = true;
								}
							}
						}
					}
				}//valid folder type


				// The open-editor icon is added only when at least one insert-instance icon was
				// added. The method returns true even when nothing was inserted.
				if (retVal)
				{
					this.InsertOpenEditorIcon(folder);
				}
				return true;
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
                return false;
			}
		}

		/// <summary>
		/// Determine, whether to insert an insert instance icon or not.
		/// </summary>
		/// <param name="folder">Folder to check if insert icons are allowed.</param>
		/// <returns>number of valid hmi types for the folder.</returns>
		private int CanInsertInstances(IHmiFolder folder)
		{
			string errorMessage;
			if (null == folder)
			{
			    errorMessage = "Invalid parameter in method TreeHandler.CanInsertInstances";
			    throw new ArgumentException(errorMessage);
			}

            if (folder.FolderType == FolderTypes.ProjectFolder)
			{
				return 0;
			}

			int types = 0;
			INameService nameService = this.AllProjects.NameService;
			IEnumerator searchSourceHmiTypes = nameService.GetValidHmiTypes(folder.Handle);
			while (searchSourceHmiTypes.MoveNext())
			{
				// This counts the valid types without filtering them, so any valid type counts as
				// insertable.
				types++;
			}
			return types;
		}

		/// <summary>
		/// Determine, whether to insert an insert folder icon or not.
		/// </summary>
		/// <param name="folder">Folder to check if insert icons are allowed.</param>
		/// <returns>true, if folder inserting is allowed.</returns>
		private bool CanInsertFolders(IHmiFolder folder)
		{
			string errorMessage;
			if (null == folder)
			{
				errorMessage = "Invalid parameter in method TreeHandler.CanInsertFolders";
				throw new ArgumentException(errorMessage);
			}

			// Folder insertion is allowed only for structable folders that have no instance.
			if ((Guid.Empty == folder.FolderInstance.Id) && folder.IsStructable)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

        /// <summary>
        /// Determine, whether to insert an insert instance icon for a given type or not.
        /// </summary>
        /// <param name="currentHmiType">A valid hmi type.</param>
        /// <returns>true, if instance inserting is allowed.</returns>
        private bool CanInsertInstances(Type currentHmiType)
        {
            bool retVal = false;
            IInfoPool infoPool = this.GetInfoPool();
            if (null != infoPool)
            {
                IDictionary managerInitInfo = infoPool.GetManagerInformation(currentHmiType);
                if (null != managerInitInfo)
                {
                    // Only a boxed bool true counts. A missing key or a value of another type
                    // means no direct creation.
                    object directNewPossible = managerInitInfo["DirectNewPossible"];
                    if ((null != directNewPossible) && (directNewPossible is bool) &&
                        (bool)directNewPossible)
                    {
                        return true;
                    }
                }
            }
            return retVal;
        }

		/// <summary>
		/// send an OEM pre create message in order to disable OEM prompt dialogs.
		/// </summary>
		/// <param name="typeToCreate">HmiType of newly created object.</param>
		/// <param name="parentHandle">Handle of parent part.</param>
		/// <returns>Restore options for post create OEM message handling.</returns>
		private PreObjectCreateCommandArgs PreCreateObject(Type typeToCreate, HmiObjectHandle parentHandle)
		{
            ICommandRouter router = this.AllProjects.CommandRouter;
			PreObjectCreateCommandArgs retVal = null;
			if (null != router)
			{
                // The args are returned so that the caller can hand the same instance on after the
                // object is created. Without a router the result is null.
                retVal = new PreObjectCreateCommandArgs(typeToCreate, null, null);
                router.DispatchCommand(this, retVal);
			}
			return retVal;
		}

		/// <summary>
		/// Opens an editor for a specific tree item.
		/// </summary>
		/// <param name="item">TIA identifier of item.</param>
		public void ShowUtahInstance(ref Guid item)
		{
			try
			{
				if (false == HasItemEditor(item))
				{
					return;
				}

				TreeItem treeItem = this.itemList.GetTreeItem(item);
				if (null == treeItem)
				{
					return;
				}

				ICommandRouter router = this.AllProjects.CommandRouter;
				IManagerHost managers = this.AllProjects.ManagerHost;

				if ((null == router) || (null == managers))
				{
					return;
				}

				IHmiObjects objects = this.GetManager(item);
				if (null == objects)
				{
					return;
				}

				IHmiObject hmiObject = objects.GetHmiObject(item);
				ObjectEditCommandArgs e =
					new ObjectEditCommandArgs("Project.ObjectEdit", hmiObject, null);
				router.DispatchCommand(this, e);
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Delete of utah objects like folders, instances, ... .
		/// </summary>
		/// <param name="item">TreeItem that has fired delete command.</param>
		public void DeleteUtahObject(ref Guid item)
		{
			try
			{
				TreeItem treeItem = this.ItemList.GetTreeItem(item);
				if (null == treeItem)
				{
					return;
				}

				// special case for device folder/multi-project deletion.
				// Utah dram core does not find back the corresponding parent item.
				if (treeItem.IsDeviceFolder || treeItem.IsProjectFolder)
				{
					if (null != this.CommandMap)
					{
						Message m = new Message();

                        // Device and project folders are deleted through the host's own delete
                        // command, using its static id, instead of through the project snap-in.
                        int dynamicCommandId = this.CommandMap.GetStaticSimotionId(TIAConstants.Delete);
						
                        m.WParam = new IntPtr(dynamicCommandId);
						(this.simotion as IMessageTarget).ProcessWMCommand(ref m);
						return;
					}
				}

				IHmiObject deleteObject = null;
				if (treeItem.IsUtahInstance)
				{
					IHmiObjects objects = this.GetManager(item);
                    deleteObject = objects.GetHmiObject(item);
				}
				else if (treeItem.IsUtahFolder)
				{
					IHmiObjects folderManager = this.AllProjects.FolderManager;
					deleteObject = folderManager.GetHmiObject(item);
				}

				// deleteObject stays null for items that are neither instances nor folders, such
				// as insert icons. It is still passed on.
				IProjectSnapin iProjectSnapin = this.SnapIn as IProjectSnapin;
				iProjectSnapin.DeleteItem(deleteObject);
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Inserts an insert hmi project after simotion project is opened (new or existing).
		/// </summary>
		public void InsertIconInsertHmiProject()
		{
			if (this.connected == false) return;

			if (null != this.InsertHmiProjectIcon)
			{
				// The item is added to the host tree only when the list accepted it. Repeated
				// calls therefore do not duplicate the icon.
				if (this.ItemList.Add(this.InsertHmiProjectIcon) != -1)
				{
					this.InsertItem(this.InsertHmiProjectIcon, true);
				}
			}
		}

		/// <summary>
		/// Removes an insert hmi project before simotion project is closed.
		/// </summary>
		public void RemoveIconInsertHmiProject()
		{
			if (this.connected == false) return;
			if (this.insertIconHmiProject != null)
			{
				this.ItemList.Remove(this.insertIconHmiProject);
				Guid objID = this.insertIconHmiProject.ObjectID;
				this.RemoveItem(ref objID);
			}
		}

		/// <summary>
		/// Gets settings from info table.
		/// </summary>
		/// <param name="hmiObject">Hmi object stored in info pool.</param>
		/// <returns>A node info structure if found - otherwise null.</returns>
		public NodePoolInfo GetNodeInfo(IHmiObject hmiObject)
		{
			if (null == hmiObject)
			{
				return null;
			}
			NodePoolInfo retVal = null;
			try
			{
				if (null != this.AllProjects.ActiveHmiProject.Project.ManagersInfoPool)
				{
					retVal = this.AllProjects.ActiveHmiProject.Project.ManagersInfoPool.GetNodeInfoFromInfoPool(hmiObject, UtahApplication.MainProjectContext);
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			return retVal;
		}

		private IInfoPool GetInfoPool()
		{
			IInfoPool retVal = null;
			IContext c = UtahApplication.MainProjectContext;
			if (null != c)
			{
				IHmiProject iProject = c.Project as IHmiProject;
				if (null != iProject)
				{
					retVal = iProject.ManagersInfoPool;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Gets settings from info table.
		/// </summary>
		/// <param name="hmiType">Hmi type of the HMI object stored in the info pool.</param>
		/// <returns>A node info structure if found - otherwise null.</returns>
		public NodePoolInfo GetNodeInfo(string hmiType)
		{
			if (null == hmiType)
			{
				return null;
			}
			NodePoolInfo retVal = null;
			try
			{
				if (null != this.AllProjects.ActiveHmiProject.Project.ManagersInfoPool)
				{
					retVal = this.AllProjects.ActiveHmiProject.Project.ManagersInfoPool.GetNodeInfoFromInfoPool(TypeResolver.Resolve(hmiType));
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			return retVal;
		}

		/// <summary>
		/// Gets the current list of HmiDevices available
		/// </summary>
		public string[] HmiDevices
		{
			get
			{
				ArrayList hmiDevices = new ArrayList(1);
                // The HMI device list holds the display texts of the device items. Its length
                // drives the decision to delete the project.
                for (int n = 0; n < this.ItemList.AllDevices.GetLength(0); n++)
                {
                    hmiDevices.Add(this.ItemList.AllDevices[n].InternationalText);
                }
                return (string[])hmiDevices.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Gets the icon of the editor.
		/// </summary>
		/// <param name="rootObject">Opend docuement.</param>
		public Icon GetEditorIcon(IHmiObject rootObject)
		{
			if (null == rootObject)
			{
				return null;
			}
			Icon retVal = null;
			NodePoolInfo nodeInfo = null;
			if (false == (rootObject is IHmiFolder))
			{
				nodeInfo = this.GetNodeInfo(rootObject);
			}
			else
			{
				IHmiFolder systemfolder = this.GetSystemFolder(rootObject as IHmiFolder);
				nodeInfo = this.GetNodeInfo(systemfolder);
			}
			if (null != nodeInfo)
			{
				retVal = nodeInfo.IconFolderClosed;
			}
			return retVal;
		}

        /// <summary>
        /// Opens the tag editor in order to show a certain tag item such as in Multifield tag comboxbox.
        /// </summary>
        /// <param name="id">id of tag</param>
        public void ShowTag(Guid id)
        {
            try
            {
                ICommandRouter router = this.AllProjects.CommandRouter;
                IManagerHost managers = this.AllProjects.ManagerHost;
                IHmiObjects tagManager = managers[TypeResolver.Tag];
                IHmiObject hmiTag = tagManager.GetHmiObject(id);
                ObjectEditCommandArgs e =
                    new ObjectEditCommandArgs("Project.ObjectEdit", hmiTag, null);
                router.DispatchCommand(this, e);
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

		/// <summary>
		/// Gives the up to date selection service a chance to notify the customer.
		/// </summary>
		/// <param name="item">Identifier of selected project tree item.</param>
		public void UpdateSelectionService(System.Guid item)
		{
			if (this.simotionIntegration.IntegratedUtahProjects.ActiveHmiProject == null || null == this.LocalSelectionService) 
			{
				return;
			}

            // The host's global node stands for the HMI root folder.
            if (item == this.OEM_ESObjectID_PmGlobCommon)
            {
                item = this.currentRootFolder.Id;
            }

			IHmiObject hmoObject = this.GetHmiObject(item);
            IEventManager em = (IEventManager)(this.simotionIntegration as IUtahInterfaces).ApplicationContext.GetService(typeof(IEventManager));
            // A frame-selected event for the hidden project-tree frame is raised before the
            // selection changes.
            FrameSelectedEventArgs args = new FrameSelectedEventArgs(this.projectTree);

            em["FrameSelectedEvent"].Targets.Invoke(this, args);


			this.LocalSelectionService.SetPrimarySelection(hmoObject);
		}

		/// <summary>
		/// Get the id of a folder TreeItem that has a given hmi object as its instance.
		/// </summary>
		/// <param name="hmiObjectId">id of some hmi object</param>
		/// <returns>given objects instance folder or Guid.Empty.</returns>
		public Guid GetFolderId(Guid hmiObjectId)
		{
			TreeItem treeItem = this.ItemList.GetTreeItemByHmiObjectId(hmiObjectId);
			if (null != treeItem)
			{
				if (true == treeItem.IsUtahFolder)
				{
					return treeItem.ObjectID;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Gets tag the hmi object id of a specific Tree item - used to 'share' the object ids.
		/// </summary>
		/// <param name="folderId"></param>
		/// <returns></returns>
		public Guid GetHmiObjectId(Guid folderId)
		{
			TreeItem treeItem = this.ItemList.GetTreeItem(folderId);
			if (null != treeItem)
			{
				if (treeItem.IsUtahFolder)
				{
					return treeItem.HmiObjectId;
				}
				else if (treeItem.IsUtahInstance)
				{
					return treeItem.ObjectID;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// get the hmi object of an utah tree item
		/// </summary>
		/// <param name="item">Tree item identifier</param>
		/// <returns>A valid hmi object or - if non found - null</returns>
		public IHmiObject GetHmiObject(Guid item)
		{
			IHmiObject retVal = null;
			try
			{
				TreeItem treeItem = this.itemList.GetTreeItem(item);
				// Insert icons and open-editor icons have no HMI object and give null.
				if ((null == treeItem) || (treeItem.IsSimotionInsertIcon) || (treeItem.IsOpenEditorIcon))
				{
					return null;
				}
				if (treeItem.IsUtahFolder)
				{
					IHmiObjects folderManager = this.AllProjects.FolderManager;
					IHmiFolder folder = folderManager.GetHmiObject(treeItem.ObjectID) as IHmiFolder;
					if (null != folder)
					{
						retVal = folder;
					}
				}
				else
				{
					IHmiObjects objects = this.GetManager(item);
					retVal = objects.GetHmiObject(item);
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			return retVal;
		}

		/// <summary>
		/// check if item is an utah instance.
		/// </summary>
		/// <param name="item">TIA id of item</param>
		/// <returns></returns>
		public bool IsUtahInstance(Guid item)
		{
            if (this.itemList == null)
            {
                return false;
            }
			TreeItem treeItem = itemList.GetTreeItem(item);
			return ((null != treeItem) && (treeItem.IsUtahInstance));
		}

		public System.Drawing.Icon DefaultFolderIcon
		{
			get { return this.defaultFolderIcon; }
		}

		/// <summary>
		/// Enter the entire Utah Project Tree to the MCOEM Tree.<br />
		/// This										  <br />
		/// * Insert the Tree Nodes					  <br />
		/// * Register for Events                         <br />
		/// * Expand all relevant Tree elements			  <br />
		/// </summary>
		/// <param name="integratedProject">All HMI Projects</param>
		/// <param name="registerTypes">Register (static) folder icons</param>
		/// <param name="defaultExpand">Expand the Tree (true)</param>
		public void InsertUtahProject(IntegratedUtahProject integratedProject,
										bool registerTypes,
										bool defaultExpand)
		{
			if (false == this.connected) return;
			// The expand queue is reset, and Expand fills it while the flag is set.
			this.itemsToExpand = new System.Collections.ArrayList(10);
			// Delay expanding while inserting
			TreeHandler.IsInsertingHmiProject = true;
			System.Windows.Forms.Cursor cursorOrg = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			System.Windows.Forms.Cursor.Show();

			try
			{
				try
				{
					this.currentProject = integratedProject.Project;

					this.currentRootFolder = this.GetRootFolder();
					if (null == this.currentRootFolder)
					{
						ErrorService.AddMessage(this, OutputChannels.SystemDiagnosis, 0,
												MessageLevels.Error, "No Hmi root folder available!"); return;
					}

					// Only regular projects show a top-level project item. Symbolic projects hang
					// their folders directly under the host nodes.
					if (integratedProject.Project.ProjectType == ProjectTypes.RegularProject)
					{
						//let a *.UTAH toplevel appear, too
						this.hmiProjectItem =
								new TreeItem(
								 this.currentProject.Id,
								 this.currentRootFolder.Id,
								 TreeHandler.CLSID_TYPE_HmiPROJECT,
								 0,
								 this.OEM_ESObjectID_PmGlobCommon,
								 (this.simotion as UtahSnapIn).mainMenuHmiText /* Name */,
								 (this.simotion as UtahSnapIn).mainMenuHmiText /* InternationalText */,
								 "HmiProject",
								 integratedProject.ProjectIcon, integratedProject.ProjectIcon,
								 null, FolderEditorTypes.None);

						this.hmiProjectItem.ChildhmiTypes = this.GetChildHmiTypes(this.currentRootFolder);
						if (this.ItemList.Add(this.hmiProjectItem) != -1)
						{
							this.InsertItem(this.hmiProjectItem, registerTypes);
							this.InsertInsertIcons(this.currentRootFolder);
						}
					}

					this.CreateChildFolders(this.currentRootFolder);

					if (this.currentProject.ProjectType == ProjectTypes.SymbolicProject)
					{
						// Move HmiDevice folder and open editor associated to them to correct mapping positions
						this.ItemList.MappingTopLevelFolders(this.currentRootFolder.Id, this.currentSingleDeviceFolder.Id);
					}

					if (registerTypes)
					{
						// Indices 0 and 1 hold the top-level items, which are already registered
						// or inserted.
						for (int i = 2 /*skip toplevel items*/; i < this.itemList.Count; i++)
						{
							RegisterType(this.itemList[i] as TreeItem);
						}
					}
					this.MakeItemsVisible(2, -1, true /*simotion*/);
					// The flag is cleared before expanding so that the replayed expand calls
					// really run. The finally block clears it again on error.
					TreeHandler.IsInsertingHmiProject = false;

					if (defaultExpand)
					{
						this.DefaultExpand();
					}
					else
					{
						this.DelayExpand(this.itemsToExpand);
					}

					// register for events only after inserting project
					this.RegisterForEvents();
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
			finally
			{
				TreeHandler.IsInsertingHmiProject = false;
				System.Windows.Forms.Cursor.Current = cursorOrg;
			}
		}

		/// <summary>
		/// Close current Utah Project - called from Simo during "Close Project"
		/// or while Save As (to remove the source at runtime from TreeView)
		/// </summary>
		public void DisconnectFromUtah()
		{
			this.localSelectionService = null;
            this.projectTree = null;
			this.currentRootFolder = null;
			this.currentProject = null;
			this.currentSingleDeviceFolder = null;
			this.deviceProxyService = null;
			this.localEventManager = null;
		}

		/// <summary>
		/// Expand all 
		/// * HMI project
		/// * DEVICES
		/// * SCREENS
		/// * TAGS
		/// * MESSAGECLASSES
		/// * PROJECTLANGUAGES
		/// </summary>
		private void DefaultExpand()
		{
			if ((null == this.simotion) || (null == this.simotion.OEMSnapInHost))
			{
				return;
			}
			if (null == this.treeOCX)
			{
				return;
			}

			for (int counter = 0; counter < this.ItemList.Count; counter++)
			{
				TreeItem ti = this.ItemList[counter] as TreeItem;

				// Only the listed top-level folder types are expanded. The strings must match the
				// enhanced types produced for the items.
				switch (ti.EnhancedHmiType)
				{
					case "HmiProject":
					case "Siemens.Simatic.Hmi.Utah.Device.HmiDevice.Folder.InstanceSystem(0)":
					case "Siemens.Simatic.Hmi.Utah.GraphX.HmiScreen.Folder.System(9)":
					case "Siemens.Simatic.Hmi.Utah.Tag.HmiTag.Folder.System(1)":
					case "Siemens.Simatic.Hmi.Utah.Message.HmiMessageClass.Folder.System(0)":
					case "Siemens.Simatic.Hmi.Utah.Text.HmiProjectLanguage.Folder.System(0)":
						// UTAH Toplevel folders
						this.treeOCX.ExpandTreeItemByObjectID(ti.ObjectID);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Work around to the fact that the integrated MCOEM tree has an issue with expanding
		/// tree items synchronously during item inserts.
		/// </summary>
		/// <param name="itemsToExpand">Items postponed to be expanded</param>
		private void DelayExpand(System.Collections.ArrayList itemsToExpand)
		{
			if ((null == itemsToExpand) || (null == this.treeOCX))
			{
				return;
			}
			System.Guid[] guidItems = (System.Guid[])itemsToExpand.ToArray(typeof(System.Guid));
			for (int i = 0; i < guidItems.Length; ++i)
			{
				this.Expand(guidItems[i]);
			}
			// This only clears the local parameter. The field keeps the queued ids until the next
			// insert.
			itemsToExpand = null;
		}

		public void RemoveActualProject()
		{
			if (this.connected == false) return;

			try
			{
				this.UnRegisterForEvents();
			}
			catch (NullReferenceException)
			{
			}
			// The project item is removed from both the item list and the host tree. RemoveItem
			// also removes it from the list again.
			if (hmiProjectItem != null)
			{
				this.ItemList.RemoveItem(hmiProjectItem);
				Guid objID = this.hmiProjectItem.ObjectID;
				this.RemoveItem(ref objID);
			}

			// reset the references to project and folder
			this.currentRootFolder = null;
			this.currentProject = null;
			this.currentSingleDeviceFolder = null;
			this.hmiProjectItem = null;
			this.hmiSingleDeviceItem = null;
		}

		/// <summary>
		/// Recreate tree nodes in order to (on demand) update the tree on all device type relevant
		/// changes 
		/// </summary>
		public void RecreateTreeNodes()
		{
			if (this.connected == false) return;

			if ((null != AllProjects) && (AllProjects.Count > 0))
			{
				// The tree is rebuilt by removing the current project and inserting it again. The
				// folders stay collapsed, and queued expands are replayed.
				this.RemoveActualProject();

				if (this.simotionIntegration.IntegratedUtahProjects.ActiveHmiProject != null)
				{
					this.InsertUtahProject(this.simotionIntegration.IntegratedUtahProjects.ActiveHmiProject, true /*register types*/, false /*single expanded*/);
				}
			}
			else
			{
				// close-project needs an insert-project-icon
				this.InsertIconInsertHmiProject();
			}
		}

		/// <summary>
		/// Gets the default hmi project text and icon.
		/// </summary>
		public System.Drawing.Icon DefaultHmiProjectIcon
		{
			get { return this.defaultHmiProjectIcon; }
		}

		/// <summary>
		/// Gets the type identifier of a hmi project.
		/// </summary>
		public Guid TypeIdHmiProject
		{
			get
			{
				return CLSID_TYPE_HmiPROJECT;
			}
		}

		/// <summary>
		/// External services to implement HMI object editing.
		/// </summary>
		/// <param name="folderId">Identifier of folder the instances are allowed to add.</param>
		/// <returns>true, if it's allowed to insert a hmi instance.</returns>
		public bool CanInsertInstances(Guid folderId)
		{
			if ((Guid.Empty == folderId) ||
				(null == this.itemList) ||
				(null == this.AllProjects) ||
				(null == this.AllProjects.FolderManager))
			{
				return false;
			}
			bool retVal = false;
			IHmiFolder folder = this.AllProjects.FolderManager.GetHmiObject(folderId) as IHmiFolder;
			if ((null != folder) && (this.CanInsertInstances(folder) > 0))
			{
				// Insertion is also refused when the folder has no tree item.
				retVal = (null != this.itemList.GetTreeItem(folderId));
			}
			return retVal;
		}

		/// <summary>
		/// Create a new Utah Instance.
		/// </summary>
		/// <param name="parentItem">Folder to create new instance in.</param>
		/// <returns>true, if the instance was properly created.</returns>
		public bool CreateUtahInstance(Guid parentItem)
		{
			bool retVal = false;
			try
			{
				TreeItem item = this.itemList.GetTreeItem(parentItem);
				IHmiFolder folder = this.AllProjects.FolderManager.GetHmiObject(parentItem) as IHmiFolder;
				if (null == folder)
				{
					return false;
				}

                IHmiFolder systemFolder = folder;
                if (folder.FolderType != FolderTypes.SimpleFolder)
                {
                    systemFolder = this.GetSystemFolder(folder);
                }

                IHmiObjects manager = null;
                
                // For the project system folder, new instances are devices.
                if (systemFolder.SourceHmiType.ToString() == "Siemens.Simatic.Hmi.Utah.Project.HmiProject")
                {
                    manager = this.AllProjects.ManagerHost["Siemens.Simatic.Hmi.Utah.Device.HmiDevice"];
                }
                else
                {
                    manager = this.AllProjects.ManagerHost[systemFolder.SourceHmiType];
                }

				IProjectSnapin iProjectSnapin = this.SnapIn as IProjectSnapin;
				if (null != iProjectSnapin)
				{
					retVal = iProjectSnapin.CreateNewItem(manager.HmiType, folder.Handle, (IDictionary)null);
				}
				return retVal;
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				return false;
			}
		}

		/// <summary>
		/// External services to implement HMI object editing.
		/// </summary>
		/// <param name="folderId">Identifier of folder the instances are allowed to add.</param>
		/// <returns>true, if it's allowed to insert a hmi folder.</returns>
		public bool CanInsertFolders(Guid folderId)
		{
			if ((Guid.Empty == folderId) ||
				(null == this.itemList) ||
				(null == this.AllProjects) ||
				(null == this.AllProjects.FolderManager))
			{
				return false;
			}
			bool retVal = false;
			IHmiFolder folder = this.AllProjects.FolderManager.GetHmiObject(folderId) as IHmiFolder;
			if ((null != folder) && (this.CanInsertFolders(folder) == true))
			{
				retVal = (null != this.itemList.GetTreeItem(folderId));
			}
			return retVal;
		}

		/// <summary>
		/// Inner service to create a Utah folder.
		/// </summary>
		/// <param name="parentID">TIA identifier of existing parent folder.</param>
		/// <returns>sucessful completion.</returns>
		public bool CreateUtahFolder(Guid parentID)
		{
			IHmiObjects folderManager = this.AllProjects.FolderManager;
			IHmiFolder parentFolder = folderManager.GetHmiObject(parentID) as IHmiFolder;
			IProjectSnapin iProjectSnapin = (this.SnapIn as IProjectSnapin);
			bool returnValue =
				iProjectSnapin.CreateNewItem(parentFolder.GetType(), parentFolder.Handle);

			return returnValue;
		}

		/// <summary>
		/// Checks, if a tree item is an utah folder.
		/// </summary>
		/// <param name="item">TIA identifier of tree item.</param>
		/// <returns>true, if tree item is an utah folder.</returns>
		public bool IsUtahFolder(Guid item)
		{
            if (this.itemList == null)
            {
                return false;
            }
			TreeItem treeItem = itemList.GetTreeItem(item);
			return ((null != treeItem) && (treeItem.IsUtahFolder));
		}

		/// <summary>
		/// Get tag the device type for a device model object.
		/// </summary>
		/// <param name="modelFolder">Utah tree folder.</param>
		/// <returns>device type of device model.</returns>
		private string GetDeviceTypeName(IHmiFolder modelFolder)
		{
			string retVal = "";
            if (modelFolder.FolderType == FolderTypes.StructuralFolderForDevice &&
                modelFolder.SourceHmiType == TypeResolver.Device)
			{
				HmiObjectHandle deviceHandle = modelFolder.FolderInstance;
				if (deviceHandle != HmiObjectHandle.Empty)
				{
					IHmiObject deviceObject = deviceHandle.GetHmiObject(modelFolder.Context);
					if (null != deviceObject)
					{
						Type deviceType = (deviceObject.BaseHmiObject as IHmiDevice).DeviceType;
						if (null != deviceType)
						{
							IDeviceTypeService targets
								= modelFolder.Context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
							if (null != targets)
							{
								retVal += targets.GetDeviceOfficalName(deviceType);
							}
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Gets the simotion id for a device folder tree item.
		/// </summary>
		/// <param name="hmiDevice"></param>
		/// <returns></returns>
		private Guid GetDeviceFolderId(IHmiObject hmiDevice)
		{
			TreeItem[] deviceItems = this.itemList.AllDevices;
			for (int i = 0; ((null != deviceItems) && (i < deviceItems.Length)); i++)
			{
				// The device is found by its name matching the device item's text. An unmatched
				// device gives Guid.Empty.
				if (hmiDevice.Name == deviceItems[i].Text)
				{
					return deviceItems[i].ObjectID;
				}
			}
			return Guid.Empty;
		}

        #region IView Members

		/// <summary>
		/// Gets the tools selection service. This also implicitly creates the SelectionService since
		/// the frame is enhanced by some attributes with help of an OEM mechanism.
		/// </summary>
		private Siemens.Welrator.Hmi.Utah.Common.Services.LocalSelectionService LocalSelectionService
		{
			get
			{
                if (null == this.simotionIntegration ||
                    null == this.currentProject)
				{
					return null;
				}

                try
                {
                    if (null == this.localSelectionService)
                    {
                        // The selection service is created once, together with a hidden dummy
                        // frame. The frame carries this control as its view, so that selection
                        // reaches the frame mechanism.
                        this.localSelectionService = new Siemens.Welrator.Hmi.Utah.Common.Services.LocalSelectionService();

                        IResourceGenerator frameGenerator = this.simotionIntegration.FrameGenerator;
                        if (null != frameGenerator)
                        {
                            this.projectTree =
                                (IDockableFrame)frameGenerator.Generate("ProjectTreeFrame", "SimotionIntegrationDummyView.xml");
                            this.projectTree.Visible = false;
                            this.projectTree.SetView(this);
						}
					}
                }
                catch(Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                }
				return this.localSelectionService;
			}
		}
        #endregion
		/// <summary>
		/// Gets the global command map.
		/// </summary>
		private ICommandMap CommandMap
		{
			get
			{
                if (null == this.simotionIntegration)
                {
                    return null;
                }

                if (this.commandMap == null)
                {
                    this.commandMap = this.simotionIntegration.CommandMap;
                }
                return this.commandMap;
			}
		}

		#region OEM IOEMConnection interface
		/// <summary>
		/// Connect to OEM - initial invocation of Utah methods takes place here.
		/// </summary>
		/// <param name="simotion">Simotion framework interface.</param>
		void IOEMConnection.Connect(IOEMSimotion simotion)
		{
            // Connect runs once. Later calls are ignored until Disconnect.
            if (this.connected == true)
            {
                return;
            }

			this.simotion = simotion;
			this.utahInterfaces = simotion as IUtahInterfaces;
			this.simotionIntegration = simotion as IOEMSimotionIntegration;
			this.itemTypes = new TypeMap();

			Guid ProjectID = this.simotionIntegration.GetGUIDForType(UtahSnapIn.OEM_TYPE_PROJECT);
			// The item list is created with the host project type and the global node as its
			// single root.
			this.itemList = new TreeItemList(ProjectID, this.OEM_ESObjectID_PmGlobCommon); // only one root node

			// load dependent classes
			(this.itemTypes as IOEMConnection).Connect(this.simotion);

			try
			{
				this.treeOCX = this.GetTreeOCX();
				this.treeMan = this.GetTreeManagerSnapIn();
				if (null == this.treeMan)
				{
					return;
				}
				Guid IID_IUnknown = typeof(MCOEMWorkbenchLib.IMCOEM_TreeEvents).GUID;
				uint retVal = 0;
				// The returned cookie is kept because Disconnect needs it to unadvise the event
				// sink.
				IntegrationHelper.DoAtlAdvise(this.treeOCX, this, ref IID_IUnknown, ref retVal);
				this.cookieTree = retVal;

				this.ReadAllResources();

				if (null != this.InsertHmiProjectIcon)
				{
					this.RegisterType(this.InsertHmiProjectIcon);
				}

			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			// The connection counts as established even when a COM call above failed. In that case
			// the tree objects may be null.
			this.connected = true;		// flag OEM connection established
		}

		/// <summary>
		/// Disconnect from OEM.
		/// </summary>
		void IOEMConnection.Disconnect()
		{
			// The type map is disconnected before it is dropped, but only when it is still
			// connected.
			if ((null != this.itemTypes) && ((this.itemTypes as IOEMConnection).IsConnected))
			{
				(this.itemTypes as IOEMConnection).Disconnect();
			}
			this.itemTypes = null;

			try
			{
				if (null != this.treeOCX)
				{
					Guid IID_IUnknown = typeof(MCOEMWorkbenchLib.IMCOEM_TreeEvents).GUID;
					// The sink is unadvised before the tree is released, and both COM references
					// are released explicitly.
					IntegrationHelper.DoAtlUnAdvise(this.treeOCX, ref IID_IUnknown, this.cookieTree);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.treeOCX);
					this.treeOCX = null;
					this.cookieTree = 0;
				}

				if (null != this.treeMan)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.treeMan);
					this.treeMan = null;
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
            }

			// loose simotion related data
			this.simotionIntegration = null;
			this.utahInterfaces = null;
			this.simotion = null;
			this.commandMap = null;

			// loose MCOEM related data
			this.insertIconHmiProject = null;

			// loose core related data
			this.itemList = null;
			this.itemTypes = null;

            // loose item related data
			this.itemToRename = null;

			// loose resource related data
			this.defaultInstanceIcon = null;
			this.defaultFolderIcon = null;
			this.simotionInsertIcon = null;
			this.defaultHmiProjectIcon = null;
			this.utahDeviceDoesntGoOnlineIcon = null;
			this.utahDeviceIsOnlineIcon = null;
			this.utahDeviceNotReachableIcon = null;
			this.utahDeviceInkonsistentIcon = null;

			// loose duplicate id values
			this.hmiProjectItem = null;
			this.hmiSingleDeviceItem = null;

			this.connected = false;
		}

		/// <summary>
		/// The Tree Handler is considered to be connected if Connect was called before.<br />
		/// IsConnected may be different to the OEM supplied connected UI in very rare cases.
		/// </summary>
		bool IOEMConnection.IsConnected
		{
			get { return connected; }
		}
		#endregion

		#region MCOEM specific helper methods

		private MCOEMWorkbenchLib.IMCOEM_TreeManSnapIn GetTreeManagerSnapIn()
		{
			object objProjectNavigator = null;
			try
			{
				// The project navigator object serves as the tree control, and it also provides
				// the tree manager.
				simotion.OEMSnapInHost.GetProjectNavigator(out objProjectNavigator);
				MCOEMWorkbenchLib.IMCOEM_Tree tree = (objProjectNavigator as MCOEMWorkbenchLib.IMCOEM_Tree);
				object manager = null;
				tree.GetTreeMan(out manager);
				return (manager as MCOEMWorkbenchLib.IMCOEM_TreeManSnapIn);
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				return null;
			}
		}

		private MCOEMWorkbenchLib.IMCOEM_Tree GetTreeOCX()
		{
			try
			{
				object snapIn = null;
				simotion.OEMSnapInHost.GetProjectNavigator(out snapIn);
				return (snapIn as MCOEMWorkbenchLib.IMCOEM_Tree);
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				return null;
			}
		}
		#endregion

		#region MCOEM specific TreeItem helper methods

		/// <summary>
		/// Front end to MCOEMWorkbenchLib.AddItem.
		/// Inserts item itself and registers all folder class icons.
		/// </summary>
		/// <param name="newItem">new tree item</param>
		/// <param name="registerType">if folder class icons should be registered or not</param>
		/// <returns></returns>
		public bool InsertItem(TreeItem newItem, bool registerType)
		{
            //14.07.2006 added try-catch frame ... any of this procedures might fail if oem released
			try
			{
			if (registerType)
			{
				this.RegisterType(newItem);
			}
			if (null != this.treeMan)
			{
				MCOEMWorkbenchLib.OEM_UMCTreeManItemData pItemData;
				pItemData = new MCOEMWorkbenchLib.OEM_UMCTreeManItemData();
				pItemData.bstrObjName = newItem.InternationalText;
				pItemData.guidObj = newItem.ObjectID;
				pItemData.guidObjType = newItem.TypeID;
				// New items start unmarked and are always flagged virtual and visible.
				pItemData.lStateFlags = (int)TreeItem.ItemNodeState.IsNotMarked;
				pItemData.varbObjIsVirtual = UtahConstants.True;
				pItemData.varbObjIsVisible = UtahConstants.True;
                Guid parent = newItem.ParentID;
				// The parent must already exist in the host tree, so parents have to be inserted
				// before their children.
				this.treeMan.AddItemWithGUIDs(ref pItemData, ref parent);
			}
			return true;
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				return false;
			}
		}

		/// <summary>
		/// register a views type
		/// </summary>
		/// <param name="item">item to register type for</param>
		private void RegisterType(TreeItem item)
		{
			if ((null == item) || (null == this.simotion))
			{
				return;
			}

			// get parent type
			Guid parentTypeId = this.ItemList.GetTypeID(item.ParentID);
			Icon icon1 = item.FolderClosed;
			if (item.IsUtahFolder)
			{
				// Folders with children (except device folders) use the default folder icon.
				int pos = this.ItemList.GetPos(item);
                // The constant keeps the default-icon rule always active. Folders with
                // descendants, except device folders, use the default folder icon.
                const bool hideEditorIconsForFolder = true;
                if (this.ItemList.HasDescendant(pos) &&
                    !item.IsDeviceFolder && 
                    hideEditorIconsForFolder)
				{
					icon1 = this.defaultFolderIcon;
				}
			}

			if (null == icon1)
			{
				icon1 = this.defaultFolderIcon;
			}

			this.simotion.SetTypeResponsibility(item.TypeID,
				parentTypeId,
				item.EnhancedHmiType,
				icon1,
				icon1,
				null, null, item.SimotionFlags, item.IsDeviceFolder);
		}


		/// <summary>
		/// Insert a whole tree - used during first expand operation or to insert subsequent 
		/// subtrees
		/// </summary>
		/// <param name="folderItem">item to insert with all children</param>
		private void InsertFolderItem(TreeItem folderItem)
		{
			this.InsertItem(folderItem, true);

			// insert all children, too
			int pos = this.ItemList.GetPos(folderItem);
			if (this.ItemList.HasDescendant(pos))
			{
				Guid[] items = { folderItem.ObjectID };
				int last = this.ItemList.GetLastDescendants(ref items, pos + 1);
				if (last > pos)
				{
					// Descendants are taken as a contiguous range after the folder in the list.
					for (int i = pos + 1; i <= last; i++)
					{
						this.InsertItem(this.ItemList[i] as TreeItem, true);
					}
				}
			}
		}

		/// <summary>
		/// Insert all instance icons.
		/// </summary>
		/// <param name="parent">TIA project tree item</param>
		/// <returns>number of items inserted</returns>
		private int InsertInstances(TreeItem parent)
		{
			if (null == parent)
			{
				return 0;
			}
			IHmiObjects objects = this.AllProjects.FolderManager;
			IHmiFolder folder = objects.GetHmiObject(parent.ObjectID) as IHmiFolder;
			if (null == folder)
			{
				return 0;
			}
			FolderEditorTypes systemFoldersEditorType = FolderEditorTypes.None;
			systemFoldersEditorType = folder.GetSystemFoldersEditorType();
			// Instances under a hidden-editor system folder are never inserted.
			if (systemFoldersEditorType == FolderEditorTypes.HideEditor)
			{
				return 0;
			}
			int parentPos = this.ItemList.GetPos(parent);
			// A folder without visible children in the list gets no instances.
			if ((-1 == parentPos) || (!this.ItemList.HasDescendant(parentPos)))
			{
				// There is no visible child (e.g. device insert icons are not visible any more) so no need here to insert ICON
				return 0;
			}

			System.Windows.Forms.Cursor cursorOrg = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			System.Windows.Forms.Cursor.Show();
			int iPos = parentPos;

			//  Bug 37516 The folder will allready and must be expandeded at this point.
			Guid[] items = new Guid[1];
			items[0] = parent.ObjectID;
			// New instances are expected to land in the list right after the folder's last
			// descendant. Only that range is inserted.
			iPos = this.ItemList.GetLastDescendants(ref items, parentPos + 1);
			// create child items now
			int newItems = this.CreateInstanceItems(parent);

			// Insert the items
			for (int iNewItem = iPos + 1; ((iNewItem < iPos + 1 + newItems) && (iNewItem < this.itemList.Count)); iNewItem++)
			{
				// Only the first new instance registers its type with the host.
				this.InsertItem(itemList[iNewItem] as TreeItem, (iNewItem == iPos + 1) /*registerType*/);
			}

			System.Windows.Forms.Cursor.Current = cursorOrg;

			// The result is the number of descendants that existed before, not the number of
			// instances added.
			return System.Math.Max(0, iPos - parentPos);
		}

		/// <summary>
		/// To remove a project item and all children
		/// </summary>
		/// <param name="item">object ID of item to remove</param>
		public bool RemoveItem(ref Guid item)
		{
			try
			{
				// The host item is removed first. When that throws, the list entry stays and false
				// is returned.
				treeMan.DelItemWithGUIDs(ref item);
				this.itemList.Remove(item);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// insert all items - this is needed to 'reinsert' the whole tree from the itemList
		/// </summary>
		/// <param name="from">insert from element location - first element index is 0</param>
		/// <param name="to">to element index was inclusively - use -1 to 'insert until end'</param>
		/// <param name="registerTypes">register class-icon controlls or not - normally done true</param>
		/// <returns>true if sucessfully inserted items</returns>
		private bool MakeItemsVisible(int from, int to, bool registerTypes)
		{
			// Any negative value for "to" means "until the end"; otherwise "to" is inclusive and
			// capped at the list size.
			bool insertUntilEnd = (to < 0);

			try
			{
				if (insertUntilEnd)
				{
					for (int i = from; i < this.itemList.Count; i++)
					{
						InsertItem(this.itemList[i] as TreeItem, registerTypes);
					}
				}
				else
				{
					for (int i = from; i <= to && i < this.itemList.Count; i++)
					{
						InsertItem(this.itemList[i] as TreeItem, registerTypes);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
				return false;
			}
		}

		/// <summary>
		/// Change the item state
		/// </summary>
		/// <param name="item">item to change the state</param>
		/// <param name="state">state of canging - defined in TreeItem</param>
		public void SetOnlineState(TreeItem item, int state)
		{
			MCOEMWorkbenchLib.OEM_UMCTreeManItemData pItemData;
			pItemData = new MCOEMWorkbenchLib.OEM_UMCTreeManItemData();
			pItemData.bstrObjName = item.InternationalText; // InternationalText is non-empty - but shouldn't be modified to allow tooltips
			pItemData.guidObj = item.ObjectID;
			pItemData.guidObjType = item.TypeID;
			pItemData.lStateFlags = state;
			pItemData.varbObjIsVirtual = UtahConstants.True;
			pItemData.varbObjIsVisible = UtahConstants.True;

            Guid itemGuid = item.ObjectID;
            treeMan.SetDataFromObjGUID(ref itemGuid, pItemData);

		}

		#endregion
		#endregion
}
}
#pragma warning restore WFC1005
