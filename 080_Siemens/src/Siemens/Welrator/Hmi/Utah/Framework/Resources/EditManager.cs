/*
 * Keeps track of the editor frames that are open as tabs in a docked tabbed view, and keeps the
 * workbench in step with whichever one is active. Tab clicks, document-selector closes and tab
 * closes from the view go through ChangeToSelectView and CloseTab. These update currentEditFrame,
 * rebuild the table of active and inactive named resources, and raise view selected and closed
 * events. A device type change closes frames whose object type is invalid on the new device, and
 * deleting the device closes every frame; afterwards a surviving tab is reselected from
 * selectedFrameOnDevice or frameIndexToBeSelected. A Windows menu of recently selected editors is
 * kept newest first, and only the first limitWindows entries are numbered and shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources;

public class EditManager : IDisposable
{
	private IEventManager eventManager;

	private IContext projectContext;

	private IResourceManager resourceManager;

	private IActiveResources activeResourceManager;

	private TabbedViewX tabbedView;

	/// <summary>
	/// Snap-in type and view type of the previously and currently selected editor.
	/// SetCurrentEditFrame and LastViewClosed shift the selected values into the previous ones
	/// before reading new ones, and CompareViewTypes compares the two view types.
	/// </summary>
	private Type previousSnapInType;

	private Type selectedSnapInType;

	private string previousViewType = string.Empty;

	private string selectedViewType = string.Empty;

	/// <summary>
	/// Open edit frames in the order AddToList received them. Its count drives
	/// MaxOpenEditorCountReached and CloseTab's last-view check, and its last entry is the fallback
	/// tab when the current one closes.
	/// </summary>
	private ArrayList pagesList = new ArrayList();

	private HmiObjectEventHandler projectClosedEventHandler;

	internal IDragDrop copyPasteCommandTarget;

	internal IEventManager projectEventManager;

	/// <summary>
	/// Maps a resource name to an active flag, rebuilt by CompareViewTypes: true for the selected
	/// view's resources and false for those only the previous view used. The whole table is handed
	/// to IActiveResources.ActiveResources.
	/// </summary>
	private Dictionary<string, bool> editResTable = new Dictionary<string, bool>();

	private FrameManager frameManager;

	/// <summary>
	/// Frame to reselect after the device handlers have closed frames. It is set whenever a frame
	/// becomes current and cleared when the frame it points to is closed.
	/// </summary>
	private EditFrame selectedFrameOnDevice;

	/// <summary>
	/// Index into pagesList that CheckSelectedFrame falls back to when selectedFrameOnDevice is
	/// gone; -1 means none, and each device handler resets it to -1 at the start.
	/// </summary>
	private int frameIndexToBeSelected = -1;

	private IGlobalSelectionService gss;

	private IGlobalFocusService globalFocusService;

	private EditFrame currentEditFrame;

	/// <summary>
	/// Static, so it is shared by every instance. It is true while the device handlers close
	/// frames, and OnUpdateWorkbenchEventHandler does nothing while it is set.
	/// </summary>
	public static bool SuppressViewSelected = false;

	/// <summary>
	/// Number of Windows menu entries that are numbered and visible; entries past this index stay
	/// in listWindowItems but are hidden.
	/// </summary>
	private int limitWindows = 10;

	/// <summary>
	/// WindowItem entries, most recently added first, because AddMenuItem inserts at index 0.
	/// </summary>
	private ArrayList listWindowItems = new ArrayList();

	/// <summary>
	/// A value of 0 means not yet read; MaxOpenEditorCount loads the value on first use.
	/// </summary>
	private int maxOpenEditorCount;

	private const int MaxOpenEditorCountDefault = 50;

	/// <summary>
	/// Makes CompareViewTypes rebuild the resource table even when the view type is unchanged. Both
	/// OnSelectEditFrame overloads set it, and only the three-argument overload clears it again.
	/// </summary>
	private bool forceActiveResources;

	/// <summary>
	/// Static flag: true until ProjectContextCreated_EventHandler obtains a project context, and
	/// true again when that project's ProjectClosed event fires.
	/// </summary>
	public static bool ProjectClosed = true;

	internal IResourceManager ResourceManager => resourceManager;

	internal IEventManager EventManager => eventManager;

	internal INameService NameService
	{
		get
		{
			if (projectContext == null)
			{
				return null;
			}
			return projectContext.GetService(typeof(INameService)) as INameService;
		}
	}

	internal TabbedViewX TabbedView => tabbedView;

	/// <summary>
	/// Fetched on first use from the frame generator registered as the IFrame service, then cached.
	/// It throws InvalidProgramException rather than returning null when no FrameManager can be
	/// obtained.
	/// </summary>
	public FrameManager FrameManager
	{
		get
		{
			if (frameManager == null)
			{
				IFrameGenerator frameGenerator = (ResourceManager.Context.GetService(typeof(IFrame)) as IResourceGenerator) as IFrameGenerator;
				frameManager = frameGenerator.GetFrameManager as FrameManager;
				if (frameManager == null)
				{
					throw new InvalidProgramException("FrameManager could not be retrieved.");
				}
			}
			return frameManager;
		}
	}

	/// <summary>
	/// If the resource manager has no context, no tabbed view is attached and no tab events are
	/// hooked. The same resource manager also serves as the IActiveResources source used when
	/// switching resources.
	/// </summary>
	public EditManager(IResourceManager rmi)
	{
		resourceManager = rmi;
		IContext context = resourceManager.Context;
		if (context != null)
		{
			tabbedView = (context.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator).DocumentManager?.View as TabbedViewX;
			tabbedView.DocumentClosing += TabbedView_DocumentClosing;
			tabbedView.TabMouseActivating += TabbedView_TabMouseActivating;
			tabbedView.DocumentSelectorHidden += TabView_TabCtrlActivating;
		}
		activeResourceManager = rmi as IActiveResources;
		HookEvents();
	}

	/// <summary>
	/// Subscribes only while eventManager is null, so repeated calls do not add handlers twice.
	/// UnHookEvents sets it back to null, so a later call can subscribe again. UIFreezeEnd
	/// re-announces the current frame after the UI is unfrozen.
	/// </summary>
	private void HookEvents()
	{
		if (eventManager == null)
		{
			eventManager = resourceManager.Context.GetService(typeof(IEventManager)) as IEventManager;
			if (eventManager != null)
			{
				UIFreezeHandler uIFreezeHandler = UIFreezeHandler.GetUIFreezeHandler();
				if (uIFreezeHandler != null)
				{
					uIFreezeHandler.UIFreezeEnd += OnUpdateWorkbenchEventHandler;
				}
				eventManager.GetEvent("ProjectContextCreated", true, EventPromoteFlags.Skip).Targets += new HmiObjectEventHandler(ProjectContextCreated_EventHandler);
				eventManager.GetEvent("DeviceTypeChanging", true, EventPromoteFlags.Skip).Targets += new DeviceTypeChangeEventHandler(OnDeviceChangingEventHandler);
				eventManager.GetEvent("DeviceTypeChanged", true, EventPromoteFlags.Skip).Targets += new DeviceTypeChangeEventHandler(OnDeviceChangedEventHandler);
				eventManager["DeviceDestroy.Deleted"].Targets += new HmiObjectEventHandler(OnDeviceDeletedEventHandler);
			}
		}
	}

	/// <summary>
	/// Removing freshly created delegates detaches the originals, because delegate equality
	/// compares the target and the method.
	/// </summary>
	private void UnHookEvents()
	{
		tabbedView.DocumentClosing -= TabbedView_DocumentClosing;
		tabbedView.TabMouseActivating -= TabbedView_TabMouseActivating;
		tabbedView.DocumentSelectorHidden -= TabView_TabCtrlActivating;
		if (eventManager != null)
		{
			UIFreezeHandler uIFreezeHandler = UIFreezeHandler.GetUIFreezeHandler();
			if (uIFreezeHandler != null)
			{
				uIFreezeHandler.UIFreezeEnd -= OnUpdateWorkbenchEventHandler;
			}
			eventManager.GetEvent("ProjectContextCreated", true, EventPromoteFlags.Skip).Targets -= new HmiObjectEventHandler(ProjectContextCreated_EventHandler);
			eventManager.GetEvent("DeviceTypeChanging", true, EventPromoteFlags.Skip).Targets -= new DeviceTypeChangeEventHandler(OnDeviceChangingEventHandler);
			eventManager.GetEvent("DeviceTypeChanged", true, EventPromoteFlags.Skip).Targets -= new DeviceTypeChangeEventHandler(OnDeviceChangedEventHandler);
			eventManager["DeviceDestroy.Deleted"].Targets -= new HmiObjectEventHandler(OnDeviceDeletedEventHandler);
			eventManager = null;
		}
	}

	void IDisposable.Dispose()
	{
		UnHookEvents();
		selectedFrameOnDevice = null;
	}

	/// <summary>
	/// Looks up node info for the object itself first; if that yields no image, it uses the info
	/// registered for the object's type, which is the source type for folders. Returns null when no
	/// HMI project is open or the object is null.
	/// </summary>
	internal Image GetImageFormSnapIn(IHmiObject hmiObject)
	{
		Image image = null;
		if (hmiObject != null && projectContext != null && projectContext.Project != null && projectContext.Project is IHmiProject hmiProject)
		{
			NodePoolInfo info = hmiProject.ManagersInfoPool.GetNodeInfoFromInfoPool(hmiObject, projectContext);
			image = GetImageForHmiObject(info, hmiObject);
			if (image == null)
			{
				info = hmiProject.ManagersInfoPool.GetNodeInfoFromInfoPool(GetTypeOfObject(hmiObject));
				image = GetImageForHmiObject(info, hmiObject);
			}
		}
		return image;
	}

	/// <summary>
	/// Prefers the object's own Instance icon when InstanceIconUsage has its default value,
	/// otherwise the closed-folder icon from info. An icon whose height differs from
	/// Metrics.CommonImageHeight is resized first, and the result is always a new Bitmap of
	/// CommonImageSize. The intermediate bitmap and the resized icon are disposed; the returned
	/// image belongs to the caller.
	/// </summary>
	private Image GetImageForHmiObject(NodePoolInfo info, IHmiObject obj)
	{
		Image image = null;
		Icon icon = null;
		if (obj is HmiObject hmiObj && hmiObj.InstanceIconUsage == default(InstanceIconUsages))
		{
			icon = hmiObj.GetIcon("Instance");
		}
		if (icon == null && info?.IconFolderClosed != null)
		{
			icon = info.IconFolderClosed;
		}
		if (icon != null)
		{
			Icon resizedIcon = null;
			if (icon.Height != Metrics.CommonImageHeight)
			{
				resizedIcon = new Icon(icon, Metrics.CommonImageSize);
			}
			if (resizedIcon != null)
			{
				using Bitmap iconBitmap = resizedIcon.ToBitmap();
				image = new Bitmap(iconBitmap, Metrics.CommonImageSize);
				resizedIcon.Dispose();
			}
			else
			{
				using Bitmap iconBitmap = icon.ToBitmap();
				image = new Bitmap(iconBitmap, Metrics.CommonImageSize);
			}
		}
		return image;
	}

	/// <summary>
	/// For folders, SourceHmiType replaces the folder's own HmiType.
	/// </summary>
	private Type GetTypeOfObject(IHmiObject hmiObject)
	{
		Type hmiType = hmiObject.HmiType;
		if (hmiObject is IHmiFolder hmiFolder)
		{
			hmiType = hmiFolder.SourceHmiType;
		}
		return hmiType;
	}

	/// <summary>
	/// Always clears the table. It returns false when the view type is unchanged and no rebuild is
	/// forced. Otherwise the selected view's resources are marked true and resources used only by
	/// the previous view are marked false. Example: previous {A,B} and selected {B,C} give A=false,
	/// B=true, C=true. If the selected view has no list, every previous resource becomes false. The
	/// previous list is not read when there is no previous snap-in type or the previous view type
	/// is empty.
	/// </summary>
	private bool CompareViewTypes()
	{
		bool changed = false;
		editResTable.Clear();
		if (!selectedViewType.Equals(previousViewType) || forceActiveResources)
		{
			changed = true;
			List<string> selectedResources = activeResourceManager.GetActiveResources(selectedSnapInType, selectedViewType);
			List<string> previousResources = (null != previousSnapInType && previousViewType != string.Empty) ? activeResourceManager.GetActiveResources(previousSnapInType, previousViewType) : null;
			if (selectedResources != null)
			{
				CopyToEditTable(selectedResources, true);
				if (previousResources != null)
				{
					foreach (string resource in previousResources)
					{
						// Empty names and names already in the table are skipped, so
						// Dictionary.Add never sees a duplicate key.
						if (!selectedResources.Contains(resource) && !string.IsNullOrEmpty(resource) && !editResTable.ContainsKey(resource))
						{
							editResTable.Add(resource, false);
						}
					}
				}
			}
			else if (previousResources != null)
			{
				CopyToEditTable(previousResources, false);
			}
		}
		return changed;
	}

	/// <summary>
	/// Null or empty names are ignored, and for duplicate names the first flag written wins.
	/// </summary>
	private void CopyToEditTable(List<string> listResources, bool isActive)
	{
		foreach (string resource in listResources)
		{
			if (!string.IsNullOrEmpty(resource) && !editResTable.ContainsKey(resource))
			{
				editResTable.Add(resource, isActive);
			}
		}
	}

	/// <summary>
	/// Remembers the active frame before the device type changes, so OnDeviceChangedEventHandler
	/// can reselect it if it stays open.
	/// </summary>
	private void OnDeviceChangingEventHandler(object sender, DeviceTypeChangeEventArgs args)
	{
		if (currentEditFrame != null)
		{
			selectedFrameOnDevice = currentEditFrame;
		}
	}

	/// <summary>
	/// Runs before a clicked tab becomes active; clicking the tab that is already active changes
	/// nothing.
	/// </summary>
	private void TabbedView_TabMouseActivating(object sender, DocumentCancelEventArgs e)
	{
		if (e.Document != tabbedView.ActiveDocument && e.Document?.Control is EditFrame selectedPage)
		{
			ChangeToSelectView(selectedPage);
		}
	}

	/// <summary>
	/// Runs when the document selector closes and selects whichever frame is then the active
	/// document.
	/// </summary>
	private void TabView_TabCtrlActivating(object sender, EventArgs e)
	{
		if (sender is TabbedView { ActiveDocument: { } } tabbedView && tabbedView.ActiveDocument?.Control is EditFrame selectedPage)
		{
			ChangeToSelectView(selectedPage);
		}
		// The key event is sent after every selector close, whether or not a frame was selected.
		User32.KeyBoardEvent(17, 67, 2, 0);
	}

	/// <summary>
	/// Ignored after the project is closed and for frames that are not views. The order is: the
	/// global selection service is told first, then OnSelectEditFrame does the bookkeeping and
	/// focus, and then ViewSelectedEvent reaches other listeners; a null Targets list is tolerated.
	/// </summary>
	private void ChangeToSelectView(EditFrame selectedPage)
	{
		if (FrameManager.ProjectClosedFlag || !(selectedPage is IView selectedView))
		{
			return;
		}
		ViewSelectedEventArgs vea = new ViewSelectedEventArgs(selectedView);
		InformGlobalSelectionServiceDirectly(selectedPage, vea);
		OnSelectEditFrame(selectedPage, vea, shouldSetFocus: true);
		EventManager["ViewSelectedEvent"].Targets?.Invoke(selectedPage, vea);
	}

	private void TabbedView_DocumentClosing(object sender, DocumentCancelEventArgs e)
	{
		if (e.Document?.Control is EditFrame selectedPage)
		{
			CloseTab(selectedPage);
		}
	}

	/// <summary>
	/// Raises ViewClosedEvent. If this is the only page in pagesList, it also raises
	/// ViewSelectedEvent with a null view so listeners see that no view is active. The frame's
	/// resource is then released.
	/// </summary>
	internal void CloseTab(EditFrame selectedPage)
	{
		if (!(selectedPage is IView selectedView))
		{
			return;
		}
		EventManager["ViewClosedEvent"].Targets.Invoke(selectedPage, new ViewSelectedEventArgs(selectedView));
		if (pagesList.Count == 1)
		{
			EventManager["ViewSelectedEvent"].Targets.Invoke(selectedPage, new ViewSelectedEventArgs((IView)null));
		}
		((IResource)selectedPage).Release();
		// The last document in tab order takes the selection; its Control must implement
		// IEditFrame or the cast throws.
		BaseDocument lastDocument = tabbedView.Documents.LastOrDefault();
		if (lastDocument != null)
		{
			((IEditFrame)lastDocument.Control).SelectTab();
		}
	}

	/// <summary>
	/// Unlike the focusing overload, this one neither deactivates frames nor informs the global
	/// service. forceActiveResources stays true afterwards, so the next CompareViewTypes also
	/// rebuilds.
	/// </summary>
	internal void OnSelectEditFrame(object sender, ViewSelectedEventArgs e)
	{
		forceActiveResources = true;
		if (SetCurrentEditFrame(sender, e))
		{
			selectedFrameOnDevice = currentEditFrame;
		}
	}

	/// <summary>
	/// Deactivates all frames, forces a rebuild of the resource table, and on a change raises
	/// FrameSelectedEvent. Focus moves only when requested, when it is not already inside the frame
	/// and when the project is open. currentEditFrame must be non-null by the time focus is
	/// checked.
	/// </summary>
	internal void OnSelectEditFrame(object sender, ViewSelectedEventArgs e, bool shouldSetFocus)
	{
		FrameManager.DeactivateAllFrames();
		forceActiveResources = true;
		if (SetCurrentEditFrame(sender, e))
		{
			selectedFrameOnDevice = currentEditFrame;
			InformGlobalService(currentEditFrame);
		}
		if (shouldSetFocus && !currentEditFrame.ContainsFocus && !FrameManager.ProjectClosedFlag)
		{
			currentEditFrame.Focus();
		}
		forceActiveResources = false;
	}

	/// <summary>
	/// Counts as a change when the sender is a different EditFrame, or when the focus service's
	/// active view differs from currentEditFrame; in the second case a non-frame sender sets
	/// currentEditFrame to null. The view type and the Windows menu change only for an EditFrame
	/// sender. Otherwise the previous and selected view types end up equal, and the resources are
	/// rebuilt only when forced.
	/// </summary>
	private bool SetCurrentEditFrame(object sender, ViewSelectedEventArgs e)
	{
		bool changed = false;
		EditFrame editFrame = sender as EditFrame;
		if ((editFrame != null && !editFrame.Equals(currentEditFrame)) || (GlobalFocusService != null && GlobalFocusService.ActiveView != currentEditFrame))
		{
			previousSnapInType = selectedSnapInType;
			previousViewType = selectedViewType;
			if (e.SelectedView != null && e.SelectedView.SnapIn != null)
			{
				selectedSnapInType = e.SelectedView.SnapIn.GetType();
				if (editFrame != null)
				{
					UpdateWindowsMenu(((IResource)editFrame).ID);
					selectedViewType = ((IEditFrame)editFrame).ViewTypeFrame;
				}
				// Resources are switched by the snap-in's full name before ActiveViewType is set
				// and the comparison runs.
				activeResourceManager.SetActiveResources(selectedSnapInType.FullName);
			}
			activeResourceManager.ActiveViewType = selectedViewType;
			CompareAndActivateResources(editFrame);
			currentEditFrame = editFrame;
			changed = true;
		}
		return changed;
	}

	/// <summary>
	/// Points at the page just before the one being closed, clamped to 0. Example: closing the
	/// frame at index 3 gives 2, and closing index 0 gives -1, which becomes 0. For a frame not in
	/// the list, a non-negative earlier value is kept.
	/// </summary>
	private void SetIndexOfSelectedFrame(IEditFrame edFrame)
	{
		if (pagesList.Contains(edFrame))
		{
			frameIndexToBeSelected = pagesList.IndexOf(edFrame) - 1;
		}
		if (frameIndexToBeSelected < 0)
		{
			frameIndexToBeSelected = 0;
		}
	}

	/// <summary>
	/// When the remembered frame is null or disposed, it falls back to pagesList at
	/// frameIndexToBeSelected, or to nothing if that index is -1 or the list is empty. It then
	/// selects the tab only if the frame is still alive.
	/// </summary>
	private void CheckSelectedFrame()
	{
		if (selectedFrameOnDevice == null || selectedFrameOnDevice.IsDisposed)
		{
			if (pagesList != null && pagesList.Count > 0 && frameIndexToBeSelected > -1)
			{
				selectedFrameOnDevice = pagesList[frameIndexToBeSelected] as EditFrame;
			}
			else
			{
				selectedFrameOnDevice = null;
			}
		}
		if (selectedFrameOnDevice != null && !selectedFrameOnDevice.IsDisposed)
		{
			((IEditFrame)selectedFrameOnDevice).SelectTab();
		}
	}

	/// <summary>
	/// CheckLastViewClosed runs even for a null page, so closing the last page still restores the
	/// default resources.
	/// </summary>
	internal void RemovePage(EditFrame selectedPage)
	{
		if (selectedPage != null)
		{
			pagesList.Remove(selectedPage);
		}
		CheckLastViewClosed(selectedPage);
	}

	/// <summary>
	/// Works on a clone because closing a frame can change pagesList. The base object type of each
	/// frame, or the source type for a folder, is checked against the new device, and invalid
	/// frames are closed. Frames without a folder frame or base object are kept. The finally block
	/// clears the suppression flag and reselects a tab even if a close throws.
	/// </summary>
	private void OnDeviceChangedEventHandler(object sender, DeviceTypeChangeEventArgs args)
	{
		IDeviceProxyService serviceDevice = projectContext.GetService(typeof(IDeviceProxyService)) as IDeviceProxyService;
		ArrayList clonePageList = pagesList.Clone() as ArrayList;
		frameIndexToBeSelected = -1;
		if (clonePageList == null || serviceDevice == null)
		{
			return;
		}
		try
		{
			SuppressViewSelected = true;
			foreach (IEditFrame frame in clonePageList)
			{
				if (frame == null)
				{
					continue;
				}
				Type hmiType = null;
				if (frame.FolderFrame != null && frame.FolderFrame.BaseHmiObject != null)
				{
					hmiType = frame.FolderFrame.BaseHmiObject.HmiType;
					if (null != hmiType && hmiType == TypeResolver.Folder)
					{
						hmiType = (frame.FolderFrame.BaseHmiObject as IHmiFolder).SourceHmiType;
					}
				}
				if (null != hmiType)
				{
					if (!serviceDevice.IsHmiTypeValidOnDevice(frame.FolderFrame, hmiType.ToString()))
					{
						SetIndexOfSelectedFrame(frame);
						// CloseTab raises the close events and releases the resource before the
						// view itself is closed.
						CloseFrame(frame);
						((IView)frame).Close();
						if (selectedFrameOnDevice == frame)
						{
							selectedFrameOnDevice = null;
						}
					}
				}
			}
		}
		finally
		{
			SuppressViewSelected = false;
			CheckSelectedFrame();
		}
	}

	/// <summary>
	/// Closes every open frame while the UI is frozen. A failure on one frame is logged so the
	/// remaining frames still close, and only StackOverflowException and OutOfMemoryException
	/// propagate. Each frame overwrites frameIndexToBeSelected, so the last frame processed decides
	/// the fallback index.
	/// </summary>
	private void OnDeviceDeletedEventHandler(object sender, HmiObjectEventArgs args)
	{
		ArrayList clonePageList = pagesList.Clone() as ArrayList;
		frameIndexToBeSelected = -1;
		if (clonePageList == null)
		{
			return;
		}
		try
		{
			UIFreezeHandler.FreezeUI();
			SuppressViewSelected = true;
			foreach (IEditFrame frame in clonePageList)
			{
				if (frame == null)
				{
					continue;
				}
				try
				{
					SetIndexOfSelectedFrame(frame);
					CloseFrame(frame);
					if (selectedFrameOnDevice == frame)
					{
						selectedFrameOnDevice = null;
					}
				}
				catch (StackOverflowException)
				{
					throw;
				}
				catch (OutOfMemoryException)
				{
					throw;
				}
				catch (Exception ex4)
				{
					ErrorService.AddMessageToLogFile(this, ex4);
				}
			}
		}
		finally
		{
			SuppressViewSelected = false;
			CheckSelectedFrame();
			UIFreezeHandler.UnFreezeUI();
		}
	}

	private void CloseFrame(IEditFrame frame)
	{
		CloseTab(frame as EditFrame);
	}

	/// <summary>
	/// Detaches the same delegate instance stored when the project context was created, then drops
	/// the references scoped to that project.
	/// </summary>
	private void OnProjectClosedEventHandler(object sender, HmiObjectEventArgs args)
	{
		ProjectClosed = true;
		projectEventManager["ProjectClosed"].Targets -= projectClosedEventHandler;
		projectClosedEventHandler = null;
		projectEventManager = null;
		copyPasteCommandTarget = null;
	}

	/// <summary>
	/// If the sender is not an IHmiProject, any earlier projectContext is kept and used. The
	/// handler delegate is stored so OnProjectClosedEventHandler can remove that exact instance.
	/// </summary>
	private void ProjectContextCreated_EventHandler(object sender, HmiObjectEventArgs args)
	{
		if (sender is IHmiProject hmiProject)
		{
			projectContext = hmiProject.ProjectContext;
		}
		if (projectContext != null)
		{
			copyPasteCommandTarget = projectContext.GetService(typeof(CopyPasteCommandTarget)) as IDragDrop;
			projectEventManager = projectContext.GetService(typeof(IEventManager)) as IEventManager;
			projectClosedEventHandler = OnProjectClosedEventHandler;
			projectEventManager["ProjectClosed"].Targets += projectClosedEventHandler;
			ProjectClosed = false;
		}
	}

	/// <summary>
	/// After the UI unfreezes, re-announces the current frame. currentEditFrame is cleared first,
	/// so SetCurrentEditFrame treats the frame as newly selected if it is reached from the event;
	/// the frame is also remembered in selectedFrameOnDevice.
	/// </summary>
	private void OnUpdateWorkbenchEventHandler(object sender, EventArgs args)
	{
		if (CurrentEditFrame != null && !SuppressViewSelected)
		{
			EditFrame ep = (selectedFrameOnDevice = currentEditFrame);
			currentEditFrame = null;
			if (ep is IView selectedView)
			{
				ViewSelectedEventArgs viewSelectedEventArgs = new ViewSelectedEventArgs(selectedView);
				eventManager["ViewSelectedEvent"].Targets.Invoke(ep, viewSelectedEventArgs);
			}
		}
	}

	/// <summary>
	/// The service is looked up on first use and cached; if it is missing, the call is skipped and
	/// the lookup is tried again next time.
	/// </summary>
	private void InformGlobalSelectionServiceDirectly(object selectedPage, ViewSelectedEventArgs vea)
	{
		if (gss == null)
		{
			gss = resourceManager.Context.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
		}
		gss?.SetActiveView(selectedPage, vea);
	}

	/// <summary>
	/// Prefers the project context's service and falls back to the application manager context.
	/// Once found it is cached, so a service obtained before any project opened stays in use.
	/// </summary>
	private IGlobalFocusService GlobalFocusService
	{
		get
		{
			if (globalFocusService == null)
			{
				if (projectContext != null)
				{
					globalFocusService = projectContext.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
				}
				else if (UtahApplication.ManagerContext != null)
				{
					globalFocusService = UtahApplication.ManagerContext.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
				}
			}
			return globalFocusService;
		}
	}

	/// <summary>
	/// The frame is brought to the front and the table is published only when CompareViewTypes
	/// reports a change; ep is null when no view is left.
	/// </summary>
	private void CompareAndActivateResources(EditFrame ep)
	{
		if (CompareViewTypes())
		{
			ep?.BringToFront();
			((IActiveResources)ResourceManager).ActiveResources = editResTable;
		}
	}

	/// <summary>
	/// Resolved again on every access.
	/// </summary>
	private Type DefaultSnapinType => TypeResolver.Resolve(".Framework.WorkbenchFrame", null);

	/// <summary>
	/// With no pages left, the default resources are restored. If the closed page was not current,
	/// the current frame is re-announced, which does nothing when it is null. If it was current,
	/// the last page in the list that has a document is activated and selected.
	/// </summary>
	private void CheckLastViewClosed(EditFrame selectedPage)
	{
		if (pagesList.Count == 0)
		{
			LastViewClosed();
		}
		else if (CurrentEditFrame != selectedPage)
		{
			ChangeToSelectView(CurrentEditFrame);
		}
		else if (pagesList[pagesList.Count - 1] is EditFrame { Document: not null } editFrame)
		{
			TabbedView.Controller.Activate(editFrame.Document);
			ChangeToSelectView(editFrame);
		}
	}

	/// <summary>
	/// Switches to the workbench frame's snap-in. The view type is taken from CurrentEditFrame if
	/// one is still set, otherwise from the snap-in type's Name. Passing null means nothing is
	/// brought to the front.
	/// </summary>
	internal void LastViewClosed()
	{
		previousSnapInType = selectedSnapInType;
		previousViewType = selectedViewType;
		selectedSnapInType = DefaultSnapinType;
		if (CurrentEditFrame != null)
		{
			selectedViewType = ((IEditFrame)CurrentEditFrame).ViewTypeFrame;
		}
		else
		{
			selectedViewType = DefaultSnapinType.Name;
		}
		activeResourceManager.SetActiveResources(selectedSnapInType.FullName);
		activeResourceManager.ActiveViewType = selectedViewType;
		CompareAndActivateResources(null);
	}

	/// <summary>
	/// Raised only while events are hooked, that is while eventManager is non-null.
	/// </summary>
	private void InformGlobalService(EditFrame curFrame)
	{
		if (eventManager != null)
		{
			FrameSelectedEventArgs args = new FrameSelectedEventArgs(curFrame);
			eventManager["FrameSelectedEvent"].Targets.Invoke(curFrame, args);
		}
	}

	public EditFrame CurrentEditFrame
	{
		get
		{
			return currentEditFrame;
		}
		set
		{
			currentEditFrame = value;
		}
	}

	public int LimitWindows
	{
		get
		{
			return limitWindows;
		}
		set
		{
			limitWindows = value;
		}
	}

	internal ArrayList ListWindowItems => listWindowItems;

	/// <summary>
	/// Modal: the dialog receives this manager and is disposed when it returns.
	/// </summary>
	public void ShowWindowsDialog()
	{
		using ListWindowsForm dlg = new ListWindowsForm(this);
		dlg.Owner = resourceManager.MainFrame;
		dlg.ShowDialog();
	}

	/// <summary>
	/// A configured maximum of zero or less disables the limit. With the default of 50, the 50th
	/// open page makes this true.
	/// </summary>
	public bool MaxOpenEditorCountReached
	{
		get
		{
			if (pagesList != null && MaxOpenEditorCount > 0 && pagesList.Count >= MaxOpenEditorCount)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Read once from the MaximumOpenEditorCount app setting; a missing, empty or unparsable value
	/// gives 50. A configured 0 is read again on every access, because 0 means unread here, and the
	/// result is 0.
	/// </summary>
	public int MaxOpenEditorCount
	{
		get
		{
			if (maxOpenEditorCount == 0)
			{
				try
				{
					string source = ConfigurationManager.AppSettings.Get("MaximumOpenEditorCount");
					if (source != null && source.Length > 0)
					{
						maxOpenEditorCount = int.Parse(source);
					}
					else
					{
						maxOpenEditorCount = 50;
					}
				}
				catch (StackOverflowException)
				{
					throw;
				}
				catch (OutOfMemoryException)
				{
					throw;
				}
				catch (Exception)
				{
					maxOpenEditorCount = 50;
				}
			}
			return maxOpenEditorCount;
		}
	}

	public void AddToList(EditFrame page)
	{
		pagesList.Add(page);
	}

	/// <summary>
	/// Linear, case-sensitive ordinal search that returns the first match; pageID must not be null,
	/// and every list element must be an EditFrame.
	/// </summary>
	public EditFrame GetPageByID(string pageID)
	{
		foreach (EditFrame page in pagesList)
		{
			if (pageID.Equals(((IResource)page).ID))
			{
				return page;
			}
		}
		return null;
	}

	/// <summary>
	/// Drops everything up to and including the first backslash. Example: Proj\Screens\Main becomes
	/// Screens\Main, and a path without a backslash is returned unchanged.
	/// </summary>
	private string CutProjectFromPath(string strPath)
	{
		string strResult = strPath;
		if (strPath != string.Empty)
		{
			int iBackSlashPosition = strPath.IndexOfAny(new char[1] { '\\' });
			if (iBackSlashPosition != -1)
			{
				strResult = strPath.Substring(iBackSlashPosition + 1);
			}
		}
		return strResult;
	}

	/// <summary>
	/// An unknown ID gets a new entry at the top. A known entry in the hidden range is removed and
	/// recreated, so with a limit of 10 an entry at index 12 moves to index 0. A visible entry
	/// stays in place, and it alone ends up checked.
	/// </summary>
	private void UpdateWindowsMenu(string strID)
	{
		WindowItem wi = SearchWindowItemByID(strID);
		if (wi == null)
		{
			CreateMenuItem(strID);
		}
		else if (wi.MenuItem != null)
		{
			if (listWindowItems.IndexOf(wi) >= limitWindows)
			{
				RemoveMenuItem(wi.ID);
				CreateMenuItem(wi.ID);
			}
			else
			{
				CheckLimit();
				wi.MenuItem.Checked = true;
			}
		}
	}

	/// <summary>
	/// Numbers the visible entries from the top down. Example: with 3 items and a limit of 10,
	/// indices 0,1,2 get 3,2,1; with 15 items, indices 0 to 9 get 10 to 1. Numbers below 10 are
	/// prefixed with &amp; so the digit acts as the menu access key.
	/// </summary>
	private void ReIndexMenuItem()
	{
		for (int iCounter = 0; iCounter < listWindowItems.Count; iCounter++)
		{
			if (iCounter >= limitWindows)
			{
				continue;
			}
			WindowItem wi = listWindowItems[iCounter] as WindowItem;
			if (wi.MenuItem != null)
			{
				string strText;
				int iWindowIndex = ((listWindowItems.Count > limitWindows) ? (limitWindows - iCounter) : (listWindowItems.Count - iCounter));
				strText = ((iWindowIndex < 10) ? ("&" + iWindowIndex.ToString(CultureInfo.CurrentCulture) + " " + wi.Path) : (iWindowIndex.ToString(CultureInfo.CurrentCulture) + " " + wi.Path));
				wi.MenuItem.Text = strText;
			}
		}
	}

	/// <summary>
	/// Ordinal comparison; returns the first matching entry or null.
	/// </summary>
	private WindowItem SearchWindowItemByID(string strID)
	{
		WindowItem wiResult = null;
		for (int iWindowItem = 0; iWindowItem < listWindowItems.Count; iWindowItem++)
		{
			WindowItem win = listWindowItems[iWindowItem] as WindowItem;
			if (win != null && string.CompareOrdinal(win.ID, strID) == 0)
			{
				wiResult = win;
				break;
			}
		}
		return wiResult;
	}

	/// <summary>
	/// Unhooks the click handler, disposes the menu resource, removes the entry and renumbers the
	/// rest. A found entry must still have a non-null MenuItem.
	/// </summary>
	internal void RemoveMenuItem(string strID)
	{
		WindowItem wi = SearchWindowItemByID(strID);
		if (wi != null)
		{
			wi.MenuItem.Click -= OnClickMenuItem;
			((IDisposable)wi.MenuItem).Dispose();
			wi.MenuItem = null;
			listWindowItems.IndexOf(wi);
			listWindowItems.Remove(wi);
			ReIndexMenuItem();
		}
	}

	/// <summary>
	/// Returns empty when the page is unknown, has no folder frame, or no name service is
	/// available, or when the lookup throws; a throw is logged as a warning.
	/// </summary>
	private string GetFullPathByID(string pageID)
	{
		string strFullPath = string.Empty;
		IEditFrame page = GetPageByID(pageID);
		if (page != null && page.FolderFrame != null && NameService != null)
		{
			try
			{
				strFullPath = NameService.GetFullDisplayPath(page.FolderFrame);
			}
			catch (Exception ex)
			{
				ErrorService.AddMessage(this, OutputChannels.Warning, ex);
				strFullPath = string.Empty;
			}
		}
		return strFullPath;
	}

	/// <summary>
	/// The label comes from the display path without its project prefix, else the page text, else
	/// the ID. Only visible entries are renumbered, and ReIndexMenuItem is what writes the new path
	/// into their text.
	/// </summary>
	internal void RenameMenuItemText(string strID)
	{
		WindowItem wi = SearchWindowItemByID(strID);
		if (wi != null)
		{
			string strPath = CutProjectFromPath(GetFullPathByID(strID));
			if (strPath == string.Empty)
			{
				EditFrame page = GetPageByID(strID);
				strPath = ((page != null && page.Text != string.Empty) ? page.Text : strID);
			}
			wi.Path = strPath;
			if (listWindowItems.IndexOf(wi) < limitWindows)
			{
				ReIndexMenuItem();
			}
		}
	}

	private void CreateMenuItem(string strID)
	{
		string strPath = CutProjectFromPath(GetFullPathByID(strID));
		if (strPath == string.Empty)
		{
			EditFrame page = GetPageByID(strID);
			strPath = ((page != null && page.Text != string.Empty) ? page.Text : strID);
		}
		AddMenuItem(strID, strPath);
	}

	/// <summary>
	/// The first number is the count plus one, capped at limitWindows; ReIndexMenuItem then
	/// recomputes all numbers after the insert at the top. Nothing is added if the resource manager
	/// returns no IMenuItemResource. CheckLimit unchecks every entry before the new one is checked.
	/// </summary>
	private void AddMenuItem(string strID, string strPath)
	{
		int iWindowIndex = ((listWindowItems.Count + 1 < limitWindows) ? (listWindowItems.Count + 1) : limitWindows);
		string strMenu = ((iWindowIndex < 10) ? ("&" + iWindowIndex.ToString(CultureInfo.CurrentCulture) + " " + strPath) : (iWindowIndex.ToString(CultureInfo.CurrentCulture) + " " + strPath));
		if (resourceManager.CreateResource(strMenu, strID, "Window", string.Empty, null, ResourceType.MenuItem, selectedSnapInType, false, false, null) is IMenuItemResource mi)
		{
			mi.Style = "ToggleButton";
			mi.Click += OnClickMenuItem;
			WindowItem wi = new WindowItem(strID, strPath, mi);
			listWindowItems.Insert(0, wi);
			ReIndexMenuItem();
			CheckLimit();
			mi.Checked = true;
		}
	}

	/// <summary>
	/// Hides entries at index limitWindows and beyond, and unchecks every entry; callers then check
	/// the one that should be marked.
	/// </summary>
	private void CheckLimit()
	{
		for (int iCounter = 0; iCounter < listWindowItems.Count; iCounter++)
		{
			if (listWindowItems[iCounter] is WindowItem { MenuItem: not null } windowItem)
			{
				windowItem.MenuItem.Visible = iCounter < limitWindows;
				windowItem.MenuItem.Checked = false;
			}
		}
	}

	/// <summary>
	/// If the clicked item reports Checked, every visible entry in range is unchecked, including
	/// this one, and the matching page's tab is selected. In every case the clicked item ends up
	/// checked.
	/// </summary>
	private void OnClickMenuItem(object sender, EventArgs e)
	{
		if (sender is IMenuItemResource mi)
		{
			if (mi.Checked)
			{
				for (int iCounter = 0; iCounter < listWindowItems.Count; iCounter++)
				{
					if (iCounter < limitWindows && listWindowItems[iCounter] is WindowItem win && win.MenuItem.Visible)
					{
						win.MenuItem.Checked = false;
					}
				}
				((IEditFrame)GetPageByID(mi.ID))?.SelectTab();
			}
			mi.Checked = true;
		}
	}
}
