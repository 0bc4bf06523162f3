/*
 * Shows a grid with one row per device language. Its columns are the online-language flag,
 * download order, display name, fixed fonts, an optional font-installable flag, the default font
 * and configured fonts, and the font column counts come from the device language font setting
 * manager for baseHandle. DoInitializeComponent builds the grid and a move-button strip,
 * DoConnectViewData builds the columns and binds DeviceLanguageFontSettingViewData and a
 * UtahGridAdapter, and DoOperation locks columns and registers this view as help provider for the
 * grid and the buttons. Left clicks toggle online-language and font-installable cells inside
 * transactions, the move buttons swap the download order of neighbouring online languages, and the
 * Font.Reset command rewrites every Font property of the device's screen items.
 * OnDeviceTypeChanged adds or deletes font columns until they match the new device's counts, and
 * the managers and the first grid body are fetched lazily and cached in fields.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using System.Reflection;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Services;
	using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
	using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
	using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
	using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
	using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins;
	using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
	using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
	using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
	using Siemens.Welrator.Hmi.Utah.Common.Utils;
	using Siemens.Welrator.Hmi.Utah.Framework;
	using Siemens.Welrator.Hmi.Utah.Framework.Resources;
	using Siemens.Welrator.Hmi.Utah.GraphX;
	using Siemens.Welrator.Hmi.Utah.Device;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
	using SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode;

	public class DeviceLanguageFontSettingView
        : GridViewBase
		, IHmiHelpObjectSupport
	{
		#region Private Variable

		/// <summary>
		/// Cached by the OnlineLanguageManager property on first access; stays null and is looked
		/// up again while managerHost has no matching manager.
		/// </summary>
		private IOnlineLanguageManager iOnlineLanguageManager;
		/// <summary>
		/// Cached by the DeviceLanguageFontSettingManager property; every column count and the
		/// prototype proxy used for new columns come from this manager.
		/// </summary>
		private IDeviceLanguageFontSettingManager iDeviceLanguageFontSettingManager;
		/// <summary>
		/// Set on the first BodyGrid access, which DoInitializeComponent already makes; OnCommand
		/// and the SelectedHandle setter read this field directly instead of the property.
		/// </summary>
		private IGrid bodyGrid;
		/// <summary>
		/// Created in DoInitializeComponent around viewResourceManager, or from the view's type by
		/// the SafeResourceManager property when null; disposed and cleared in Dispose.
		/// </summary>
		private SafeResourceManager safeResourceManager;
		/// <summary>
		/// Left-docked strip holding the move-up and move-down buttons; their Enabled states are
		/// written only by UpdateMoveButtons and the online-language branch of the mouse-down
		/// handler.
		/// </summary>
		private ControlWithButtons btnControls;

		#endregion

		#region constructor

		public DeviceLanguageFontSettingView()
            : base()
		{
			// The headline is hidden here, but DoInitializeUtahComponent and OnCultureChanged
			// still size viewHeadline whenever one exists.
			this.ShowHeadline = false;
		}

		#endregion

		#region public member

		/// <summary>
		/// Reports object-level help; the key and text for a given mouse point are produced by
		/// GetHelpKey and GetHelpString.
		/// </summary>
		public HelpSupportType GetSupportType()
		{
			return HelpSupportType.Object;
		}

		/// <summary>
		/// Resolves the cell under a screen point and builds a help key from its column identifier.
		/// For example, a click in the DownloadOrder column gives the online-language type's full
		/// name plus "_DOWNLOADORDER", and DisplayName gives the device-language type's full name
		/// plus "_DISPLAYNAME". Any sender that is not an IGrid, a miss of the hit test, or an
		/// unmatched column yields null; exceptions are logged and also yield null.
		/// </summary>
		public string GetHelpKey(object sender, System.Drawing.Point ptMouse)
		{
		    string result = null;
            try
            {
                IGrid grid = sender as IGrid;
                if (grid != null)
                {
                    // ptMouse is in screen coordinates, so it is converted to the grid control's
                    // client coordinates before the hit test.
                    Point pos = ((Control)grid.BaseControl).PointToClient(ptMouse);
                    Cell cell = ((IGridElementAccess)grid).HitTest(pos);
                    if (cell != null)
                    {
                        string key = cell.AssociatedColumn.Identifier;
                        switch (key)
                        {
                            case DeviceLanguageFontSettingView.OnlineLanguageOrderId:
                                result = TypeResolver.OnlineLanguage.FullName + "_" + key.ToUpper();
                                return result;

                            case "DisplayName":
                            case DefaultFontColumnId:
                            case FontInstallableColumnId:
                                result = TypeResolver.DeviceLanguageFontSetting.FullName + "_" + key.ToUpper();
                                return result;

                            // This case only replaces the key and breaks, so the fixed text key is
                            // returned by the statement after the switch.
                            case DeviceLanguageFontSettingView.OnlineLanguageColumnId:
                                key = "TEXT_HMIONLINELANGUAGE_MAKE_RUNTIME_LANGUAGE";
                                break;

                            default:
                                {
                                    // The remaining columns are font columns, recognised by the
                                    // bound member name rather than the column identifier.
                                    CellDescription cellData = cell.CellData;
                                    ObjectAttribute content;
                                    if (cellData != null)
                                    {
                                        content = cellData.Content;
                                        if (content != null)
                                        {
                                            string propertyName = content.MemberName;
                                            // A substring match, so FixedFontFamily0,
                                            // FixedFontFamily1 and so on all share one help key;
                                            // the ConfiguredFontFamily columns likewise share one.
                                            if (propertyName.IndexOf("FixedFontFamily") >= 0)
                                            {
                                                key = TypeResolver.DeviceLanguageFontSetting.FullName + "_FIXEDFONTFAMILIES";
                                                return key;
                                            }
                                            if (propertyName.IndexOf("ConfiguredFontFamily") >= 0)
                                            {
                                                key = TypeResolver.DeviceLanguageFontSetting.FullName + "_CONFIGUREDFONTFAMILIES";
                                                return key;
                                            }
                                        }
                                    }
                                    // A cell with no data, no content or a member outside both
                                    // font prefixes gives null.
                                    return result;
                                }
                        }
                        return key;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
            return result;
		}

		/// <summary>
		/// Produces the tooltip text for two kinds of sender, because DoOperation registers this
		/// view for both the button strip and the grid body. Over the strip only the two move
		/// buttons have text, and any other point, including empty space, returns null so no parent
		/// help appears. Over the grid the text is read from resources keyed by column; font
		/// columns get a numbered caption, and the DefaultFont and ConfiguredFontFamily cells
		/// append the object's validation message when it reports invalid. Exceptions are logged
		/// and give null.
		/// </summary>
		public string GetHelpString(object sender, System.Drawing.Point ptMouse)
		{
            string result = null;
            try
            {
                // normal help in toolbar custom tool button is below of two move buttons.
                #region toolbar button
                if (sender is ControlWithButtons)
                {
                    // The move buttons are looked up by the child control at the point, so each
                    // button's text depends on its reference in btnControls.
                    System.Windows.Forms.Control control = (sender as ControlWithButtons) as System.Windows.Forms.Control;

                    System.Drawing.Point pos = control.PointToClient(ptMouse);
                    Control childControl = control.GetChildAtPoint(pos);
                    if (childControl == null)
                    {
                        // don't return parent help
                    }
                    else if (childControl.Equals(btnControls.btnMoveUp))
                    {
                        result = this.SafeResourceManager.GetString("MoveRowUp");
                    }
                    else if (childControl.Equals(btnControls.btnMoveDown))
                    {
                        result = this.SafeResourceManager.GetString("MoveRowDown");
                    }
                    return result;
                }
                #endregion

                #region builtin button
                IGrid grid = sender as IGrid;
                if (grid != null)
                {
                    Point pos = ((Control)grid.BaseControl).PointToClient(ptMouse);
                    Cell cell = ((IGridElementAccess)grid).HitTest(pos);
                    if (cell != null)
                    {
                        // The column identifier selects the resource: "Caption" is appended for
                        // the language and display-name columns, and ".ToolTipText" for
                        // FontInstallable.
                        string key = cell.AssociatedColumn.Identifier;
                        switch (key)
                        {
                            case DeviceLanguageFontSettingView.OnlineLanguageOrderId:
                            case "DisplayName":
                            case DeviceLanguageFontSettingView.OnlineLanguageColumnId:
                                result = this.SafeResourceManager.GetString(key + "Caption", key);
                                break;

                            case DeviceLanguageFontSettingView.FontInstallableColumnId:
                                result = this.SafeResourceManager.GetString(key + ".ToolTipText", key);
                                break;

                            // A column with an empty identifier returns an empty string at once,
                            // not null.
                            case "":
                                result = string.Empty;
                                return result;

                            case DeviceLanguageFontSettingView.DefaultFontColumnId:
                                {
                                    // The caption is read first, and the validation text is added
                                    // below it only when IsValid fails and supplies a message.
                                    result = this.SafeResourceManager.GetString(key + "Caption", key);
                                    CellDescription cellData = cell.CellData;
                                    ObjectAttribute content;
                                    if (cellData != null)
                                    {
                                        content = cellData.Content;
                                        if (content != null)
                                        {
                                            IPropertyValid referringObject = content.ReferringObject as IPropertyValid;
                                            MultiLanguageStringData invalidMessage;
                                            if (referringObject != null
                                                && !referringObject.IsValid(DeviceLanguageFontSettingView.DefaultFontColumnId, out invalidMessage)
                                                && invalidMessage != null)
                                            {
                                                // The message is joined with CRLF, so the tooltip
                                                // shows, for example, the DefaultFont caption on one
                                                // line and the invalid-font message on the next.
                                                result = result + "\r\n" + new MultiLanguageString(invalidMessage).ToString();
                                            }
                                        }
                                    }
                                    break;
                                }

                            default:
                                {
                                    CellDescription cellData = cell.CellData;
                                    ObjectAttribute content;
                                    if (cellData != null)
                                    {
                                        content = cellData.Content;
                                        if (content != null)
                                        {
                                            string propertyName = content.MemberName;
                                            if (propertyName.IndexOf("FixedFontFamily") >= 0)
                                            {
                                                // The suffix after the prefix is passed to the
                                                // format string; for the member "FixedFontFamily2"
                                                // the value "2" is passed to the
                                                // "FixedFonFamilyCaption" format.
                                                string fontname = propertyName.Substring("FixedFontFamily".Length);
                                                result = this.SafeResourceManager.GetFormatString("FixedFonFamilyCaption", fontname);
                                            }
                                            else if (propertyName.IndexOf("ConfiguredFontFamily") >= 0)
                                            {
                                                int startIndex = "ConfiguredFontFamily".Length;
                                                string fontname = propertyName.Substring(startIndex);
                                                result = this.SafeResourceManager.GetFormatString("ConfiguredFonFamilyCaption", fontname);
                                                IPropertyValid referringObject = content.ReferringObject as IPropertyValid;
                                                MultiLanguageStringData invalidMessage;
                                                // The validation key here is the column identifier
                                                // itself, for example "ConfiguredFontFamily1", while
                                                // the DefaultFont case always checks
                                                // DefaultFontColumnId.
                                                if (referringObject != null
                                                    && !referringObject.IsValid(key, out invalidMessage)
                                                    && invalidMessage != null)
                                                {
                                                    result = result + "\r\n" + new MultiLanguageString(invalidMessage).ToString();
                                                }
                                            }
                                            else
                                            {
                                                // Members outside both font prefixes get an empty
                                                // tooltip rather than null.
                                                result = string.Empty;
                                            }
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
            return result;
		}

		/// <summary>
		/// No help file is supplied for either sender.
		/// </summary>
		public string HelpFile(object sender)
		{
            return null;
		}

		/// <summary>
		/// No actual value is supplied for any key.
		/// </summary>
		public string GetActualValue(object sender, string key)
		{
            return null;
		}

		public Rectangle GetHelpObjectRectangle(object sender)
		{
            // Delegates to the grid adapter's body help support, so it relies on gridAdapter
            // having been created in DoConnectViewData.
            return this.gridAdapter.HelpSupportBody.GetHelpObjectRectangle(sender);
		}

		#endregion

		#region protected member

		/// <summary>
		/// Creates the resource wrapper, the move-button strip and the grid, with layout suspended
		/// while the controls are added. The grid is added first so that it has the lowest child
		/// index; WinForms docks children in reverse z-order, so the left-docked strip takes its
		/// width first and the Fill grid gets the remaining area. Reading BodyGrid here also caches
		/// the first grid body in the bodyGrid field, which OnCommand and SelectedHandle read
		/// directly later.
		/// </summary>
		protected override void DoInitializeComponent()
		{
			base.DoInitializeComponent();

            this.safeResourceManager = new Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.SafeResourceManager(this.viewResourceManager);

			this.SuspendLayout();

            this.btnControls = new ControlWithButtons(this.viewResourceManager);
			this.btnControls.Dock = DockStyle.Left;
            this.btnControls.btnMoveUp.Click += new EventHandler(this.MoveUpButton_Click);
            this.btnControls.btnMoveDown.Click += new EventHandler(this.MoveDownButton_Click);
			this.btnControls.TabIndex = 0;

			this.grid = new Grid();
			this.grid.BorderWidth = 1;
			this.grid.BaseControl.Dock = DockStyle.Fill;
			this.grid.StockLayout = StockLayout.Click;
			this.BodyGrid.BackColor = System.Drawing.Color.White;
			this.grid.BaseControl.TabIndex = 1;

            this.btnControls.BackColor = Colors.WindowDefault;

			this.Controls.AddRange(new Control[] { this.grid.BaseControl, this.btnControls });

			this.ResumeLayout(false);
		}

		protected override void DoInitializeUtahComponent()
		{
			base.DoInitializeUtahComponent();

			// Measuring the headline needs a window handle, so the height is set now with the
			// fallback and set again from HandleCreated once the handle exists.
			if (this.viewHeadline != null)
			{
				this.viewHeadline.Dock = DockStyle.Top;
				this.viewHeadline.BackColor = this.BackColor;
				this.viewHeadline.HandleCreated += this.ViewHeadLine_HandleCreated;
				this.SetViewHeadLineHeight();
			}
		}

		/// <summary>
		/// Binds data to the grid. The column list comes from GetViewColumns and is passed to both
		/// the view data and the column descriptions, so both see the same identifiers in the same
		/// order. The view data is assigned to the grid before the adapter is created.
		/// </summary>
		protected override void DoConnectViewData(IHmiObjectMemberSelector memberSelector)
		{
			base.DoConnectViewData(memberSelector);

			GridColumn[] viewColumns = this.GetViewColumns();

			DeviceLanguageFontSettingViewData deviceLanguageFontSettingViewData
				= new DeviceLanguageFontSettingViewData(viewColumns,
					this.BaseHandle, this.DeviceLanguageFontSettingManager,
                    this.OnlineLanguageManager,
					this.BodyGrid);
			this.BodyGrid.GridData = deviceLanguageFontSettingViewData;
			this.BodyGrid.DefaultInputRow = false;
			try
			{
				// The column descriptions give per-column widths and painters; the fixed
				// identifier string is passed to the adapter unchanged.
				this.gridAdapter = new UtahGridAdapter(this.context, GetColumnDescriptions(viewColumns), "A2853F64-757F-416f-BE58-02AA9320F047");
			}
			catch (Exception ex)
			{
				// An adapter construction failure is only logged, so the view keeps working
				// without the adapter settings below.
				ErrorService.AddMessageToLogFile(this, ex);

			}

			// Skips all adapter configuration when gridAdapter is null, for example after the
			// constructor above threw.
			if (this.gridAdapter != null)
			{
				this.gridAdapter.Sortable = false;
				this.gridAdapter.ColumnHiding = true;
				this.gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.ReadOnly;
				// A count of -1 is the same condition OnCommand requires to enable Font.Reset, so
				// the Font.Reset item is added to the read-only row-header menu, at index 1, only
				// when that command can be enabled.
				if (this.DeviceLanguageFontSettingManager.GetNumberOfConfigurableFontFamily(this.baseHandle) == -1)
				{
                    this.gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.ReadOnly;
					if (this.gridAdapter.RowHeaderContextMenu != null)
					{
						// The menu item resource is fetched through the adapter's context
						// services; if the service or the "Font.Reset" resource is missing, no
						// item is added.
						IResourceManager resourceManager = this.gridAdapter.Context.GetService(typeof(IResourceManager)) as IResourceManager;
						if (resourceManager != null)
						{
							IMenuItemResource resetFontItemResource = resourceManager.GetResource("Font.Reset", null) as IMenuItemResource;
							if (resetFontItemResource != null)
							{
								this.gridAdapter.RowHeaderContextMenu.AddItem(resetFontItemResource, 1);
							}
						}
					}
					
				}
			}
		}

		protected override void HookEvents()
		{
			base.HookEvents();
			// Selection changes recompute the move buttons, and mouse-down on the grid drives the
			// toggle handling in DeviceLanguageFontSettingView_OnGridMouseDown.
			this.BodyGrid.SelectEvent += this.OnGridSelectEventHandler;
            this.BodyGrid.BaseControl.MouseDown += this.DeviceLanguageFontSettingView_OnGridMouseDown;
		}

		protected override void UnHookEvents()
		{
			// Detaches the same two handlers HookEvents attached, before the base class unhooks
			// its own, in the reverse of the hook order.
			this.BodyGrid.SelectEvent -= this.OnGridSelectEventHandler;
			this.BodyGrid.BaseControl.MouseDown -= this.DeviceLanguageFontSettingView_OnGridMouseDown;
			base.UnHookEvents();
		}

		protected override void DoOperation()
		{
			// Single-range selection matches the one-row checks used by OnCommand,
			// MoveOnlineLanguageOrder and UpdateMoveButtons.
			this.BodyGrid.SelectionMode = SelectionMode.SingleRange;
			// Both columns are locked; their values are changed only through the mouse-down
			// handler and the move buttons.
			this.BodyGrid.Columns[DeviceLanguageFontSettingView.OnlineLanguageColumnId].Lock = true;
			this.BodyGrid.Columns[DeviceLanguageFontSettingView.OnlineLanguageOrderId].Lock = true;
			// Writes the numbered captions of the font columns, which depend on their position in
			// the grid.
			this.SetDynamicColumnCaption();

            // Auto-fill, dragging and dropping are switched off on the body here and on the first
            // row header below.
            this.BodyGrid.AllowAutoFillout = false;
            this.BodyGrid.AllowDrag = false;
            this.BodyGrid.BaseControl.AllowDrop = false;

            if (this.grid != null && this.grid.RowHeaders[0] != null)
            {
                this.grid.RowHeaders[0].AllowAutoFillout = false;
                this.grid.RowHeaders[0].AllowDrag = false;
                this.grid.RowHeaders[0].BaseControl.AllowDrop = false;
            }

			// The base operation runs before the reproduction settings below, which need
			// gridAdapter to be non-null at that point.
			base.DoOperation();

            // Stops the adapter from creating or deleting objects, so rows can be neither added
            // nor removed from this grid.
            this.gridAdapter.ReproductionSupport.DisableObjectCreation = true;
            this.gridAdapter.ReproductionSupport.DisableObjectDeletion = true;

            IHmiHelp help = HelpIDResolver.GetInstance().IHelp;
			if (help != null)
			{
                try
                {
                    // Any earlier registration is removed first, then this view is registered for
                    // the grid body and the button strip; that is why GetHelpString checks for a
                    // ControlWithButtons sender.
                    help.UnregisterHelp(BodyGrid.BaseControl);
                    help.UnregisterHelp(this.btnControls);
                    help.RegisterHelpInterface(this, BodyGrid.BaseControl);
                    help.RegisterHelpInterface(this, btnControls);
                    // Column header help is also answered by this view's GetHelpKey and
                    // GetHelpString.
                    this.gridAdapter.HelpSupportColumnHeader = this;
                }
                catch (Exception ex)
                {
                    // A help registration failure is logged and does not stop the view from
                    // operating.
                    ErrorService.AddMessageToLogFile(this, ex);
                }
			}
		}

		/// <summary>
		/// After a culture change the headline text is measured again and the numbered font
		/// captions are rewritten with the new language's format strings.
		/// </summary>
		protected override void OnCultureChanged(object sender, HmiObjectEventArgs args)
		{
			base.OnCultureChanged(sender, args);
			this.SetViewHeadLineHeight();
			this.SetDynamicColumnCaption();
		}

		#region ICommandConsumer interface

		/// <summary>
		/// Handles command IDs before the base class does. The clipboard, replace and property-view
		/// commands and their UI updates are always disabled and return true. Font.Reset, both the
		/// command and its UI update, is enabled only for a single selection area holding exactly
		/// one row whose object wraps an HmiDeviceLanguageFontSetting, and only when the
		/// configurable font family count is -1. Executing it also requires the editing language to
		/// match that row. All other IDs go to the base class.
		/// </summary>
		public override bool OnCommand(object sender, CommandArgs commandArgs)
		{
			bool stopHere = false;
			switch (commandArgs.CommandID)
			{
				case "Edit.Delete.UpdateCommandUI":
				case "Edit.Cut.UpdateCommandUI":
				case "Edit.Copy.UpdateCommandUI":
				case "Edit.FlatCopy.UpdateCommandUI":
				case "Edit.Paste.UpdateCommandUI":
				case "Edit.Replace.UpdateCommandUI":
				case "FindAndReplace.Replace.UpdateCommandUI":
				case "View.PropertyView.UpdateCommandUI":
				case "View.PropertyView":
					IResource viewResource1 = sender as IResource;
					if (viewResource1 != null)
					{
						viewResource1.Enabled = false;
					}
					// Returning true for this group keeps these commands disabled for this view.
					stopHere = true;
					break;
				case "Font.Reset.UpdateCommandUI":
				case "Font.Reset":
					IResource viewResource2 = sender as IResource;
					// A multi-area selection, or a selection without an area list, falls through
					// to the disable statement after this block.
					if (this.bodyGrid.Selection != null
						&& this.bodyGrid.Selection.selectionAreaList != null
						&& this.bodyGrid.Selection.selectionAreaList.Count == 1)
					{
						// check whether a single row is selected
						AreaDescription areaDescription
							= this.bodyGrid.Selection.selectionAreaList[0] as AreaDescription;
						// The area's row identifiers are the row objects; more or fewer than one
						// row disables Font.Reset.
						object[] selectedRowIdentifiers = areaDescription.RowIdentifiers;
						if (selectedRowIdentifiers != null && selectedRowIdentifiers.Length == 1)
						{
							int configurableFontFamilyNumber =
								this.DeviceLanguageFontSettingManager.GetNumberOfConfigurableFontFamily(
								this.baseHandle);
                            // The project language manager supplies the editing language name
                            // compared with the row's name below.
                            IProjectLanguageManager projectLanguageManager = this.managerHost[TypeResolver.TextLanguage] as IProjectLanguageManager;
							if (projectLanguageManager != null)
							{
								HmiDeviceLanguageFontSetting hmiDeviceLanguageFontSetting =
									(selectedRowIdentifiers[0] as IHmiObject).BaseHmiObject as HmiDeviceLanguageFontSetting;
								if (hmiDeviceLanguageFontSetting != null
									&& configurableFontFamilyNumber == -1)
								{
									viewResource2.Enabled = true;
									if (commandArgs.CommandID == "Font.Reset")
									{
                                        // The reset runs only when the row's language is the
                                        // current editing language; otherwise an error message box
                                        // shows the row's display name and nothing is changed.
                                        if (projectLanguageManager.EditingLanguageName == hmiDeviceLanguageFontSetting.Name)
                                        {
                                            this.ResetAllFontsToDefault(hmiDeviceLanguageFontSetting);
                                        }
                                        else
										{
											string errorMessage =
												this.SafeResourceManager.GetString("LanguageMismatchMessage");
											ErrorService.AddMessage(this, OutputChannels.HmiDiagnosisMessageBox, 0, MessageLevels.Error,
												errorMessage, null, null, null, null, null,
												hmiDeviceLanguageFontSetting.DisplayName);
										}
									}
									// Returns false after enabling, which also skips the disable
									// statement at the end of the case.
									return stopHere;
								}
							}
						}
					}
					// Reached whenever any of the checks above fails, so the UI element is
					// disabled.
					viewResource2.Enabled = false;
					break;
				default:
					stopHere = base.OnCommand(sender, commandArgs);
					break;
			}

			return stopHere;
		}

		/// <summary>
		/// The setter stores the handle and then selects the matching cell. A folder handle, when
		/// nothing is selected, selects the first row, or AreaDescription.TopRow when no first row
		/// exists. A device language font setting handle selects its own row. An online language
		/// handle, when its name is a culture name, selects the row of the device language with
		/// that name. An empty handle is only stored.
		/// </summary>
		public override HmiObjectHandle SelectedHandle
		{
			get
			{
				return base.SelectedHandle;
			}
			set
			{
				// Writes the field directly; the getter returns base.SelectedHandle.
				this.selectedHandle = value;
				if (this.selectedHandle != HmiObjectHandle.Empty)
				{
					object selectedRowIdentifier = null;
					// The folder case applies only while the grid has no selection, so an existing
					// selection is kept when a folder is chosen.
					if (value.HmiType.IsAssignableFrom(TypeResolver.Folder)
						&& this.bodyGrid.Selection == null)
					{
						if (this.bodyGrid.Rows[0] != null)
						{
							selectedRowIdentifier = this.bodyGrid.Rows[0].Identifier;
						}
						else
						{
							selectedRowIdentifier = AreaDescription.TopRow;
						}
					}
					else if (value.HmiType.IsAssignableFrom(TypeResolver.DeviceLanguageFontSetting))
					{
						selectedRowIdentifier = value.GetHmiObject(this.DeviceLanguageFontSettingManager);
					}
					else if (value.HmiType.IsAssignableFrom(TypeResolver.OnlineLanguage))
					{
                        IHmiObject onlineLanguage = value.GetHmiObject(this.OnlineLanguageManager);
                        if (onlineLanguage != null && CultureInfoX.IsCultureName(onlineLanguage.Name))
						{
							// The device language row is found by the online language's name; if
							// no device language has that name, nothing is selected.
							IHmiObject deviceLanguage = this.DeviceLanguageFontSettingManager.GetHmiObject(this.baseHandle, onlineLanguage.Name);
							if (deviceLanguage != null)
							{
								selectedRowIdentifier = deviceLanguage;
							}
						}
					}

					if (selectedRowIdentifier != null)
					{
						// The cell is selected in the DisplayName column, except for online
						// languages, whose cell is in the IsOnlineLanguage column.
						string columnIdentifier = "DisplayName";
						if (value.HmiType.IsAssignableFrom(TypeResolver.OnlineLanguage))
						{
                            columnIdentifier = DeviceLanguageFontSettingView.OnlineLanguageColumnId;
						}

                        this.bodyGrid.CreateSelection(new string[] { columnIdentifier },
                            new object[] { selectedRowIdentifier });
					}
				}
			}
		}

		#endregion ICommandConsumer interface

		/// <summary>
		/// When disposing, the font family type converter's resources are released and the resource
		/// wrapper is disposed and cleared; a later SafeResourceManager access would build a new
		/// one from the view's type.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// free the resource
			if (disposing == true)
			{
				FontFamilyTypeConverter.ReleaseResources();
				if(this.safeResourceManager != null)
				{
					this.safeResourceManager.Dispose();
					this.safeResourceManager = null;
				}
			}
			// free other resource
			base.Dispose(disposing);
		}
		#endregion

		#region private member

		/// <summary>
		/// Builds one description per column, in the same order as the input, each 120 wide and not
		/// sortable. The switch then adjusts special columns: DownloadOrder becomes 200 wide and
		/// DefaultFont 300. Font family columns keep the default 120.
		/// </summary>
		private ColumnDescription[] GetColumnDescriptions(GridColumn[] ColumnIdentifiers)
		{
			int numberOfElements = ColumnIdentifiers.Length;
			ColumnDescription[] columnDescriptions = new ColumnDescription[numberOfElements];
			for (int i = 0; i < numberOfElements; i++)
			{
				columnDescriptions[i] = new ColumnDescription(ColumnIdentifiers[i].columnIdent, 120);
				columnDescriptions[i].Sortable = false;
                switch (ColumnIdentifiers[i].columnIdent)
                {
                    case DeviceLanguageFontSettingView.OnlineLanguageColumnId:
                        // The online-language and font-installable columns have no cell editor and
                        // only custom painters; clicks on them are handled by
                        // DeviceLanguageFontSettingView_OnGridMouseDown.
                        columnDescriptions[i].CellEditor = null;
                        columnDescriptions[i].CellPainter = new OnlineLanguageCellPainter();
                        break;
                    case DeviceLanguageFontSettingView.OnlineLanguageOrderId:
                        columnDescriptions[i].Width = 200;
                        break;
                    case DeviceLanguageFontSettingView.DefaultFontColumnId:
                        columnDescriptions[i].Width = 300;
                        break;
                    case DeviceLanguageFontSettingView.FontInstallableColumnId:
                        columnDescriptions[i].CellEditor = null;
                        columnDescriptions[i].CellPainter = new CheckBoxCellPainter();
                        columnDescriptions[i].Width = 120;
                        break;
                    default:
                        break;
                }
			}
			return columnDescriptions;
		}

		private void ViewHeadLine_HandleCreated(object sender, EventArgs e)
		{
			// Re-measures now that the headline has a handle, replacing the fallback height.
			this.SetViewHeadLineHeight();
		}

		/// <summary>
		/// Sets the headline height to the measured height of its text in its font, and does
		/// nothing without a headline.
		/// </summary>
		private void SetViewHeadLineHeight()
		{
			if (this.viewHeadline == null)
			{
				return;
			}
			if (this.viewHeadline.IsHandleCreated)
			{
				// A Graphics object for the headline's handle is needed for MeasureString, and it
				// is disposed after measuring.
				using (Graphics headlineGraphics = Graphics.FromHwnd(this.viewHeadline.Handle))
				{
					SizeF headlineSize = headlineGraphics.MeasureString(
                    this.viewHeadline.HeadLineText, this.viewHeadline.HeadLineFont);
					// Convert.ToInt32 rounds to the nearest integer, so a measured height of 18.6
					// gives 19.
					this.viewHeadline.Height = Convert.ToInt32(headlineSize.Height);
				}
			}
			else
			{
				// Without a handle nothing can be measured, so a fixed 50 is used until
				// HandleCreated runs the measurement.
				this.viewHeadline.Height = 50;
			}
		}

        /// <summary>
        /// Builds the initial column list in the order IsOnlineLanguage, DownloadOrder,
        /// DisplayName, then FixedFontFamily0..n, FontInstallable if installable, DefaultFont, then
        /// ConfiguredFontFamily0..m. The local named fixedFontFamilyNumber holds the configurable
        /// count and sizes the ConfiguredFontFamily columns, while the count from
        /// GetNumberOfFixedFontFamilies sizes the FixedFontFamily columns. For example, a
        /// configurable count of 2, a fixed count of 3 and an installable device give 4 + 2 + 3 + 1
        /// = 10 columns.
        /// </summary>
        private GridColumn[] GetViewColumns()
		{
			GridColumn[] columns;
			int fixedFontFamilyNumber
				= this.DeviceLanguageFontSettingManager.GetNumberOfConfigurableFontFamily(this.baseHandle);
			// Counts of 0 or less, including -1, give no ConfiguredFontFamily columns.
			if (fixedFontFamilyNumber <= 0)
			{
				fixedFontFamilyNumber = 0;
			}
			bool isFontInstallable =
				this.DeviceLanguageFontSettingManager.GetFontInstallable(this.baseHandle);
			int defaultFontFamilyNumber =
			GetNumberOfFixedFontFamilies();

			columns = new GridColumn[(4 // Online language, download order, DisplayName and default Font
				+ fixedFontFamilyNumber + defaultFontFamilyNumber + (isFontInstallable ? 1 : 0))];
			columns[0] = new GridColumn(DeviceLanguageFontSettingView.OnlineLanguageColumnId, "OnlineLanguage");
			columns[1] = new GridColumn(DeviceLanguageFontSettingView.OnlineLanguageOrderId, DeviceLanguageFontSettingView.OnlineLanguageOrderId);
			columns[2] = new GridColumn("DisplayName", "DisplayName");
			// The next free slot; the loops and the optional FontInstallable column advance it,
			// and it ends equal to the array length.
			int nColumnNumber = 3;
			for (int iFixedFontFamilyNumber = 0;
				 iFixedFontFamilyNumber < defaultFontFamilyNumber;
				 iFixedFontFamilyNumber++)
			{
				// attentive: sorting hard coded Property order off all default Font's is necessary
				string deviceFontName = string.Format("{0}{1}", "FixedFontFamily", iFixedFontFamilyNumber);
				columns[nColumnNumber++] = new GridColumn(deviceFontName, deviceFontName);
			}

			// Placed between the fixed font columns and DefaultFont; OnDeviceTypeChanged also
			// inserts it before DefaultFont.
			if (isFontInstallable)
			{
				columns[nColumnNumber++] = new GridColumn(DeviceLanguageFontSettingView.FontInstallableColumnId, DeviceLanguageFontSettingView.FontInstallableColumnId);
			}
			columns[nColumnNumber++] = new GridColumn(DeviceLanguageFontSettingView.DefaultFontColumnId, DeviceLanguageFontSettingView.DefaultFontColumnId);


			for (int iConfiguredFontFamilyNumber = 0;
				 iConfiguredFontFamilyNumber < fixedFontFamilyNumber;
				 iConfiguredFontFamilyNumber++)
			{
				// attentive: sorting hard coded Property order off all configurable Font's is necessary
				string configuredFontName
					= string.Format("{0}{1}", "ConfiguredFontFamily", iConfiguredFontFamilyNumber);
				columns[nColumnNumber++] = new GridColumn(configuredFontName, configuredFontName);
			}
            return columns;
        }

		/// <summary>
		/// Writes captions for the font columns from format strings, numbering each kind from 0 in
		/// the columns' current grid order rather than by the digits in their identifiers. For
		/// example, the columns FixedFontFamily0 and FixedFontFamily1 get the
		/// "FixedFonFamilyCaption" format with 0 and 1. Columns of other kinds are left untouched,
		/// and system exceptions are logged.
		/// </summary>
		private void SetDynamicColumnCaption()
		{
			try
			{
				IColumnHeaderAccess columnCaptions = this.grid.ColumnHeaders;
				if (columnCaptions != null)
				{
					IColumnAccess columns = this.BodyGrid.Columns;
					int nNumberOfColumns = columns.Count;
					int nDefaultFontCounter = 0;
					int nConfigurableFontCounter = 0;

					for (int iColumn = 0; iColumn < nNumberOfColumns; iColumn++)
					{
						Column column = columns[iColumn];
						if (column != null)
						{

							// The caption item is addressed by column identifier in the first
							// column header row.
							if (column.Identifier.IndexOf("ConfiguredFontFamily") >= 0)
							{
								// configured Font
								columnCaptions[0].CaptionItems[column.Identifier,0].Content.
									WriteAttribute(this.SafeResourceManager.GetFormatString("ConfiguredFonFamilyCaption",
									nConfigurableFontCounter++));
							}
							else if (column.Identifier.IndexOf("FixedFontFamily") >= 0)
							{
								columnCaptions[0].CaptionItems[column.Identifier, 0].Content.
									WriteAttribute(this.SafeResourceManager.GetFormatString("FixedFonFamilyCaption",
									nDefaultFontCounter++));
							}
						}
					}
				}
			}
			catch (SystemException systemException)
			{
				LanguageSnapinDebug.LogException(this, systemException);
			}
		}

		/// <summary>
		/// Swaps the download order of the selected online language with that of the row above or
		/// below it. The selection must hold exactly one row whose first cell is an
		/// OnlineLanguageAttribute reading true. The neighbour row's first OnlineLanguageAttribute
		/// cell supplies its device language, whose online language is looked up through the view
		/// data by name. Any failed check ends the method without a change or a message.
		/// </summary>
		private void MoveOnlineLanguageOrder(bool moveUp)
		{
            if (this.BodyGrid != null
                && this.BodyGrid.GridData != null
                && this.BodyGrid.Selection != null
                && 0 < this.BodyGrid.Selection.Count
                && this.BodyGrid.Selection[0] != null)
            {
                IAreaData selectionAreaData = this.BodyGrid.GridData.RetrieveAreaData(this.BodyGrid.Selection[0]);
                if (selectionAreaData != null
                    && selectionAreaData.ContainedArea != null
                    && selectionAreaData.ContainedArea.RowIdentifiers != null
                    && selectionAreaData.ContainedArea.RowIdentifiers.Length == 1
                    && selectionAreaData.ContainedArea.RowIdentifiers[0] != null)
                {
                    Row selectionRow = this.BodyGrid.Rows[selectionAreaData.ContainedArea.RowIdentifiers[0]];
                    if (selectionRow != null
                        && selectionRow.ContainedCells != null
                        && 0 < selectionRow.ContainedCells.Count)
                    {
                        Cell selectedFirstCell = selectionRow.ContainedCells[0] as Cell;
                        if (selectedFirstCell != null
                            && selectedFirstCell.CellData != null
                            && selectedFirstCell.CellData.Content is OnlineLanguageAttribute
                            && (bool)selectedFirstCell.CellData.Content.ReadAttribute())		// check whether it's an onlineLanguage
                        {
                            // The row's referring object is a device language font setting whose
                            // base object is the online language used in the swap.
                            IHmiObject selectedDeviceLanguageFontSetting = selectedFirstCell.CellData.Content.ReferringObject as IHmiObject;
                            if (selectedDeviceLanguageFontSetting != null)
                            {
                                IHmiOnlineLanguage selectedOnlineLanguage = selectedDeviceLanguageFontSetting.BaseHmiObject as IHmiOnlineLanguage;
                                if (selectedOnlineLanguage != null)
                                {
                                    // The target index stays -1 when the move is impossible: with
                                    // 5 rows, moving index 0 up or index 4 down leaves -1, and
                                    // nothing happens.
                                    int selectedRowIndex = BodyGrid.Rows.IndexOf(selectedFirstCell.AssociatedRow);
                                    int frontRowIndex = -1;
                                    if (moveUp)
                                    {
                                        if (selectedRowIndex > 0 && selectedRowIndex < this.BodyGrid.Rows.Count)
                                        {
                                            frontRowIndex = selectedRowIndex - 1;
                                        }
                                    }
                                    else
                                    {
                                        if (selectedRowIndex >= 0 && selectedRowIndex < this.BodyGrid.Rows.Count - 1)
                                        {
                                            frontRowIndex = selectedRowIndex + 1;
                                        }
                                    }
                                    if (frontRowIndex >= 0)
                                    {
                                        Row frontRow = this.BodyGrid.Rows[frontRowIndex];
                                        if (frontRow != null && frontRow.ContainedCells != null)
                                        {
                                            // Only the first OnlineLanguageAttribute cell of the
                                            // neighbour row is used; every path inside this block
                                            // leaves the loop after it.
                                            foreach (Cell frontFirstCell in frontRow.ContainedCells)
                                            {
                                                if (frontFirstCell != null
                                                    && frontFirstCell.CellData != null
                                                    && frontFirstCell.CellData.Content is OnlineLanguageAttribute)
                                                {
                                                    if (!(bool)selectedFirstCell.CellData.Content.ReadAttribute())
                                                    {
                                                        break;
                                                    }
                                                    IHmiObject frontDeviceLanguageFontSetting = frontFirstCell.CellData.Content.ReferringObject as IHmiObject;
                                                    if (frontDeviceLanguageFontSetting == null)
                                                    {
                                                        break;
                                                    }
                                                    DeviceLanguageFontSettingViewData dataSource = this.BodyGrid.GridData as DeviceLanguageFontSettingViewData;
                                                    if (dataSource == null)
                                                    {
                                                        break;
                                                    }
                                                    IHmiObject frontOnlineLangauge = dataSource.GetOnlineLangauge(frontDeviceLanguageFontSetting.Name, true);
                                                    if (frontOnlineLangauge == null)
                                                    {
                                                        break;
                                                    }
                                                    IHmiOnlineLanguage frontOnlineLanguage = frontOnlineLangauge.BaseHmiObject as IHmiOnlineLanguage;
                                                    if (frontOnlineLanguage == null)
                                                    {
                                                        break;
                                                    }
                                                    // The transaction is named by direction from the
                                                    // MoveRowUp or MoveRowDown resource.
                                                    using (UtahTransaction transaction = UtahTransaction.CreateTransaction(
														(moveUp ? this.SafeResourceManager.GetString("MoveRowUp", "Move online language moveUp") : this.SafeResourceManager.GetString("MoveRowDown", "Move online language down")), this.TransactionHost))
                                                    {
                                                        // The swap is wrapped in a transaction that is
                                                        // finished with true.
                                                        selectedOnlineLanguage.ExchangeDownloadOrder(frontOnlineLanguage);
                                                        UtahTransaction.FinishUtahTransaction(transaction, true);
                                                    }
                                                    // After a swap the selected row's new position can
                                                    // change which buttons apply, so both buttons are
                                                    // recomputed.
                                                    this.UpdateMoveButtons();
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Enables the move buttons for the current single-row selection. Both stay disabled unless
		/// the first cell of the selected row is an OnlineLanguageAttribute reading true. Move up
		/// only needs a row index above 0; the row above is not inspected, while
		/// MoveOnlineLanguageOrder does its own checks before swapping. Move down follows the value
		/// of the next row's first OnlineLanguageAttribute cell, so it is disabled when that row is
		/// not an online language.
		/// </summary>
		private void UpdateMoveButtons()
		{
			bool moveUpButtonEnabled = false;
			bool moveDownButtonEnabled = false;

			if (this.BodyGrid != null
				&& this.BodyGrid.GridData != null
				&& this.BodyGrid.Selection != null)
			{
				IAreaData selectionAreaData = this.BodyGrid.GridData.RetrieveAreaData(this.BodyGrid.Selection[0]);
				if (selectionAreaData != null
					&& selectionAreaData.ContainedArea != null
					&& selectionAreaData.ContainedArea.RowIdentifiers != null
					&& selectionAreaData.ContainedArea.RowIdentifiers.Length == 1
					&& selectionAreaData.ContainedArea.RowIdentifiers[0] != null)
				{
					Row selectionRow = this.BodyGrid.Rows[selectionAreaData.ContainedArea.RowIdentifiers[0]];
					if (selectionRow != null
						&& selectionRow.ContainedCells != null
						&& 0 < selectionRow.ContainedCells.Count)
					{
						Cell selectedFirstCell = selectionRow.ContainedCells[0] as Cell;
						if (selectedFirstCell != null
							&& selectedFirstCell.CellData != null
							&& selectedFirstCell.CellData.Content is OnlineLanguageAttribute
							&& (bool)selectedFirstCell.CellData.Content.ReadAttribute())		// check whether it's an onlineLanguage
						{
							int selectedRowIndex = BodyGrid.Rows.IndexOf(selectedFirstCell.AssociatedRow);
							if (selectedRowIndex > 0)
							{
								moveUpButtonEnabled = true;
							}
							if (selectedRowIndex + 1 < this.BodyGrid.Rows.Count)
							{
								Row frontRow = this.BodyGrid.Rows[selectedRowIndex + 1];
								if (frontRow != null && frontRow.ContainedCells != null)
								{
									foreach (Cell frontFirstCell in frontRow.ContainedCells)
									{
										if (frontFirstCell != null
											&& frontFirstCell.CellData != null
											&& frontFirstCell.CellData.Content is OnlineLanguageAttribute)
										{
											moveDownButtonEnabled = (bool)frontFirstCell.CellData.Content.ReadAttribute();
											break;
										}
									}
								}
							}
						}
					}
				}
			}

			// Both buttons are always written, so every path that leaves the checks above disables
			// them.
			this.btnControls.btnMoveUp.Enabled = moveUpButtonEnabled;
			this.btnControls.btnMoveDown.Enabled = moveDownButtonEnabled;
		}

		/// <summary>
		/// Sets every Font property of all screen items on the setting's device to the default
		/// font's family, keeping each font's size and style. Nothing happens without the UI error
		/// service and the workbench frame, or when the Yes/No prompt is not answered Yes. The
		/// changes run in one transaction under a wait cursor, with a progress dialog when that
		/// service exists, and an info message naming the default font ends the run.
		/// </summary>
		private void ResetAllFontsToDefault(HmiDeviceLanguageFontSetting languageFontSetting)
		{
			IUIErrorService uiErrorService = this.context.GetService(typeof(IUIErrorService)) as IUIErrorService;
			if (uiErrorService != null)
			{
				IWorkbenchFrame workbenchFrame;
				workbenchFrame = this.context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
				if (workbenchFrame != null)
				{
					{
						string msg1 = this.SafeResourceManager.GetString("ConfirmMessageToReset", string.Empty);
						string msg2 = this.SafeResourceManager.GetString("ResetDilogTitle", string.Empty);
						if (DialogResult.Yes != uiErrorService.DisplayErrorMessage(
							workbenchFrame.MainFrame, MessageBoxButtons.YesNo, UIErrorServiceLevel.Warning, msg2, msg1))
						{
							return;
						}
					}

					// The screen item manager comes from the setting's own manager host, so the
					// items belong to that project.
					IScreenItemManager screenItemManager =
						languageFontSetting.ManagerHost[TypeResolver.ScreenItem] as IScreenItemManager;

					IProgressDialogService progressDialogService = this.context.GetService(typeof(IProgressDialogService)) as IProgressDialogService;
					// show progress bar
					{
						string progressBarName = "ResetFontProgressBar";
						string progressBarTitle = this.SafeResourceManager.GetString("ResetFontProgressBarTitle", string.Empty);
						string contenntFormat = this.SafeResourceManager.GetString("ResetFontProgressBarContent", string.Empty);
						if (progressDialogService != null)
						{
							progressDialogService.Create(progressBarName, progressBarTitle);
						}
						using (UtahWaitCursorHolder waitCursor = new UtahWaitCursorHolder())
						{
							using (UtahTransaction transaction = UtahTransaction.CreateTransaction(new MultiLanguageString("Font.Reset.Text", typeof(LanguageSnapIn)),
                                languageFontSetting.Context, false))
							{

								// Selects only screen items of the setting's device.
								IHmiObjectCollection screenItems = (screenItemManager as IHmiObjects).GetHmiObjectCollection(null,
									Selector.Create(
									// filter by Device
									languageFontSetting.Device,
									// filter by Type
									TypeResolver.ScreenItem));

								// get the object List
								int index = 0;
								// The progress bar is initialised only when there is at least one
								// item; with none, the dialog is created and closed without
								// progress.
								if (screenItems.Count > 0 && progressDialogService != null)
								{
									progressDialogService.Init(progressBarName, screenItems.Count);
								}
								foreach (object screenItem in screenItems)
								{
									// get all Font properties
									IList<PropertyInfo> fontProperties = (from x in screenItem.GetType().GetProperties() where x.PropertyType == typeof(Font) select x).ToList();
									// reset the font
									foreach (PropertyInfo fontPropertyInfo in fontProperties)
									{
										Font getFont = fontPropertyInfo.GetValue(screenItem, null) as Font;
										if (getFont != null)
										{
											// For example, an Arial 12 Bold font becomes the
											// default font's family at 12 with Bold; a property
											// holding null is skipped.
											fontPropertyInfo.SetValue(screenItem, new Font(languageFontSetting.DefaultFont.FontFamily, getFont.Size, getFont.Style), null);
										}
									}

									string progressBarContent = string.Empty;
									IPropertyAccess propertyAccess = screenItem as IPropertyAccess;
									if (propertyAccess != null && propertyAccess["Name"] != null)
									{
										// The progress line shows the item's Name property
										// formatted with the content resource, and stays empty
										// when there is no name.
										progressBarContent = string.Format(contenntFormat, propertyAccess["Name"]);
									}
									if (progressDialogService != null)
									{
										progressDialogService.Update(progressBarName, ++index, progressBarContent);
									}
								}
								// All items are changed inside one transaction, which is finished
								// only after the loop.
								UtahTransaction.FinishUtahTransaction(transaction, true);
							}
						}
						if (progressDialogService != null)
						{
							// The progress dialog is closed only after the transaction and the
							// wait cursor have ended.
							progressDialogService.Close(progressBarName);
						}
						// At last show Success message to inform user the progress is successfully finished
						string successMessage = this.SafeResourceManager.GetString("ResetFontSuccessMessage");
						ErrorService.AddMessage(this, OutputChannels.HmiDiagnosisMessageBox, 0,
							MessageLevels.Info, successMessage, null, null, null, null, null,
							languageFontSetting.DefaultFont.Name);
					}
				}
			}
		}

		/// <summary>
		/// Handles left clicks on editable cells; the hit test uses me.X and me.Y directly because
		/// they are already client coordinates of the grid control. Cells without data, or with a
		/// non-zero CellRestriction, are ignored. A FontInstallable cell toggles its bool value. An
		/// online-language cell toggles whether the row is an online language, then updates the
		/// move buttons.
		/// </summary>
		void DeviceLanguageFontSettingView_OnGridMouseDown(object sender, MouseEventArgs me)
		{
			if (me.Button == MouseButtons.Left)
			{
				Cell cell = this.BodyGrid.HitTest(new Point(me.X, me.Y));
				if (cell == null || cell.CellData == null || cell.CellData.CellRestriction != 0)
				{
					return;
				}
                if (cell.AssociatedColumn.Identifier == DeviceLanguageFontSettingView.FontInstallableColumnId)
                {
                    bool newValue;
                    object oldValue = cell.CellData.Content.ReadAttribute();
                    if (oldValue is bool)
                    {
                        newValue = (bool)oldValue;
                        // The transaction name reflects the change: StripsFontFile when the value
                        // goes from true to false, InstallFontFile otherwise.
                        using (UtahTransaction transaction =
                               UtahTransaction.CreateTransaction(new MultiLanguageString(newValue ? "StripsFontFile" : "InstallFontFile",
                                    typeof(DeviceLanguageFontSettingView)),
                                    this.TransactionHost))
                        {
                            cell.CellData.Content.WriteAttribute(!newValue);
                            UtahTransaction.FinishUtahTransaction(transaction, true);
                            // The checkbox painter needs a repaint to show the new value.
                            this.BodyGrid.BaseControl.Invalidate();
                        }
                    }
                    // The installable column returns here even when its value is not a bool, so
                    // the online-language branch is never tried for it.
                    return;
                }
                else if (cell.CellData.Content is OnlineLanguageAttribute)
                {
                    // The cast assumes every OnlineLanguageAttribute holds a bool, as the
                    // move-button code also does.
                    bool newValue = (bool)cell.CellData.Content.ReadAttribute();
				    using (UtahTransaction transaction = UtahTransaction.CreateTransaction(
					    new MultiLanguageString(newValue ? "DeleteOnlineLanguage" : "CreateOnlineLanguage",
					    typeof(DeviceLanguageFontSettingView)),
					    this.TransactionHost))
				    {
                        cell.CellData.Content.WriteAttribute(!newValue);
                        UtahTransaction.FinishUtahTransaction(transaction, true);
                    }
                    // After removing an online language neither move applies, so both buttons are
                    // disabled; after adding one they are recomputed for the current selection.
                    if (newValue)
                    {
                        this.btnControls.btnMoveUp.Enabled = false;
                        this.btnControls.btnMoveDown.Enabled = false;
                    }
                    else
                    {
                        this.UpdateMoveButtons();
                    }
                }
			}
		}

		private void MoveUpButton_Click(object sender, EventArgs args)
		{
			this.MoveOnlineLanguageOrder(true);
		}

		private void MoveDownButton_Click(object sender, EventArgs args)
		{
			this.MoveOnlineLanguageOrder(false);
		}

		/// <summary>
		/// Rebuilds the font columns for a new device type. The view data receives the event first,
		/// then the existing columns are counted by identifier and compared with the new device's
		/// counts. Extra numbered columns are deleted from the highest number down, missing ones
		/// are added, and the FontInstallable column is added or removed to follow the device. Each
		/// of the two stages logs its own system exceptions, and the base class is called last in
		/// every case.
		/// </summary>
		protected override void OnDeviceTypeChanged(object source, DeviceTypeChangeEventArgs args)
		{
            // NOTE: DeviceLanguageFontSettingViewData listens for the device type change on behalf of the font family type converter.
			try
			{
				DeviceLanguageFontSettingViewData deviceLanguageFontSettingViewData
					= this.BodyGrid.GridData as DeviceLanguageFontSettingViewData;
				if (deviceLanguageFontSettingViewData != null)
				{
					deviceLanguageFontSettingViewData.OnDeviceTypeChanged(source, args);
				}
			}
			catch (SystemException systemException)
			{
				LanguageSnapinDebug.LogException(this, systemException);
			}
			try
			{
				// The top row's identifier is saved before the rows are cleared, so the scroll
				// position can be restored after the rebuild.
				object firstIdentifier = this.BodyGrid.Rows.Count > 0 ? this.BodyGrid.Rows[0].Identifier : null;
				this.BodyGrid.ClearVisibleRows();
				IColumnAccess columns = this.BodyGrid.Columns;
				int numberColumn = columns.Count;
				IHmiObject defaultColumn = null;
				int fixedFontFamilyNumber = 0;
				int configurableFontFamilyNumber = 0;
				int fontInstallableNumber = 0;
				for (int iColumn = 0; iColumn < numberColumn; iColumn++)
				{
					Column column = columns[iColumn];
					// The counts use the same substring tests as the captions; the FontInstallable
					// test runs only for columns matching neither font prefix.
					if (column.Identifier.IndexOf("ConfiguredFontFamily") >= 0)
					{
						configurableFontFamilyNumber++;
					}
					else if (column.Identifier.IndexOf("FixedFontFamily") >= 0)
					{
						fixedFontFamilyNumber++;
					}
					else if (column.Identifier.IndexOf(DeviceLanguageFontSettingView.FontInstallableColumnId) >= 0)
					{
						fontInstallableNumber++;
					}
				}

				int nFixedFontFamilyNumber =
					this.GetNumberOfFixedFontFamilies();
				if (nFixedFontFamilyNumber <= 0)
				{
					nFixedFontFamilyNumber = 0;
				}
				// Deletes from the top number down; for example, 3 existing columns and a new
				// count of 1 delete FixedFontFamily2 and then FixedFontFamily1.
				if (nFixedFontFamilyNumber < fixedFontFamilyNumber)
				{
					for (int iFixedFontFamilyNumber = fixedFontFamilyNumber - 1;
						iFixedFontFamilyNumber > nFixedFontFamilyNumber - 1;
						iFixedFontFamilyNumber--)
					{
						// attentive: sorting hard coded Property order off all default Font's is necessary
						string identifierName = string.Format(
							"{0}{1}", "FixedFontFamily", iFixedFontFamilyNumber);
						(this.BodyGrid as IGridMatrixChange).DeleteColumn(identifierName, true);
					}
				}
				else if (nFixedFontFamilyNumber > fixedFontFamilyNumber)
				{
					// Adds the missing numbers upward, each inserted before DefaultFont, so going
					// from 1 to 3 adds FixedFontFamily1 and then FixedFontFamily2 in order, after
					// FontInstallable when that column exists.
					for (int iFixedFontFamilyNumber = fixedFontFamilyNumber;
						iFixedFontFamilyNumber < nFixedFontFamilyNumber;
						iFixedFontFamilyNumber++)
					{
						// attentive: sorting hard coded Property order off all default Font's is necessary
						string identifierName = string.Format(
							"{0}{1}", "FixedFontFamily", iFixedFontFamilyNumber);
						// The prototype proxy is fetched once and shared by every painter and
						// editor created in this call.
						if (defaultColumn == null)
						{
							defaultColumn = this.DeviceLanguageFontSettingManager.GetHmiPrototypeProxy(this.baseHandle);
						}
						ViewData viewData = this.BodyGrid.GridData as ViewData;
						// The view data column is added only when missing, so a column that is
						// already known is not registered twice.
						if (viewData != null && viewData.IndexOfColumn(identifierName) < 0)
						{
							viewData.AddColumn(identifierName, identifierName, null, 0);
						}
                        // New fixed font columns are 50 wide, narrower than the 120 set by
                        // GetColumnDescriptions.
                        this.BodyGrid.AddColumn(
							new UITypeCellPainter(this.context, defaultColumn, identifierName),
							new UITypeCellEditor(this.context, defaultColumn, identifierName), identifierName,
							this.BodyGrid.Columns[DeviceLanguageFontSettingView.DefaultFontColumnId]).Width = 50;
					}
				}

				int configureFontFamilyNumber =
					this.DeviceLanguageFontSettingManager.GetNumberOfConfigurableFontFamily(this.baseHandle);
				// As in GetViewColumns, a count of 0 or less, including -1, means no
				// ConfiguredFontFamily columns, so all existing ones are deleted.
				if (configureFontFamilyNumber <= 0)
				{
					configureFontFamilyNumber = 0;
				}
				if (configureFontFamilyNumber < configurableFontFamilyNumber)
				{
					for (int iConfiguredFontFamilyNumber = configurableFontFamilyNumber - 1;
						iConfiguredFontFamilyNumber > configureFontFamilyNumber - 1;
						iConfiguredFontFamilyNumber--)
					{
						// attentive: sorting hard coded Property order off all configurable Font's is necessary
						string identifierName = string.Format(
							"{0}{1}", "ConfiguredFontFamily", iConfiguredFontFamilyNumber);
						(this.BodyGrid as IGridMatrixChange).DeleteColumn(identifierName, true);
					}
				}
				else if (configureFontFamilyNumber > configurableFontFamilyNumber)
				{
					for (int iConfiguredFontFamilyNumber = configurableFontFamilyNumber;
						iConfiguredFontFamilyNumber < configureFontFamilyNumber;
						iConfiguredFontFamilyNumber++)
					{
						// attentive: sorting hard coded Property order off all configurable Font's is necessary
						string identifierName = string.Format(
							"{0}{1}", "ConfiguredFontFamily", iConfiguredFontFamilyNumber);
						if (defaultColumn == null)
						{
							defaultColumn = this.DeviceLanguageFontSettingManager.GetHmiPrototypeProxy(this.baseHandle);
						}
						ViewData viewData = this.BodyGrid.GridData as ViewData;
						if (viewData != null && viewData.IndexOfColumn(identifierName) < 0)
						{
							viewData.AddColumn(identifierName, identifierName, null, 0);
						}
                        // Configured font columns pass null as the position argument instead of
                        // the DefaultFont column, and are 80 wide.
                        this.BodyGrid.AddColumn(
							new UITypeCellPainter(this.context, defaultColumn, identifierName),
							new UITypeCellEditor(this.context, defaultColumn, identifierName), identifierName, null).Width = 80;
					}
				}

				bool isFontInstallable =
					this.DeviceLanguageFontSettingManager.GetFontInstallable(this.baseHandle);
				if (isFontInstallable && fontInstallableNumber == 0)
				{
					string identifierName = DeviceLanguageFontSettingView.FontInstallableColumnId;
					if (defaultColumn == null)
					{
						defaultColumn = this.DeviceLanguageFontSettingManager.GetHmiPrototypeProxy(this.baseHandle);
					}
					ViewData viewData = this.BodyGrid.GridData as ViewData;
					if (viewData != null && viewData.IndexOfColumn(identifierName) < 0)
					{
						viewData.AddColumn(identifierName, identifierName, null, 0);
					}
					// The installable column is inserted before DefaultFont and uses a checkbox
					// editor and painter that replace the UI type ones passed here.
					Column newColumn = this.BodyGrid.AddColumn(
						new UITypeCellPainter(this.context, defaultColumn, identifierName),
						new UITypeCellEditor(this.context, defaultColumn, identifierName), identifierName,
						this.BodyGrid.Columns[DeviceLanguageFontSettingView.DefaultFontColumnId]);
					newColumn.Width = 120;
					newColumn.Editor = new CheckBoxCellEditor();
					newColumn.Painter = new CheckBoxCellPainter();
				}
				else if (!isFontInstallable && fontInstallableNumber > 0)
				{
					(this.BodyGrid as IGridMatrixChange).DeleteColumn(DeviceLanguageFontSettingView.FontInstallableColumnId, true);
				}


				this.BodyGrid.Rebuild(RebuildModes.SetColumn);
                // HACK: need to restore the Identifier at the first Row and the SelectionMode 
                // SetColumn reset these attributes, so call SetColumn before restoring ...
                if (firstIdentifier != AreaDescription.DefaultRow && this.BodyGrid.GridData.IndexFromRow(firstIdentifier) >= 0)
                {
                    this.BodyGrid.SetMostTopVisibleRow(firstIdentifier);
                }
			}
			catch (SystemException systemException)
			{
				LanguageSnapinDebug.LogException(this, systemException);
			}
            // Runs even when either stage above logged an exception.
            base.OnDeviceTypeChanged(source, args);
        }


        private void OnGridSelectEventHandler(object sender, SelectEventArgs args)
        {
            // Every selection change recomputes the move-button states.
            UpdateMoveButtons();
        }
		#endregion private member

		#region Variables

        /// <summary>
        /// Returns the first body of grid, cached on first use; grid must already exist, so the
        /// first call has to come after DoInitializeComponent creates it.
        /// </summary>
        private IGrid BodyGrid
		{
			get
			{
				if (this.bodyGrid == null)
				{
					this.bodyGrid = this.grid.Bodies[0];
				}
				return this.bodyGrid;
			}
		}

		/// <summary>
		/// Falls back to a resource manager built from the view's type whenever the field is null,
		/// for example before initialisation or after Dispose.
		/// </summary>
		internal SafeResourceManager SafeResourceManager
		{
			get
			{
				if (this.safeResourceManager == null)
				{
					this.safeResourceManager = new SafeResourceManager(this.GetType());
				}
				return this.safeResourceManager;
			}
		}

		private IDeviceLanguageFontSettingManager DeviceLanguageFontSettingManager
		{
			get
			{
				if (this.iDeviceLanguageFontSettingManager == null)
				{
					this.iDeviceLanguageFontSettingManager =
						this.managerHost[TypeResolver.DeviceLanguageFontSetting] as IDeviceLanguageFontSettingManager;
				}
				return this.iDeviceLanguageFontSettingManager;
			}
		}

		private IOnlineLanguageManager OnlineLanguageManager
		{
			get
			{
				if (this.iOnlineLanguageManager == null)
				{
					this.iOnlineLanguageManager =
						this.managerHost[TypeResolver.OnlineLanguage]
								 as IOnlineLanguageManager;
				}
				return this.iOnlineLanguageManager;
			}
		}

		/// <summary>
		/// Column identifiers used for column construction, help lookup, locking and click
		/// handling; the display-name column uses the literal "DisplayName" instead of a constant.
		/// </summary>
		internal const string OnlineLanguageColumnId = "IsOnlineLanguage";
		internal const string DefaultFontColumnId = "DefaultFont";
		internal const string OnlineLanguageOrderId = "DownloadOrder";
        internal const string FontInstallableColumnId = "FontInstallable";


		/// <summary>
		/// Returns the number of FixedFontFamily columns to show. It is 0 unless the prototype
		/// proxy's DisplayFixedFontFamiliesInView property reads as true. In that case the
		/// manager's maximum fixed count is used, clamped to at least 0; for example, true with a
		/// maximum of 3 gives 3, and a maximum of -1 gives 0.
		/// </summary>
		private int GetNumberOfFixedFontFamilies()
		{
			int fixedFontFamilyNumber = 0;
			IPropertyAccess propertyAccess = this.DeviceLanguageFontSettingManager.GetHmiPrototypeProxy(this.baseHandle) as IPropertyAccess;
			if (propertyAccess != null)
			{
				PropertyResults propertyResult;
				// The property is read from the prototype proxy for baseHandle, not from any row's
				// object, so every row gets the same number of fixed font columns.
				object displayFixedFontFamiliesInView = propertyAccess.GetProperty("DisplayFixedFontFamiliesInView", out propertyResult, false);
				if (displayFixedFontFamiliesInView != null && displayFixedFontFamiliesInView is bool && (bool)displayFixedFontFamiliesInView)
				{
					fixedFontFamilyNumber =
						this.DeviceLanguageFontSettingManager.GetNumberOfMaximumFixedFontFamilies(this.baseHandle);
					if (fixedFontFamilyNumber <= 0)
					{
						fixedFontFamilyNumber = 0;
					}
				}
			}

			return fixedFontFamilyNumber;
		}
		#endregion
		
	}
}
