/*
 * Shows a resources grid for a target program inside a cross-reference view, with a palette header
 * carrying the caption and a panel hosting the domain grid. Setting View drives the setup: it
 * takes the working context, sets the caption, checks the target's download attributes to decide
 * whether code and data work memory are split, loads a cached column layout from settings, builds
 * the grid and then shows or hides the SMC weight columns. Grid selection changes become the
 * view's selection, and the deleted-object handler is moved to each new primary selection.
 * Commands are handled through ICommandTarget: a few locally, the rest by PieuiBasics. Disposal
 * calls Close, which saves the layout and detaches the handlers.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Utilities.Extensions;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.IecplObjects;
using Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Workspace.CommandExtension;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	/// <summary>
	/// ResourcesControl class
	/// </summary>
	internal sealed class ResourcesControl
		: ControlBase, ICommandTarget, ICrossRefGridControl
	{
		#region FormsDesigner Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// Layout saving and handler removal happen only on explicit disposal, not on the
			// finalizer path.
			if (disposing)
			{
				Close();
			}
		}

		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			Automation.UI.Theming.Theme theme = Automation.UI.Theming.ThemeManager.Instance.GetTheme();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourcesControl));
			m_Palette = new Siemens.Automation.UI.Controls.Palette();
			m_Panel = new Siemens.Automation.UI.Controls.Panel();

			this.SuspendLayout();
			//
			// DPI
			//
			Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
			Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
			//
			// m_Palette
			//
			m_Palette.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			m_Palette.Caption = "";
			m_Palette.ChildContainer = null;
			m_Palette.Collapsible = false;
			m_Palette.ContainerHeight = 0;
			this.m_Palette.Dock = System.Windows.Forms.DockStyle.Top;
			m_Palette.ExtraControl = null;
			m_Palette.FloatControl = null;
			m_Palette.Theme = theme;
			m_Palette.HeaderHeight = Automation.UI.Dpi.DpiAwarenessHelper.GetScaledValue(21);
			m_Palette.HeaderHotSpot = true;
			this.m_Palette.Location = new System.Drawing.Point(0, 0);
			this.m_Palette.Name = "m_Palette";
			m_Palette.Selectable = false;
			this.m_Palette.Size = new System.Drawing.Size(952, 21);
			m_Palette.StatusIcon = null;
			m_Palette.StatusText = "";
			this.m_Palette.TabIndex = 5;
			// 
			// m_Panel
			// 
			resources.ApplyResources(this.m_Panel, "m_Panel");
			this.m_Panel.Name = "m_Panel";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_Panel);
			this.Controls.Add(this.m_Palette);
			this.Name = "ResourcesControl";
			this.ResumeLayout(false);
		}
		#endregion // FormsDesigner Methods
		#region exposed properties

		/// <summary>
		/// Its first entry decides whether the context menu commands are enabled in
		/// UpdateCommandUI, so it must be set before those commands are queried.
		/// </summary>
		internal ICoreObjectCollection SelectedDomainGridObject { get; set; }

		/// <summary>
		/// Stays null until LoadDomainGrid runs from the View setter, and most members dereference
		/// it without a check.
		/// </summary>
		internal IDomainGrid ResourcesDomainGrid { get; set; }

		#endregion

		#region ControlUI & Utilities
		#region ControlUI
		/// <summary>
		/// Only the palette and the empty panel are built here; the grid is created later, when
		/// View is assigned.
		/// </summary>
		public ResourcesControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Subscribed in LoadDomainGrid and detached in Close; it turns the grid's primary
		/// selection into the view's selection, and senders that are not ILocalSelectionProvider
		/// are ignored.
		/// </summary>
		public void GridSelectionProvider_DelayedSelectionChanged(object sender, EventArgs e)
		{
			//get the new selection
			ILocalSelectionProvider selProvider = sender as ILocalSelectionProvider;
			if (selProvider == null)
			{
				return;
			}

			object newPrimarySelection = null;
			ICoreObjectCollection sourceList = null;

			// convert grid item to iecplobject
			ResourcesItem item = selProvider.PrimarySelection as ResourcesItem;
			// Items with the 2 bit set in their IsDeleted attribute state skip conversion, so the
			// selection is cleared to null.
			if (item != null && ((int)item.GetAttributeState("IsDeleted") & 2) == 0)
			{
				// An item without a core IECPL object is itself the primary selection, with no
				// source list.
				newPrimarySelection = item.CoreIecplObject;
				if (newPrimarySelection == null)
				{
					// ariribute item, no icecp object
					newPrimarySelection = item;
				}
				else
				{
					if (newPrimarySelection is ICoreObject)
					{
						// Objects being deleted, already deleted or marked IsTRef clear the
						// selection and return at once, so no source list is built for them.
						if (((ICoreObject)newPrimarySelection).IsDeleting ||
							((ICoreObject)newPrimarySelection).IsDeleted ||
							((ICoreObject)newPrimarySelection).IsTRef)
						{
							newPrimarySelection = null;

							SelectionProvider_SetSelection(newPrimarySelection, selProvider.WorkedOnObject, sourceList);
							return;
						}
					}

					// A source collection is built only when the object has both a context and
					// persistence; otherwise the selected components stay null.
					if (item.CoreIecplObject.Context != null && item.CoreIecplObject.Context.Persistence != null)
					{
						// -> add cachabel IecplObject
						sourceList = item.CoreIecplObject.Context.Persistence.CreateCoreObjectCollection();
						sourceList.Add(item.CoreIecplObject);
					}
				}

			}

			SelectionProvider_SetSelection(newPrimarySelection, selProvider.WorkedOnObject, sourceList);

		}

		/// <summary>
		/// Attached by SelectionProvider_SetSelection to the current primary selection; the
		/// selection is cleared only while the view frame is visible.
		/// </summary>
		public void GridItem_ObjectDeletedEvent(object sender, EventArgs e)
		{
			if (View.ViewFrame.Visible)
			{
				SelectionProvider_SetSelection(null, null, null);
			}
		}

		#endregion


		#region Localize
		/// <summary>
		/// UIControlCultureInstance_UILanguageChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UIControlCultureInstance_UILanguageChanged(object sender, UILanguageChangedArgs e)
		{
			// Refreshing the data and rebuilding the caption makes the grid texts and the header
			// follow the new UI language.
			ResourcesDomainGrid.RefreshData(s_CsServiceId);
			CreateFrameTitleCaption(View.FrameInformation.TargetProgram);
		}
		#endregion

		#endregion

		#region ICommandTarget Members

		/// <summary>
		/// Creates a macro for the specified command
		/// </summary>
		public string CreateMacro(ICommand command)
		{
			// No macro is recorded for any command.
			return string.Empty;
		}

		/// <summary>
		/// Execute command
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		public CommandResult Execute(ICommand command)
		{
			// A null command returns this default result unchanged.
			CommandResult retVal = new CommandResult();

			if (command != null)
			{
				switch (command.CommandID)
				{
					case "IECPL.UpdateResources":
						{
							// Same refresh as on a language change, reported as Okay.
							this.ResourcesDomainGrid.RefreshData(s_CsServiceId);
							CreateFrameTitleCaption(this.View.FrameInformation.TargetProgram);
							retVal.ReturnCode = CommandReturnCodes.Okay;
							return retVal;
						}
					case "IECPL.CloseAll":
						{
							// Rows are collapsed only when the base control is a Grid, yet Okay is
							// returned either way; OpenAll below works the same way with
							// expansion.
							Siemens.Automation.UI.Controls.Grid.Grid grid = ResourcesDomainGrid.GetBaseControl() as Siemens.Automation.UI.Controls.Grid.Grid;
							if (grid != null)
							{
								grid.Body.CollapseAllRows();
							}

							retVal.ReturnCode = CommandReturnCodes.Okay;
							return retVal;
						}
					case "IECPL.OpenAll":
						{
							Siemens.Automation.UI.Controls.Grid.Grid grid = ResourcesDomainGrid.GetBaseControl() as Siemens.Automation.UI.Controls.Grid.Grid;
							if (grid != null)
							{
								grid.Body.ExpandAllRows();
							}

							retVal.ReturnCode = CommandReturnCodes.Okay;
							return retVal;
						}
				}
				// Any other command goes to PieuiBasics along with the service id, the grid, the
				// working context and the factory name.
				retVal = View.FrameInformation.PieuiBasics.ExecuteCommand(View.FrameInformation, command, s_CsServiceId, this.ResourcesDomainGrid, m_WorkingContext, "ResourcesFactory");
				return retVal;
			}
			return retVal;
		}

		/// <summary>
		/// Gets descriptions of the specified command
		/// </summary>
		/// <param name="command"></param>
		/// <param name="simpleDescription"></param>
		/// <param name="detailedDescription"></param>
		/// <param name="tooltipText"></param>
		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			// Every command starts with empty descriptions, and only the update command gets text.
			simpleDescription = new MultiLanguageString(string.Empty);
			detailedDescription = new MultiLanguageString(string.Empty);
			tooltipText = new MultiLanguageString(string.Empty);

			if (command != null)
			{
				switch (command.CommandID)
				{
					// This id matches "IECPL.UpdateResources", which Execute and
					// UpdateCommandUI handle.
					case "IECPL.UpdateResources":
						simpleDescription = "Update the data from the resources grid.";
						detailedDescription = "Update the data from the resources grid.";
						tooltipText = "ResourcesUpdate";
						break;
				}
			}

		}

		/// <summary>
		/// Determines the undo behavior for the given command.
		/// If cached is important for this command, the command implementation is completly on it's own.
		/// The AC Engeniering then calls the commands IsResponsible() and Execute() functions.
		/// The command should use a local cache instead of the global AC cache so that Undo/Redo will work. 
		/// 
		/// If there is no IEC CPL cached object to work on, an undo entry for this command is not needed
		/// 
		/// Render your main form read only of no module or block is opened!
		/// 
		/// </summary>
		/// <param name="command">command descriptor</param>
		/// <returns>buffer storage type</returns> 
		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			// Every command gets the same undo behavior, whatever its id.
			return TargetUndoBehavior.NoChache;
		}

		/// <summary>
		/// Determines if this controls instance is responsible for the specified command.
		/// </summary>
		/// <param name="command">command descriptor</param>
		/// <returns>true if this instance is responsable for the specified command</returns>
		public bool IsResponsible(ICommand command)
		{
			// Listed ids are claimed here, ResourcesGrid.Objects is refused outright, and any
			// other id is decided by PieuiBasics; a null command is refused.
			if (command != null)
			{
				switch (command.CommandID)
				{
					case "ResourcesGrid.WorkMemory":
					case "ResourcesGrid.CodeWorkMemory":
					case "ResourcesGrid.DataWorkMemory":
					case "ResourcesGrid.LoadMemory":
					case "ResourcesGrid.Retentive":
					case "IECPL.UpdateResources":
					case "IECPL.CrossReferences":
					case "IECPL.CloseAll":
					case "IECPL.Compile":
					case "IECPL.LoadToDevice":
					case "IECPL.ShowAllColumns":
					case "IECPL.ShowUsage":
					case "IECPL.OpenAll":
					case "IECPL.OpenEditor":
					case "IECPL.Properties":
					case "IECPL.ShowHideColumns":
					case "Application.Delete":
					case "Common.Cut":
					case "Common.Copy":
					case "Common.Delete":
					case "DomainGrid.OptimizeColumnWidth":
					case "DomainGrid.OptimizeAllColumnWidth":

						return true;
					case "ResourcesGrid.Objects":
						return false;
					default:
						return View.FrameInformation.PieuiBasics.IsResponsible(command);
				}
			}
			return false;
		}

		/// <summary>
		/// Set updateInfo data.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="updateUi"></param>
		/// <returns>true if updateInfo.Checked and updateInfo.Enabled should be displayed</returns>
		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			// Returns true when the state set here should be shown; unknown ids, null arguments
			// and ShowAllColumns return false.
			if ((command != null) && (updateUi != null))
			{
				switch (command.CommandID)
				{
					case "IECPL.UpdateResources":
						{
							updateUi.Enabled = true;
							updateUi.Visible = true;
							return true;
						}
					case "Application.Delete":
					case "Common.Delete":
					case "Common.Copy":
					case "Common.Cut":
						{
							// These edit commands are claimed in IsResponsible but are always
							// disabled here.
							updateUi.Enabled = false;
							return true;
						}
					case "IECPL.OpenAll":
					case "IECPL.CloseAll":
						{
							updateUi.Enabled = true;
							return true;
						}
					case "DomainGrid.OptimizeColumnWidth":
					case "DomainGrid.OptimizeAllColumnWidth":
						{
							// Column-width optimization asks the grid's own command target for its
							// state.
							return ((ICommandTarget)ResourcesDomainGrid).UpdateCommandUI(command, updateUi);
						}
					//--- commands for the context menu off domain grid
					case "IECPL.OpenEditor":
						// The && stops early, so SelectedDomainGridObject[0] is read only after
						// the first object has passed the validity check.
						updateUi.Enabled = IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject) &&
										   View.FrameInformation.PieuiBasics.EnableContextCommandForOpenEditor(SelectedDomainGridObject[0]);
						return true;
					case "IECPL.CrossReferences":
					case "IECPL.Properties":
					case "IECPL.ShowUsage":
						updateUi.Enabled = IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject);
						return true;
					//--- commands for the context menu off domain grid
					case "IECPL.LoadToDevice":
					case "IECPL.Compile":
						// Compile and load need a valid, writable first object that
						// CheckSystemBlock does not flag as a system block.
						if (IsFirstSelectedDomainGridObjectValid(SelectedDomainGridObject) &&
							!SelectedDomainGridObject[0].IsReadOnly &&
							!View.FrameInformation.PieBasics.CheckSystemBlock(SelectedDomainGridObject[0]))
							updateUi.Enabled = true;
						else
							updateUi.Enabled = false;
						return true;
					case "IECPL.ShowAllColumns":
						updateUi.Enabled = true;
						return false; // to handle it in the DM frame
					case "ResourcesGrid.LoadMemory":
						{
							updateUi.Checked = ResourcesDomainGrid.IsColumnVisible("LoadMemory");
							updateUi.Enabled = true;
							return true;
						}
					case "ResourcesGrid.WorkMemory":
						{
							// Work memory is offered only when memory is not split, and code and
							// data memory only when it is. For example, with m_CanSeparate true,
							// WorkMemory is hidden and disabled while CodeWorkMemory and
							// DataWorkMemory are visible and enabled.
							updateUi.Visible = (!m_CanSeparate);
							updateUi.Checked = ResourcesDomainGrid.IsColumnVisible("WorkMemory");
							updateUi.Enabled = (!m_CanSeparate);
							return true;
						}
					case "ResourcesGrid.CodeWorkMemory":
						{
							updateUi.Visible = (m_CanSeparate);
							updateUi.Checked = ResourcesDomainGrid.IsColumnVisible("CodeWorkMemory");
							updateUi.Enabled = (m_CanSeparate);
							return true;
						}
					case "ResourcesGrid.DataWorkMemory":
						{
							updateUi.Visible = (m_CanSeparate);
							updateUi.Checked = ResourcesDomainGrid.IsColumnVisible("DataWorkMemory");
							updateUi.Enabled = (m_CanSeparate);
							return true;
						}
					case "ResourcesGrid.Retentive":
						{
							updateUi.Checked = ResourcesDomainGrid.IsColumnVisible("Retentive");
							updateUi.Enabled = true;
							return true;
						}
				}
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Set updateInfo data.
		/// </summary>          
		private bool SetUpdateUI(ICommandUIUpdate updateUi, string columnName)
		{
			// Sets the check mark from the column's visibility and enables the entry, the same as
			// the inline LoadMemory and Retentive cases.
			updateUi.Checked = ResourcesDomainGrid.IsColumnVisible(columnName);
			updateUi.Enabled = true;
			return true;
		}

		/// <summary>
		/// LoadDomainGrid
		/// </summary>
		private void LoadDomainGrid()
		{
			// If the meta directory does not exist, the path stays empty and is still passed to
			// the grid calls below.
			string path = String.Empty;
			string fileName;

			if (Directory.Exists(PlatformEnvironment.MetaDirectory))
			{
				if (m_CanSeparate)
					fileName = s_ResDescFileName4DataCodeSeparate;
				else
					fileName = s_ResDescFileName4WorkMemOnly;

				// Example: when memory is not split, the path is the meta directory followed by
				// \DomainGrid\Simatic-Lang-ResourcesGridLayout.xml.
				path = PlatformEnvironment.MetaDirectory + s_GridDescriptionPath + fileName;
			}

			// An existing grid is rebuilt from the description, while a new grid gets the path
			// only through ConfigureGrid.
			if (ResourcesDomainGrid != null)
			{
				ResourcesDomainGrid.RecreateGrid(path);
			}
			else
			{
				ResourcesDomainGrid = new DomainGrid();
			}

			bool boolValue;
			// A non-empty layout string read in the View setter takes precedence over the
			// description's default column layout.
			if (CachedColumnSettings != null && CachedColumnSettings.Length > 0)
				boolValue = ResourcesDomainGrid.ConfigureGrid(path, CachedColumnSettings);
			else
				boolValue = ResourcesDomainGrid.ConfigureGrid(path);

			// If configuration fails, nothing is wired: there is no grid in the panel and no
			// selection or language handler.
			if (boolValue)
			{
				ResourcesDomainGrid.SetWorkingContext(m_WorkingContext);
				ResourcesDomainGrid.SetCollectionPolicy(s_CsServiceId, string.Empty);

				ResourcesDomainGrid.SetContextObject(View.FrameInformation);
				ResourcesDomainGrid.SetViewFrame(View.ViewFrame);

				// The base control fills the panel, so the grid takes all space below the
				// top-docked palette.
				ResourcesDomainGrid.CreateGrid(null);
				ResourcesDomainGrid.GetBaseControl().Dock = DockStyle.Fill;

				Grid grid = ResourcesDomainGrid.GetBaseControl() as Grid;
				this.m_Panel.Controls.Add(grid);

				// selectionchanged
				IServiceProvider serviceProvider = ResourcesDomainGrid as IServiceProvider;
				if (serviceProvider != null)
				{
					ILocalSelectionProvider selectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
					if (selectionProvider != null)
					{
						// Removed again in Close, which looks up the same service from the same
						// grid.
						selectionProvider.DelayedSelectionChanged += this.GridSelectionProvider_DelayedSelectionChanged;
					}
				}

				//Update the grid, which will inflate the thumbnails;
				ResourcesDomainGrid.DoOperation();

				// indent for attribute items
				if (grid != null)
				{
					// The icon gap leaves room to indent attribute items.
					grid.Body.GridLayout.IconGap = true;
					grid.Body.GridLayout.IconGapSize = 2;
				}

				// UI culture changed
				UIControlCulture.UIControlCultureInstance.UILanguageChanged += this.UIControlCultureInstance_UILanguageChanged;
			}
		}

		/// <summary>
		/// Builds the caption from the ResourcesHeader resource with the target's name as its
		/// format argument; a null target or missing attributes leave the caption unchanged.
		/// </summary>
		private void CreateFrameTitleCaption(ICoreObject targetCPU)
		{
			if (targetCPU != null)
			{
				ICoreAttributes attr = targetCPU.GetAttributeSet<ICoreAttributes>(true);

				if (attr != null)
				{
					string sName = attr.Name;
					object[] paras = new object[] { sName };
					MultiLanguageString mlCaption = new MultiLanguageString(ResourcesControl.s_ResourcesHeader, typeof(ResourcesGridResource), paras);
					m_Palette.MultiLanguageCaption = mlCaption;
				}
			}
		}

		/// <summary>
		/// The old primary selection is read before SetSelection replaces it, so the delete handler
		/// can move from the old object to the new one and a deleted earlier object cannot clear a
		/// later selection.
		/// </summary>
		private void SelectionProvider_SetSelection(object newPrimarySelection, object workedOnObject, ICollection newSelectedComponents)
		{
			//remove / add delete event
			Object pSel = View.LocalSelectionProvider.PrimarySelection;
			ICollection sCList = View.LocalSelectionProvider.GetSelectedComponents();

			ICoreObjectEvents so = pSel as ICoreObjectEvents;
			if (so != null)
			{
				so.ObjectDeletedEvent -= this.GridItem_ObjectDeletedEvent;
			}

			so = newPrimarySelection as ICoreObjectEvents;
			if (so != null)
			{
				so.ObjectDeletedEvent += this.GridItem_ObjectDeletedEvent;
			}

			View.LocalSelectionProvider.SetSelection(newPrimarySelection, workedOnObject, newSelectedComponents);
		}

		/// <summary>
		/// Returns the same object as ResourcesDomainGrid, so it is null until the grid is loaded.
		/// </summary>
		public IDomainGrid DomainGrid
		{
			get
			{
				return ResourcesDomainGrid;
			}
		}

		public CrossRefView View
		{
			set
			{
				// A null value is ignored, which keeps the earlier view and grid.
				if (value != null)
				{
					m_View = value;
					m_WorkingContext = ((IDlc)value).WorkingContext;

					ICoreObject targetCPU = m_View.FrameInformation.TargetProgram;

					if (m_View.FrameInformation.TargetProgram != null)
					{
						this.CreateFrameTitleCaption(targetCPU);
					}

					string offlineColumnSettings;
					// Without MDD data, memory is treated as not split and both SMC weight values
					// fall back to -1.
					IMDDService offlineCache = ((VELVOTROInfo)IecplUtilities.GetTargetInfo(targetCPU))?.MDD;

					if (offlineCache != null && offlineCache.DownloadAttributes.SeparateMemoryForCodeAndData)
					{
						m_CanSeparate = true;
						// The key suffix chooses between two saved layouts, so the split and the
						// non-split grids keep separate column settings.
						offlineColumnSettings = s_ViewOptionsSettingsPath + "GridLayoutCodeData";
					}
					else
					{
						m_CanSeparate = false;
						offlineColumnSettings = s_ViewOptionsSettingsPath + "GridLayoutWork";
					}

					if (m_View.FrameInformation.PieuiBasics.SettingsService.SettingExists(offlineColumnSettings))
					{
						this.CachedColumnSettings = m_View.FrameInformation.PieuiBasics.SettingsService.GetValue<string>(offlineColumnSettings);
					}

					// The grid has to exist before the column calls below, because DomainGrid
					// returns ResourcesDomainGrid.
					this.LoadDomainGrid();

					// The value is -1 when the SMC attributes are missing. A weight of 0 or -1
					// hides the column and disables the motion resources, while any positive
					// weight shows the column and enables them.
					int smcWeight = (offlineCache?.TechSMCAttributes as IMDDPlusServiceTechSMC)?.TfpSMCMaxWeight ?? -1;
					if (smcWeight > 0)
					{
						this.DomainGrid.InvokeGridAction("EnableColumnMotionResources");
						this.DomainGrid.ShowColumn("SMCWeight");
					}
					else
					{
						this.DomainGrid.HideColumn("SMCWeight");
						this.DomainGrid.InvokeGridAction("DisableColumnMotionResources");
					}

					// This check runs after the SMCWeight check and calls the same enable or
					// disable grid action. If the controller has an SMC weight but no extended
					// weight, the motion resources stay enabled.
					int smcExtWeight = (offlineCache?.TechSMCAttributes as IMDDPlusServiceTechSMC)?.TfpSMCMaxExtWeight ?? -1;
					if (smcExtWeight > 0)
					{
						this.DomainGrid.InvokeGridAction("EnableColumnMotionResources");
						this.DomainGrid.ShowColumn("SMCExtWeight");
					}
					else
					{
						this.DomainGrid.HideColumn("SMCExtWeight");
						if (smcWeight <= 0)
							this.DomainGrid.InvokeGridAction("DisableColumnMotionResources");
					}

				}
			}
			get
			{
				return m_View;
			}
		}



		// store GridLayout of this minor view/tab
		private void Close()
		{
			// cache gridlayout
			string resourcesGridLayout = DomainGrid.StoreLayout();
			// DomainGrid and View are used without null checks, so Close expects View to have been
			// set. The key suffix follows m_CanSeparate as in the View setter, but the prefix
			// comes from View.ViewOptionsSettingsPath.
			string offlineColumnSettings;

			if (m_CanSeparate)
				offlineColumnSettings = View.ViewOptionsSettingsPath + "GridLayoutCodeData";
			else
				offlineColumnSettings = View.ViewOptionsSettingsPath + "GridLayoutWork";

			View.FrameInformation.PieuiBasics.SettingsService.SetValue<string>(offlineColumnSettings, resourcesGridLayout);

			// UI culture changed
			UIControlCulture.UIControlCultureInstance.UILanguageChanged -= this.UIControlCultureInstance_UILanguageChanged;

			if (View.LocalSelectionProvider != null)
			{
				// Clearing the primary selection through the helper also detaches the
				// deleted-object handler from it.
				SelectionProvider_SetSelection(null, View.LocalSelectionProvider.WorkedOnObject, null);
			}

			// The grid can still be null if View was never set.
			if (ResourcesDomainGrid != null)
			{
				IServiceProvider serviceProvider = ResourcesDomainGrid as IServiceProvider;
				if (serviceProvider != null)
				{
					ILocalSelectionProvider selProvider = serviceProvider.GetService<ILocalSelectionProvider>();
					if (selProvider != null)
					{
						selProvider.DelayedSelectionChanged -= this.GridSelectionProvider_DelayedSelectionChanged;
					}
				}
			}
		}

		#region private members

		/// <summary>
		/// Holds the saved layout string read in the View setter; LoadDomainGrid uses it when it is
		/// non-empty.
		/// </summary>
		private string CachedColumnSettings { get; set; }
		internal Siemens.Automation.UI.Controls.Palette m_Palette;
		private Siemens.Automation.UI.Controls.Panel m_Panel;
		private CrossRefView m_View;
		/// <summary>
		/// Set by the View setter. It picks the grid description file, the settings key and which
		/// memory column commands are offered.
		/// </summary>
		private bool m_CanSeparate;

		private const string s_ResDescFileName4WorkMemOnly = @"Simatic-Lang-ResourcesGridLayout.xml";

		private const string s_ResDescFileName4DataCodeSeparate = @"Simatic-Lang-ResourcesCodeDataGridLayout.xml";

		/// <summary>
		/// Used as the collection policy id, as the RefreshData key and as the id for commands
		/// passed to PieuiBasics.
		/// </summary>
		private const string s_CsServiceId = "Siemens.Simatic.PlcLanguages.PLCrossRef.ResourcesFactory";

		/// <summary>
		/// the path off the grid description
		/// </summary>
		private const string s_GridDescriptionPath = @"\DomainGrid\";

		/// <summary>
		/// the message task header resource string
		/// </summary>
		private const string s_ResourcesHeader = @"ResourcesHeader";

		#region OptionsObject
		/// <summary>
		/// Settings key prefix; GridLayoutCodeData or GridLayoutWork is appended to form the layout
		/// key.
		/// </summary>
		internal const string s_ViewOptionsSettingsPath = "PlcLanguages/PLCrossRef/ResourcesEditor/ViewOptions/";
		#endregion

		#endregion
	}
}
