/*
 * Shows a device's text lists in a grid with name, selection info, comment and checkbox columns,
 * and lets the user tick which lists are chosen. The constructor builds the grid on an empty view
 * data, adds the columns and registers help support. Start then finds the device of the edited
 * object and swaps in a GridViewData over that device's text lists, sorted by name. Checkbox cells
 * read and write the editor's Value as a SortedList keyed by each text list's ToString. A mouse
 * click or the space key toggles a checkbox cell, and help queries hit-test the first grid body.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Resources;
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Text;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// User control for the inplace editor of the HMI text list.
	/// </summary>
	public class GridCheckListText : TemplateUIEditorControl, IHmiHelpObjectSupport
	{
		#region private member
	
		/// <summary>
		/// Grid width for the check box column.
		/// </summary>
		const int CheckColumnWidth = 100;

		/// <summary>
		/// Internal so that the nested GridViewData can recognise the checkbox column when it
		/// builds cells.
		/// </summary>
		internal const string CheckColumnIdentifier = "ToBeExported";
		private const string NameColumnIdentifier = "DisplayNameLocalized";
		private const string RangeColumnIdentifier = "Info";
		/// <summary>
		/// This is the grid column identifier for the info column, while RangeColumnIdentifier is
		/// the data member paired with it in the HmiObjectColumn.
		/// </summary>
		private const string RangeColumnHeader = "Selection";
		private const string CommentColumnIdentifier = "Comment";

		private Grid grid1;

		/// <summary>
		/// Represents the grid tables columns definitions
		/// Contains column names and data columns.
		/// </summary>
		private HmiObjectColumn[] hmiObjectColumns;

		/// <summary>
		/// Return values of for the upper grid table
		/// </summary>
		private IViewData viewData;

		/// <summary>
		/// Set by the first Start, so the device lookup and view data rebuild run only once per
		/// control instance.
		/// </summary>
		private bool isInitialized;

		/// <summary>
		/// Device object
		/// </summary>
		private IHmiObject device;

		/// <summary>
		/// Reference to the grid instance that provides the visual behaviour
		/// Only used for help support. 
		/// (Necessary to get cell values.)
		/// </summary>
		private IGrid helpSupportGrid;

		/// <summary>
		/// flag for body help registration
		/// </summary>
		private bool bodyHelpSupportRegistered;
		#endregion

		#region construct/destruct

		/// <summary>
		/// Constructor. 
		/// </summary>
		public GridCheckListText()
		{
		}

		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="context">Active framework context</param>
		public GridCheckListText(IContext context)
		{
			// Only a non-null context builds the grid; otherwise grid1 stays null, as it does with
			// the parameterless constructor.
			if (context != null)
			{
				InitializeComponent();
			
			    // must be called before DoGridSetup.
				DoConnectViewData(null, context);
				grid1.GridData = viewData;
				DoGridSetup(context);
				SetGridLayout();
				HookGridEvents();
				
				grid1.DoOperation();
				
				grid1.Bodies[0].LeaveGridOnLastCellTabKey = true;

				// Help is attached to the first body rather than the outer grid, because the help
				// methods hit-test in that body's client coordinates.
				AttachHelpSupport(grid1.Bodies[0]);
			}
		}

		#endregion construct/destruct

		#region interface IHmiHelpObjectSupport

		HelpSupportType IHmiHelpObjectSupport.GetSupportType()
		{
			// Only checkboxes - we want contextual support.
			return HelpSupportType.CONTEXTUAL_SUPPORT_ONLY;
		}

		/// <summary>
		/// Converts the screen point to body coordinates and hit-tests it. The default row gets a
		/// fixed key. Otherwise the key is the runtime type name of the base HMI object plus "_"
		/// and the member name, or plus the object's Name when the member name is empty, as it is
		/// for checkbox cells. For example, a Comment cell on type T gives "T_Comment". The result
		/// is null when no attribute cell is hit.
		/// </summary>
		string IHmiHelpObjectSupport.GetHelpKey(object sender, Point ptMouse)
		{
			string key = null;

			if (helpSupportGrid != null)
			{
				Point pt = helpSupportGrid.BaseControl.PointToClient(ptMouse);
				Cell cell = helpSupportGrid.HitTest(pt);

				if (cell != null)
				{
					if (cell.AssociatedRow.Identifier == AreaDescription.DefaultRow)
					{	
						return "FRAMEWORK_GRID_DEFAULTROW";
					}

					CellDescription cellDesc = cell.CellData;
					if (cellDesc != null)
					{
						ObjectAttribute attrib = cellDesc.Content as ObjectAttribute;
						if (attrib != null)
						{
							string prop = attrib.MemberName;
							if (attrib.ReferringObject is IHmiObject)
							// e.g. support of Groups, Servers, Variables, Data Types, Libraries
							{
								IHmiObject hmiObj = ((IHmiObject)attrib.ReferringObject).BaseHmiObject;
								string typeString = hmiObj.GetType().ToString();
								if (prop == null || string.Empty == prop)
								{
									key = typeString + "_" + hmiObj.Name;
								}
								else
								{
									key = typeString + "_" + prop;
								}
							}
							else // not handled (up to now), e.g. r/o text
							{
								// Referring objects that are not HMI objects are not unwrapped, so
								// their own type name forms the key.
								key = attrib.ReferringObject.GetType().ToString() + "_" + prop;
							}
						}
					}
				}
			}

			return key;
		}

		/// <summary>
		/// The name column returns the shown cell value; any other attribute cell returns the
		/// localized display name of the base HMI object; the result is null when nothing suitable
		/// is hit.
		/// </summary>
		string IHmiHelpObjectSupport.GetHelpString(object sender, Point ptMouse)
		{
			string displayName = null;

			if (helpSupportGrid != null)
			{
				Point pt = helpSupportGrid.BaseControl.PointToClient(ptMouse);
				Cell cell = helpSupportGrid.HitTest(pt);

				if (cell != null)
				{
					CellDescription cellDesc = cell.CellData;
					if (cellDesc != null)
					{
						ObjectAttribute attrib = cellDesc.Content as ObjectAttribute;
						if (attrib != null)
						{
							// if we are just displaying a name
							if (attrib.MemberName == NameColumnIdentifier)
							{
								displayName = attrib.ReadAttribute().ToString();
							}
							// if we are displaying an object
							else 
							{
								IHmiObject hmiObj = attrib.ReferringObject as IHmiObject;
								if (hmiObj != null)
								{
									hmiObj = hmiObj.BaseHmiObject;
									displayName = hmiObj.DisplayNameLocalized;
								}
							}
						}
					}
				}
			}

			return displayName;
		}

		string IHmiHelpObjectSupport.HelpFile(object sender)
		{
			return null; // not supported
		}

		string IHmiHelpObjectSupport.GetActualValue(object sender, string key)
		{
			return null;
		}

		/// <summary>
		/// Works only for a single-cell selection. The nested loops return on their first pass, so
		/// the result is the first column and row of the last selection area. It is Rectangle.Empty
		/// when that column is not visible or the row is not found.
		/// </summary>
		Rectangle IHmiHelpObjectSupport.GetHelpObjectRectangle(object sender)
		{
			Rectangle rect = Rectangle.Empty;

			if (helpSupportGrid != null)
			{
				Selection selection = helpSupportGrid.Selection;
				if (selection != null && selection.IsSingleCellSelectionArea)
				{
					AreaDescription area = selection.Last;
					if (area != null)
					{
						IAreaData data = helpSupportGrid.GridData.RetrieveAreaData(area);
						if (data != null)
						{
							string[] cols = area.ColumnIdentifiers;
							foreach (string colId in cols)
							{
								object[] rows = area.RowIdentifiers;
								foreach (object rowId in rows)
								{
									object val = data[colId, rowId];

									// COLUMN
									Column column = helpSupportGrid.VisibleColumns[colId];
									if (column == null)
									{
										return rect;
									}
									int x = column.XOffset;
									int width = column.Width;

									// ROW
									Row row = helpSupportGrid.Rows[rowId];
									if (row == null)
									{
										return rect;
									}
									int y = row.YOffset;
									int height = row.Height;

									// A width or height of -1 means the default size, so the
									// grid-wide ColumnWidth or RowHeight is used instead.
									if (width == -1)
									{
										width = helpSupportGrid.ColumnWidth;
									}

									if (height == -1)
									{
										height = helpSupportGrid.RowHeight;
									}

									rect = new Rectangle(x, y, width, height);
									return rect;
								}
								// Reached only when the area has no rows; it stops after the first
								// column and leaves the rectangle empty.
								break;
							}
						}
					}
				}
			}
			return rect;
		}

		#endregion interface IHmiHelpObjectSupport

		#region Overwritings and private implements

		/// <summary>
		/// The steps run in a set order: events are unhooked while grid1 and its bodies still
		/// exist, help is unregistered before its grid reference is dropped, and the view data is
		/// released last.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				UnHookGridEvents();

                if(helpSupportGrid!=null)
                {
                    UnregisterBodyHelpSupport(helpSupportGrid);
                    helpSupportGrid = null;
                }

				if (grid1 != null)
				{
					grid1.Dispose();
					grid1 = null;
				}

                if(viewData!=null)
                    DisposeViewData();
			}

			base.Dispose( disposing );
		}

        /// <summary>
		/// Will be called by the framework just before this control is shown.
		/// </summary>
		/// <param name="typeContext">the context of this HMI object</param>
		/// <param name="context">Framework context</param>
		/// <param name="value">the current value for this object</param>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			base.Start(typeContext, context, value);

			if (!isInitialized)
			{
				device = GetDeviceOfSelectedObject(typeContext.Instance);
				ResetViewData(device, context);
				isInitialized = true;
			}
		}

        /// <summary>
        /// Returns the first grid body when one exists, so callers of BaseControl get the control
        /// that takes input; otherwise it returns the base implementation.
        /// </summary>
        public override Control BaseControl
        {
            get
            {
                if (grid1 != null && grid1.Bodies.Count > 0)
                    return grid1.Bodies[0] as Control;
                else
                    return base.BaseControl;
            }
        }

        /// <summary>
        /// The grid starts with no data and a user-defined layout; DoGridSetup later switches it to
        /// a single body with a top column header.
        /// </summary>
        private void InitializeComponent()
        {
            this.grid1 = new Grid();
            this.SuspendLayout();
            // 
            // grid1
            // 
            this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid1.GridData = null;
            this.grid1.Name = "grid1";
            this.grid1.RowHeight = 20;
            this.grid1.ScrollerThickness = 0;
            this.grid1.ScrollMode = ScrollMode.Auto | ScrollMode.NoGap;
            this.grid1.Size = new System.Drawing.Size(200, 160);
            this.grid1.StockLayout = StockLayout.UserDefinedLayout;
            this.grid1.TabIndex = 0;
            // 
            // GridCheckListText
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.grid1});
            this.Name = "GridCheckListText";
            this.Size = new System.Drawing.Size(200, 160);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// The given selectged object could be an IHmiObject, an component or none of that.
		/// If it exists, the device will be returned, if not null will be returned.
		/// </summary>
		/// <param name="selectedObject">The selected object</param>
		/// <returns>The device to the selected object or null, if no suitable first fugure is found</returns>
		private IHmiObject GetDeviceOfSelectedObject(object selectedObject)
		{
			// Tries three routes in turn: the Device of an IHmiObject, then the Device of the
			// HmiObject held by an IComponent's IUtahSite, then, if still null, an IHmiDevice
			// service from an IServiceProvider. A null input returns null.
			IHmiObject device = null;
			if (selectedObject != null)
			{
				if (selectedObject is IHmiObject)
				{
					device = (selectedObject as IHmiObject).Device;
				}
				else if (selectedObject is IComponent)
				{
					IUtahSite site = (((IComponent)selectedObject).Site) as IUtahSite;
					if (site != null)
					{
						IHmiObject sitedObject = site.HmiObject;
						if (sitedObject != null)
						{
							device = sitedObject.Device;
						}
					}
				}

				if (device == null && selectedObject is IServiceProvider)
				{
					device = ((IServiceProvider)selectedObject).GetService(typeof(Siemens.Welrator.Hmi.Utah.Device.IHmiDevice)) as IHmiObject;
				}
			}
			return device;
		}

		/// <summary>
		/// Handlers go on the first body's base control, the same control that HitTest coordinates
		/// in GridOnMouseDown refer to.
		/// </summary>
		private void HookGridEvents()
		{
			if (grid1 != null && grid1.Bodies.Count > 0)
			{
				grid1.Bodies[0].BaseControl.MouseDown += new MouseEventHandler(GridOnMouseDown);
				grid1.Bodies[0].BaseControl.KeyDown += new KeyEventHandler(GridOnKeyDown);
				grid1.Bodies[0].BaseControl.SizeChanged += new EventHandler(GridOnSizeChanged);
			}
		}

        private void UnHookGridEvents()
        {
            if (grid1 != null && grid1.Bodies.Count > 0)
            {
            	// Removing with new delegate instances works because delegates compare equal by
            	// target and method.
            	grid1.Bodies[0].BaseControl.MouseDown -= new MouseEventHandler(GridOnMouseDown);
				grid1.Bodies[0].BaseControl.KeyDown -= new KeyEventHandler(GridOnKeyDown);
				grid1.Bodies[0].BaseControl.SizeChanged -= new EventHandler(GridOnSizeChanged);
            }
        }

        /// <summary>
        /// Safe to call repeatedly; DoConnectViewData calls it before every reconnect, so the old
        /// view data is released.
        /// </summary>
        private void DisposeViewData()
		{
			if (viewData != null)
			{
				viewData.Dispose();
				viewData = null;
			}
		}

        // sets these properties after the grid has been created.
		private void SetGridLayout()
		{
			if (grid1.Bodies.Count > 0)
			{
				grid1.Bodies[0].AllowAutoFillout = false;
				grid1.Bodies[0].AllowDrag = false;
				grid1.Bodies[0].BackColor = Color.White;
				grid1.Bodies[0].BorderColor = Color.White;
				grid1.Bodies[0].BorderWidth = 1;
				grid1.Bodies[0].DefaultInputRow = false;
				grid1.Bodies[0].DisplayCategoryExpansionSymbol = true;
				grid1.Bodies[0].LockedColumnsBorderColor = Color.Empty;
				grid1.Bodies[0].MarginColor = Color.White;
				grid1.Bodies[0].MarginColorFollowsNeighbor = false;
				grid1.Bodies[0].MarginGrid = false;
				// Single-cell selection matters here: the key handler and the help rectangle both
				// read only the first cell of a selection.
				grid1.Bodies[0].SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode.SingleCell;
				grid1.Bodies[0].RightMouseButtonSelect = false;
			}

		}

		/// <summary>
		/// A click anywhere toggles only when it lands on the checkbox column; SetCheckBoxValue
		/// ignores other cells and null hits.
		/// </summary>
		private void GridOnMouseDown(object sender, MouseEventArgs args)
		{
			Point pt = new Point(args.X, args.Y);
			Cell currentCell = grid1.Bodies[0].HitTest(pt);

			SetCheckBoxValue(currentCell, CheckColumnIdentifier);
		}
			
		/// <summary>
		/// Returns true only for a cell in the given column that is not read-only. The value is
		/// negated only when it is a bool, but the cell is repainted either way. Only that cell's
		/// rectangle is invalidated, and Update paints it at once, so the new check state shows
		/// before the handler returns.
		/// </summary>
		private bool SetCheckBoxValue(Cell currentCell, string columnIdentifier)
		{
			bool bRet = false;
				
			if (currentCell != null
				&& currentCell.AssociatedColumn.Identifier == columnIdentifier
				&& currentCell.CellData.CellRestriction != HmiObjectCellDescription.CellRestrictions.ReadOnly
				)
			{
				object val = currentCell.CellData.Content.ReadAttribute();
				if (val is bool)
				{
					currentCell.CellData.Content.WriteAttribute(!((bool)val));
				}

				Rectangle rect = new Rectangle(
					currentCell.AssociatedColumn.XOffset,
					currentCell.AssociatedRow.YOffset,
					currentCell.AssociatedColumn.Width,
					currentCell.AssociatedRow.Height);
				
				grid1.Bodies[0].BaseControl.Invalidate(rect);
				grid1.Bodies[0].BaseControl.Update();
				bRet = true;
			}
				
			return bRet;
		}

		/// <summary>
		/// Space toggles the cell at the first column and first row of the first selection area,
		/// which under single-cell selection is the selected cell.
		/// </summary>
		private void GridOnKeyDown(object sender, KeyEventArgs args)
		{
			if (args.KeyCode == Keys.Space && grid1.Bodies[0].Selection != null && grid1.Bodies[0].Selection.Count > 0)
			{
				Cell currentCell = grid1.Bodies[0].Cells[grid1.Bodies[0].Selection[0].ColumnIdentifiers[0], grid1.Bodies[0].Selection[0].RowIdentifiers[0]];
				
				SetCheckBoxValue(currentCell, CheckColumnIdentifier);
			}
		}

		/// <summary>
		/// The object branch lists the device's text lists through a DeviceFilter and an
		/// ExcludeFilter, sorted by Name ascending. It needs hmiObjectColumns, which DoGridSetup
		/// fills, so it is reached only from Start after construction. Passing this as parent lets
		/// the checkbox cells reach the editor's Value.
		/// </summary>
		private void DoConnectViewData(IHmiObject selectedHmiObject, IContext context)
		{
			DisposeViewData();

			if (selectedHmiObject != null)
			{
				IHmiObjectCollection allObjects = selectedHmiObject.Device.ManagerHost[TypeResolver.TextList].GetHmiObjectCollection
					(
					null
					, new MemberSelector
					(
						new DeviceFilter(selectedHmiObject.Device, null, null)
						, new ExcludeFilter(true, true, true)
						, "Name ASC"
					)
					);

				viewData = new GridViewData(allObjects, this.hmiObjectColumns, this);
			}
			else
			{
				// The empty view data gets one column for each existing body column and no rows;
				// during construction the body has no columns yet, so it stays empty.
				ViewData emptyViewData = new ViewData();
				if (grid1 != null && grid1.Bodies != null && grid1.Bodies.Count > 0 && grid1.Bodies[0].Columns != null)
				{
					grid1.Bodies[0].ClearVisibleRows();

					foreach (Column column in grid1.Bodies[0].Columns)
					{
						emptyViewData.AddColumn(column.Identifier, column.Identifier, null, 0);
					}

				}
				this.viewData = emptyViewData;
			}
		}

		/// <summary>
		/// The new view data must be set on the body before Rebuild, or the rebuild would draw the
		/// old rows.
		/// </summary>
		private void ResetViewData(IHmiObject selectedHmiObject, IContext context)
		{
			DoConnectViewData(selectedHmiObject, context);

			grid1.Bodies[0].GridData = viewData;

			if (grid1 != null && grid1.Bodies.Count > 0)
			{
				((IGridOperation)grid1.Bodies[0]).Rebuild();
			}
		}

		/// <summary>
		/// Adds four columns in order: name, info, comment and checkbox. Their identifiers must
		/// match the first argument of each HmiObjectColumn and the CaptionItems keys used below.
		/// Header captions come from this type's resources.
		/// </summary>
		private void DoGridSetup(IContext context)
		{
			// set column setup
			grid1.StockLayout = StockLayout.TopColumnHeaderSingleBody;

            CellPainter p;
			Column column;

			p = new StringCellPainter();
			column = grid1.Bodies[0].AddColumn(p, null, NameColumnIdentifier, null);
			UtahGridAdapter.SetColumnHeaderColumnProperties(grid1.ColumnHeaders[0], column);

			p = new StringCellPainter();
			column = grid1.Bodies[0].AddColumn(p, null, RangeColumnHeader, null);
			UtahGridAdapter.SetColumnHeaderColumnProperties(grid1.ColumnHeaders[0], column);

			p = new StringCellPainter();
			column = grid1.Bodies[0].AddColumn(p, null, CommentColumnIdentifier, null);
			UtahGridAdapter.SetColumnHeaderColumnProperties(grid1.ColumnHeaders[0], column);

			// Checkbox column
			p = new CheckBoxCellPainter();
			column = grid1.Bodies[0].AddColumn(p, null, CheckColumnIdentifier, null);
			UtahGridAdapter.SetColumnHeaderColumnProperties(grid1.ColumnHeaders[0], column);

			// Widths are set as soon as the columns exist; later resizes of the body repeat this
			// through GridOnSizeChanged.
			SetColumnsWidth(grid1.Bodies[0]);

			// create hmi object columns
			hmiObjectColumns = new HmiObjectColumn[4];
			hmiObjectColumns[0] = new HmiObjectColumn(NameColumnIdentifier, NameColumnIdentifier);
			hmiObjectColumns[1] = new HmiObjectColumn(RangeColumnHeader, RangeColumnIdentifier);
			hmiObjectColumns[2] = new HmiObjectColumn(CommentColumnIdentifier, CommentColumnIdentifier);
			hmiObjectColumns[3] = new HmiObjectColumn(CheckColumnIdentifier, CheckColumnIdentifier);

            ResourceManager res_man = new ResourceManager(typeof(GridCheckListText));
			if (res_man != null && grid1.ColumnHeaders.Count > 0)
			{
				string title = (string)res_man.GetObject("Display_DisplayNameLocalized");
				grid1.ColumnHeaders[0].CaptionItems[NameColumnIdentifier, 0].Content.WriteAttribute(title);

				title = (string)res_man.GetObject("Display_Info");
				grid1.ColumnHeaders[0].CaptionItems[RangeColumnHeader, 0].Content.WriteAttribute(title);

				title = (string)res_man.GetObject("Display_Comment");
				grid1.ColumnHeaders[0].CaptionItems[CommentColumnIdentifier, 0].Content.WriteAttribute(title);

				title = (string)res_man.GetObject("Display_ToBeExported");
				grid1.ColumnHeaders[0].CaptionItems[CheckColumnIdentifier, 0].Content.WriteAttribute(title);
			}
		}

		/// <summary>
		/// Widths are recomputed only when the sender implements IGrid.
		/// </summary>
		private void GridOnSizeChanged(object sender, EventArgs args)
		{
			IGrid grid = sender as IGrid;
			if (grid != null)
			{
				SetColumnsWidth(grid);
			}
		}

		/// <summary>
		/// The three text columns share what is left of the first body's width after the scroller
		/// thickness and the fixed checkbox width. For example, a width of 400 with no scroller
		/// gives (400-0-100)/3 = 100 each; 401 also gives 100 because integer division drops the
		/// rest. The measured width always comes from grid1, whatever grid is passed. The layout
		/// properties are applied even when grid is null.
		/// </summary>
		private void SetColumnsWidth(IGrid grid)
		{
			if (grid != null)
			{
				if (grid.Columns[NameColumnIdentifier] != null)
				{
					grid.Columns[NameColumnIdentifier].Width = (grid1.Bodies[0].BaseControl.Width - grid1.Bodies[0].ScrollerThickness - CheckColumnWidth)/3;
				}
				if (grid.Columns[RangeColumnHeader] != null)
				{
					grid.Columns[RangeColumnHeader].Width = (grid1.Bodies[0].BaseControl.Width - grid1.Bodies[0].ScrollerThickness - CheckColumnWidth)/3;
				}
				if (grid.Columns[CommentColumnIdentifier] != null)
				{
					grid.Columns[CommentColumnIdentifier].Width = (grid1.Bodies[0].BaseControl.Width - grid1.Bodies[0].ScrollerThickness - CheckColumnWidth)/3;
				}
				if (grid.Columns[CheckColumnIdentifier] != null)
				{
					grid.Columns[CheckColumnIdentifier].Width = CheckColumnWidth;
				}
			}
			
			UtahGridAdapter.SetUtahGridLayoutProperties(grid1, true);
		}

		/// <summary>
		/// Attaches a control for help support, if there is a helpsystem.
		/// </summary>
		/// <param name="grid">Grid to attach</param>
		private void AttachHelpSupport(IGrid grid)
		{
			if (grid != null)
			{
				this.helpSupportGrid = grid;
				RegisterBodyHelpSupport(this, grid);
			}
		}

		/// <summary>
		/// Registration of body to calling control's help system
		/// </summary>
		/// <param name="helpSupportBody">Interface pointer to body object for help purposes</param>
		/// <param name="grid">Grid the body is located in</param>
		private void RegisterBodyHelpSupport(object helpSupportBody, IGrid grid)
		{
			// Registers once at most, and only when a help system exists; otherwise the flag stays
			// false and a later call tries again.
			if (!bodyHelpSupportRegistered)
			{
				IHmiHelp helpSys = HelpIDResolver.GetInstance().IHelp;
				if (helpSys != null
					&& helpSupportBody != null && grid != null)
				{
					helpSys.RegisterHelpInterface(helpSupportBody, grid.BaseControl);
					bodyHelpSupportRegistered = true;
				}
			}
		}

		/// <summary>
		/// Unregistration of body to calling control's help system
		/// </summary>
		/// <param name="grid">Grid the body is located in</param>
		private void UnregisterBodyHelpSupport(IGrid grid)
		{
			if ( bodyHelpSupportRegistered )
			{
				IHmiHelp helpSys = HelpIDResolver.GetInstance().IHelp;
				if ( helpSys != null && grid != null )
				{
					helpSys.UnregisterHelp(grid.BaseControl);
				}
			}

			// Cleared in every case, so the next RegisterBodyHelpSupport call will register again.
			bodyHelpSupportRegistered = false;
		}

		#endregion Overwritings and private implements

        /// <summary>
        /// Replaces only the checkbox column's cells with a CheckColumnObjectAttribute. It casts
        /// each row object to IHmiTextList, which holds because the collection comes from the text
        /// list manager.
        /// </summary>
        class GridViewData : HmiObjectViewData
        {
            private GridCheckListText parent;

			public GridViewData(IHmiObjectCollection collection, HmiObjectColumn[] columns, GridCheckListText parent) : base(collection, columns)
			{
                this.parent = parent;
			}

			protected override CellDescription GetCellDescription(string colIdent, object rowIdent)
			{
                if (colIdent == CheckColumnIdentifier)
                {
                    return new CellDescription(
                            new CheckColumnObjectAttribute((IHmiTextList)ConvertToIHmiObject(rowIdent), parent));
                }

                return base.GetCellDescription(colIdent, rowIdent);
			}

            private class CheckColumnObjectAttribute : ObjectAttribute
            {
                private GridCheckListText parent;

                public CheckColumnObjectAttribute(IHmiTextList referingObject, GridCheckListText parent) : base(referingObject, string.Empty)
                {
                    this.parent = parent;
                }

                /// <summary>
                /// If Value is not a SortedList, such as null or another type, every box shows
                /// checked; otherwise a box is checked only when the text list's ToString key is
                /// present.
                /// </summary>
                public override object ReadAttribute()
                {
                    SortedList<string, IHmiTextList> selectedTables = parent.Value as SortedList<string, IHmiTextList>;
                    return selectedTables == null || selectedTables.ContainsKey(referringObject.ToString());
                }

                /// <summary>
                /// Edits the parent's Value list in place: it adds the list when set and the key is
                /// absent, and removes it when cleared and the key is present. Any other case, or a
                /// Value that is not a SortedList, changes nothing, so the box keeps reading
                /// checked.
                /// </summary>
                public override void WriteAttribute(object obj)
                {
                    bool set = (bool)obj;
                    SortedList<string, IHmiTextList> selectedTables = parent.Value as SortedList<string, IHmiTextList>;

                    if(selectedTables != null)
                    {
                        int index = selectedTables.IndexOfKey(referringObject.ToString());

					    if(index >= 0) 
					    {
						    if(set == false)
							    selectedTables.RemoveAt(index);
					    }
					    else
					    {
						    if(set)
							    selectedTables.Add(referringObject.ToString(), (IHmiTextList)referringObject);						
					    }
				    }
			    }
            }
        }
	}
}
