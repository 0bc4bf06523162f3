using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraBars.ToolbarForm;
using DevExpress.XtraEditors;
using DevExpress.XtraTabbedMdi;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Framework.Properties;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Responsible for creation and management of the toolbars (bars and menus).
	/// </summary>
	[UtahSnapInService]
	[UtahGlobal]
	[UtahRestrictedAccess(
		 ".Framework.Resources.ResourceManager; .Framework.Resources.IResourceGenerator; .Framework.ICommandTarget",
		  "Only the resource manager and other resource generators may access this service.")]
	public class BarManagerCreator
		: IBarManagerCreator, ILoadable
	{
		private IContext context;
		private BarManagerX barManager;
		private DocumentManagerX documentManager;

		/// <summary>
		/// Default ctor (must be here for serialization).
		/// </summary>
		public BarManagerCreator()
		{
		}

		/// <summary>
		/// Standard ctor.
		/// </summary>
		/// <param name="context"></param>
		public BarManagerCreator(IContext context) : this()
		{
			this.context = context;
		}

		/// <summary>
		/// the "real" instance of a BarManager (independent of any skin).
		/// </summary>
		public BarManager Manager
		{
			get
			{
				if (barManager == null)
				{
					CreateDevX();
				}
				return barManager;
			}
		}

		/// <summary>
		/// the DocumentManager (in skin "ToolbarForm") or null (in other skins)
		/// </summary>
		public DocumentManager DocumentManager
		{
			get
			{
				if (documentManager == null)
				{
					CreateDevX();
				}
				return documentManager;
			}
		}

		/// <summary>
		/// Gives a list of all bars to the caller.
		/// </summary>
		public IList Bars
		{
			get
			{
				if (barManager != null)
				{
					return barManager.Bars;
				}
				return null;
			}
		}

		#region private help methods

		private void SetImageList()
		{
			if (barManager != null)
			{
				barManager.Images = new ImageList();
				((ImageList)barManager.Images).ImageSize = new System.Drawing.Size(20, 20);
			}
		}

		#region Manager for Skin "VisualStudio2013Light"

		/// <summary>
		/// Builds the bar manager, dock manager, document manager and tabbed view in one pass on
		/// the main frame. It only does something while barManager is still null and the workbench
		/// frame service exists. If the frame is missing, both managers stay null.
		/// </summary>
		private void CreateXManager()
		{
			// enable skin support
			SkinManager.EnableFormSkins();

			//Set the "lightTheme"
			UserLookAndFeel.Default.SetSkinStyle(SkinStyle.VisualStudio2013Light);
			WindowsFormsSettings.DefaultFont = FontMetrics.DevExpress_Font;

			// Only create the wrapper support objects, don't wrap the objects (wrap later)

			if (barManager == null)
			{
				IWorkbenchFrame frame = (IWorkbenchFrame)context.GetService(typeof(IWorkbenchFrame));
				if (frame != null)
				{
					// Layout of the main frame stays suspended until every component is wired. The
					// matching ResumeLayout is at the end of this block, after StartManagerUpdates
					// has run.
					frame.MainFrame.SuspendLayout();

					// All components are created with frame.Components as their container, so they
					// are owned by the frame's component container.
					barManager = new BarManagerX(frame.Components, context);
					// assign a name to have it independent of the actual skin used.
					barManager.ManagerName = "MainManagerX";

					BarAndDockingControllerX bdController = new BarAndDockingControllerX(frame.Components);

					DockManagerX dockManager = new DockManagerX(frame.Components);

					documentManager = new DocumentManagerX(frame.Components);

					TabbedViewX tabbedView = new TabbedViewX(frame.Components);
					bdController.PaintStyleName = "Skin";
					bdController.PropertiesBar.AllowLinkLighting = false;

					BarDockControlX barDockControl1 = new BarDockControlX();
					BarDockControlX barDockControl2 = new BarDockControlX();
					BarDockControlX barDockControl3 = new BarDockControlX();
					BarDockControlX barDockControl4 = new BarDockControlX();

					// Docking stays off while dock controls, forms and the controller are
					// assigned. It is turned on again near the end, after MaxItemId is reset.
					barManager.DockingEnabled = false;
					barManager.Controller = bdController;
					barManager.DockControls.Add(barDockControl1);
					barManager.DockControls.Add(barDockControl2);
					barManager.DockControls.Add(barDockControl3);
					barManager.DockControls.Add(barDockControl4);
					barManager.DockManager = dockManager;
					barManager.Form = frame.MainFrame;

					barDockControl1.CausesValidation = false;
					barDockControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
					barDockControl1.Size = new System.Drawing.Size(0, 24);
					barDockControl1.Manager = barManager;
					barDockControl2.CausesValidation = false;
					barDockControl2.Dock = System.Windows.Forms.DockStyle.Left;
					barDockControl2.Size = new System.Drawing.Size(0, 24);
					barDockControl2.Manager = barManager;

					barDockControl3.CausesValidation = false;
					barDockControl3.Dock = System.Windows.Forms.DockStyle.Right;
					barDockControl3.Size = new System.Drawing.Size(0, 24);
					barDockControl3.Manager = barManager;

					barDockControl4.CausesValidation = false;
					barDockControl4.Dock = System.Windows.Forms.DockStyle.Top;
					barDockControl4.Size = new System.Drawing.Size(0, 24);
					barDockControl4.Manager = barManager;

					dockManager.Controller = bdController;
					dockManager.Form = frame.MainFrame;
					dockManager.MenuManager = barManager;
					// Keeps bar dock controls and title toolbar controls above docked panels in
					// z-order. The entries are type names, so renaming those classes needs this
					// list updated.
					dockManager.TopZIndexControls.AddRange(new string[] {
				"DevExpress.XtraBars.BarDockControl",
				"Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock.BarDockControlX",
				"Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar.ToolbarFormControlX"});
					// A null popup menu on each dock control means right-clicking the bar area
					// shows no context menu.
					barManager.SetPopupContextMenu(barDockControl1, null);
					barManager.SetPopupContextMenu(barDockControl2, null);
					barManager.SetPopupContextMenu(barDockControl3, null);
					barManager.SetPopupContextMenu(barDockControl4, null);

					barDockControl1.Visible = true;
					barDockControl2.Visible = true;
					barDockControl3.Visible = true;
					barDockControl4.Visible = true;

					// Controls are added in the order right, top, left, bottom. WinForms docks
					// controls in reverse z-order, so this order decides which edges the bar dock
					// areas claim first.
					barManager.Form.Controls.Add(barDockControl3);
					barManager.Form.Controls.Add(barDockControl4);
					barManager.Form.Controls.Add(barDockControl2);
					barManager.Form.Controls.Add(barDockControl1);

					// Hack to get around DevX "feature"
					barDockControl1.Visible = false;
					// The dock controls are first made visible so they can be added, and are then
					// hidden until bars are placed on them.
					barDockControl2.Visible = false;
					barDockControl3.Visible = false;
					barDockControl4.Visible = false;

					documentManager.BarAndDockingController = bdController;
					documentManager.MdiParent = frame.MainFrame;
					documentManager.MenuManager = barManager;
					// Bars of child documents are always merged into the main bar manager.
					documentManager.RibbonAndBarsMergeStyle = DevExpress.XtraBars.Docking2010.Views.RibbonAndBarsMergeStyle.Always;

					documentManager.View = tabbedView;

					tabbedView.PopupMenuShowing += new PopupMenuShowingEventHandler(this.ShowTabbedViewMenu);
					// Dock guides are turned off while an EditFrame document is dragged, so edit
					// frames cannot be split into new groups.
					tabbedView.ShowingDockGuides += new ShowingDockGuidesEventHandler((s, e) =>
					{
						if (e.Document.Control is EditFrame)
						{
							e.Configuration.DisableAllGuides();
						}
					});

					tabbedView.DocumentProperties.AllowFloat = false;
					tabbedView.DocumentProperties.AllowPin = true;
					tabbedView.FloatingDocumentContainer = FloatingDocumentContainer.DocumentsHost;
					tabbedView.DocumentGroupProperties.ShowDocumentSelectorButton = false;
					// Only the first MdiClient on the main frame is set up; the loop stops after
					// it.
					foreach (var child in frame.MainFrame.Controls)
					{
						MdiClient mdiClient = child as MdiClient;
						if (mdiClient != null)
						{
							mdiClient.Name = "EditArea";
							mdiClient.AllowDrop = true;
							mdiClient.DragOver += (s, e) =>
							{
								// While dragging over the edit area, hovering over a tab that is
								// not active selects it, so the item can be dropped on that
								// document.
								BaseViewHitInfo hitInfo = documentManager.CalcHitInfo(documentManager.ScreenToClient(new System.Drawing.Point(e.X, e.Y)));
								if (hitInfo != null
									&& hitInfo.Document != null
									&& hitInfo.Document != tabbedView.ActiveDocument)
								{
									IEditFrame editFrame = hitInfo.Document.Control as IEditFrame;
									if (editFrame != null)
									{
										editFrame.SelectTab();
									}
								}
							};
							break;
						}
					}

					// Resets the item id counter before docking is enabled and updates begin.
					barManager.MaxItemId = 0;
					barManager.DockingEnabled = true;

					// Begins a batch update here. Callers must call StopManagerUpdates later so
					// the bars repaint.
					StartManagerUpdates();

					barManager.Form.ResumeLayout(false);
				}
			}
		}

		/// <summary>
		/// The image list is created after the manager, because SetImageList does nothing while
		/// barManager is null.
		/// </summary>
		private void CreateDevX()
		{
			CreateXManager();
			SetImageList();
		}

		/// <summary>
		/// Tailors the document tab context menu. Options for new document groups and floating are
		/// removed, and Close All is added. On empty tab-strip space there is no document, so the
		/// menu is cancelled.
		/// </summary>
		private void ShowTabbedViewMenu(object sender, PopupMenuShowingEventArgs e)
		{

			if (e.HitInfo.Document != null)
			{
				e.Menu.Remove(TabbedViewControllerCommand.NewHorizontalDocumentGroup);
				e.Menu.Remove(TabbedViewControllerCommand.NewVerticalDocumentGroup);
				e.Menu.Remove(BaseViewControllerCommand.Float);
				TabbedView tabbedView = sender as TabbedView;
				if (tabbedView != null)
				{
					// Inserted before the last entry, so Close All sits above whatever item comes
					// last in the menu.
					e.Menu.Insert(e.Menu.Items.Count - 1, BaseViewControllerCommand.CloseAll, tabbedView);

					foreach (DXMenuItem subItem in e.Menu.Items.Cast<DXMenuItem>())
					{
						// Items are matched by caption, because the built-in commands are only
						// reachable that way in this loop.
						if (subItem.Caption == BaseViewControllerCommand.CloseAll.Caption)
						{
							subItem.BeginGroup = false;
						}
						if (subItem.Caption == BaseViewControllerCommand.FloatAll.Caption)
						{
							subItem.Visible = false;
							subItem.Enabled = false;
						}
					}
				}
			}
			else
			{
				e.Cancel = true;
			}
		}

		#endregion

		/// <summary>
		/// Starts all updates, which the BarManager manages
		/// </summary>
		public void StartManagerUpdates()
		{
			// Every BeginUpdate here must be balanced by the EndUpdate in StopManagerUpdates.
			barManager?.BeginUpdate();
			documentManager?.BeginUpdate();
			if (barManager != null)
			foreach (BarDockControlX dockControl in barManager.DockControls)
			{
				dockControl.BeginUpdate();
			}
		}

		/// <summary>
		/// Stops all updates, which the BarManager manages
		/// </summary>
		public void StopManagerUpdates()
		{
			barManager?.EndUpdate();
			documentManager?.EndUpdate();
			if (barManager != null)
			foreach (BarDockControlX dockControl in barManager.DockControls)
			{
				dockControl.EndUpdate();
				// Forces an immediate repaint once the batch update of each dock control has
				// ended.
				dockControl.Update();
			}
		}

		// Collection remembering the resources that are supposed to stay visible (for the skin with 2 neighbouring toolbars)
		private static System.Collections.Generic.List<string> listOfStayVisible = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Removes or indicates all controls with a custom visibility state as not visible.
		/// </summary>
		/// <param name="res"></param>
		/// <param name="newState"></param>
		public CustomVisibleStates SetResourceCustomState(ICustomResource res, bool newState)
		{
			// When newState is false, the state is always ControlVisible and the id is removed
			// from listOfStayVisible.
			CustomVisibleStates customState = CustomVisibleStates.ControlVisible;

			if (newState)
			{
				List<string> ids = null;

				// With no active view or snap-in, ids stays null and the block gets StayInvisible.
				IView view = GetActiveView();
				// in case there is no ActiveView don't change any control because there are cases with unused blocks in a 
				//skin with stay invisible blocks (VisualStudio2010Blue)
				if ((view != null) && (view.SnapIn != null))
				{
					// The setting key is per snap-in type, for example "ActiveResources_" followed
					// by the full type name of the active snap-in.
					ids = CachedSettingsHelper.GetSetting(CustomizationTypes.User, "ActiveResources_" + view.SnapIn.GetType().FullName, context) as List<string>;
				}
				// in case the list is zero, it means there was no entry in the configuration file.
				if (ids != null)
				{
					//Entry in list of active view means the block should have visible state Visible_MakeControlVisible
					if (ids.Contains(res.ID))
					{
						customState = CustomVisibleStates.MakeControlVisible;
					}
					//Entry not in list of active view means the block should have visible state Visible_StayInvisible
					else
					{
						customState = CustomVisibleStates.StayInvisible;
					}
				}
				//in case there is no entry in the list of view all blocks indicating a custom state should be invisible 
				//(skin VisualStudio2010Blue with stay invisible blocks)
				else
				{
					customState = CustomVisibleStates.StayInvisible;
				}
			}

			// Keeps the static list in step with the state returned to the caller. Only
			// StayInvisible states are recorded.
			UpdateTheList(res as IResource, customState);

			return customState;
		}

		/// <summary>
		/// helper routine to update the list of Resources that stay visible(listOfStayVisible).
		/// 
		/// </summary>
		/// <param name="res"></param>
		/// <param name="newCustomState"></param>
		private void UpdateTheList(IResource res, CustomVisibleStates newCustomState)
		{
			// The list is static, so it is shared by all instances. Each id appears in it at most
			// once.
			if (res != null && listOfStayVisible != null)
			{
				if (newCustomState == CustomVisibleStates.StayInvisible)
				{
					if (!listOfStayVisible.Contains(res.ID))
					{
						listOfStayVisible.Add(res.ID);
					}
				}
				else
				{
					if (listOfStayVisible.Contains(res.ID))
					{
						listOfStayVisible.Remove(res.ID);
					}
				}
			}
		}

		/// <summary>
		/// Stores the ids of the visible tool bars (with those that always stay visible) as the active
		/// resources of the active view's snap-in; global tool bars count only with checkGlobal.
		/// </summary>
		public void UpdateDefaultActiveResources(bool checkGlobal)
		{
			IView view = GetActiveView();
			IList bars = this.Bars;
			if (view == null || view.SnapIn == null || bars == null)
			{
				return;
			}
			List<string> ids = new List<string>();
			foreach (object bar in bars)
			{
				IToolBarResource toolBar = bar as IToolBarResource;
				if (toolBar != null && toolBar.VisibleState && (checkGlobal || !toolBar.Global) && !ids.Contains(toolBar.ID))
				{
					ids.Add(toolBar.ID);
				}
			}
			ExtendActiveResources(ids);
			CachedSettingsHelper.SaveSetting(CustomizationTypes.User, "ActiveResources_" + view.SnapIn.GetType().FullName, ids, context);
		}

		/// <summary>
		/// extend the list of resource id's with those Resources that are displayed always (listOfStayVisible).
		/// </summary>
		/// <param name="list"></param>
		public void ExtendActiveResources(IList list)
		{
			// Adds only ids that are not already in list, so calling this twice adds nothing more.
			foreach (string id in listOfStayVisible)
			{
				if (!list.Contains(id))
				{
					list.Add(id);
				}
			}
		}

		/// <summary>
		/// helper routine to get the currently active view
		/// </summary>
		/// <returns></returns>
		private IView GetActiveView()
		{
			IView view = null;

			if (context != null)
			{
				IGlobalSelectionService service = context.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
				if (service != null)
				{
					view = service.ActiveView;
				}
			}
			return view;
		}

		#endregion private help methods

		#region ILoadable Members

		/// <summary>
		/// Load.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public bool Attach(IContext context)
		{
			this.context = context;
			// Registers this instance as the IBarManagerCreator service of the given context.
			this.context.AddService(typeof(IBarManagerCreator), this);
			return true;
		}

		/// <summary>
		/// Post load.
		/// </summary>
		public void PostAttach()
		{
			HookToEvent();
		}

		/// <summary>
		/// Called before unloading the current active view
		/// </summary>
		/// <param name="canCloseQuery"></param>
		/// <returns></returns>
		public PreDetachResult PreDetach(bool canCloseQuery)
		{
			return PreDetachResult.Success;
		}

		/// <summary>
		/// Called after unloading the current active view
		/// </summary>
		public void Detach()
		{
		}
		#endregion

		#region Help methods

		/// <summary>
		/// Hook to the CultureChanged event of the "current" (active) snapin (view).
		/// </summary>
		private void HookToEvent()
		{
			if (context != null)
			{
				IEventManager mgr = context.GetService(typeof(IEventManager)) as IEventManager;
				if (mgr != null)
				{
					HmiObjectEventHandler handler = new HmiObjectEventHandler(DoOnCultureChanged);
					// Subscribes to the CultureChanged event (created if absent) so that item
					// texts are reloaded when the language changes.
					mgr.GetEvent("CultureChanged", true, EventPromoteFlags.Down).Targets += handler;
				}
			}
		}

		/// <summary>
		/// re-translate (re-load, to be exact) all StringResource properties of all Menu/Toolbtn items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void DoOnCultureChanged(object sender, HmiObjectEventArgs args)
		{
			// Only items that implement IButtonEditorResource and whose snap-in type resolves are
			// reloaded. Other items keep their texts.
			if (barManager != null && barManager.Items != null)
			{
				// PropertySetter class provides stuff for serializing properties
				PropertySetter ps = new PropertySetter();
				if (ps != null)
				{
					// iterate throw all items of barmanager
					foreach (BarItem item in barManager.Items)
					{
						//if item is a resource item...
						IButtonEditorResource res = item as IButtonEditorResource;
						if (res != null)
						{
							// get the instance of the snap (view) to whose all snaps (views) the resource has to know
							// (either its snap or inherited snaps)
							// The resource carries its snap-in type itself (IResource.SnapInType).
							Type currType = res.SnapInType;
							if (null != currType)
							{
								// from the instance, we receive the corresponding (translated) ResXFile...
								System.Resources.ResourceManager currRm = UtahApplication.CachedResourceManager(currType);
								// A failure on one item is ignored, so the other items are still
								// translated.
								try
								{
									//assigned this resource to the menu item
									ps.SetPropertiesFromResxFile(res.ID, item, currRm, true);
								}
								catch (Exception)
								{
								}
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
