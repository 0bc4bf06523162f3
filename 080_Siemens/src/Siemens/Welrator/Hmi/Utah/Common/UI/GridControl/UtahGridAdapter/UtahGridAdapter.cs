/*
 * Binds a grid made of a body, a row header and a column header to an array of column
 * descriptions, and keeps the two in step. Setup stores the grid, manager and resources, applies
 * the theme, restores persisted settings, adds or removes columns per device and hooks events
 * last. Header and body column changes flow back into the descriptions, which Dispose writes out
 * when persistency is on. Mouse, Apps-key and selection events record the grid part and selection
 * under the context menu, and OnCommand routes edit and column-hide commands using that recorded
 * area to lazily created helpers.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Siemens.Welrator.Hmi.Utah.Device;

using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Framework.Serialization;

using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.ControlID;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using ResourceManager = System.Resources.ResourceManager;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
	public class UtahGridAdapter : IDisposable, ICommandTarget
    {
        #region Static Constructor
        /// <summary>
        /// Routes the data-binding layer's GridDebug hooks to this class. The Assert and WriteLine
        /// handlers here have empty bodies, so debug checks and trace lines from that layer are
        /// dropped, while log messages go to the error service's log file. As a static constructor
        /// it runs once, before the first instance or static member of the adapter is used.
        /// </summary>
        static UtahGridAdapter()
        {
            Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.GridDebug.AssertMethod =
                new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.GridDebug.AssertHandler(Assert);
            Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.GridDebug.AssertWithTextMethod =
                new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.GridDebug.AssertWithTextHandler(Assert);
            Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.GridDebug.WriteLineMethod =
                new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.GridDebug.WriteLineHandler(WriteLine);
            Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.GridDebug.AddMessageToLogFileMethod =
                new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.GridDebug.AddMessageToLogFileHandler(
                Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile);
        }
        public static void Assert(bool test)
        {
        }
        public static void Assert(bool test, string text)
        {
        }
        public static void WriteLine(string text)
        {

        }
        #endregion Static Constructor


        #region Column Description Args

        /// <summary>
        /// Payload of ColumnDescriptionCreatedEvent; handlers receive the freshly appended
        /// description and may replace its CellPainter and CellEditor, which OnColumnInserted then
        /// copies onto the grid column.
        /// </summary>
        public class ColumnDescriptionCreatedEventArgs
		{
			#region Fields

			private ColumnDescription columnDescription;

			#endregion Fields


			public ColumnDescription ColumnDescription
			{
				get {return columnDescription;}
			}


			public ColumnDescriptionCreatedEventArgs(ColumnDescription columnDescription)
			{
				this.columnDescription = columnDescription;
			}
		}

        /// <summary>
        /// Payload of ContextMenuActivateEvent: the selection current when the menu opened (or the
        /// single clicked cell when there was none) and the grid part owning the menu, which is
        /// null for a menu that is not one of the adapter's three.
        /// </summary>
        public class ContextMenuActivateEventArgs : EventArgs
        {
            #region Fields

            private Selection selectionArea;
            private IGrid grid;

            #endregion Fields


            public Selection SelectionArea
            {
                get { return selectionArea; }
            }

            public IGrid Grid
            {
                get { return grid; }
            }


            public ContextMenuActivateEventArgs(Selection selectionArea, IGrid grid)
            {
                this.selectionArea = selectionArea;
                this.grid = grid;
            }
        }
		#endregion Column Description Args


		#region Fields

		/// <summary>
		/// Appended to a column identifier to form the resource key of its header caption, e.g.
		/// identifier Name looks up NameCaption.
		/// </summary>
		public const string CaptionSuffix = "Caption";


		/// <summary>
		/// Resource manager for this class's own resources, handed to the help helpers; distinct
		/// from resourceManager, which supplies column captions, and from the private
		/// ResourceManager property, which is the context's menu resource service.
		/// </summary>
		protected ResourceManager myResourceManager;


		private ITransactionHost transactionHost;


		/// <summary>
		/// Only property descriptors of exactly this type become dynamic columns; subclasses do not
		/// match.
		/// </summary>
		private Type dynamicPropertyDescriptorType;


		/// <summary>
		/// Column descriptions in display order. The array is replaced rather than resized when a
		/// column is added (OnColumnInserted) or removed (OnColumnDeleted), and reordered in place
		/// when the user moves a header column.
		/// </summary>
		private ColumnDescription[] columns;
		/// <summary>
		/// Template copied for columns that have no description of their own, such as dynamic
		/// property columns and columns inserted from the grid.
		/// </summary>
		private ColumnDescription substituteColumnDescription = new ColumnDescription("", 0);

		private IGrid					grid;
		/// <summary>
		/// Grid part whose window handle carries the automation ID and test info: the column header
		/// if present, else the body, else the whole grid.
		/// </summary>
		private IGrid					autoTestGrid;

		private string autoTestID;

		protected bool persistency;

		protected ResourceManager		resourceManager;
		protected IHmiObjects			manager;

		protected bool					markLockedColumns = true;
		/// <summary>
		/// Pushed to the body's AllowAutoFillout during Setup and whenever AutoFillout is set.
		/// </summary>
		protected bool					autoFillout = true;

		/// <summary>
		/// When true, columns are shown or hidden by comparing prototype properties with the device
		/// proxy's, columns are placed by description order instead of appended, and device type
		/// changes rebuild the grid.
		/// </summary>
		protected bool					deviceDependent = true;

		/// <summary>
		/// Property sets compared by ColumnDisplayCheck; both are cleared outside device-dependent
		/// mode.
		/// </summary>
		protected PropertyDescriptorCollection deviceIndependentProperties;
		protected PropertyDescriptorCollection deviceDependentProperties;

		/// <summary>
		/// Handle of the containing project object; the device proxy is only looked up while it is
		/// not Empty.
		/// </summary>
		protected HmiObjectHandle		parent = HmiObjectHandle.Empty;

		protected ContextMenuModes		columnHeaderContextMenuMode;
		protected ContextMenuModes		rowHeaderContextMenuMode;
		protected bool					expandCollapseMenuItems;
		protected ContextMenuModes		bodyContextMenuMode;

		protected IContextMenuResource	columnHeaderContextMenu;
		protected IContextMenuResource	rowHeaderContextMenu;
		protected IContextMenuResource	bodyContextMenu;

		/// <summary>
		/// Recorded by SetContextGridAndArea: the single cell under the mouse, the whole selection
		/// of the clicked grid part, and that part itself. Command handlers and menu updates act on
		/// these rather than on the live selection.
		/// </summary>
		protected Selection				contextMenuCellArea;
		protected Selection				contextMenuArea;
		protected IGrid					contextMenuGrid;

        protected PersistencySupport persistencySupport;

        private IEventManager eventManager;

        protected IContext context;

        /// <summary>
        /// Public fields behind UndoSupport and ReproductionSupport; assigning them directly skips
        /// the properties' disposal of the previous helper.
        /// </summary>
        public UndoSupport undoSupport;
		public CopyPasteDragDropSupport reproductionSupport;

        /// <summary>
        /// Kept so UnhookEvents removes exactly the delegates HookEvents added; null means not
        /// subscribed.
        /// </summary>
        protected DeviceTypeChangeEventHandler deviceTypeChangeEventHandler;

        protected HmiObjectEventHandler cultureChangedEventHandler;

        /// <summary>
        /// Guard flags so each help interface is registered with the help service at most once per
        /// control; the Unregister methods reset them.
        /// </summary>
        private bool bodyHelpSupportRegistered = false;
        private bool columnHeaderHelpSupportRegistered = false;

        protected bool isDisposed;

        /// <summary>
        /// Read when HookEvents runs and in SetSortOrderForColumn; turning it on after Setup does
        /// not hook the header's sort event.
        /// </summary>
        protected bool sortable = false;

        protected bool columnHiding = false;

        /// <summary>
        /// Read only during Setup: when set beforehand, the adapter adds itself as ICommandTarget
        /// service to the body and both headers.
        /// </summary>
        protected bool registerICommandTargetAtGrids = false;
        /// <summary>
        /// Optional outside command handler that OnCommand consults before its own switch.
        /// </summary>
        private ICommandTarget commandTarget = null;

        protected bool keyboardSupportRegistered = false;

        /// <summary>
        /// Empty is a not-yet-created sentinel: the getters create the helper only while the field
        /// holds Empty, not after it has been set to null.
        /// </summary>
        protected KeyboardSupport keyboardSupport = KeyboardSupport.Empty;

        protected QuickNavigateSupport quickNavigateSupport = QuickNavigateSupport.Empty;

        private IHmiHelpObjectSupport helpSupportBody = null;
        private IHmiHelpObjectSupport helpSupportColumnHeader = null;

		#endregion Fields


        #region Constructors

        /// <summary>
        /// Stores the inputs only; grid, manager and resources arrive through Setup. The context
        /// passed here is what the private ResourceManager property queries, so with a null context
        /// the Prepare methods build no context menus.
        /// </summary>
        public UtahGridAdapter(IContext context, ColumnDescription[] columns, string autoTestID)
		{
            this.context = context;
            myResourceManager = new ResourceManager(typeof(UtahGridAdapter));
			this.columns = columns;
			this.autoTestID = autoTestID;
        }

        /// <summary>
        /// Each further overload chains to a shorter one and adds one option, so all run the base
        /// constructor first.
        /// </summary>
        public UtahGridAdapter(IContext context, ColumnDescription[] columns, string autoTestID, Type dynamicPropertyDescriptorType)
            : this(context, columns, autoTestID)
		{
			this.dynamicPropertyDescriptorType = dynamicPropertyDescriptorType;
		}

        public UtahGridAdapter(IContext context, ColumnDescription[] columns, string autoTestID, Type dynamicPropertyDescriptorType, ITransactionHost transactionHost)
            : this(context, columns, autoTestID, dynamicPropertyDescriptorType)
		{
			this.transactionHost = transactionHost;
		}

        /// <summary>
        /// This chain skips the transaction host overload, so these constructors leave
        /// transactionHost null until the public Setup supplies it.
        /// </summary>
        public UtahGridAdapter(IContext context, ColumnDescription[] columns, string autoTestID, Type dynamicPropertyDescriptorType, bool sortable) : this(context,columns,autoTestID,dynamicPropertyDescriptorType)
		{
			this.sortable = sortable;
		}

        /// <summary>
        /// Copied onto each column by SetupColumn; changing ReadOnly later does not touch columns
        /// already set up.
        /// </summary>
        protected bool readOnly = false;

        public UtahGridAdapter(IContext context, ColumnDescription[] columns, string autoTestID, Type dynamicPropertyDescriptorType, bool sortable, bool readOnly):this(context,columns,autoTestID,dynamicPropertyDescriptorType,sortable)
        {
            this.readOnly = readOnly;
        }

		#endregion Constructors


		#region Simple Accessors

		public ITransactionHost TransactionHost
        {
			get{return transactionHost;}
		}
		
		/// <summary>This read-only property returns the column type of dynamic properties.</summary>
		public Type DynamicPropertyDescriptorType
        {
			get{return dynamicPropertyDescriptorType;}
		}

		/// <summary>
		/// Position-based access to the description array; an index outside 0..ColumnCount-1 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public ColumnDescription this[int colIdx]
        {
			get{return columns[colIdx];}
		}

		/// <summary>
		/// Linear search by property name with ordinal, case-sensitive comparison; returns the
		/// first match, or null when no description has that name.
		/// </summary>
		public ColumnDescription this[string columnIdent]
        {
			get
			{
				foreach(ColumnDescription c in columns)
				{
					if(c.PropertyName.Equals(columnIdent))
						return c;
				}
				return null;
			}
		}

		public ColumnDescription SubstituteColumnDescription
        {
			get{return substituteColumnDescription;}
		}

        public int ColumnCount
        {
            get { return columns.Length; }
        }

        public IGrid AssociatedGrid
        {
            get { return grid; }
        }

		public IGrid AutotestGrid
        {
			get{return autoTestGrid;}
		}

		public string AutoTestID
        {
			get{return autoTestID;}
		}
		/// <summary>
		/// Body, ColumnHeader and RowHeader each return the first part of their kind from the grid,
		/// and null before Setup or when the grid has none; members call them repeatedly rather
		/// than caching them.
		/// </summary>
		public IGrid Body
        {
			get
            {
                if (grid != null && grid.Bodies != null && grid.Bodies.Count > 0)
                {
                    return grid.Bodies[0];
                }
                return null;
			}
		}
        public IGridColumnHeader ColumnHeader
        {
            get
            {
                if (grid != null && grid.ColumnHeaders != null && grid.ColumnHeaders.Count > 0)
                {
                    return grid.ColumnHeaders[0];
                }
                return null;
            }
        }
		public IGridRowHeader RowHeader
        {
			get
            {
                if (grid != null && grid.RowHeaders != null && grid.RowHeaders.Count > 0)
                {
                    return grid.RowHeaders[0];
                }
                return null;
			}
		}

        #endregion Simple Accessors


		#region Column Manipulation

        /// <summary>
        /// Looks up the caption in the resource manager given to Setup under identifier plus
        /// CaptionSuffix and writes it into the header's caption cell in row 0. A missing resource
        /// set is swallowed and a missing key yields null, so in both cases the existing caption
        /// stays.
        /// </summary>
        protected void SetColumnHeaderColumnCaption(Column col)
        {
            if (resourceManager != null && ColumnHeader != null)
            {
                string captionString = null;
                try
                {
                    captionString = resourceManager.GetString(
                        col.Identifier + CaptionSuffix);
                }
                catch (MissingManifestResourceException) {	/* Caption is missing, so use default value */ }
                if (captionString != null)
                {
                    ColumnHeader.CaptionItems[col.Identifier, 0].Content.WriteAttribute(captionString);
                }
            }
        }

        /// <summary>
        /// Gives the header column with the same identifier a new header painter with the themed
        /// header back colour; static so it works on any header grid, and does nothing when that
        /// grid or column is absent.
        /// </summary>
        public static void SetColumnHeaderColumnProperties(IGrid columnHeader, Column col)
        {
            if (columnHeader != null)
            {
                Column colHeaderCol = columnHeader.Columns[col.Identifier];
                if (colHeaderCol != null)
                {
                    UtahColumnHeaderPainter colHeaderPainter = new UtahColumnHeaderPainter();
                    colHeaderPainter.CellBackColor = Colors.GridColumnHeaderCellBackColor;
                    colHeaderCol.Painter = colHeaderPainter;
                }
            }
        }

        /// <summary>
        /// set Reaonly status for column from adapter status.
        /// </summary>
        /// <param name="column"></param>
        private void SetReadOnlyForColumn(Column column)
        {
            if (column.ReadOnly != ReadOnly)
            {
                column.ReadOnly = ReadOnly;
            }
        }
		
        /// <summary>
        /// With sorting on and a description found, empty sort conditions are first filled with the
        /// identifier plus ASC or DESC, e.g. Name ASC. For a sortable description the header column
        /// is set to the opposite of the stored order, then OnSortedChangeEvent flips it back:
        /// stored Ascending becomes Descending here and Ascending there, so the saved order is
        /// re-applied with its sorter string. A stored None leaves the column unsorted.
        /// </summary>
        public void SetSortOrderForColumn(Column col)
        {
            if (Sortable)
            {
                ColumnDescription columnDescription = this[col.Identifier];
                if (columnDescription != null)
                {
                    //find out the SortDirection
                    string identifier = col.Identifier;
                    if (manager != null)
                    {
                        PropertyDescriptorCollection deviceIndependentProperties = TypeDescriptor.GetProperties(manager.GetHmiPrototype());
                    }
                    if (columnDescription.SortConditionAsc.Equals(""))
                    {
                        columnDescription.SortConditionAsc = identifier + " ASC";
                    }
                    if (columnDescription.SortConditionDesc.Equals(""))
                    {
                        columnDescription.SortConditionDesc = identifier + " DESC";
                    }
                    if (columnDescription.Sortable)
                    {
                        //column is sortable -> change sortorder
                        if (ColumnHeader != null)
                        {
                            // Switches to the header's own Column object, because
                            // OnSortedChangeEvent resets every header column that is not the one
                            // passed in.
                            col = ColumnHeader.Columns[col.Identifier];
                        }
                        switch (columnDescription.SortOrder)
                        {
                            case Column.ColumnSortOrder.Ascending:
                                {
                                    col.SortOrder = Column.ColumnSortOrder.Descending;
                                    OnSortedChangeEvent(col, new EventArgs());
                                }
                                break;
                            case Column.ColumnSortOrder.Descending:
                                {
                                    col.SortOrder = Column.ColumnSortOrder.Ascending;
                                    OnSortedChangeEvent(col, new EventArgs());
                                }
                                break;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Copies layout from the description: a negative Width keeps the grid's width, LeftPinned
		/// locks the column, Hidden hides it, and the column group is taken only for unpinned
		/// columns. Requires a description for the identifier, since the indexer returns null
		/// otherwise.
		/// </summary>
		protected void SetBasicColumnProps(Column column)
		{
			ColumnDescription columnDescription = this[column.Identifier];

			if ( columnDescription.Width >= 0)
			{
				column.Width = columnDescription.Width;
			}
			column.Lock     = columnDescription.LeftPinned;
			column.Visible  = !columnDescription.Hidden;
            if (!columnDescription.LeftPinned)
			{
                column.ColumnGroupIdentifier = columnDescription.ColumnGroupIdentifier;
			}
        }
        
        /// <summary>
        /// Adds a column for each prototype property whose descriptor is of
        /// dynamicPropertyDescriptorType and passes ColumnDisplayCheck, and removes from the
        /// display those that fail it. Nothing happens without a manager, and the body must exist.
        /// OnColumnInserted is called directly so the new column gets a description appended to
        /// columns and its setup applied.
        /// </summary>
        private void AddColumnsForDynamicProperties()
        {
            if (manager != null)
            {
                IHmiObject prototype = manager.GetHmiPrototype();
                IContext contextObj = (context != null) ? context : prototype.Context;
                PropertyDescriptorCollection devDependentCollection = TypeDescriptor.GetProperties(prototype);
                foreach (PropertyDescriptor dynProperty in devDependentCollection)
                {
                    // GetType().Equals is an exact type test; with a null
                    // dynamicPropertyDescriptorType no property matches.
                    if (dynProperty.GetType().Equals(this.dynamicPropertyDescriptorType))
                    {
                        string columnIdent = dynProperty.Name;
                        if (this.ColumnDisplayCheck(columnIdent))
                        {
                            if (this.Body.Columns[columnIdent] == null)
                            {
                                // Each dynamic column is created from its own copy of the
                                // substitute description with only its property name set. The copy keeps
                                // the substitute's painter and editor, so default ones are replaced by ones
                                // bound to this property.
                                ColumnDescription dynColumnDescription = new ColumnDescription(this.SubstituteColumnDescription);
                                dynColumnDescription.PropertyName = dynProperty.Name;
                                dynColumnDescription.CellPainter = this.SubstituteColumnDescription.CellPainter;
                                dynColumnDescription.CellEditor = this.SubstituteColumnDescription.CellEditor;
                                Column column = this.AddColumnAtRightLocation(dynColumnDescription, !this.DeviceDependent);
                                this.OnColumnInserted(this, new ColumnCountChangeEventArgs(column, false));
                            }
                        }
                        else
                        {
                            if (this.Body.Columns[columnIdent] != null)
                            {
                                this.DeleteColumn(columnIdent, true);
                            }
                        }
                    }
                }
            }
        }

        #endregion Column Manipulation


		#region Adapter and Painter Configuration
		
		#region UTAH Grid Layout

		/// <summary>
		/// Read by Setup when the theme is applied; changing it afterwards has no effect until the
		/// layout is applied again.
		/// </summary>
		public bool MarkLockedColumns
        {
			get{return markLockedColumns;}
			set{markLockedColumns = value;}
		}

		/// <summary>
		/// Applies theme colours and fonts to every body, column header and row header; the
		/// locked-column border colour is set only when markLockedColumns is true. Each row header
		/// column gets a width equal to the row height and its own new painter, so calling this
		/// again replaces painters rather than sharing them.
		/// </summary>
		public static void SetUtahGridLayoutProperties(IGrid grid, bool markLockedColumns)
        {
			if(grid != null)
			{
				foreach(IGrid body in grid.Bodies)
				{
					body.BackColor 			= Colors.WindowDefault;
					body.BorderColor		= Colors.GridBorder;
					body.Font				= FontMetrics.ApplicationFont;
					body.MarginColor		= Colors.GridNoInputBackground;
					body.SelectionInProgressColor	= Colors.GridSelectMask;
                    if (markLockedColumns)
                    {
                        body.LockedColumnsBorderColor = Colors.GridBorderDark;
                    }
				} /* endforeach */
				foreach(IGridColumnHeader columnHeader in grid.ColumnHeaders)
				{
					columnHeader.SelectionInProgressColor = Colors.GridSelectMask;

                    columnHeader.BackColor      = Colors.GridColumnHeaderCellBackColor;
                    columnHeader.ForeColor 		= Colors.GridColumnHeaderForeground;
					columnHeader.Font			= FontMetrics.HeadlineFontSmall;
					columnHeader.BorderColor 	= Colors.GridBorderDark;
					columnHeader.BorderLightColor = Colors.GridBorderLight;
					columnHeader.ReorderArrowColor = Colors.GridArrow;
					columnHeader.ResizeIndicatorLineColor = Colors.GridIndicator;
					columnHeader.AllowColumnReorder = true;
					columnHeader.Lighted = true;
                    columnHeader.GapPainter = new UtahColumnHeaderPainter();
				} /* endforeach */
				foreach(IGridRowHeader rowHeader in grid.RowHeaders)
				{
					rowHeader.Font					= FontMetrics.HeadlineFontSmall;
					rowHeader.BackColor				= Colors.WindowDefault;
					rowHeader.BorderColor			= Colors.GridBorder;
					rowHeader.BorderLightColor		= Colors.GridBorderLight;
					rowHeader.SelectionInProgressColor = Colors.GridSelectMask;
					rowHeader.MarginColor			= Colors.GridNoInputBackground;
					rowHeader.MarginColorFollowsNeighbor = false;
					foreach(Column column in rowHeader.Columns)
					{
						column.Width	= rowHeader.RowHeight;
						column.Painter	= new UtahRowHeaderPainter();
					}
				} /* endforeach */
			}
		}

        /// <summary>
        /// Sets selection, invalid and read-only colours, borders and the expand/collapse glyph
        /// drawing on the painter; SetupColumn calls it for every column.
        /// </summary>
        public void SetUtahPainterAndEditorProperties(CellPainter painter, CellEditor editor)
        {
            painter.FinishedSelectionColor = Colors.GridSelectMaskDark;
            painter.InvalidBackColor = Colors.GridCellInvalidBackground;
            painter.ReadOnlyForeColor = Colors.GridCellReadOnlyForeground;
            painter.ExpandCollapseDrawMethod = new CellPainter.DrawMethodBool(GridImages.ExpandCollapseImage);
            painter.LeftBorder.Color = Colors.GridBorder;
            painter.RightBorder.Color = Colors.GridBorder;
            painter.ExpandCollapseImageColor = Colors.GridExpandCollapseColor;
        }
		
		/// <summary>
		/// Order matters: styling and caption come first, SetBasicColumnProps needs the
		/// description, SetSortOrderForColumn may re-sort and rebuild the body, and ReadOnly is
		/// applied last so the adapter-wide flag wins over earlier steps.
		/// </summary>
		protected void SetupColumn(Column column)
		{
            SetUtahPainterAndEditorProperties(column.Painter, column.Editor);
            SetColumnHeaderColumnProperties(ColumnHeader,column);
            SetColumnHeaderColumnCaption(column);
            SetBasicColumnProps(column);
            SetSortOrderForColumn(column);
            //set readonly status for column.
            SetReadOnlyForColumn(column);
		}

		#endregion UTAH Grid Layout

		#endregion Adapter and Painter Configuration


        #region eventhandlers

        /// <summary>
        /// Raised from OnColumnInserted after a description was appended for a grid column that had
        /// none.
        /// </summary>
        public event ColumnDescriptionCreatedEventHandler ColumnDescriptionCreatedEvent;

        public delegate void ColumnDescriptionCreatedEventHandler(object sender, ColumnDescriptionCreatedEventArgs args);


        /// <summary>
        /// Runs from the body's ColumnInsertedEvent once HookEvents has run, and directly for
        /// dynamic columns. For an unknown identifier it copies the substitute description, takes
        /// the column's painter and editor, and grows columns by one, e.g. three descriptions
        /// become four with the new one last. SetupColumn is applied for every non-null column.
        /// </summary>
        protected void OnColumnInserted(object sender, ColumnCountChangeEventArgs args)
        {
            if (args.Column != null)
            {
                if (this[args.Column.Identifier] == null)
                {
                    ColumnDescription colDesc = new ColumnDescription(SubstituteColumnDescription);
                    colDesc.PropertyName = args.Column.Identifier;
                    colDesc.CellPainter = args.Column.Painter;
                    colDesc.CellEditor = args.Column.Editor;
                    ColumnDescription[] newColumns = new ColumnDescription[columns.Length + 1];
                    columns.CopyTo(newColumns, 0);
                    newColumns[columns.Length] = colDesc;
                    columns = newColumns;
                    // Painter and editor are copied back only when the event has handlers;
                    // otherwise the column keeps the ones the description was built from.
                    if (ColumnDescriptionCreatedEvent != null)
                    {
                        ColumnDescriptionCreatedEvent(this, new ColumnDescriptionCreatedEventArgs(colDesc));
                        args.Column.Painter = colDesc.CellPainter;
                        args.Column.Editor = colDesc.CellEditor;
                    }
                }
                SetupColumn(args.Column);
            }
        }

		/// <summary>
		/// Removes the description only when the deletion reached the data (DatabaseAffected);
		/// display-only deletions keep it so the column can return. Later entries shift left, then
		/// the array is truncated: deleting B from [A,B,C] gives [A,C,C], then [A,C]. An unknown
		/// identifier leaves the array unchanged.
		/// </summary>
		protected void OnColumnDeleted(object sender, ColumnCountChangeEventArgs args)
		{
		    if (args.DatabaseAffected && args.Column != null)
            {
					bool found = false;
					for(int i = 0; i < columns.Length; i++)
					{
						if(found)
							columns[i-1] = columns[i];
						else if(columns[i].PropertyName.Equals(args.Column.Identifier))
							found = true;
					}
					if(found)
					{
						ColumnDescription[] newColumns = new ColumnDescription[columns.Length-1];
						Array.Copy(columns, newColumns, columns.Length-1);
						columns = newColumns;
					}
			}
        }
		#endregion eventhandlers

		#region device dependent behaviour

		/// <summary>
		/// Takes effect on the next Setup or device re-evaluation; it also decides whether new
		/// columns are placed by description order or appended.
		/// </summary>
		public bool DeviceDependent
		{
			get{return deviceDependent;}
			set{deviceDependent = value;}
		}

		/// <summary> This property sets the HmiObjectHandle holding the containing 
		/// project object of this grid. The HmiObjectHandle is used for device
		/// specifics.	</summary> 
		public HmiObjectHandle Parent
        {
			get{return parent;}
            // Also forwarded to the copy/paste helper when it already exists; one created later
            // receives parent through its constructor.
            set
            {
                parent = value;
                if (reproductionSupport != null)
                {
                    reproductionSupport.Parent = value;
                }
            }
		}

		/// <summary>
		/// Sets the device on the member selector of the body's data collection, but only when the
		/// body's data is HmiObjectViewData with a collection and a selector. Requires Body.
		/// </summary>
		protected void SetDeviceOfDataObject(IHmiObject device)
        {
			HmiObjectViewData dataObject = Body.GridData as HmiObjectViewData;
			if ((dataObject != null) && (dataObject.Collection != null))
				if (dataObject.Collection.MemberSelector != null)
					dataObject.Collection.MemberSelector.Device = device;
		}

        /// <summary>
        /// Acts only while not disposed and in device-dependent mode, and only when the changed
        /// device is the parent object's device, resolved through the manager's context. It
        /// remembers the top row, clears visible rows, re-evaluates columns, points the data at the
        /// device and rebuilds rows and caches. The old top row is restored only if it was not the
        /// default row and still has an index in the rebuilt data.
        /// </summary>
        protected virtual void OnDeviceTypeChanged(object source, DeviceTypeChangeEventArgs e)
        {
            if (!isDisposed && DeviceDependent)
            {
				IHmiObject deviceObject = null;
				
                if (manager != null)
                {
                    IHmiObject parentHmiObject = Parent.GetHmiObject(manager.Context);

                    deviceObject = (parentHmiObject != null) ? parentHmiObject.Device : null;
                }

                if (e.DeviceHmiObject.Equals(deviceObject))
                {
					object topRowId = (Body.Rows.Count > 0)
						? Body.Rows[0].Identifier : null;
                    Body.ClearVisibleRows();
					AddOrRemoveColumnsDeviceDependent();
					SetDeviceOfDataObject(deviceObject);
                    Body.Rebuild(RebuildModes.Vertically | RebuildModes.RebuildCaches);
                    if(topRowId != (object)AreaDescription.DefaultRow)
                    {
						if(Body.GridData.IndexFromRow(topRowId) >= 0)
						{
	                        Body.SetMostTopVisibleRow(topRowId);
						}
					}
                }
            }
		}
		
		/// <summary>
		/// Fills the two property sets ColumnDisplayCheck compares. Independent properties come
		/// from the manager's prototype; dependent ones come from the prototype proxy for parent,
		/// read only when parent is set and a proxy exists. Outside device-dependent mode both are
		/// cleared, which makes ColumnDisplayCheck show every column.
		/// </summary>
		protected void InitializeDeviceComparisonPropertyCollections()
        {
			if (DeviceDependent)
            {
                if (manager != null)
                {
                    deviceIndependentProperties = TypeDescriptor.GetProperties(manager.GetHmiPrototype());
                    if (parent != HmiObjectHandle.Empty)
                    {
                        IHmiObject deviceObject = manager.GetHmiPrototypeProxy(parent);
                        if (deviceObject != null)
                        {
                            deviceDependentProperties = TypeDescriptor.GetProperties(deviceObject);
                        }
                    }
                }
			}
            else
            {
                deviceIndependentProperties = null;
                deviceDependentProperties = null;
			}
        }

		/// <summary>
		/// Hides a column only when device-dependent mode is on, both sets are loaded, and the
		/// property is on the prototype but not on the device proxy. Example: prototype properties
		/// Name and Rate, proxy property Name only; Rate returns false, while Name, and any
		/// property found in neither set, return true.
		/// </summary>
		protected bool ColumnDisplayCheck(string propertyName)
        {
			bool displayColumn = true;

			if(DeviceDependent && deviceIndependentProperties != null && deviceDependentProperties != null)
			{
				if(deviceDependentProperties.Find(propertyName, false) != null)
				{
					displayColumn = true;
				}
				else if(deviceIndependentProperties.Find(propertyName, false) != null)
				{
					displayColumn = false;
				}
				else
				{
					displayColumn = true;
				}
			} 
            return displayColumn;
		}
		#endregion device dependent behaviour

		#region Context Menues

        /// <summary>
        /// Only None, Default and UserDefined are acted on by the Prepare methods; any later value
        /// is stored but leaves the current menu in place. Values after UserDefined continue the
        /// numbering implicitly from 3.
        /// </summary>
        public enum ContextMenuModes
        {
            None = 0,
            Default = 1,
            UserDefined = 2,
            ContextMenuInterface,
            Full,
            Hidden,
            PreservedMenu,
            ReadOnly,
            SetColumnVisibility,
            Standard
        }

        /// <summary>
        /// Setting a mode rebuilds that menu at once through its Prepare method; the row header and
        /// body modes work the same way.
        /// </summary>
        public ContextMenuModes ColumnHeaderContextMenuMode
        {
            get{return columnHeaderContextMenuMode;}
            set
            {
                columnHeaderContextMenuMode = value;
                PrepareColumnHeaderContextMenu();
            }
        }

        public ContextMenuModes RowHeaderContextMenuMode
        {
            get{return rowHeaderContextMenuMode;}
            set
            {
                rowHeaderContextMenuMode = value;
                PrepareRowHeaderContextMenu();
            }
        }

        /// <summary>
        /// Read by the BodyContextMenu setter and by UpdateDefaultContextItems. Set it before the
        /// body menu is assigned, because changing it later only enables or disables existing
        /// expand and collapse items and does not add them.
        /// </summary>
        public bool ExpandCollapseMenuItems
        {
            get{return expandCollapseMenuItems;}
            set{expandCollapseMenuItems = value;}
        }

        public ContextMenuModes BodyContextMenuMode
        {
            get{return bodyContextMenuMode;}
            set
            {
                bodyContextMenuMode = value;
                PrepareBodyContextMenu();
            }
        }

        public IContextMenuResource ColumnHeaderContextMenu
        {
            get{return columnHeaderContextMenu;}
            // Unhooks the popup handler from the old menu before swapping and hooks the new one,
            // so a replaced menu no longer calls OnContextMenuPopup. Only menus still assigned at
            // Dispose are released there.
            set
            {
                UnhookColumnHeaderContextMenu();
                columnHeaderContextMenu = value;
                HookColumnHeaderContextMenu();
            }
        }

        public IContextMenuResource RowHeaderContextMenu
        {
            get{return rowHeaderContextMenu;}
            set
            {
                UnhookRowHeaderContextMenu();
                rowHeaderContextMenu = value;
                HookRowHeaderContextMenu();
            }
        }

        public IContextMenuResource BodyContextMenu
        {
            get{return bodyContextMenu;}
            // Same swap as the header menus, plus the expand and collapse entries are added before
            // hooking when ExpandCollapseMenuItems is set.
            set
            {
                UnhookBodyContextMenu();
                bodyContextMenu = value;
                if (expandCollapseMenuItems)
                {
                    AddExpandCollapseMenuItems();
                }
                HookBodyContextMenu();
            }
        }

        public Selection ContextMenuCellArea
        {
            get{return contextMenuCellArea;}
        }

        public Selection ContextMenuArea
        {
            get { return contextMenuArea; }
        }

        public IGrid ContextMenuGrid
        {
            get { return contextMenuGrid; }
        }

	
        /// <summary>
        /// This property returns the <see cref="IEventManager"/> of the current <see cref="Context"/>.
        /// </summary>
        protected IEventManager EventManager
        {
            // Resolves the event manager from Context on first access and caches it; while Context
            // or the service is missing it retries on every access and returns null.
            get
            {
                if (eventManager == null && Context != null)
                {
                    IServiceProvider serviceProvider = Context;
                    if (serviceProvider != null)
                    {
                        eventManager = serviceProvider.GetService(typeof(IEventManager)) as IEventManager;
                    }
                }
                return eventManager;
            }
        }

        public IContext Context
        {
            // Prefers the context given to the constructor and falls back to the manager's context
            // after Setup; null when neither exists.
            get
            {
                IContext locContext = null;

                if (context != null)
                {
                    locContext = context;
                }
                else if (manager != null)
                {
                    locContext = manager.Context;
                }
                return locContext;
            }
        }

        /// <summary>
        /// Raised by OnContextMenuPopup, with the opening menu as sender.
        /// </summary>
        public event ContextMenuActivateEventHandler ContextMenuActivateEvent;


        public delegate void ContextMenuActivateEventHandler(object sender, ContextMenuActivateEventArgs args);


        /// <summary>
        /// Records the grid part of a mouse or selection event: the sender's whole selection as
        /// ContextMenuArea and, when the hit test at mouseLocation finds a cell, a one-cell
        /// selection of that column and row as ContextMenuCellArea, else null. Returns false for a
        /// sender that is not a grid, leaving the recorded state untouched.
        /// </summary>
        private bool SetContextGridAndArea(object sender,System.Drawing.Point mouseLocation)
        {
            bool result = false;

            if (sender is IGrid)
            {
                if (this.Body != null && this.Body.Selection != null)
                {
                    bool multiRowsSelected = this.Body.Selection.IsMultiRowsSelected(this.Body.Columns);
                }
                contextMenuGrid = sender as IGrid;
                if (contextMenuGrid != null)
                {
                    contextMenuArea = contextMenuGrid.Selection;
                    Cell cell = contextMenuGrid.HitTest(mouseLocation);
                    if (cell != null)
                    {
                        Selection selection = new Selection();
                        selection.Add(new AreaDescription(new string[] { cell.AssociatedColumn.Identifier }, new object[] { cell.AssociatedRow.Identifier }));
                        contextMenuCellArea = selection;
                    }
                    else
                    {
                        contextMenuCellArea = null;
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles selection changes in all three parts; only body selections update the automation
        /// test info, and every change refreshes the recorded grid and area so keyboard-driven
        /// commands act on the current selection.
        /// </summary>
        private void OnSelectChanged(object sender,SelectEventArgs args)
        {
            if (sender == Body)
			{
				SetAutoTestInfos(sender, args);
			} /* endif */

            SetContextGridAndArea(sender, System.Drawing.Point.Empty);
        }
		
		/// <summary>
		/// Records the clicked part first but opens a menu only for the right button. In the body,
		/// a multi-row selection shows the row header menu when one exists, so row commands apply
		/// to every selected row; otherwise the body menu. The column header menu gets its
		/// hide/unhide entries rebuilt just before showing. Menus open at the click point converted
		/// to screen coordinates.
		/// </summary>
		protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (SetContextGridAndArea(sender, new System.Drawing.Point(e.X, e.Y)) && (e.Button == MouseButtons.Right))
            {
                if (contextMenuGrid == Body && BodyContextMenu != null)
                {
                    if (this.RowHeaderContextMenu != null && this.Body != null && this.Body.Selection != null)
                    {
                        if (this.Body.Selection.IsMultiRowsSelected(this.Body.Columns))
                        {
                            RowHeaderContextMenu.Show(sender as Control, (sender as Control).PointToScreen(new System.Drawing.Point(e.X, e.Y)));
                        }
                        else
                        {
                            BodyContextMenu.Show(sender as Control, (sender as Control).PointToScreen(new System.Drawing.Point(e.X, e.Y)));
                        }
                    }
                    else
                    {
                        BodyContextMenu.Show(sender as Control, (sender as Control).PointToScreen(new System.Drawing.Point(e.X, e.Y)));
                    }
                }
                else if (contextMenuGrid == RowHeader && RowHeaderContextMenu != null)
                {
                    RowHeaderContextMenu.Show(sender as Control, (sender as Control).PointToScreen(new System.Drawing.Point(e.X, e.Y)));
                }
                else if (contextMenuGrid == ColumnHeader && ColumnHeaderContextMenu != null)
                {
                    AddColumnHideMenuItems();

                    ColumnHeaderContextMenu.Show(sender as Control, (sender as Control).PointToScreen(new System.Drawing.Point(e.X, e.Y)));
                }
            }
        }

        /// <summary>
        /// The Apps (menu) key replays a right-button mouse down at the cursor position converted
        /// to client coordinates, so the keyboard opens the same menu as a right click.
        /// </summary>
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Apps && sender is System.Windows.Forms.Control)
            {
                Control ctrl = sender as Control;
                Point p = ctrl.PointToClient(Control.MousePosition);
                MouseEventArgs mea = new MouseEventArgs(MouseButtons.Right, 1, p.X, p.Y, 0);
                OnMouseDown(sender, mea);
            }
        }

		/// <summary>
		/// Before a menu opens, sets the enabled state of its default entries for the recorded
		/// selection, then raises ContextMenuActivateEvent for the part owning the menu. The whole
		/// selection is preferred over the clicked cell; when both are null the event is not
		/// raised.
		/// </summary>
		protected void OnContextMenuPopup(object sender, System.EventArgs args)
        {
			IContextMenuResource menu = sender as IContextMenuResource;

			if(menu != null)
				UpdateDefaultContextItems(menu);
			if(ContextMenuActivateEvent != null)
            {
				IGrid grid = null;
				if(sender == BodyContextMenu)
					grid = Body;
				else if(sender == RowHeaderContextMenu)
					grid = RowHeader;
				else if(sender == ColumnHeaderContextMenu)
					grid = ColumnHeader;
				Selection selection = ContextMenuArea;

				if(selection == null)
				    selection = ContextMenuCellArea;

				if(selection != null)
					ContextMenuActivateEvent(sender, new ContextMenuActivateEventArgs(selection, grid));
			}
        }

        /// <summary>
        /// Each Hook and Unhook pair works with a new delegate instance; removal still succeeds
        /// because delegates with the same target and method compare equal.
        /// </summary>
        protected void HookRowHeaderContextMenu()
        {
            if (RowHeaderContextMenu != null)
            {
                RowHeaderContextMenu.PopupContextMenu += new EventHandler(OnContextMenuPopup);
            }
        }
		
        protected void UnhookRowHeaderContextMenu()
        {
            if (RowHeaderContextMenu != null)
            {
                RowHeaderContextMenu.PopupContextMenu -= new EventHandler(OnContextMenuPopup);
            }
        }
		
        protected void HookColumnHeaderContextMenu()
        {
            if (ColumnHeaderContextMenu != null)
            {
                ColumnHeaderContextMenu.PopupContextMenu += new EventHandler(OnContextMenuPopup);
            }
        }
		
        protected void UnhookColumnHeaderContextMenu()
        {
            if (ColumnHeaderContextMenu != null)
            {
                ColumnHeaderContextMenu.PopupContextMenu -= new EventHandler(OnContextMenuPopup);
            }
        }
		
        protected void HookBodyContextMenu()
        {
            if (BodyContextMenu != null)
            {
                BodyContextMenu.PopupContextMenu += new EventHandler(OnContextMenuPopup);
            }
        }
		
        protected void UnhookBodyContextMenu()
        {
            if (BodyContextMenu != null)
            {
                BodyContextMenu.PopupContextMenu -= new EventHandler(OnContextMenuPopup);
            }
        }
		
        protected void PrepareColumnHeaderContextMenuDefaultItems()
        {
        }
		
        /// <summary>
        /// Appends the standard row commands from the context's menu resources in a fixed order,
        /// skipping any resource that is missing or not a menu item, and makes ProjectAddInstance
        /// the default item (null if not found). The property frame item is looked up with the type
        /// resolved from the snap-in name. A SystemException during lookup is logged and leaves the
        /// menu partly filled without a default item.
        /// </summary>
        protected void PrepareRowHeaderContextMenuDefaultItems()
        {
            if (rowHeaderContextMenu != null)
            {
                try
                {
                    IMenuItemResource defaultItem = ResourceManager.GetResource("ProjectAddInstance", null) as IMenuItemResource;
                    if (defaultItem != null)
                    {
                        rowHeaderContextMenu.AddItem(defaultItem);
                    }
                    IMenuItemResource menuItem = ResourceManager.GetResource("Cut", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        rowHeaderContextMenu.AddItem(menuItem);
                    }
                    menuItem = ResourceManager.GetResource("Copy", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        rowHeaderContextMenu.AddItem(menuItem);
                    }
                    menuItem = ResourceManager.GetResource("FlatCopy", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        rowHeaderContextMenu.AddItem(menuItem);
                    }
                    menuItem = ResourceManager.GetResource("Paste", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        rowHeaderContextMenu.AddItem(menuItem);
                    }
                    menuItem = ResourceManager.GetResource("Replace", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        rowHeaderContextMenu.AddItem(menuItem);
                    }
                    menuItem = ResourceManager.GetResource("Delete", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        rowHeaderContextMenu.AddItem(menuItem);
                    }
                    menuItem = ResourceManager.GetResource("DoCrossReference", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        rowHeaderContextMenu.AddItem(menuItem);
                    }
                    menuItem = ResourceManager.GetResource("ID.PropertyFrame", TypeResolver.Resolve(".Framework.PropertySnapIn", null)) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        rowHeaderContextMenu.AddItem(menuItem);
                    }
                    rowHeaderContextMenu.DefaultItem = defaultItem;
                }
                catch (SystemException ex)
                {
                    Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                }
            }
        }
		
        /// <summary>
        /// Like the row header version, but without FlatCopy and DoCrossReference, and each entry
        /// is added with a fixed index from 0 to 6 regardless of whether earlier entries were
        /// found.
        /// </summary>
        protected void PrepareBodyContextMenuDefaultItems()
        {
            if (bodyContextMenu != null)
            {
                try
                {
                    IMenuItemResource defaultItem = ResourceManager.GetResource("ProjectAddInstance", null) as IMenuItemResource;
                    if (defaultItem != null)
                    {
                        bodyContextMenu.AddItem(defaultItem, 0);
                    }
                    IMenuItemResource menuItem = ResourceManager.GetResource("Cut", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        bodyContextMenu.AddItem(menuItem, 1);
                    }
                    menuItem = ResourceManager.GetResource("Copy", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        bodyContextMenu.AddItem(menuItem, 2);
                    }
                    menuItem = ResourceManager.GetResource("Paste", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        bodyContextMenu.AddItem(menuItem, 3);
                    }
                    menuItem = ResourceManager.GetResource("Replace", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        bodyContextMenu.AddItem(menuItem, 4);
                    }
                    menuItem = ResourceManager.GetResource("Delete", null) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        bodyContextMenu.AddItem(menuItem, 5);
                    }
                    menuItem = ResourceManager.GetResource("ID.PropertyFrame", TypeResolver.Resolve(".Framework.PropertySnapIn", null)) as IMenuItemResource;
                    if (menuItem != null)
                    {
                        bodyContextMenu.AddItem(menuItem, 6);
                    }
                    bodyContextMenu.DefaultItem = defaultItem;
                }
                catch (SystemException ex)
                {
                    Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                }
            }
        }
		
        /// <summary>
        /// Adds the expand-all and collapse-all entries with indices 99 and 100, each only if the
        /// menu does not already contain it, and begins a group at the expand entry; repeated calls
        /// therefore do not duplicate them.
        /// </summary>
        private void AddExpandCollapseMenuItems()
        {
            if (BodyContextMenu != null)
            {
                IMenuItemResource buffer = ResourceManager.GetResource("menuExpandAll", null) as IMenuItemResource;
                if (buffer != null)
                {
                    if (!bodyContextMenu.ListOfItems.Contains(buffer))
                    {
                        buffer.Enabled = true;
                        bodyContextMenu.AddItem(buffer, 99);
                        bodyContextMenu.BeginGroup("menuExpandAll", true);
                    }
                }
                buffer = ResourceManager.GetResource("menuCollapseAll", null) as IMenuItemResource;
                if (buffer != null)
                {
                    if (!bodyContextMenu.ListOfItems.Contains(buffer))
                    {
                        buffer.Enabled = true;
                        bodyContextMenu.AddItem(buffer, 100);
                    }
                }
            }
        }
		
        /// <summary>
        /// For Default and UserDefined a fresh empty menu is assigned through the property setter,
        /// so the popup handler moves to it; Default then adds the standard items. Does nothing
        /// when the adapter was built without a context.
        /// </summary>
        protected void PrepareColumnHeaderContextMenu()
        {
            if (ResourceManager != null)
            {
                switch (columnHeaderContextMenuMode)
                {
                    case ContextMenuModes.None:
                        {
                            ColumnHeaderContextMenu = null;
                        }
                        break;
                    case ContextMenuModes.Default:
                        {
                            ColumnHeaderContextMenu = ResourceManager.CreateEmptyContextMenu();
                            PrepareColumnHeaderContextMenuDefaultItems();
                        }
                        break;
                    case ContextMenuModes.UserDefined:
                        {
                            ColumnHeaderContextMenu = ResourceManager.CreateEmptyContextMenu();
                        }
                        break;
                }
            }
        }
		
        /// <summary>
        /// Same scheme for the row header; Default adds the row command entries.
        /// </summary>
        protected void PrepareRowHeaderContextMenu()
        {
            if (ResourceManager != null)
            {
                switch (rowHeaderContextMenuMode)
                {
                    case ContextMenuModes.None:
                        {
                            RowHeaderContextMenu = null;
                        }
                        break;
                    case ContextMenuModes.Default:
                        {
                            RowHeaderContextMenu = ResourceManager.CreateEmptyContextMenu();
                            PrepareRowHeaderContextMenuDefaultItems();
                        }
                        break;
                    case ContextMenuModes.UserDefined:
                        {
                            RowHeaderContextMenu = ResourceManager.CreateEmptyContextMenu();
                        }
                        break;
                }
            }
        }
		
        /// <summary>
        /// Same scheme for the body; Default adds the body command entries at their fixed indices.
        /// </summary>
        protected void PrepareBodyContextMenu()
        {
            if (ResourceManager != null)
            {
                switch (bodyContextMenuMode)
                {
                    case ContextMenuModes.None:
                        {
                            BodyContextMenu = null;
                        }
                        break;
                    case ContextMenuModes.Default:
                        {
                            BodyContextMenu = ResourceManager.CreateEmptyContextMenu();
                            PrepareBodyContextMenuDefaultItems();
                        }
                        break;
                    case ContextMenuModes.UserDefined:
                        {
                            BodyContextMenu = ResourceManager.CreateEmptyContextMenu();
                        }
                        break;
                }
            }
        }
		
        /// <summary>
        /// Acts only when the recorded selection is a single cell: adds a body column with a null
        /// identifier, passing the column under that cell as anchor and reusing its painter and
        /// editor.
        /// </summary>
        public  void OnInsertColumnMenuItemClicked(object sender, System.EventArgs e)
        {
            Selection selectionArea = ContextMenuArea;

			if(selectionArea == null)
			    selectionArea = ContextMenuCellArea;

            if (Body != null && selectionArea != null && selectionArea.IsSingleCellSelectionArea)
            {
                Column directPredecessor = Body.Columns[selectionArea[0].ColumnIdentifiers[0]];
                CellPainter predecessorPainter = null;
                CellEditor predecessorEditor = null;
                if (directPredecessor != null)
                {
                    predecessorPainter = directPredecessor.Painter;
                    predecessorEditor = directPredecessor.Editor;
                }
                if (Body != null)
                {
                    Body.AddColumn(predecessorPainter, predecessorEditor, null, directPredecessor);
                }
            }
        }

        /// <summary>
        /// For a single-cell selection deletes that cell's column with deleteInDisplayOnly false,
        /// which passes true to the body's delete call, unlike the display-only deletes used by
        /// device filtering.
        /// </summary>
        public void OnDeleteColumnMenuItemClicked(object sender, System.EventArgs e)
        {
            Selection selectionArea = ContextMenuArea;

            if (selectionArea == null)
                selectionArea = ContextMenuCellArea;

            if (Body != null && selectionArea != null && selectionArea.IsSingleCellSelectionArea)
            {
                DeleteColumn(selectionArea[0].ColumnIdentifiers[0], false);
            }
        }
		
        public  void OnInsertRowMenuItemClicked(object sender, System.EventArgs e)
        {
            DoRowInsert();
        }
		
        public  void OnDeleteRowMenuItemClicked(object sender, System.EventArgs e)
        {
            DoRowDelete();
        }
		#endregion Context Menues
		
		#region (Re-)Initialization
		
		/// <summary>
		/// Stores the transaction host first, because the undo and copy/paste helpers created
		/// during setup read it.
		/// </summary>
		public void Setup(IGrid grid, IHmiObjects manager, ResourceManager resourceManager, HmiObjectHandle parent, ITransactionHost transactionHost)
        {
			this.transactionHost = transactionHost;
			Setup(grid, manager, resourceManager, parent);
		}

		/// <summary>
		/// Stores parent before the main setup so device filtering and the copy/paste helper
		/// created there see it.
		/// </summary>
		protected void Setup(IGrid grid, IHmiObjects manager, ResourceManager resourceManager, HmiObjectHandle parent)
        {
			this.manager 			= manager;
			this.resourceManager	= resourceManager;
			this.grid 				= grid;
			this.parent				= parent;
			Setup(grid, manager, resourceManager);
		}
		
		/// <summary>
		/// Main setup sequence. The automation grid is chosen before the ID is set and events are
		/// hooked; persisted settings are read into columns before columns are created so restored
		/// layout applies; drag and drop forces the copy/paste helper into existence; the
		/// UndoSupport self-assignment just forces its lazy creation. Events are hooked last, so
		/// columns added during setup do not reach OnColumnInserted through the grid event.
		/// </summary>
		protected void Setup(IGrid grid, IHmiObjects manager, ResourceManager resourceManager)
        {
			this.manager 			= manager;
			this.resourceManager	= resourceManager;

			this.grid 				= grid;
			SetAutotestGrid();
            RegisterICommandTarget();

			SetUtahGridLayoutProperties(this.grid, MarkLockedColumns);

			if(Persistency)
				columns = PersistencySupport.ReadSettings(columns);

			AddOrRemoveColumnsDeviceDependent();

			InitializeDragAndDrop();
			InitializeAutoFillout();

			SetAutotestID(AutoTestID);

            UndoSupport = UndoSupport;
            HookEvents();
        }

		/// <summary>
		/// Re-evaluates every description: columns passing ColumnDisplayCheck and missing from the
		/// body are added and set up, columns failing it and present are removed from the display
		/// only. Dynamic property columns follow. Requires the body; used by Setup and on device
		/// type changes.
		/// </summary>
		public void AddOrRemoveColumnsDeviceDependent()
        {
            InitializeDeviceComparisonPropertyCollections();
            for (int cda = 0; cda < this.ColumnCount; cda++)
            {
                string columnIdent = this[cda].PropertyName;
                if (this.ColumnDisplayCheck(columnIdent))
                {
                    if (this.Body.Columns[columnIdent] == null)
                    {
                        Column column = this.AddColumnAtRightLocation(this[cda], !this.DeviceDependent);
                        SetupColumn(column);

                    }
                }
                else
                {
                    if (this.Body.Columns[columnIdent] != null)
                    {
                        this.DeleteColumn(columnIdent, true);
                    }
                }
            }
            AddColumnsForDynamicProperties();

        }

        /// <summary>
        /// Hands the body column and its description to PersistencySupport.TransferColumnSettings
        /// while the column still exists, then deletes it; deleteInDisplayOnly is inverted for the
        /// body's delete call.
        /// </summary>
        protected void DeleteColumn(string propertyName, bool deleteInDisplayOnly)
        {
            ColumnDescription columnDescription = this[propertyName];
            if (columnDescription != null)
            {
                PersistencySupport.TransferColumnSettings(this.Body.Columns[columnDescription.PropertyName], columnDescription);
            }
            Body.DeleteColumn(propertyName, !deleteInDisplayOnly);
        }

        /// <summary>
        /// Chooses the anchor for the new column and gives the description its own painter and
        /// editor. Outside addAtEnd and with more than one description, the anchor is the body
        /// column of the first later description already present: with [A,B,C,D] and only A and D
        /// in the body, adding B scans C then D and anchors on D. Nothing found, or addAtEnd, means
        /// a null anchor.
        /// </summary>
        protected Column AddColumnAtRightLocation(ColumnDescription columnDescription, bool addAtEnd)
        {
            Column directPredecessor = null;
            if (!addAtEnd && columns.Length > 1)
            {
                // Array.IndexOf searches all entries; a description that is not found has its
                // column appended at the end.
                int colDescIdx = Array.IndexOf(columns, columnDescription, 0, columns.Length);
                if (-1 != colDescIdx)
                {
                    colDescIdx++;
                    for (int i = colDescIdx; (i < this.ColumnCount) && (directPredecessor == null); i++)
                    {
                        directPredecessor = Body.Columns[this[i].PropertyName];
                    }
                }
            }
            if (manager != null)
            {
                IContext contextObj = (context != null) ? context : manager.Context;
                // Reference comparison with the shared default painter: a description still
                // holding it gets a type-aware painter bound to the manager's prototype and this
                // property, and likewise for the editor. The description is changed in place, so
                // later calls keep the new instances.
                if (columnDescription.CellPainter == ColumnDescription.DefaultCellPainter)
                {
                    columnDescription.CellPainter =
                        new UITypeCellPainter(contextObj, manager.GetHmiPrototype(), columnDescription.PropertyName);
                }
                if (columnDescription.CellEditor == ColumnDescription.DefaultCellEditor)
                {
                    columnDescription.CellEditor =
                        new UITypeCellEditor(contextObj, manager.GetHmiPrototype(), columnDescription.PropertyName);
                }
            }
            else
            {
                // Without a manager the shared defaults are replaced by clones, so no two columns
                // share the default painter or editor instance.
                if (columnDescription.CellPainter == ColumnDescription.DefaultCellPainter)
                {
                    columnDescription.CellPainter = columnDescription.CellPainter.Clone() as CellPainter;
                }
                if (columnDescription.CellEditor == ColumnDescription.DefaultCellEditor)
                {
                    columnDescription.CellEditor = columnDescription.CellEditor.Clone() as CellEditor;
                }
            }
            return Body.AddColumn(columnDescription.CellPainter, columnDescription.CellEditor,
                columnDescription.PropertyName, directPredecessor);
        }

		/// <summary>
		/// Returns a cell's display text, or an empty string for a null grid, null identifiers or
		/// the default row (compared by reference). Content comes from the grid's view data for
		/// that single cell, or from the cell itself when there is no view data. With a property
		/// descriptor for the bound member its type converter formats the value, using a type
		/// adapter as context; otherwise the painter's text is used, falling back to the raw
		/// value's ToString when empty.
		/// </summary>
		public static string CellDataAsString(IGrid grid, IContext context, string columnIdentifier, object rowIdentifier)
        {
			string result = string.Empty;
			if(grid != null)
			{
				if((columnIdentifier != null) && (rowIdentifier != null)
					&& rowIdentifier != (object)AreaDescription.DefaultRow)
                {			
					ObjectAttribute content = null;
					IViewData gridData = grid.GridData;
					if(gridData == null)
					{
						Cell cell = grid.Cells[columnIdentifier, rowIdentifier];
						if(cell.CellData != null)
							content = cell.CellData.Content;
					}
					else
					{
						CellDescription cellData = gridData.RetrieveAreaData(
							new AreaDescription(
								new string[] {columnIdentifier}, 
								new object[] {rowIdentifier}))[columnIdentifier, rowIdentifier];
						if(cellData != null)
						{
							content = cellData.Content;
						}
				    }
					if((content != null) && (content.ReferringObject != null))
					{
						PropertyDescriptor pd = TypeDescriptor.GetProperties(content.ReferringObject)[content.MemberName];
						if(pd != null)
						{
							UITypeAdapter.UITypeAdapter uiTypeAdapter = new UITypeAdapter.UITypeAdapter(null, context, content.ReferringObject, content.MemberName);
							result = pd.Converter.ConvertToString(uiTypeAdapter, content.ReadAttribute());
						}
						else
                        {							
							Cell cell = grid.Cells[columnIdentifier, rowIdentifier];
							if(cell != null && cell.Painter != null)
							{
								// Out-of-memory and stack-overflow are rethrown; other system
								// exceptions are logged and the text gathered so far is returned.
								try
								{
									result = cell.Painter.ReadCellDataToString();
									if(result == "")
									{
										object readResult = cell.CellData.Content.ReadAttribute();
										if(readResult != null)
										{
											result = readResult.ToString();
										}
									}
								}
								catch (OutOfMemoryException)
								{
									throw;
								}
								catch (StackOverflowException)
								{
									throw;
								}
								catch (SystemException e)
								{
									Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(grid, e);
								}
							}
						}
					}
				}
			}
			return result;
		}
		
        /// <summary>
        /// Registers the body help interface with the global help service once; when the service,
        /// the helper or the body is missing it stays unregistered, so a later HelpSupportBody
        /// assignment can retry.
        /// </summary>
        protected void RegisterBodyHelpSupport()
        {
            if (!bodyHelpSupportRegistered)
            {
                IHmiHelp hmiHelp = Siemens.Welrator.Hmi.Utah.Common.Utils.HelpIDResolver.GetInstance().IHelp;
                if (hmiHelp != null && helpSupportBody != null && Body != null)
                {
                    hmiHelp.RegisterHelpInterface(helpSupportBody, Body.BaseControl);
                    bodyHelpSupportRegistered = true;
                }
            }
        }

        /// <summary>
        /// Same once-only registration for the column header's help interface.
        /// </summary>
        protected void RegisterColumnHeaderHelpSupport()
        {
            if (!columnHeaderHelpSupportRegistered)
            {
                IHmiHelp hmiHelp = Siemens.Welrator.Hmi.Utah.Common.Utils.HelpIDResolver.GetInstance().IHelp;
                if (hmiHelp != null && helpSupportColumnHeader != null && ColumnHeader != null)
                {
                    hmiHelp.RegisterHelpInterface(helpSupportColumnHeader, ColumnHeader.BaseControl);
                    columnHeaderHelpSupportRegistered = true;
                }
            }
        }

        /// <summary>
        /// This method register the necessary eventhandlers.
        /// </summary>
        private void HookEvents()
        {
            // Runs only after Setup stored a grid. Device-type and culture events are subscribed
            // through the event manager, with delegates kept in fields for UnhookEvents. Body
            // column events feed the description array, the automation grid's handle events keep
            // its ID registered, and each part reports mouse, key and selection events. The sort
            // handler is hooked only when Sortable is set at this point.
            if (grid != null)
            {
                if (this.EventManager != null)
                {
                    this.deviceTypeChangeEventHandler = new DeviceTypeChangeEventHandler(OnDeviceTypeChanged);
                    this.EventManager["DeviceTypeChanged"].Targets += this.deviceTypeChangeEventHandler;

                    IEvent cultureChanged = this.EventManager.GetEvent("CultureChanged", true, EventPromoteFlags.AcceptRoutedEvents);
                    if (cultureChanged != null)
                    {
                        this.cultureChangedEventHandler = new HmiObjectEventHandler(this.OnCultureChanged);
                        cultureChanged.Targets += this.cultureChangedEventHandler;
                    }
                }

                if (grid.Bodies != null)
                {
                    Body.ColumnInsertedEvent += new ColumnInsertedEventHandler(OnColumnInserted);
                    Body.ColumnDeletedEvent += new ColumnDeletedEventHandler(OnColumnDeleted);
                }
                // The automation ID belongs to the window handle, so it is removed when the handle
                // is destroyed and set again when it is recreated.
                this.AutotestGrid.BaseControl.HandleDestroyed += new EventHandler(this.Grid_OnHandleDestroyed);
                this.AutotestGrid.BaseControl.HandleCreated += new EventHandler(this.Grid_OnHandleCreated);

                if (Body != null)
                {
                    Body.BaseControl.MouseDown += new MouseEventHandler(OnMouseDown);
                    Body.BaseControl.KeyUp += new KeyEventHandler(OnKeyUp);
                    Body.SelectEvent += new SelectEventHandler(OnSelectChanged);
                }

                if (RowHeader != null)
                {
                    RowHeader.BaseControl.MouseDown += new MouseEventHandler(OnMouseDown);
                    RowHeader.BaseControl.KeyUp += new KeyEventHandler(OnKeyUp);
                    RowHeader.SelectEvent += new SelectEventHandler(OnSelectChanged);
                }

                if (ColumnHeader != null)
                {
                    ColumnHeader.BaseControl.MouseDown += new MouseEventHandler(OnMouseDown);
                    ColumnHeader.BaseControl.KeyUp += new KeyEventHandler(OnKeyUp);
                    ColumnHeader.SelectEvent += new SelectEventHandler(OnSelectChanged);
                    if (Sortable)
                    {
                        ColumnHeader.SortedChangeEvent += new ColumnSortOrderHandler(OnSortedChangeEvent);
                    }
                    ColumnHeader.ColumnChangedEvent += new ColumnChangedEventHandler(OnColumnChanged);
                }

                // Self-assignments run the lazy getters and then the setters, which register help
                // interfaces and keyboard services now that the grid parts exist.
                HelpSupportBody = HelpSupportBody;
                HelpSupportColumnHeader = HelpSupportColumnHeader;

                this.KeyboardSupport = this.KeyboardSupport;

                QuickNavigateSupport = QuickNavigateSupport;
            }
        }

        /// <summary>
        /// Unregisters only when registered, but clears the flag in either case.
        /// </summary>
        protected void UnregisterBodyHelpSupport()
        {
            if (bodyHelpSupportRegistered)
            {
                IHmiHelp hmiHelp = Siemens.Welrator.Hmi.Utah.Common.Utils.HelpIDResolver.GetInstance().IHelp;
                if (hmiHelp != null && Body != null)
                {
                    hmiHelp.UnregisterHelp(Body.BaseControl);
                }
            }
            bodyHelpSupportRegistered = false;
        }

        protected void UnregisterColumnHeaderHelpSupport()
        {
            if (columnHeaderHelpSupportRegistered)
            {
                IHmiHelp hmiHelp = Siemens.Welrator.Hmi.Utah.Common.Utils.HelpIDResolver.GetInstance().IHelp;
                if (hmiHelp != null && ColumnHeader != null)
                {
                    hmiHelp.UnregisterHelp(ColumnHeader.BaseControl);
                }
            }
            columnHeaderHelpSupportRegistered = false;
        }
		
        /// <summary>
        /// This method unregister the registered event handlers.
        /// </summary>
        private void UnhookEvents()
        {
            // Reverses HookEvents. Assigning null to the helper properties disposes copy/paste,
            // undo and quick navigation and unregisters keyboard services. Afterwards the keyboard
            // and quick navigation getters return null instead of creating new helpers, while undo
            // and copy/paste are created again on access as long as a body exists.
            if (grid != null)
            {
                if (this.deviceTypeChangeEventHandler != null)
                {
                    this.EventManager["DeviceTypeChanged"].Targets -= this.deviceTypeChangeEventHandler;
                    this.deviceTypeChangeEventHandler = null;
                }
                if (this.cultureChangedEventHandler != null)
                {
                    IEvent cultureChanged = this.EventManager.GetEvent("CultureChanged", true, EventPromoteFlags.AcceptRoutedEvents);
                    if (cultureChanged != null)
                    {
                        cultureChanged.Targets -= this.cultureChangedEventHandler;
                    }
                    this.cultureChangedEventHandler = null;
                }

                if (grid.Bodies != null)
                {
                    Body.ColumnInsertedEvent -= new ColumnInsertedEventHandler(OnColumnInserted);
                    Body.ColumnDeletedEvent -= new ColumnDeletedEventHandler(OnColumnDeleted);
                }
                this.AutotestGrid.BaseControl.HandleDestroyed -= new EventHandler(this.Grid_OnHandleDestroyed);
                this.AutotestGrid.BaseControl.HandleCreated -= new EventHandler(this.Grid_OnHandleCreated);

                HelpSupportBody = null;
                HelpSupportColumnHeader = null;
            }

            UnhookBodyContextMenu();
            UnhookColumnHeaderContextMenu();
            UnhookRowHeaderContextMenu();

            if (Body != null)
            {
                Body.BaseControl.MouseDown -= new MouseEventHandler(OnMouseDown);
                Body.BaseControl.KeyUp -= new KeyEventHandler(OnKeyUp);
                Body.SelectEvent -= new SelectEventHandler(OnSelectChanged);
            }

            if (RowHeader != null)
            {
                RowHeader.BaseControl.MouseDown -= new MouseEventHandler(OnMouseDown);
                RowHeader.BaseControl.KeyUp -= new KeyEventHandler(OnKeyUp);
                RowHeader.SelectEvent -= new SelectEventHandler(OnSelectChanged);
            }

            if (ColumnHeader != null)
            {
                ColumnHeader.BaseControl.MouseDown -= new MouseEventHandler(OnMouseDown);
                ColumnHeader.BaseControl.KeyUp -= new KeyEventHandler(OnKeyUp);

                ColumnHeader.SortedChangeEvent -= new ColumnSortOrderHandler(OnSortedChangeEvent);
                ColumnHeader.ColumnChangedEvent -= new ColumnChangedEventHandler(OnColumnChanged);

                ColumnHeader.SelectEvent -= new SelectEventHandler(OnSelectChanged);
            }
			
			//deactivate ReproductionSupport
			ReproductionSupport = null;

            //deactivate Undo.
            UndoSupport = null;

            //deactivate keyboard support.
            KeyboardSupport = null;

            //deactivate QuickNavigate support.
            QuickNavigateSupport = null;
        }




        /// <summary>
        /// This method free all ressources used by GridAdapter.
        /// </summary>
        public void Dispose()
        {
            // Runs once thanks to isDisposed, which also stops the device and culture handlers
            // from acting afterwards. Column settings are written before UnhookEvents, while the
            // body is still attached, and the menus still assigned are force-released last.
            if (!isDisposed)
            {
                isDisposed = true;
                if (Persistency && this.PersistencySupport != null)
                {
                    PersistencySupport.WriteSettings(columns, this.Body);
                }
                UnhookEvents();
                if (columnHeaderContextMenu != null)
                {
                    columnHeaderContextMenu.ReleaseForced();
                    columnHeaderContextMenu = null;
                }
                if (rowHeaderContextMenu != null)
                {
                    rowHeaderContextMenu.ReleaseForced();
                    rowHeaderContextMenu = null;
                }
                if (bodyContextMenu != null)
                {
                    bodyContextMenu.ReleaseForced();
                    bodyContextMenu = null;
                }
            }
        }

        /// <summary>
        /// This method is called on cultura changed this.Context. It sets new column caption.
        /// </summary>
        protected void OnCultureChanged(object sender, HmiObjectEventArgs args)
        {
            // Reloads every header caption from resources, then repaints body and row header.
            if (!isDisposed)
            {
                if (ColumnHeader != null)
                {
                    foreach (Column column in ColumnHeader.Columns)
                    {
                        SetColumnHeaderColumnCaption(column);
                    }
                }
                if (Body != null)
                {
                    Body.BaseControl.Invalidate();
                }
                if (RowHeader != null)
                {
                    RowHeader.BaseControl.Invalidate();
                }
            }
        }

        /// <summary>
        /// Mirrors a header move in columns. The moved column's left header neighbour, or its right
        /// one when it is now first, locates the target; the description is removed and reinserted
        /// after that neighbour, or before it at the front. Example: [A,B,C,D], header [A,D,B,C]
        /// after moving D: D is 3, neighbour A is 0, removal gives [A,B,C], insertion at 1 gives
        /// [A,D,B,C]. Moving C to the front: neighbour A becomes -1, insertion at 0.
        /// </summary>
        protected void OnColumnOrderChanged(ColumnChangedEventArgs args)
        {
            if (ColumnHeader != null && ColumnHeader.Columns.Count > 1)
            {
                //Determine direct neighbor column
                int argsColumnIndex = ColumnHeader.Columns.IndexOf(args.Column);
                Column neighbor = null;
                if (argsColumnIndex > 0)
                {
                    neighbor = ColumnHeader.Columns[argsColumnIndex-1];
                }
                else
                {
                    neighbor = ColumnHeader.Columns[argsColumnIndex+1];
                }
                //Iterate through columns array and store index of the two columns to be swapped
                int argsColDescrIndex = -1;
                int neighborColDescrIndex = -1;
                for (int i=0; i<this.columns.Length; i++)
                {
                    ColumnDescription curCDescr = this.columns[i];
                    if (curCDescr.PropertyName.Equals(args.Column.Identifier))
                    {
                        argsColDescrIndex = i;
                    }
                    else if (curCDescr.PropertyName.Equals(neighbor.Identifier))
                    {
                        neighborColDescrIndex = i;
                    }
                }
                //both columndescriptions found -> do transition
                if (argsColDescrIndex >= 0 && neighborColDescrIndex >= 0)
                {
                    if (argsColumnIndex <= 0)
                    {
                        //column order is switched
                        neighborColDescrIndex--;
                    }
                    //transition
                    ArrayList columnList = new ArrayList(this.columns);
                    ColumnDescription transitionCD = columnList[argsColDescrIndex] as ColumnDescription;
                    columnList.RemoveAt(argsColDescrIndex);
                    // Removing an earlier entry shifts the neighbour left: moving A behind C in
                    // [A,B,C,D] removes index 0, neighbour 2 becomes 1, and A is inserted at 2,
                    // giving [B,C,A,D].
                    if (argsColDescrIndex <= neighborColDescrIndex)
                    {
                        neighborColDescrIndex--;
                    }
                    columnList.Insert(neighborColDescrIndex + 1, transitionCD);
                    // Written back into the existing array, whose length is unchanged since one
                    // entry was removed and one inserted.
                    columnList.CopyTo(this.columns);
                }
            }
        }

        /// <summary>
        /// Copies header changes into the description so they are persisted: moves reorder columns;
        /// lock, visibility, width and group are stored. Width is divided by the column's scale
        /// factor to keep an unscaled value, e.g. 150 pixels at factor 1.5 stores 100. Other
        /// reasons are ignored.
        /// </summary>
        protected void OnColumnChanged(object sender, ColumnChangedEventArgs args)
        {
            ColumnDescription description = this[args.Column.Identifier];

            if (description != null && args.Column != null)
            {
                switch (args.Reason)
                {
                    case ColumnChangedEventArgs.Reasons.Move:
                        OnColumnOrderChanged(args);
                        break;
                    case ColumnChangedEventArgs.Reasons.Lock:
                        description.LeftPinned = args.Column.Lock;
                        break;
                    case ColumnChangedEventArgs.Reasons.Visibility:
                        description.Hidden = !args.Column.Visible;
                        break;
                    case ColumnChangedEventArgs.Reasons.Width:
                        description.Width = (int)(args.Column.Width / args.Column.OverallScaleFactor);
                        break;
                    case ColumnChangedEventArgs.Reasons.ColumnGroup:
                        description.ColumnGroupIdentifier = args.Column.ColumnGroupIdentifier;
                        break;
                }
            }
        }
		#endregion (Re-)Initialization


        #region AutoTests

        private void SetAutotestGrid()
        {
            if (ColumnHeader != null)
            {
                autoTestGrid = ColumnHeader;
            }
            else if (Body != null)
            {
                autoTestGrid = Body;
            }
            else autoTestGrid = grid;
        }

        /// <summary>
        /// Attaches the automation ID to the automation grid's window handle; reading Handle
        /// creates the handle if it does not exist yet.
        /// </summary>
        private void SetAutotestID(string autoTestID)
        {
            if (AutotestGrid != null)
            {
                ControlID.ControlID.SetID(AutotestGrid.BaseControl.Handle, autoTestID);
            }
        }

        private void SetTestInfo(string columnIdentifier, string val, string expandCollapseState)
        {
            // Column, value and expand state joined in one string, e.g. Name#Tag_1|Expanded, or #|
            // when cleared.
            ControlID.ControlID.SetTestInfo(AutotestGrid.BaseControl.Handle, columnIdentifier + "#" + val + "|" + expandCollapseState);
        }

        /// <summary>
        /// Uses the first column and first row of the first selected area; the expand state is
        /// filled only for rows above hierarchy level 0. An empty selection holding the default row
        /// clears the info.
        /// </summary>
        private void SetAutoTestInfos(object sender, SelectEventArgs args)
        {
            IGrid senderGrid = sender as IGrid;

            if (senderGrid != null && args.SelectedAreas.Count > 0)
            {
                string columnId = args.SelectedAreas[0].ColumnIdentifiers[0];
                object rowId = ((object[])args.SelectedAreas[0].RowIdentifiers)[0];
                string val = CellDataAsString(senderGrid, Context, columnId, rowId);
                string expandCollapseState = string.Empty;
                if (senderGrid.Rows.Count > 0)
                {
                    Row row = senderGrid.Rows[rowId];
                    if (row != null)
                    {
                        if (senderGrid.GridData.GetHierarchyLevel(rowId) > 0)
                        {
                            if (row.Expanded)
                            {
                                expandCollapseState = "Expanded";
                            }
                            else
                            {
                                expandCollapseState = "Collapsed";
                            }
                        }
                    }
                }
                SetTestInfo(columnId, val, expandCollapseState);
            }
            else if (args.SelectedAreas.DefaultRowSelection != null)
            {
                SetTestInfo("", "", "");
            }
        }

        /// <summary>
        /// Removes ID and test info while the handle still exists; Grid_OnHandleCreated restores
        /// the ID, while test info returns only with the next body selection.
        /// </summary>
        private void Grid_OnHandleDestroyed(object sender, EventArgs e)
        {
            ControlID.ControlID.RemoveID(AutotestGrid.BaseControl.Handle);
            ControlID.ControlID.RemoveTestInfo(AutotestGrid.BaseControl.Handle);
        }

        private void Grid_OnHandleCreated(object sender, EventArgs e)
        {
            SetAutotestID(AutoTestID);
        }
        #endregion AutoTests


		#region Reproduction Support

        public UndoSupport UndoSupport
        {
            // Created on first access once a body exists, using the transaction host and manager
            // present at that moment.
            get
            {
                if (undoSupport == null && Body != null)
                {
                    undoSupport = new UndoSupport(Body, TransactionHost, manager);
                }
                return undoSupport;
            }
            // Disposes the replaced helper; assigning the current value does nothing, which is why
            // Setup can assign UndoSupport to itself to force creation.
            set
            {
                if (undoSupport != value)
                {
                    if (undoSupport != null)
                    {
                        undoSupport.Dispose();
                    }
                    undoSupport = value;
                }
            }
        }

        /// <summary>
        /// This property accesses the reproduction support of this list control.
        /// </summary>
        public CopyPasteDragDropSupport ReproductionSupport
        {
            // Same lazy creation and dispose-on-replace scheme as UndoSupport, passing both grid
            // parts, manager, context, transaction host and parent.
            get
            {
                if (reproductionSupport == null && Body != null)
                {
                    reproductionSupport = new CopyPasteDragDropSupport(Body, RowHeader, manager, Context, transactionHost, parent);
                }
                return reproductionSupport;
            }
            set
            {
                if (reproductionSupport != value)
                {
                    if (reproductionSupport != null)
                    {
                        reproductionSupport.Dispose();
                    }
                    reproductionSupport = value;
                }
            }
        }


		/// <summary>
		/// Enables dragging from and dropping onto the body and row header, then forces creation of
		/// the copy/paste helper.
		/// </summary>
		protected void InitializeDragAndDrop()
        {	
            if (Body != null)
            {
                Body.AllowDrag = true; 
                Body.BaseControl.AllowDrop = true;
            }
            if (RowHeader != null)
            {
                RowHeader.AllowDrag = true; 
                RowHeader.BaseControl.AllowDrop = true;
            }
            ReproductionSupport = ReproductionSupport;
        }

        public bool AutoFillout
        {
			get{return autoFillout;}
			// Applied to the body at once; before Setup there is no body, and Setup applies the
			// stored value.
			set{autoFillout = value; InitializeAutoFillout();}
		}
		
        private void InitializeAutoFillout()
        {
			if(Body != null) Body.AllowAutoFillout = autoFillout;
		}
		
		/// <summary>
		/// Must be set before Setup to restore saved column settings, and is read again by Dispose
		/// to write them back.
		/// </summary>
		public bool Persistency
        {
			get{return persistency;}
			set{persistency = value;}
		}

		/// <summary>
		/// Created on first access from the automation ID and Context; Setup reads column settings
		/// through it and Dispose writes them back.
		/// </summary>
		public PersistencySupport PersistencySupport
        {
			get
            {
				if(persistencySupport == null)
				    persistencySupport = new PersistencySupport(AutoTestID, Context);
				return persistencySupport;
			}
			set{persistencySupport = value;}
		}

		#endregion Reproduction Support


		#region Sorting

        public bool Sortable
        {
			get{return sortable;}
			set{sortable = value;}
		}

		/// <summary>
		/// Sort cycle: None and Descending go to Ascending, Ascending goes to Descending.
		/// </summary>
		protected Column.ColumnSortOrder SortOrderTransition(Column.ColumnSortOrder sortOrder)
        {
			Column.ColumnSortOrder sortOrderNext = Column.ColumnSortOrder.None;
			switch(sortOrder)
			{
				case Column.ColumnSortOrder.Ascending :
				{
					sortOrderNext = Column.ColumnSortOrder.Descending;
				} break;
				case Column.ColumnSortOrder.Descending :
				{
					sortOrderNext = Column.ColumnSortOrder.Ascending;
				} break;
				case Column.ColumnSortOrder.None :
				{
					sortOrderNext = Column.ColumnSortOrder.Ascending;
				} break;
			}
			return sortOrderNext;
		}


        /// <summary>
        /// Handlers can set SortingAlreadyHandled to stop the adapter from setting the sorter
        /// string itself; the sort mark, rebuild and stored order still follow.
        /// </summary>
        public event SortConditionChangeEventHandler SortConditionChangeEvent;

        /// <summary>
        /// Handles a sort request for a sortable description: clears the sort mark on all other
        /// header columns, computes the next order from the column's current one and offers it to
        /// SortConditionChangeEvent. Unless handled there, the matching ascending or descending
        /// condition becomes the member selector's sorter string. The body is collapsed and rebuilt
        /// under a wait cursor, only this description keeps a SortOrder, and the cursor is restored
        /// even if rebuilding throws.
        /// </summary>
        private void OnSortedChangeEvent(object sender, EventArgs args)
        {
            Column column = (Column)sender;
            ColumnDescription columnDescription = this[column.Identifier];
            if (columnDescription != null && columnDescription.Sortable)
            {
                if (ColumnHeader != null)
                {
                    foreach (Column col in ColumnHeader.Columns)
                    {
                        if (col != column)
                        {
                            col.SortOrder = Column.ColumnSortOrder.None;
                        }
                    }
                }
                HmiObjectViewData viewData = Body.GridData as HmiObjectViewData;
                Column.ColumnSortOrder columnSortOrder = SortOrderTransition(column.SortOrder);
                if (SortConditionChangeEvent != null)
                {
                    SortConditionChangeEventArgs sortArgs = new SortConditionChangeEventArgs(column, columnSortOrder);
                    SortConditionChangeEvent(this, sortArgs);
                    if (sortArgs.SortingAlreadyHandled)
                    {
                        viewData = null;
                    }
                }
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    column.SortOrder = columnSortOrder;
                    if (viewData != null && viewData.Collection != null && viewData.Collection.MemberSelector != null)
                    {
                        switch (columnSortOrder)
                        {
                            case Column.ColumnSortOrder.Ascending:
                                viewData.Collection.MemberSelector.SorterString = columnDescription.SortConditionAsc; break;
                            case Column.ColumnSortOrder.Descending:
                                viewData.Collection.MemberSelector.SorterString = columnDescription.SortConditionDesc; break;
                        }
                    }
                    if (Body != null)
                    {
                        Body.CollapseAllRows();
                        Body.Rebuild();
                    }
                    foreach (ColumnDescription columnDesc in columns)
                    {
                        columnDesc.SortOrder = Column.ColumnSortOrder.None;
                    }
                    columnDescription.SortOrder = column.SortOrder;
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }
        }
		
		#endregion Sorting



        #region Column Visibility

        public bool ColumnHiding
        {
            get { return columnHiding; }
            set { columnHiding = value; }
        }

        /// <summary>
        /// Text before the first dot, e.g. ColumnHide.Name gives ColumnHide; null, no dot or a
        /// leading dot give an empty string.
        /// </summary>
        protected string GetFirstPartOfCommandId(string commandId)
        {
            if (commandId != null && commandId.IndexOf('.') > 0)
            {
                return commandId.Substring(0, commandId.IndexOf('.'));
            }
            return "";
        }

        /// <summary>
        /// This method adds the menuentrys for the column hide/unhide options.
        /// </summary>		
        protected void AddColumnHideMenuItems()
        {
            // Rebuilds the hide/unhide entries each time the header menu opens, only when
            // ColumnHiding is on. Old entries are found by command prefix and removed walking
            // backwards so removals do not skip items. Each header column gets a toggle entry with
            // its caption text (or identifier), checked when visible, with a ColumnHide.id command
            // for visible and ColumnUnhide.id for hidden columns, enabled only for hideable,
            // unlocked columns.
            if (ColumnHeader != null && ColumnHeaderContextMenu != null && ColumnHiding)
            {
                //remove old hide/unhide menueentrys
                for (int i = ColumnHeaderContextMenu.ListOfItems.Count - 1; i >= 0; i--)
                {
                    IMenuItemResource menuItem = ColumnHeaderContextMenu.ListOfItems[i] as IMenuItemResource;
                    if (menuItem != null)
                    {
                        string commandPrefix = GetFirstPartOfCommandId(menuItem.CommandID);
                        if (commandPrefix.Equals("ColumnHide") || commandPrefix.Equals("ColumnUnhide"))
                        {
                            ColumnHeaderContextMenu.RemoveItem(menuItem);
                        }
                    }
                }
                //Add new Menuitems
                int visableColumns = 0;
                IMenuItemResource lastVisible = null;
                bool firstColumn = true;
                foreach (Column col in ColumnHeader.Columns)
                {
                    if (Context != null)
                    {
                        string caption = col.Identifier;
                        CellDescription dataContent = ColumnHeader.CaptionItems[col.Identifier, 0] as CellDescription;
                        //Use column caption content as text for the menu entry
                        if (dataContent != null && dataContent.Content.ReadAttribute() is string)
                        {
                            caption = dataContent.Content.ReadAttribute() as string;
                        }
                        IMenuItemResource mend = ResourceManager.CreateResource(
                            caption, col.Identifier + ".ColumnHide",
                            "", (col.Visible ? "ColumnHide." : "ColumnUnhide.") + col.Identifier,
                            null, ResourceType.Button, null, false, firstColumn, Context) as IMenuItemResource;
                        if (mend != null)
                        {
                            //Dont use checkboxes here, set Textstyle to togglebutton.
                            mend.Style = IMenuItemResourceIDs.ToggleButtonString;
                            Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter.ColumnDescription colDescr = this[col.Identifier];
                            //set the enable state of the menu entry
                            mend.Enabled = (colDescr != null ? colDescr.Hideable : false) && !col.Lock;
                            mend.Checked = col.Visible;
                            //Add the menuitem to the context menu and evaluate stored settings
                            ColumnHeaderContextMenu.AddItem(mend);
                            firstColumn = false;
                            if (col.Visible)
                            {
                                //Store the number of visible columns and the last visible entry without enabled flag
                                visableColumns++;
                                if (mend.Enabled)
                                {
                                    lastVisible = mend;
                                }
                            }
                        }
                    }
                }
                //if only one column is visible disable lastVisible context menu Item
                if (visableColumns == 1 && lastVisible != null)
                {
                    // With one visible column left its entry is disabled so the last column cannot
                    // be hidden; e.g. A visible and B, C hidden greys A's entry. If that column's
                    // entry was already disabled, lastVisible is null and nothing changes.
                    lastVisible.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Sets visibility on the body column and records it in the description so it is persisted;
        /// needs a column header and a matching body column.
        /// </summary>
        protected void ColumnVisibility(string columnIdent, bool visible)
        {
            if (ColumnHeader != null)
            {
                Column column = null;
                column = Body.Columns[columnIdent];
                if (column != null)
                {
                    column.Visible = visible;
                    ColumnDescription colDescr = this[column.Identifier];
                    if (colDescr != null)
                    {
                        colDescr.Hidden = !visible;
                    }
                }
            }
        }
        #endregion Column Visibility


        #region Command Target member


        public bool RegisterICommandTargetAtGrids
        {
            get { return registerICommandTargetAtGrids; }
            set { registerICommandTargetAtGrids = value; }
        }

        public ICommandTarget CommandTarget
        {
            get { return commandTarget; }
            set { commandTarget = value; }
        }

        /// <summary>
        /// This is the implementation of the <see cref="ICommandTarget.OnCommand"/>.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="commandArgs">The arguments.</param>
        /// <returns>True if this instance handles the command, false otherwise.</returns>
        public bool OnCommand(object sender, CommandArgs commandArgs)
        {
            // The outside command target sees every command first and can take it over completely.
            if (commandTarget != null && commandTarget.OnCommand(sender, commandArgs))
            {
                return true;
            }
            Cursor oldCursor = Cursor.Current;
            bool result = false;
            // Delete, cut, copy and paste run inside a FreezeCommandUpdateUIHolder disposed at the
            // end of its using block; delete and cut run pre-processing, the operation, then
            // post-processing only on success. UpdateCommandUI variants only refresh command
            // state. Every branch acts on the recorded context grid and area, not the live
            // selection.
            switch (commandArgs.CommandID)
            {
                case "Edit.Delete":
                    {
                        using (new FreezeCommandUpdateUIHolder(true))
                        {
                            ReproductionSupport.DoEditDeletePreProcessing(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                            result = ReproductionSupport.DoEditDelete(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                            if (result == true)
                            {
                                ReproductionSupport.DoEditDeletePostProcessing(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                            }
                        }
                    }
                    break;
                case "Edit.Cut":
                    {
                        using (new FreezeCommandUpdateUIHolder(true))
                        {
                            ReproductionSupport.DoEditCutPreProcessing(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                            result = ReproductionSupport.DoEditCut(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                            if (result == true)
                            {
                                ReproductionSupport.DoEditCutPostProcessing(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                            }
                        }
                    }
                    break;
                case "Edit.Copy":
                    {
                        using (new FreezeCommandUpdateUIHolder(true))
                        {
                            result = ReproductionSupport.DoEditCopy(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                        }
                    }
                    break;
                case "Edit.Paste":
                    {
                        using (new FreezeCommandUpdateUIHolder(true))
                        {
                            result = ReproductionSupport.DoEditPaste(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                            if (result == true)
                            {
                                ReproductionSupport.DoEditPastePostProcessing(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                            }
                        }
                    }
                    break;
                case "Project.AddInstance":
                    {
                        result = ReproductionSupport.DoEditInsert(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                        if (result == true)
                        {
                            ReproductionSupport.DoEditInsertPostProcessing(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                        }
                    }
                    break;
                case "Edit.Delete.UpdateCommandUI":
                    {
                        result = ReproductionSupport.DoEditDeleteUpdateUI(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                    }
                    break;
                case "Edit.Cut.UpdateCommandUI":
                    {
                        result = ReproductionSupport.DoEditCutUpdateUI(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                    }
                    break;
                case "Edit.Copy.UpdateCommandUI":
                    {
                        result = ReproductionSupport.DoEditCopyUpdateUI(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                    }
                    break;
                case "Edit.Paste.UpdateCommandUI":
                    {
                        result = ReproductionSupport.DoEditPasteUpdateUI(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                    }
                    break;
                case "Edit.Replace.UpdateCommandUI":
                    {
                        result = ReproductionSupport.DoEditReplaceUpdateUI(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                    }
                    break;
                case "Edit.FlatCopy.UpdateCommandUI":
                    {
                        result = ReproductionSupport.DoEditFlatCopyUpdateUI(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                    }
                    break;
                case "Project.AddInstance.UpdateCommandUI":
                    {
                        result = ReproductionSupport.DoEditInsertRowUpdateUI(sender, ContextMenuGrid, ContextMenuArea, commandArgs);
                    }
                    break;
                case "ExpandAll":
                    {
                        Body.ExpandAllRows();
                        result = true;
                    }
                    break;
                case "CollapseAll":
                    {
                        Body.CollapseAllRows();
                        result = true;
                    }
                    break;
            }
            // Unhandled commands of the form ColumnHide.id or ColumnUnhide.id toggle that column;
            // the split needs exactly two parts, so identifiers with dots do not match, and the
            // result stays false even after a column was toggled.
            if (result == false)
            {
                // test if command was a column hide/unhide command
                string[] commandId = commandArgs.CommandID.Split('.');
                if (commandId.Length == 2)
                {
                    switch (commandId[0])
                    {
                        case "ColumnHide":
                            ColumnVisibility(commandId[1], false);
                            break;
                        case "ColumnUnhide":
                            ColumnVisibility(commandId[1], true);
                            break;
                    }
                }
            }
            return result;
        }

        protected void RegisterICommandTarget()
        {
            if (RegisterICommandTargetAtGrids)
            {
                if (Body != null) Body.AddService(typeof(ICommandTarget), this);
                if (RowHeader != null) RowHeader.AddService(typeof(ICommandTarget), this);
                if (ColumnHeader != null) ColumnHeader.AddService(typeof(ICommandTarget), this);
            }
        }

        #endregion Command Target member


        #region Keyboard Support

        /// <summary>
        /// Registers the same keyboard helper as IKeyboardService on each existing part; the
        /// registered flag follows the body only.
        /// </summary>
        protected void RegisterKeyboardSupport()
        {
            if (Body != null)
            {
                Body.AddService(typeof(IKeyboardService), keyboardSupport);
                keyboardSupportRegistered = true;
            }
            if (RowHeader != null)
            {
                RowHeader.AddService(typeof(IKeyboardService), keyboardSupport);
            }
            if (ColumnHeader != null)
            {
                ColumnHeader.AddService(typeof(IKeyboardService), keyboardSupport);
            }
        }

        protected void UnregisterKeyboardSupport()
        {
            if (Body != null)
            {
                Body.RemoveService(typeof(IKeyboardService));
            }
            if (RowHeader != null)
            {
                RowHeader.RemoveService(typeof(IKeyboardService));
            }
            if (ColumnHeader != null)
            {
                ColumnHeader.RemoveService(typeof(IKeyboardService));
            }
            keyboardSupportRegistered = false;
        }

        public KeyboardSupport KeyboardSupport
        {
            get
            {
                // Replacing Empty goes through the setter, so a newly created helper is registered
                // immediately.
                if (keyboardSupport == KeyboardSupport.Empty)
                {
                    this.KeyboardSupport = new KeyboardSupport();
                }
                return keyboardSupport;
            }
            set
            {
                // Re-registers when the value changes or nothing is registered yet, so assigning
                // the current value, as HookEvents does, registers it once the grid parts exist.
                // Empty and null are never registered; assigning either unregisters the previous
                // helper.
                if (value != keyboardSupport || !keyboardSupportRegistered)
                {
                    if (keyboardSupport != null && keyboardSupport != KeyboardSupport.Empty)
                    {
                        UnregisterKeyboardSupport();
                    }
                    keyboardSupport = value;
                    if (keyboardSupport != null && keyboardSupport != KeyboardSupport.Empty)
                    {
                        RegisterKeyboardSupport();
                    }
                }
            }
        }

        #endregion Keyboard Support


        #region QuickNavigateSupport

        /// <summary>
        /// Picks the first description whose property name is in the known quick-navigate column
        /// list and, when the body's data is a view collection, installs a general solution
        /// provider on that collection's manager and member selector. Without a known column or
        /// view data the provider is left unchanged.
        /// </summary>
        public void SetQuickNavigateSolutionProvider()
        {
            HmiObjectViewData dataObject = Body.GridData as HmiObjectViewData;

            // collect identifier
            String knownColumnIdentifier = null;
            if (this.columns != null)
            {
                foreach (ColumnDescription eachColumnDescription in columns)
                {
                    if (new ArrayList(GeneralQuickNavigateSolutionProvider.KnownQuickNavigateColumnIdents).Contains(eachColumnDescription.PropertyName))
                    {
                        knownColumnIdentifier = eachColumnDescription.PropertyName;
                        break;
                    }
                }
            }
            // set QuickNavigateSolutionProvider
            if (knownColumnIdentifier != null && dataObject != null && dataObject.Collection != null)
            {
                QuickNavigateSupport.SolutionProvider =
                    new GeneralQuickNavigateSolutionProvider(dataObject.Collection.Manager, dataObject.Collection.MemberSelector, 1, knownColumnIdentifier);
            }
        }

        public QuickNavigateSupport QuickNavigateSupport
        {
            get
            {
                // The field is set before SetQuickNavigateSolutionProvider reads
                // QuickNavigateSupport again, so that read returns the new instance instead of
                // recursing.
                if (quickNavigateSupport == QuickNavigateSupport.Empty && Body != null)
                {
                    quickNavigateSupport = new QuickNavigateSupport(Body, RowHeader, ColumnHeader);
                    SetQuickNavigateSolutionProvider();
                }
                return quickNavigateSupport;
            }
            set
            {
                // Disposes the replaced helper unless it is null or the Empty sentinel.
                if (quickNavigateSupport != value)
                {
                    if (quickNavigateSupport != null && quickNavigateSupport != QuickNavigateSupport.Empty)
                    {
                        quickNavigateSupport.Dispose();
                    }
                    quickNavigateSupport = value;
                }
            }
        }

        #endregion QuickNavigateSupport


        #region Reproduction Support

        /// <summary>
        /// This method insert a new row in the hosted data.
        /// </summary>
        public bool DoRowInsert()
        {
            return this.ReproductionSupport.DoRowInsert();
        }

        /// <summary>
        /// Deletes rows only when the recorded selection spans several rows: each row identifier of
        /// each area is deleted from the body in turn. A single-row or missing selection returns
        /// false without deleting.
        /// </summary>
        public bool DoRowDelete()
        {
            bool result = false;

            if (Body != null && ContextMenuArea != null)
            {
                if (ContextMenuArea.IsMultiRowsSelected(ContextMenuGrid.Columns))
                {
                    foreach (AreaDescription rowArea in this.ContextMenuArea)
                    {
                        foreach (object rowId in (object[])rowArea.RowIdentifiers)
                        {
                            Body.DeleteRow(rowId);
                        }
                    }
                    result = true;
                }
            }
            return result;
        }

        #endregion Reproduction Support

        /// <summary>
        /// Sets each known default entry's enabled state through the copy/paste helper for the
        /// recorded selection, passing the menu item as sender with the matching command.
        /// ProjectAddInstance first gets the manager's object type name as argument, or null
        /// without a manager. Expand and collapse are enabled only when ExpandCollapseMenuItems is
        /// set and the clicked grid has rows.
        /// </summary>
        private void UpdateDefaultContextItems(IContextMenuResource contextMenu)
        {
            foreach (IMenuItemResource menuItemResource in contextMenu.ListOfItems)
            {
                switch (menuItemResource.ID)
                {
                    case "Delete":
                        {
                            this.ReproductionSupport.DoEditDeleteUpdateUI(menuItemResource, ContextMenuGrid, ContextMenuArea, new CommandArgs("Edit.Delete", null));
                        }
                        break;
                    case "Cut":
                        {
                            this.ReproductionSupport.DoEditCutUpdateUI(menuItemResource, ContextMenuGrid, ContextMenuArea, new CommandArgs("Edit.Cut", null));
                        }
                        break;
                    case "Copy":
                        {
                            this.ReproductionSupport.DoEditCopyUpdateUI(menuItemResource, ContextMenuGrid, ContextMenuArea, new CommandArgs("Edit.Copy", null));
                        }
                        break;
                    case "Paste":
                        {
                            this.ReproductionSupport.DoEditPasteUpdateUI(menuItemResource, ContextMenuGrid, ContextMenuArea, new CommandArgs("Edit.Paste", null));
                        }
                        break;
                    case "ProjectAddInstance":
                        {
							menuItemResource.MenuItemArgs = null;
							if (manager != null)
							{
                                menuItemResource.MenuItemArgs = manager.HmiType.FullName;
							}
                            this.ReproductionSupport.DoEditInsertRowUpdateUI(menuItemResource, ContextMenuGrid, ContextMenuArea, new CommandArgs("Project.AddInstance", null));
                        }
                        break;
                    case "menuExpandAll":
                    case "menuCollapseAll":
                        {
                            if (contextMenuGrid != null && contextMenuGrid.GridData != null && contextMenuGrid.GridData.GetRowCount() > 0)
                            {
                                menuItemResource.Enabled = expandCollapseMenuItems;
                            }
                            else
                            {
                                menuItemResource.Enabled = false;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Menu resource service from the constructor's context, looked up on each access; inside
        /// this class expressions naming ResourceManager resolve to this property, not to the
        /// System.Resources manager held in resourceManager.
        /// </summary>
        private IResourceManager ResourceManager
        {
            get
            {
                if (context != null)
                {
                    return context.GetService(typeof(IResourceManager)) as IResourceManager;
                }
                return null;
            }
        }

        private ISnapInHost SnapInHost
        {
            get
            {
                if (context != null)
                {
                    return context.GetService(typeof(ISnapInHost)) as ISnapInHost;
                }
                return null;
            }
        }

        public IHmiHelpObjectSupport HelpSupportBody
        {
            // Created on first access once a body exists and assigned through the setter, which
            // registers it with the help service.
            get
            {
                if (helpSupportBody == null && Body != null)
                {
                    HelpSupportBody = new HelpSupport(Body, myResourceManager);
                }
                return helpSupportBody;
            }
            // A different value unregisters the old helper and registers the new one; the same
            // value only retries registration when it did not succeed earlier.
            set
            {
                if (helpSupportBody != value)
                {
                    if (helpSupportBody != null)
                    {
                        UnregisterBodyHelpSupport();
                    }
                    helpSupportBody = value;
                    if (helpSupportBody != null)
                    {
                        RegisterBodyHelpSupport();
                    }
                }
                else if (!bodyHelpSupportRegistered && helpSupportBody != null)
                {
                    RegisterBodyHelpSupport();
                }
            }
        }

        public IHmiHelpObjectSupport HelpSupportColumnHeader
        {
            // Needs an object prototype: taken from the manager, or without one from the header's
            // view data collection; with neither, the helper stays null.
            get
            {
                if (helpSupportColumnHeader == null && ColumnHeader != null)
                {
                    IHmiObject hmiObject = null;
                    if (manager != null)
                    {
                        hmiObject = manager.GetHmiPrototype();
                    }
                    else
                    {
                        HmiObjectViewData dataObject = ColumnHeader.GridData as HmiObjectViewData;
                        if (dataObject != null && dataObject.Collection != null && dataObject.Collection.Manager != null)
                        {
                            hmiObject = dataObject.Collection.Manager.GetHmiPrototype();
                        }
                    }
                    if (hmiObject != null)
                    {
                        HelpSupportColumnHeader = new ColumnHeaderHelpSupport((IGrid)ColumnHeader, myResourceManager, hmiObject);
                    }
                }
                return helpSupportColumnHeader;
            }
            set
            {
                if (helpSupportColumnHeader != value)
                {
                    if (helpSupportColumnHeader != null)
                    {
                        UnregisterColumnHeaderHelpSupport();
                    }
                    helpSupportColumnHeader = value;
                    if (helpSupportColumnHeader != null)
                    {
                        RegisterColumnHeaderHelpSupport();
                    }
                }
                else if (!columnHeaderHelpSupportRegistered && helpSupportColumnHeader != null)
                {
                    RegisterColumnHeaderHelpSupport();
                }
            }
        }

        /// <summary>
        /// This method returns or sets readonly status of this grid adapter.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }
    }
}
