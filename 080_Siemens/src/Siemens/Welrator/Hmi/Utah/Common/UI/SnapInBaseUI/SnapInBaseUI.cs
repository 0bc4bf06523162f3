using System;
using System.Collections;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using ResourceManager = System.Resources.ResourceManager;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI
{
	/// <summary>
	/// This class is a base implementation of UI related snap-ins and can be derived to create
	/// new objects. Like the SnapInBase class it contains only the neccessary functionality
	/// so that a snap-in can be loaded by the framework. If a UI responsibility should be added
	/// to the managed object the class can be derived and the abstract methods can be implemented.
	/// The standard implementation for the UI involves the new generic resource manager so that a
	/// class must be a resource holder.
	/// This implementation assumes that the derived snap-ins has an object (hmiObject) to be edited
	/// its editor (AddOnEditorControl) and the view of the object (GridView) and their connections in
	/// the resource file (.resx). 
	/// </summary>
	public abstract class SnapInBaseUI : SnapInBase
	{
		public struct ViewDescriptor
		{
			private Type hmiType;
			private Type viewType;
			private ViewOpenMode viewOpenMode;

			#region ViewDescriptor struct Properties

			public Type HmiType
			{
				get
				{
					return hmiType;
				}
			}

			public Type ViewType
			{
				get
				{
					return viewType;
				}
			}

			public ViewOpenMode ViewOpenMode
			{
				get
				{
					return viewOpenMode;
				}
			}
			#endregion

			public ViewDescriptor(Type hmiType, Type viewType, ViewOpenMode viewOpenMode)
			{
				this.hmiType = hmiType;
				this.viewType = viewType;
				this.viewOpenMode = viewOpenMode;
			}
		}

		public class TypeVisibleCasesHashProxy
		{
			protected Hashtable typeVisibleCasesHash;

			#region TypeVisibleCasesHashProxy class Constructors

			public TypeVisibleCasesHashProxy()
			{
				this.typeVisibleCasesHash = new Hashtable();
			}
			#endregion

			#region TypeVisibleCasesHashProxy class Properties
			public Hashtable this[Type type]
			{
				get
				{
					return typeVisibleCasesHash[type] as Hashtable;	
				}
				set
				{
					typeVisibleCasesHash[type] = value;
				}
			}
			#endregion
		}
		
		protected ViewDescriptor[] viewDescriptors = null;
		protected bool singleIcon = true;
		protected bool isCleanedUp = false;

		protected Hashtable createdFrames = null;
		protected Hashtable createdViews = null;
		protected ResourceManager snapinResourceManager = null;
		protected IEventManager globalEventManager = null;
		
		protected int treeLevel = int.MaxValue;
		protected TypeVisibleCasesHashProxy typeVisibleCasesHash = null;

		#region SnapInBaseUI class constructor
		public SnapInBaseUI(Type hmiType, Type viewType, ViewOpenMode viewOpenMode) 
			: this(new ViewDescriptor[] {new ViewDescriptor(hmiType, viewType, viewOpenMode) })
		{
		}

		public SnapInBaseUI(ViewDescriptor[] viewDesc)
		{
			ArrayList viewDescriptorList = new ArrayList();
			foreach (ViewDescriptor descriptor in viewDesc)
			{		
				// Descriptors without an hmi type are dropped, so every later loop can rely on
				// HmiType being non-null.
				if(descriptor.HmiType != null)
				{
					viewDescriptorList.Add(descriptor);
				}
			}
			viewDescriptors = viewDescriptorList.ToArray(typeof(ViewDescriptor)) as ViewDescriptor[];

            singleIcon = true;
			createdFrames = new Hashtable();
			createdViews = new Hashtable();	
			typeVisibleCasesHash = new TypeVisibleCasesHashProxy();
			foreach (ViewDescriptor viewDescriptor in viewDescriptors)
			{
				// Each edited type starts with only tree-node and root-folder visibility switched
				// on; every other case is false until a derived class changes it.
				typeVisibleCasesHash[viewDescriptor.HmiType] = new Hashtable();			
				foreach (VisibleCases visibleCase in Enum.GetValues(typeof(VisibleCases)))
				{
					switch (visibleCase)
					{
						case VisibleCases.TreeNodeVisible:
							typeVisibleCasesHash[viewDescriptor.HmiType][visibleCase] = true; 
							break;

						case VisibleCases.TreeRootFolderVisible:
							typeVisibleCasesHash[viewDescriptor.HmiType][visibleCase] = true; 
							break;

						default:
							typeVisibleCasesHash[viewDescriptor.HmiType][visibleCase] = false; 
							break;
					}		
				}
			}

			// The folder type gets its own table, in which only TreeFolderVisible is true.
			typeVisibleCasesHash[TypeResolver.Folder] = new Hashtable();			
			foreach (VisibleCases visibleCase in Enum.GetValues(typeof(VisibleCases)))
			{
				if (visibleCase == VisibleCases.TreeFolderVisible)
				{
					typeVisibleCasesHash[TypeResolver.Folder][visibleCase] = true; 
				}
				else
				{
					typeVisibleCasesHash[TypeResolver.Folder][visibleCase] = false; 
				}
			}
		}

		/// <summary>
		/// A tree level of int.MaxValue means that no level is set, and GetTreeLevel then falls
		/// back to the base class.
		/// </summary>
		public SnapInBaseUI(ViewDescriptor[] viewDesc, int treeLevel) : this(viewDesc)
		{
			this.treeLevel = treeLevel;
		}
		#endregion

		#region SnapInBaseUI class implementation of SnapInBase

		protected override void DoCreateResources()
		{		
			base.DoCreateResources();			
			// The snapin can hold a resource or not.
			if (ResourceManager != null)
			{
				ResourceManager.CreateResource(this.Context, this);
			}
			
			// Initialize the used ResourceManager.
			snapinResourceManager = UtahApplication.CachedResourceManager(GetType());
		}

		protected override void DoHookEvents()
		{
			base.DoHookEvents ();			
			// Hook events.
			IEvent cultureChangedEvent = this.EventManager.GetEvent(
				"CultureChanged", 
				true, 
				EventPromoteFlags.Broadcast);
			if (cultureChangedEvent != null)
			{
				cultureChangedEvent.Targets += new HmiObjectEventHandler(OnCultureChanged);
			}
		}

		protected override PreDetachResult DoPreDetach(bool canCloseQuery)
		{
			// Events are unhooked and resources released only on the real detach, not during the
			// close query, so a detach that is vetoed leaves the snap-in working.
			if (!canCloseQuery)
			{
				// Unhook events.
				IEvent cultureChangedEvent = this.EventManager.GetEvent(
					"CultureChanged", 
					false, 
					EventPromoteFlags.Broadcast);
				if (cultureChangedEvent != null)
				{
					cultureChangedEvent.Targets -= new HmiObjectEventHandler(OnCultureChanged);
				}
				
				CleanUp();
			}
			return base.DoPreDetach (canCloseQuery);
		}

		protected override void DoSetTypeResponsibility()
		{
			base.DoSetTypeResponsibility();
			if (SnapInHost != null)
			{
				foreach (ViewDescriptor viewDescriptor in viewDescriptors)
				{
					// Every descriptor's type is registered with the host, so this snap-in
					// receives edit commands for all of them.
					SnapInHost.Add(viewDescriptor.HmiType, this);
				}
			}
		}

		protected override bool DoCommand(
			object sender, 
			CommandArgs commandArgs)
		{
			bool executed = false;
			if (commandArgs != null)
			{
				switch (commandArgs.CommandID)
				{
					case "Project.ObjectEdit":
						// Only ObjectEdit commands are handled; any other command, or a null
						// argument, returns false so the command can go to another handler.
						Project.ObjectEditCommandArgs objectArgs = commandArgs as Project.ObjectEditCommandArgs;
						if (objectArgs != null)
						{
							executed = DoCommandObjectEdit(sender, objectArgs.ObjectToEdit);
						}
						break;
				}
			}
			return executed;
		}

		public override Icon GetIcon(IconTypes requestedIcon, IHmiObject requestedHmiObject)
		{
			if (requestedHmiObject != null)
			{
				return GetIcon(requestedIcon, requestedHmiObject.HmiType);
			}
			return base.GetIcon (requestedIcon, requestedHmiObject);
		}

		public override Icon GetIcon(IconTypes requestedIcon, Type hmiType)
		{
			Icon icon = null;
			// With singleIcon set, every icon request returns the instance icon, regardless of the
			// icon type asked for.
			if (singleIcon)
			{
				icon = GetSnapInResource("InstanceIcon") as Icon;
			}
			else
			{
				// The icon type requested defines
				// which kind of icon is returned.
				switch (requestedIcon)
				{
					case IconTypes.NodeImage:
						icon = GetSnapInResource("InstanceIcon") as Icon;
						break;

					case IconTypes.FolderClosed:
						icon = GetSnapInResource("FolderClosed") as Icon;
						break;

					case IconTypes.FolderOpen:
						icon = GetSnapInResource("FolderOpen") as Icon;
						break;

					default:
						icon = base.GetIcon(requestedIcon, hmiType);
						break;
				}
			}
			return icon;
		}

		public override string GetInternationalName(Type hmiType, NameCases requestedCase)
		{
			// The manager's DefaultName overrides the name only for the default case and only when
			// it is a non-empty string.
			if ((NameCases.Default == requestedCase) && (null != hmiType) && (ManagerHost != null))
			{
				IHmiObjectManagerResources managerResource = ManagerHost[hmiType] as IHmiObjectManagerResources;
				if (managerResource != null)
				{
					string defaultName = managerResource.GetString("DefaultName");
					if ((defaultName != null) && (string.Empty != defaultName))
					{
						return defaultName;
					}
				}
			}
			return base.GetInternationalName(hmiType, requestedCase);
		}

		public override bool IsVisible(Type hmiType, VisibleCases requestedCase)
		{
			bool isVisible = false;
			// Looking up a type without its own table returns null, so it should be registered in
			// the constructor; a case whose value is not a bool counts as not visible.
			if (typeVisibleCasesHash[hmiType][requestedCase] is bool)
			{
				isVisible = (bool)typeVisibleCasesHash[hmiType][requestedCase];
			}
			return isVisible;
		}

		public override int GetTreeLevel(IHmiObject requestedHmiObject)
		{
			if (int.MaxValue == treeLevel)
			{
				return base.GetTreeLevel (requestedHmiObject);
			}
			return treeLevel;
		}

		/// <summary>
		/// This method is called to display a view. 
		/// It uses the framework's resource manager to test whether a view is already created. If so, 
		/// this view is only selected. Otherwise, a new view of the indicated type is created and one object, 
		/// as well the indicated resource/Resource are initialized.
		/// </summary>
		/// <param name="viewDesc">The view descriptor describing the kind of view to show.</param>
		/// <param name="hmiObjectHandle">The hmi object handle that is to be edited.</param>
		/// <param name="isFolder">A value indicating whether the object handles is to be considered as a folder.</param>
		protected virtual void DisplayEditor(
			ViewDescriptor viewDesc, 
			HmiObjectHandle hmiObjectHandle, 
			bool isFolder)
		{
			this.DisplayEditor(viewDesc, hmiObjectHandle, isFolder, null, string.Empty);
		}
		
		/// <summary>
		/// This method is called to display a view. 
		/// It uses the framework's resource manager to test whether a view is already created. If so, 
		/// this view is only selected. Otherwise, a new view of the indicated type is created and one object, 
		/// as well the indicated resource/Resource are initialized.
		/// </summary>
		/// <param name="viewDesc">The view descriptor describing the kind of view to show.</param>
		/// <param name="hmiObjectHandle">The hmi object handle that is to be edited.</param>
		/// <param name="isFolder">A value indicating whether the object handles is to be considered as a folder.</param>
		/// <param name="memberSelector">The member selector specifies a special member to edit.</param>
		/// <param name="editorResourceName">The name of the editor resource to use.</param>
		protected virtual void DisplayEditor(
			ViewDescriptor viewDesc, 
			HmiObjectHandle hmiObjectHandle, 
			bool isFolder,
			IHmiObjectMemberSelector memberSelector,
			string editorResourceName)
		{
			try
			{
				HmiObjectHandle viewHandle = this.GetBaseHmiObjectHandle(viewDesc, hmiObjectHandle);
				// An empty editorResourceName selects the derived name; any other value, including
				// null, is used as given.
				string resourceName = string.Empty == editorResourceName ? this.GetResourceName(viewDesc, hmiObjectHandle) : editorResourceName;

				IEditFrame frame = null;
				if (ResourceManager != null)
				{
					frame = ResourceManager.GetResource(resourceName, GetType()) as IEditFrame;
					if (frame == null)
					{
						// Created only if the resource manager has no frame cached under this name
						// for this snap-in type.
						frame = ResourceManager.CreateResource(resourceName, ResourceType.StandardForm, "", GetType()) as IEditFrame;
					}
				}
		
				if (frame != null)
				{
					// Layout suspends until it is explicitly resumed
                    bool suspendWasAlreadyActive = false;
					if (frame is Control)
					{
                        // The flag is true exactly when the frame is a Control whose layout is
                        // suspended here; the two ResumeLayout calls below read it in opposite
                        // senses.
                        suspendWasAlreadyActive = true;
						((Control)frame).SuspendLayout();
					}

					// The view/frame already exists. 
					if (createdViews[resourceName] != null)
					{
						// The frame/view already exists. So it is only selected and displayed.
						// If the view is created and cached through the resourcemanager there 
						// is no need to keep it by its own.
						frame.SelectTab();
						IGridViewBase existingGridView = createdViews[resourceName] as IGridViewBase;
						this.DoPostEditorSelected(viewDesc, existingGridView, hmiObjectHandle);
					}
					else
					{
						// Cache the IEditFrame and View in the resource manager and
						// holds refs so that we can clean them up properly when the IDE is shut down
						// The keys have to be specified different since the internal cache contains 
						// all resources that it manages, regardless their types.
						// Views
						IHmiObject frameFolderObject = hmiObjectHandle.GetHmiObject(this.Context);
						// A folder being edited becomes the frame's folder object itself; for any
						// other object, the folder comes from the base handle of the view.
						if (frameFolderObject is IHmiFolder)
						{
							frame.FolderFrame = frameFolderObject;
						}
						else
						{
							frame.FolderFrame = viewHandle.GetHmiObject(this.Context);
						}
						// The view type must have a public parameterless constructor; if the
						// created object is not an IGridViewBase, no view is shown and the frame
						// stays empty.
						IGridViewBase gridView = Activator.CreateInstance(viewDesc.ViewType) as IGridViewBase;
						if (gridView != null)
						{
							// Layout suspends until it is explicitly resumed
							if (gridView is Control)
							{
								((Control)gridView).SuspendLayout();
							}

							// The grid's hash code is the key that links it to its frame;
							// DoViewDisposed recomputes the same key from the disposed grid to
							// find and release that frame, so both places must use the same key.
							int key = gridView.GetHashCode();
							createdFrames.Add(key, frame);

							// The editor-created notification is raised only in OneViewPerObject
							// mode.
							if (viewDesc.ViewOpenMode == ViewOpenMode.OneViewPerObject)
							{
								this.DoEditorCreated(hmiObjectHandle);
							}

							this.DoInitializeView(gridView, viewHandle, viewDesc, memberSelector);

							// 777675 dispose the grid if he frame is closed ...
							// disposing the frame releases his memory and disposes the combo box
							gridView.Disposed += new EventHandler(this.DoViewDisposed);
							try
							{
								// A failure while reading the view name is only logged, so the
								// editor still opens, just without a title.
								frame.Text = gridView.GetViewName();
							}
							catch (SystemException ex)
							{
								ErrorService.AddMessageToLogFile(this, ex);
							}

							// In OneViewFolder, the grid may be opened while another frame is still open.
							// In this case, SetView must be called while all rendering is suspended. Otherwise
							// we experience flickering and crashing in manufer IDE versions (gridControl widget has
							// wrong size)
							if (gridView is Control)
							{
								((Control)gridView).ResumeLayout(!suspendWasAlreadyActive); 
							}

							// Using frame and view
							frame.SetView(gridView as IView);
							// A grid already stored under this resource name is disposed before
							// the new one replaces it, so at most one grid per resource name stays
							// alive.
							IGridViewBase replacedGrid = createdViews[resourceName] as IGridViewBase;
							if (replacedGrid != null)
							{
								// 322534. By design the editor is kept open, thus we must
								// use a dispose call on the replaced grid, otherwise it is not deleted.
								replacedGrid.Dispose();
							}
							createdViews[resourceName] = gridView;

							if (!frame.Visible)
							{
								frame.Visible = true;
							}
							this.DoPostEditorCreated(viewDesc, gridView, hmiObjectHandle);
						}
					}
					// If we have suspended the layout AND another frame is alive, GridView cannot 
					// remember its real size when becoming visible. Thus, one additional resize must
					// be done to trigger GridView calculating its new visible area.
					if (frame is Control)
					{
						((Control)frame).ResumeLayout(suspendWasAlreadyActive);
					}
				}
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}

		/// <summary>
		/// Checks whether a folder can be edited for a given hmi object type.
		/// </summary>
		/// <param name="hmiType">The hmi type of a potential folder to edit.</param>
		/// <param name="folderToCheck">The folder copuld be edited for this hmi type.</param>
		/// <returns>A value indicating whether a folder could be or not edited for a given hmi object type.</returns>
		protected virtual bool IsFolderCompatible(Type hmiType, IHmiFolder folderToCheck)
		{
			return hmiType.IsAssignableFrom(folderToCheck.SourceHmiType);
		}

		/// <summary>
		/// This method tries to find a view and to display it. If necessary a view is created and displayed and
		/// a new instance of the type the view shows is created and initialized. It calls
		/// DisplayEditor to display the view atself.
		/// In order to be able to override whole block of the behavior of DoCommandObjectEdit, the virtual
		/// function DisplayEditor is used to display the view (without the member selector and the resource name)
		/// </summary>
		/// <param name="sender">The object that indicates the sender.</param>
		/// <param name="hmiObject">The hmi object that is to be edited.</param>
		/// <returns></returns>
		protected virtual bool DoCommandObjectEdit(object sender, IHmiObject hmiObject)
		{
			return this.DoCommandObjectEdit(sender, hmiObject, null, "");
		}
		
		/// <summary>
		/// This method tries to find a view and to display it. If necessary a view is created and displayed and
		/// a new instance of the type the view shows is created and initialized. It calls
		/// DisplayEditor to display the view atself. In order to be able to override whole block of the behavior
		/// of DoCommandObjectEdit, the virtual function DisplayEditor is used to display the view (only without the resource name).
		/// </summary>
		/// <param name="sender">The object that indicates the sender.</param>
		/// <param name="hmiObject">The hmi object that is to be edited.</param>
		/// <param name="memberSelector">The member selector specifies a special member to edit.</param>
		/// <param name="resourceName">The name of the editor resource to use.</param>
		/// <returns></returns>
		protected virtual bool DoCommandObjectEdit(
			object sender, 
			IHmiObject hmiObject,
			IHmiObjectMemberSelector memberSelector,
			string resourceName)
		{
			bool found = false;
			if (viewDescriptors != null && hmiObject != null)
			{
				foreach (ViewDescriptor viewDesc in viewDescriptors)
				{
					// The first descriptor whose type matches, either directly or through a
					// compatible folder, opens the editor, and the search stops there.
					if (viewDesc.HmiType.IsAssignableFrom(hmiObject.HmiType))
					{
						this.DisplayEditor(viewDesc, hmiObject.Handle, false, memberSelector, resourceName);
						found = true;
					}
					else
					{
						IHmiFolder folder = hmiObject as IHmiFolder;
						// Folders are never opened in OneViewPerObject mode, only by the other
						// modes.
						if (folder != null && ViewOpenMode.OneViewPerObject != viewDesc.ViewOpenMode)
						{
							if (IsFolderCompatible(viewDesc.HmiType, folder))
							{
								DisplayEditor(viewDesc, hmiObject.Handle, true, memberSelector, resourceName);
								found = true;
							}
						}
					}
					if (found)
					{
						break;
					}
				}
			}
			return found;
		}

		protected virtual void DoPostEditorCreated(
			ViewDescriptor viewDesc, 
			IGridViewBase gridView, 
			HmiObjectHandle hmiObjectHandle)
		{			
			if (gridView != null)
			{
				switch (viewDesc.ViewOpenMode)
				{
					case ViewOpenMode.SingleView:
						gridView.SelectedHandle = hmiObjectHandle;
						break;

					case ViewOpenMode.OneViewPerFolder:
						gridView.SelectedHandle = hmiObjectHandle;
						break;

					case ViewOpenMode.OneViewPerObject:
						gridView.SelectedHandle = hmiObjectHandle;
						break;
					
					case ViewOpenMode.OneViewPerObjectType:
						break;
				}
			}
		}

		protected virtual void DoPostEditorSelected(
			ViewDescriptor viewDesc, 
			IGridViewBase gridView, 
			HmiObjectHandle hmiObjectHandle)
		{
			if (gridView != null)
			{
				switch (viewDesc.ViewOpenMode)
				{
					case ViewOpenMode.SingleView:		
						HmiObjectHandle baseHandle = this.GetBaseHmiObjectHandle(viewDesc, hmiObjectHandle);
						// In SingleView the only grid is reused for every object, so its base
						// handle is moved to the object's folder before selecting the object.
						if (baseHandle.HmiType.IsAssignableFrom(TypeResolver.Folder))
						{
							if (gridView.BaseHandle != baseHandle)
							{
								gridView.BaseHandle = baseHandle;
							}
						}
						gridView.SelectedHandle = hmiObjectHandle;							
						break;

					case ViewOpenMode.OneViewPerFolder:
						gridView.SelectedHandle = hmiObjectHandle;							
						break;

					case ViewOpenMode.OneViewPerObject:
						gridView.SelectedHandle = hmiObjectHandle;							
						break;
					
					case ViewOpenMode.OneViewPerObjectType:
						break;
				}
			}
		}

		protected virtual void DoInitializeView(
			IGridViewBase gridView, 
			HmiObjectHandle hmiObjectHandle, 
			ViewDescriptor viewDesc,
			IHmiObjectMemberSelector memberSelector)
		{
			if (gridView != null)
			{
				gridView.DoInitialize(this.Context, hmiObjectHandle, viewDesc.HmiType, this, memberSelector);
			}
		}

		protected virtual string GetResourceName(
			ViewDescriptor viewDesc, 
			HmiObjectHandle hmiObjectHandle)
		{
			// The name joins the type name and the view handle id; in SingleView the handle is
			// Empty, so all objects of that type share one resource name and one editor.
			return viewDesc.HmiType.Name + this.GetViewHandle(viewDesc, hmiObjectHandle).Id;
		}

		protected virtual HmiObjectHandle GetBaseHmiObjectHandle(
			ViewDescriptor viewDesc, 
			HmiObjectHandle hmiObjectHandle)
		{
			HmiObjectHandle baseHandle = HmiObjectHandle.Empty;

			if (!hmiObjectHandle.IsEmpty)
			{
				switch (viewDesc.ViewOpenMode)
				{
					// In OneViewPerObject the object is its own base, so each object gets its own
					// editor.
					case ViewOpenMode.OneViewPerObject:
						baseHandle = hmiObjectHandle;
						break;

					case ViewOpenMode.SingleView:
						// For non-folder objects the search climbs the Parent chain until it
						// reaches a folder; an empty handle or an object that cannot be resolved
						// gives Empty.
						if (hmiObjectHandle.HmiType.IsAssignableFrom(TypeResolver.Folder))
						{
							baseHandle = hmiObjectHandle;
						}
						else
						{
							IHmiObject hmiObject = hmiObjectHandle.GetHmiObject(this.Context);
							if (hmiObject != null)
							{
								baseHandle = this.GetBaseHmiObjectHandle(viewDesc, hmiObject.Parent);
							}
						}
						break;

					case ViewOpenMode.OneViewPerFolder:
						if (hmiObjectHandle.HmiType.IsAssignableFrom(TypeResolver.Folder))
						{
							baseHandle = hmiObjectHandle;
						}
						else
						{
							IHmiObject hmiObject = hmiObjectHandle.GetHmiObject(this.Context);
							if (hmiObject != null)
							{
								baseHandle = this.GetBaseHmiObjectHandle(viewDesc, hmiObject.Parent);
							}
						}
						break;
				}
			}
			return baseHandle;
		}

		/// <summary>
		/// This method returns the handle that identifies the view object end its name.
		/// It depends on the view open mode of the view. It should be used to create
		/// a uniqe resource name for the editor control
		/// </summary>
		/// <param name="viewDesc">The view descriptor of the view to operate with.</param>
		/// <param name="hmiObjectHandle">The hmi object handle that is to be edited.</param>
		/// <returns>A handle pointing to the view object.</returns>
		protected virtual HmiObjectHandle GetViewHandle(
			ViewDescriptor viewDesc, 
			HmiObjectHandle hmiObjectHandle)
		{
			HmiObjectHandle viewHandle = HmiObjectHandle.Empty;
			switch (viewDesc.ViewOpenMode)
			{
				case ViewOpenMode.SingleView:
					viewHandle = HmiObjectHandle.Empty;
					break;

				default:
					viewHandle = this.GetBaseHmiObjectHandle(viewDesc, hmiObjectHandle);
					break;
			}
			return viewHandle;
		}
	
		protected virtual string GetSnapInResourceString(string name)
		{
			string text = GetSnapInResource(name) as string;
			if (text == null)
			{
				text = string.Empty;
			}
			return text;
		}

		/// <summary>
		/// Returns a snap-in resource object. The parameter specifies its name and the
		/// type of the value returned the requested resource. If the value is null an exact implementatio is required.
		/// </summary>
		/// <param name="name">The name of the resource object.</param>
		/// <returns>The requested object.</returns>
		protected virtual object GetSnapInResource(string name)
		{
			object value = null;
			if (snapinResourceManager != null)
			{
				try
				{
					value = snapinResourceManager.GetObject(name);
				}
				catch (MissingManifestResourceException mre)
				{
					ErrorService.AddMessageToLogFile(this, mre);
				}
			}
			return value;
		}

		/// <summary>
		/// Is called whenever the culture is changed.
		/// </summary>
		/// <param name="sender">The object that causes the event.</param>
		/// <param name="args">The arguments of the event.</param>
		protected virtual void OnCultureChanged(object sender, HmiObjectEventArgs args)
		{
			if (snapinResourceManager != null)
			{
				// Cached resources are dropped so that later lookups load them in the new culture.
				snapinResourceManager.ReleaseAllResources();
			}
		}
		#endregion
		#region SnapInBaseUI class internal methods

		/// <summary>
		/// Checks whether the clean up has already done and so whether the
		/// method has to be continued. In case the method has done the cleanup 
		/// the method is exited and the call is ignored. Otherwise the cleanup is executed.
		/// </summary>
		protected void CleanUp()
		{
			// A second call returns at once, because the caches below are set to null after the
			// first cleanup.
			if (isCleanedUp)
			{
				return;
			}
			isCleanedUp = true;

			// we have to copy the object in order to iterate through it 
			Hashtable createdFramesCopy = null;
			IDictionaryEnumerator createdFramesEnumerator = null;
			// The loop runs over a copy, because releasing a frame can dispose its grid, and
			// DoViewDisposed then removes entries from the original table while it is still being
			// enumerated.
			createdFramesCopy = createdFrames.Clone() as Hashtable;
			createdFramesEnumerator = createdFramesCopy.GetEnumerator();
			while (createdFramesEnumerator.MoveNext())
			{
				IResource createdFrame = createdFramesEnumerator.Value as IResource;
				if (createdFrame != null)
				{
					createdFrame.Release();
				}
			}
			createdFramesCopy.Clear();
			createdFrames.Clear();
			createdFrames = null;
				
			// we have to copy the object in order to iterate through it 
			Hashtable createdViewsCopy = null;
			IDictionaryEnumerator createdViewsEnumerator = null;
			// Disposing a grid raises DoViewDisposed, which removes entries from createdViews, so
			// the loop iterates over a copy here as well.
			createdViewsCopy = createdViews.Clone() as Hashtable;
			createdViewsEnumerator = createdViewsCopy.GetEnumerator();
			while (createdViewsEnumerator.MoveNext())
			{
				IGridViewBase gridView = createdViewsEnumerator.Value as IGridViewBase;
				if (gridView != null)
				{
					gridView.Dispose();
				}
			}
			createdViewsCopy.Clear();
			createdViews.Clear();
			createdViews = null;
				
			globalEventManager = null;
			snapinResourceManager = null;
			typeVisibleCasesHash = null;
			viewDescriptors = null;
		}

		/// <summary>
		/// This method is called whenever a created view is disposed.
		/// </summary>
		/// <param name="sender">The object that has thrown the event.</param>
		/// <param name="args">The additional event arguments.</param>
		private void DoViewDisposed(object sender, EventArgs args)
		{
			// cast and check sender
			IGridViewBase view = sender as IGridViewBase;
			if (view != null)
			{
				// The handler is detached first so that this grid cannot trigger the cleanup a
				// second time.
				view.Disposed -= new EventHandler(DoViewDisposed);

				this.DoEditorClosed(view.BaseHandle);

				int hashKey = view.GetHashCode();
				if (createdFrames != null && createdFrames.ContainsKey(hashKey))
				{
					IResource createdFrame = createdFrames[hashKey] as IResource;
					if (createdFrame != null)
					{
						// The views cache is keyed by the frame's ID, so the frame's ID has to
						// match the resource name used in DisplayEditor for this removal to find
						// the grid.
						if (createdViews.ContainsKey(createdFrame.ID))
						{
							createdViews.Remove(createdFrame.ID);
						}
					
						createdFrame.Release();
						// idNames may fly by here that are already flown by while destroying
						// project. So we must remove them from the resourcemanager.
					}
					IResourceManager resourceManager = ((IServiceProvider)Context).GetService(
						typeof (IResourceManager)) as IResourceManager;
					if (resourceManager != null)
					{
						resourceManager.RemoveResource(createdFrame.ID, this.GetType());
					}
					createdFrames.Remove(hashKey);
				}
			}
		}
		#endregion
	}
}
