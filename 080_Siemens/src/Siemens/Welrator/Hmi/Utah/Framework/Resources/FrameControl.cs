using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.Docking;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Framework.Resources.Serialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// User Control to represent the screen container (client area)
	/// </summary>
	[System.ComponentModel.DesignerCategory("None")]
	public class FrameControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl, IDockableFrame, IFrame, IControl, IResource, ICustomResource, IView
	{
		#region Class data

		private DockPanel dockPanel;
		private FrameManager frameManager;

		//private members of IFrame
		private IView inIViewCached = null;

		//private members of IDockableFrame
		private bool inDockable = true;
		private bool inFloating = false;
		private bool inAutoHide = false;
		private int inPriority = 0;

		//private members of IControl
		private IControl inParent = null;
		private DockStyle inDock;

		//private members of IView
		private Control inClient = null;

		//protected member of IResource
		internal string resID;

		//SVTLite: services
		private IGlobalFocusService globalFocusService = null;

		private DockingStyle dockingStyle;

		private bool activeSlide;

		private bool userVisible = false;

		// When the UI is freezed, the display state of the frame won't be changed immediately,
		// instead it will be cached in "inVisibleNotSend". Subscribers won't be notified at this point.
		// Once the UI freeze is over, the last cached display state will be send to subscribers.
		private object userVisibleNotSend = null;

		/// <summary>
		/// custom icon
		/// </summary>
		private Icon iconFrame;

		private string caption;

		private Guid guid;

		private Type snapInType;

		private CustomVisibleStates customVisibleState = CustomVisibleStates.OnAppStart;

		private ResourceType resType = ResourceType.Frame;

		private string snapInTypeName = string.Empty;
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor taking the frame manager and the resource name as parameters.
		/// </summary>
		/// <param name="frameManager"></param>
		/// <param name="resourceName"></param>
		public FrameControl(
			FrameManager frameManager,
			string resourceName)
		{
			// Subscribes to the freeze-end event so that a visibility state held back during a UI
			// freeze is sent afterwards; Dispose removes this subscription again.
			InitFrameControl();

			this.frameManager = frameManager;
			this.resID = resourceName;
			activeSlide = false;
			this.Name = resourceName;
		}

		private void InitFrameControl()
		{
			UIFreezeHandler handler = UIFreezeHandler.GetUIFreezeHandler();
			if (handler != null)
				handler.UIFreezeEnd += new EventHandler(UIFreezeEndEventHandler);
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Getter for IGlobalFocusService service.
		/// </summary>
		private IGlobalFocusService GlobalFocusService
		{
			get
			{
				// Try to load the service out of the FrameManager
				if (globalFocusService == null &&
					frameManager != null &&
					frameManager.ProjectContext != null)
				{
					// Load the Service
					globalFocusService = ((IServiceProvider)frameManager.ProjectContext).GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
				}

				return globalFocusService;
			}
		}

		/// <summary>
		/// Getter for snapInTypeName.
		/// If snapInTypeName was not set yet, it will be loaded
		/// </summary>
		public string SnapInTypeName
		{
			get
			{
				// An empty string marks the name as not yet resolved, so a lookup that finds
				// nothing is repeated on every call.
				if (snapInTypeName.Equals(string.Empty))
				{
					// first try IView.SnapIn, its not always instanciated
					Type snapInType = ((this as IView).SnapIn == null) ?
						(this as IResource).SnapInType :
						(this as IView).SnapIn.GetType();
					if(null != snapInType)
					{
						snapInTypeName = snapInType.FullName;
					}
					else
					{
						// Used only when neither the view's snap-in nor SnapInType gives a type;
						// the resource is looked up under "ID." plus the resource ID.
						IMenuItemResource menuItemResource = frameManager.resourceManager.GetResource("ID." + resID, null)
							as IMenuItemResource;

						if (menuItemResource != null)
						{
							snapInTypeName = menuItemResource.SnapInTypeName;
						}
					}
				}
				return snapInTypeName;
			}
		}
		/// <summary>
		/// Gets the DockingStyle of this FrameControl.
		/// </summary>
		public DockingStyle DockingStyle
		{
			get { return dockingStyle; }
			set { dockingStyle = value; }
		}

		private string descriptionFile = string.Empty;
		/// <summary>
		/// Gets or sets the description files of the FrameControl control.
		/// </summary>
		public string DescriptionFile
		{
			get { return descriptionFile; }
			set { descriptionFile = value; }
		}

		/// <summary>
		/// Returns the instance of the XtraDockPanel stored in this FrameControl.
		/// </summary>
		public DockPanel DockPanel
		{
			get { return dockPanel; }
			set
			{
				if (dockPanel != value)
				{
					// Handlers are attached only when the panel changes; the handlers on a
					// previously assigned panel are not detached here.
					dockPanel = value;
					dockPanel.VisibilityChanged += new VisibilityChangedEventHandler(DockPanel_VisibilityChanged);
					dockPanel.ClosedPanel += new DockPanelEventHandler(DockPanel_Closed);
					dockPanel.Expanded += new DockPanelEventHandler(DockPanel_Expanded);
					dockPanel.Collapsed += new DockPanelEventHandler(DockPanel_Collapsed);
					dockPanel.Expanding += new DockPanelCancelEventHandler(DockPanel_Expanding);
					dockPanel.Collapsing += new DockPanelEventHandler(DockPanel_Collapsing);
					dockPanel.DockChanged += new EventHandler(DockPanel_DockChanged);
				}
			}
		}
		/// <summary>
		/// Getter and setter for slide mode.
		/// </summary>
		public bool ActiveSlide
		{
			get { return activeSlide; }
			set { activeSlide = value; }
		}
		#endregion

		#region Public Methods
		public int LocationX { get; set; }

		public int LocationY { get; set; }

		public int InWidth { get; set; }

		public int InHeight { get; set; }

		/// <summary>
		/// The ToolWindow windowproc.
		/// direct modifications probibited.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			WindowsMessages msg = (WindowsMessages)m.Msg;
			//If an ToolWindow gets focus (by clicking or on startup), it will notify the editmanager by sending an event.
			if (msg == WindowsMessages.SETFOCUS)
			{
				// If the global focus service already reports this view as active, the
				// frame-selected event and refocusing are skipped to avoid raising them twice.
				if (!CheckFocusAlreadyOnFrame())
				{
					// CR-260731 if no frame is active, the first frame gets the focus
					SendEventFrameSelected();
					SetFocusInClient();
				}
			}
			else if (msg == WindowsMessages.MOUSEACTIVATE)
			{
				// During startup of IStudio several mouse events are dropped and are
				// not recycled.
				// the following two lines do nothing if only one frame is active (CR-260731).
				if (frameManager.mainFrame.ContainsFocus || this.DockPanel.ContainsFocus)
				{
					SendEventFrameSelected();
					SetFocusInClient();
				}
			}

			// The base window procedure always runs, so the focus and activation messages are
			// still processed normally after the notifications.
			base.WndProc(ref m);
		}

		internal void ResetSlide()
		{
			// Closes an open auto-hide slide; nothing happens when no slide is active.
			if (activeSlide == true)
				(this as IDockableFrame).ShowSlide(false);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the FrameControl and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UIFreezeHandler handler = UIFreezeHandler.GetUIFreezeHandler();
				if (handler != null)
					handler.UIFreezeEnd -= new EventHandler(UIFreezeEndEventHandler);

				if (DockPanel != null)
				{
					dockPanel.VisibilityChanged -= new VisibilityChangedEventHandler(DockPanel_VisibilityChanged);
					DockPanel.ClosedPanel -= new DockPanelEventHandler(DockPanel_Closed);
					DockPanel.Expanded -= new DockPanelEventHandler(DockPanel_Expanded);
					DockPanel.Collapsed -= new DockPanelEventHandler(DockPanel_Collapsed);
					DockPanel.DockChanged -= new EventHandler(DockPanel_DockChanged);
					dockPanel.Expanding -= new DockPanelCancelEventHandler(DockPanel_Expanding);
					dockPanel.Collapsing -= new DockPanelEventHandler(DockPanel_Collapsing);
					DockPanel.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region IDockableFrame Members

		[XtraSerializableProperty]
		public CustomVisibleStates CustomVisibleState
		{
			get
			{
				DockPanelX dockPanelControl = dockPanel as DockPanelX;
				if (dockPanelControl != null)
				{
					// When the panel is a DockPanelX, it holds the state and the local field is
					// only a fallback.
					return dockPanelControl.CustomVisibleState;
				}
				else
				{
					return customVisibleState;
				}
			}
			set
			{
				customVisibleState = value;
				DockPanelX dockPanelControl = dockPanel as DockPanelX;
				if (dockPanelControl != null)
				{
					// The local field is always updated as well, so the value survives while no
					// DockPanelX is attached.
					dockPanelControl.CustomVisibleState = customVisibleState;
				}
			}
		}

		/// <summary>
		/// Sets the visibility of the frame.
		/// </summary>
		/// <param name="flag">true or false.</param>
		void IDockableFrame.SetVisible(bool flag, bool stayVisible)
		{
			(this as IControl).Visible = flag;
		}

		/// <summary>
		/// Prioritize this frame.
		/// </summary>
		void IDockableFrame.ActivateFrame()
		{
			(this as IControl).Visible = true;
		}

		/// <summary>
		/// Gets or sets the priority for ordering dockable frames.
		/// </summary>
		int IDockableFrame.Priority
		{
			get { return inPriority; }
			set { inPriority = value; }
		}

		/// <summary>
		/// Make the frame slide
		/// </summary>
		/// <param name="flagShow"></param>
		void IDockableFrame.ShowSlide(bool flagShow)
		{
			if (DockPanel != null)
			{
				if (flagShow)
				{
					DockPanel.ShowSliding();
					SetFocusInClient();
				}
				else
					DockPanel.HideSliding();
			}
		}

		/// <summary>
		/// Gets or sets value which indicates whether the frame is floating.
		/// </summary>
		bool IDockableFrame.Floating
		{
			get { return inFloating; }
			set { inFloating = value; }
		}

		/// <summary>
		/// Gets or sets value which indicates whether the frame is dockable.
		/// </summary>
		bool IDockableFrame.Dockable
		{
			get { return inDockable; }
			set
			{
				// Making the frame dockable clears the floating flag; setting false leaves
				// floating unchanged.
				if (value == true)
					inFloating = false;
				inDockable = value;
			}
		}

		/// <summary>
		/// Gets or sets value which indicates whether the frame should be automatically hidden.
		/// </summary>
		bool IDockableFrame.AutoHide
		{
			get { return inAutoHide; }
			set { inAutoHide = value; }
		}
		#endregion

		#region VisibleChanged
		public event UserVisibleChangedEventHandler UserVisibleChanged;

		/// <summary>
		/// Send UserVisibleChangedEvent.
		/// Calling this method initiates sending an UserVisibleChangedEvent when the UI is not freezed.
		/// If the UI is freezed the event will be canceled.
		/// The last cached state will be send when UI freeze is over.
		/// </summary>
		public void ChangeUserVisibleState(bool userVisible)
		{
			// During a freeze only the latest requested state is cached, and earlier requests are
			// overwritten.
			if (!UIFreezeHandler.IsUIFreezeActive)
			{
				// The event is raised only on an actual change, so repeated calls with the same
				// value stay silent.
				if (this.userVisible != userVisible)
				{
					this.userVisible = userVisible;
					// raise the event
					if (UserVisibleChanged != null)
						UserVisibleChanged(this, new UserVisibleChangedEventArgs(userVisible));
				}
			}
			else
			{
				userVisibleNotSend = userVisible;
			}
		}

		/// <summary>
		/// Send UserVisibleChanged event when UI freeze is over.
		/// </summary>
		private void UIFreezeEndEventHandler(object sender, EventArgs args)
		{
			if (userVisibleNotSend != null)
			{
				// Goes through the change check again, so if the cached value equals the current
				// state no event is raised.
				ChangeUserVisibleState((bool)userVisibleNotSend);
				userVisibleNotSend = null;
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// change the title of the frame-tab 
		/// </summary>
		/// <param name="newTitle">new title of the frame</param>
		private void ChangeTitle(string newTitle)
		{
			if (DockPanel != null)
			{
				DockPanel.Text = newTitle;
				DockPanel.TabText = newTitle;
			}
		}
		#endregion

		#region IFrame Members

		/// <summary>
		/// Retrieves the view which is associated with this frame.
		/// </summary>
		IView IFrame.AssociatedView
		{
			get { return inIViewCached; }
		}

		/// <summary>
		/// create a new DockingControl and adds it to the DockingManager
		/// ensures that the new FrameControl has an IStudio style  
		/// </summary>
		/// <param name="inView"></param>
		void IFrame.SetView(IView inView)
		{
			// The dock manager is held in update mode while the client is reparented and docked,
			// and EndUpdate runs only at the end.
			frameManager.DockManager.BeginUpdate();

			inIViewCached = inView;
			inClient = inView.Control;
			if (inClient != null)
				inClient.Parent = null;

			//add client to this control
			//set FrameControl TO FILL PanelControl
			this.Dock = DockStyle.Fill;
			this.Location = new Point(0, 0);
			if (inClient != null)
			{
				//set docking element to visible so that 
				//the FrameControl will also be created

				bool oldVisible = this.Visible;
				// The frame is forced visible so the docking element is created, and the earlier
				// visibility is restored afterwards through IControl.Visible.
				this.Visible = true;

				//set client to FILL FrameControl
				inClient.Dock = DockStyle.Fill;
				inClient.Visible = true;
				if (Controls.Contains(inClient) == false)
				{
					Controls.Add(inClient);
				}

				//create docking-element for skin
				frameManager.DockNewControl(this);

				(this as IControl).Visible = oldVisible;
				frameManager.CultureSwitchFrame(this);
			}
			frameManager.DockManager.EndUpdate();
		}
		#endregion

		#region IControl Members

		/// <summary>
		/// Retrieves or sets the parent control of the control.
		/// </summary>
		IControl IControl.Parent
		{
			get { return inParent; }
			set { inParent = value; }
		}

		/// <summary>
		/// Retrieves or sets a value indicating whether the control is displayed.
		/// </summary>
		bool IControl.Visible
		{
			get
			{
				if (DockPanel != null)
				{
					bool visible = false;
					// For auto-hide panels, visibility means the slide is open, not that the panel
					// exists.
					if (IsAutoHide())
					{
						// visible is true, if the slide is open
						visible = activeSlide;
					}
					else
					{
						// if visible is false, the frame is closed
						// if visible is true the frame is open (active) or docked on the side
						visible = GetDockVisible();
					}

					return visible;
				}
				else
				{
					return base.Visible;
				}
			}
			set
			{
				if (DockPanel == null)
				{
					base.Visible = value;
					return;
				}

				// Special solution for AutoHide frames if they hold the focus
				// Only in this "IF" block, otherwise display as usual
				if (IsAutoHide())
				{
					// show slide
					if (!activeSlide && value == true)
					{
						(this as IDockableFrame).ShowSlide(true);
						return;
					}

					// hide slide
					if (value == false)
						(this as IDockableFrame).ShowSlide(false);
					return;
				}
				else
				{
					// Normal handling of visibility
					bool visible = GetDockVisible();
					// Show or Hide is called only when the dock state differs from the requested
					// one.
					if (visible != value)
					{
						if (value == true)
						{
							DockPanel.Show();
						}
						else
						{
							DockPanel.Hide();
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true, if the DockPanel and our FrameControl have Visibility = AutoHide
		/// </summary>
		/// <returns></returns>
		private bool IsAutoHide()
		{
			if (DockPanel.Visibility == DockVisibility.AutoHide)
				return true;
			else
			{
				// A panel that sits in an auto-hide container counts as auto-hide even if its own
				// Visibility differs.
				DockPanel parentPanel = DockPanel.ParentPanel;
				if (parentPanel == null)
				{
					return false;
				}
				else
				{
					return (parentPanel.Visibility == DockVisibility.AutoHide);
				}
			}
		}

		/// <summary>
		/// Returns or sets which border of its parent control it is docked to.
		/// </summary>
		DockStyle IControl.Dock
		{
			get { return inDock; }
			set
			{
				inDock = value;
				// Maps the Dock property of the control; DockStyle.None leaves the previous
				// docking style unchanged.
				switch (value)
				{
					case DockStyle.Left:
						dockingStyle = DockingStyle.Left;
						break;
					case DockStyle.Top:
						dockingStyle = DockingStyle.Top;
						break;
					case DockStyle.Right:
						dockingStyle = DockingStyle.Right;
						break;
					case DockStyle.Bottom:
						dockingStyle = DockingStyle.Bottom;
						break;
					case DockStyle.Fill:
						dockingStyle = DockingStyle.Fill;
						break;
				}
			}
		}

		/// <summary>
		/// Creates an <see cref="System.Drawing.Icon"/> from the given bitmap and stores it
		/// as the icon of the frame. Nothing is done if <code>icon</code> is null.
		/// </summary>
		/// <param name="icon">Bitmap to create the icon from.</param>
		void IDockableFrame.SetIcon(Bitmap icon)
		{
			if (icon != null)
			{
				// get the handle
				IntPtr iconHandle = icon.GetHicon();

				// setup icon property
				using (Icon tempIcon = System.Drawing.Icon.FromHandle(iconHandle))
				{
					iconFrame = (Icon)tempIcon.Clone();
				}
				DestroyIcon(iconHandle);
			}
		}

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool DestroyIcon(IntPtr hIcon);

		/// <summary>
		/// With this property the icon can be set explicit
		/// </summary>
		public System.Drawing.Icon IconFrame
		{
			get
			{
				// get icon out of snapin ressource if it's not set
				return GetIconFromSnapin();
			}
			set
			{
				iconFrame = value;
			}
		}

		/// <summary>
		/// Tries to get the Icon from the Snapin.
		/// </summary>
		/// <returns>null if there is no need to load the icon again or the Snapin does not have an icon.</returns>
		private Icon GetIconFromSnapin()
		{
			if (iconFrame == null)
			{
				// icon not loaded at the moment
				string snapInTypeName = this.SnapInTypeName;
				if (snapInTypeName != null && snapInTypeName != string.Empty)
				{
					Type snapInType = TypeResolver.Resolve(snapInTypeName, null);
					if(null!=snapInType){
						System.Resources.ResourceManager rm = new System.Resources.ResourceManager(snapInType);
						if (rm != null)
						{
							// The icon resource name has the form "ID.<resID>.Icon", looked up in
							// the snap-in type's resources.
							iconFrame = rm.GetObject("ID" + "." + resID + "." + "Icon") as Icon;
						}
					}
				}
			}
			return iconFrame;
		}

		/// <summary>
		/// Gets or sets the text that is associated with the DockWindow.
		/// </summary>
		string IDockableFrame.Caption
		{
			get { return caption; }
			set
			{
				caption = value;
				ChangeTitle(caption);
			}
		}

		Guid IDockableFrame.Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		/// <summary>
		/// Gets an <see cref="System.Windows.Forms.Control"/> that is displayed in the 
		/// inner part of a DockWindow
		/// </summary>
		Control IView.Control
		{
			get { return inClient; }
		}

		/// <summary>
		/// Gets TypeName of the contained snap-in.
		/// </summary>
		ISnapIn IView.SnapIn
		{
			get
			{
				if (inIViewCached != null)
				{
					return inIViewCached.SnapIn;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets a service type object that in turn provides access to the service.
		/// </summary>
		IServiceProvider IView.ServiceProvider
		{
			get
			{
				if (inIViewCached != null)
				{
					return inIViewCached.ServiceProvider;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Determines whether the view can be closed.
		/// </summary>
		/// <returns><B>true</B>, if the view can be closed.<I>false</I>, otherwise.</returns>
		bool IView.CanClose()
		{
			return true;
		}

		/// <summary>
		/// Closes the view.
		/// </summary>
		/// <returns><B>true</B>, if the view is closed.<I>false</I>, otherwise.</returns>
		bool IView.Close()
		{
			return true;
		}
		#endregion

		#region IResource Members
		/// <summary>
		/// Releases all references to a IResource object held by the IResourceManager.
		/// </summary>
		void IResource.Release()
		{
			Type snapInType = ((this as IView).SnapIn == null) ?
				(this as IResource).SnapInType :
				(this as IView).SnapIn.GetType();
			// The desktop saved with IStudio uses this to recreate the ToolFrame, be careful.
			frameManager.resourceManager.RemoveResource(resID, snapInType);

			frameManager.ListFrames.Remove(this);
			base.Dispose();
		}

		/// <summary>
		/// Gets or sets the type of the Snapin this Frame belongs to.
		/// </summary>
		Type IResource.SnapInType
		{
			get { return snapInType; }
			set { snapInType = value; }
		}

		/// <summary>
		/// Retrieves the ID of the IResource object.
		/// </summary>
		string IResource.ID
		{
			get { return resID; }
		}
		/// <summary>
		/// Retrieves the type of the concrete IResource object which is represents by the managed IResource resource.
		/// </summary>
		ResourceType IResource.Type
		{
			get { return resType; }
		}

		string IResource.Text
		{
			get;set;
		}

		bool IResource.Enabled
		{
			get;set;
		}
		#endregion

		#region Event Handler

		private void DockPanel_DockChanged(object sender, EventArgs e)
		{
			// Auto-hide is checked before floating, and in every branch exactly one of the three
			// flags ends up true.
			if (DockPanel.Visibility == DockVisibility.AutoHide)
			{
				inAutoHide = true;
				inFloating = false;
				inDockable = false;
			}
			else if (DockPanel.Dock == DockingStyle.Float)
			{
				inAutoHide = false;
				inFloating = true;
				inDockable = false;
			}
			else
			{
				inAutoHide = false;
				inFloating = false;
				inDockable = true;
			}
		}

		private void DockPanel_Collapsed(object sender, DockPanelEventArgs e)
		{
			activeSlide = false;
		}

		private void DockPanel_Expanded(object sender, DockPanelEventArgs e)
		{
			activeSlide = true;
		}

		private void DockPanel_Closed(object sender, DockPanelEventArgs e)
		{
			// Only use CustomState for visibility of ToolFrames, because DockVisibility already handles the visibility of the DveDrawFrame

			IBarManagerCreator barMgrCreator =
				((IServiceProvider)Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.SnapinContext).GetService(typeof(IBarManagerCreator))
				as IBarManagerCreator;
			if (barMgrCreator != null)
			{
				// When a panel is closed, the bar manager creator supplies the new custom visible
				// state; if that service is missing, the state stays unchanged.
				CustomVisibleState = barMgrCreator.SetResourceCustomState(this, false);
			}

		}

		private void DockPanel_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
		{
			// Other visibility values such as AutoHide raise no user-visible change here; the
			// Collapsing and Expanding events cover those cases.
			switch (e.Panel.Visibility)
			{
				case DockVisibility.Visible:
					ChangeUserVisibleState(true);
					break;
				case DockVisibility.Hidden:
					ChangeUserVisibleState(false);
					break;
			}
		}

		private void DockPanel_Collapsing(object sender, DockPanelEventArgs e)
		{
			ChangeUserVisibleState(false);
		}

		private void DockPanel_Expanding(object sender, DockPanelCancelEventArgs e)
		{
			ChangeUserVisibleState(true);
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Returns true, if the DockPanel and our FrameControl have Visiblity = Visible
		/// </summary>
		/// <returns></returns>
		private bool GetDockVisible()
		{
			bool visible;
			// A tabbed panel counts as visible only while it is the active tab of its parent.
			if (DockPanel.IsTab)
			{
				if (DockPanel.ParentPanel != null && (DockPanel.ParentPanel.ActiveChild == DockPanel))
				{
					visible = true;
				}
				else
				{
					visible = false;
				}
			}
			else
			{
				visible = DockPanel.Visible;
			}

			return visible;
		}

		/// <summary>
		/// Send FrameSelectedEvent.
		/// </summary>
		private void SendEventFrameSelected()
		{
			// If the SVTLite Service feature is implemented, the check condition for the DockPanel
			// in the next line could be omitted, because the DveDrawFrame and the frames are initialized
			// as Siemens.SVTLite.Services.IView when the SVTLite service is available.
			if (this as IView != null)
			{
				FrameSelectedEventArgs fEventArgs = new FrameSelectedEventArgs(this as IFrame);
				IEventManager eventManager = frameManager.currentEventManager;
				// The event is sent only when an event manager is set and a dock panel is
				// attached.
				if (eventManager != null && DockPanel != null)
				{
					eventManager["FrameSelectedEvent"].Targets.Invoke(this, fEventArgs);
				}
			}
		}

		/// <summary>
		/// Set the focus in the client control.
		/// </summary>
		private void SetFocusInClient()
		{
			if (inClient != null)
			{
				if (!inClient.ContainsFocus)
				{
					inClient.Focus();
				}
			}
			else
			{
				if (!ContainsFocus)
				{
					Focus();
				}
			}
		}

		/// <summary>
		/// Checks if the GlobalFocusService exists, and
		/// if yes, whether this frame already gets a focus.</summary>
		/// <returns>true, if the GlobalFocusService exists and the focused view is this.</returns>
		private bool CheckFocusAlreadyOnFrame()
		{
			bool focusAlreadyGained = false;
			if (GlobalFocusService != null &&
			   GlobalFocusService.ActiveView == this as IView)
			{
				focusAlreadyGained = true;
			}
			return focusAlreadyGained;
		}
		#endregion

		#region IControl Events
		event EventHandler IControl.VisibleChanged
		{
			add { base.VisibleChanged += value; }
			remove { base.VisibleChanged -= value; }
		}

		event EventHandler IControl.DockChanged
		{
			add { base.DockChanged += value; }
			remove { base.DockChanged -= value; }
		}

		event EventHandler IControl.ParentChanged
		{
			add { base.ParentChanged += value; }
			remove { base.ParentChanged -= value; }
		}
		#endregion
	}
}
