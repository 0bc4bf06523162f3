using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Base;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    /// <summary>
    /// Base class for grid controls.
    /// <BR/>
    /// Used Events:<BR/>
    ///   Gui Events (from user):
    ///     KeyDown, MouseDown, MouseUp, MouseMove, SizeChanged<BR/>
    ///   Gui Events (predefined):
    ///     LostFocus<BR/>
    ///   Grid Events:
    ///     SelectEvent, EditEvent, CellDataChangeEvent, CollapseChangeEvent, RebuildEvent<BR/>
    ///   Data Events (at grid data level):
    ///     MatrixChange, DataChange, PropertyChange
    /// </summary>
    public class Grid : UserControl, IGrid, IGridElementAccess, IGridStructure, IGridOperation, IGridMatrixChange, IGridLayout, IGridSelection, IGridCategory, IGridHierarchy, IGridScrolling, IGridStockLayout, ITransactionNotify, IGridDragDrop, IGridAutoFillout, IGridEdit, IServiceProvider, IDisposable, IDeferredMethods
    {
        /// <summary>
        /// The grid state values.
        /// </summary>
        internal enum StateValues
        {
            /// <summary>Default start state.</summary>
            Start = 0, 

            /// <summary>Default Operation state.</summary>
            InOperation,

            /// <summary>Single cell edit.</summary>
            SingleCellEdit, 

            /// <summary>Disposed state.</summary>
            Disposed
        };

        /// <summary>Grids edit transaction helper.</summary>
        protected TransactionHelper editTransactionHelper = null;

        private bool suppressRebuild = false;

        /// <summary>Indexer implementation class to follow the usual pattern to get xxx[] behind the xxx - like in grid.Cells[...,...].</summary>
        private CellProxy cellProxy;

        /// <summary>The data represented (sometimes also called data source).</summary>
        protected IViewData gridData;  

        /// <summary>Column groups.</summary>
        protected IColumnGroupAccess columnGroups = null;

        /// <summary>Indexer implementation class to follow the usual pattern to get xxx[] behind the xxx - like in grid.Rows[...].</summary>
        private RowProxy rowProxy;

        /// <summary>Background image.</summary>
        internal Image gridImage = null;

        /// <summary>Rows formerly visible, now scrolled out. Used for basis of fast scrolling when those rows become visible at a time.</summary>
        protected RowCache _rowCache = null;

        /// <summary>State flag for default input row.</summary>
        protected bool defaultInputRow = false;

        /// <summary>Summation of all column widths.</summary>
        protected internal int xOutOfColumn = 0;

        /// <summary>Summation of all Row heights.</summary>
        private int yOutOfRow = 0;

        /// <summary>Currently visible edit control.</summary>
        private EditContainerControl editControl = null;

        /// <summary>Rectangle of currently visible edit control.</summary>
        private Rectangle currentEditRectangle;

        /// <summary>Current cell in edit mode.</summary>
        protected Cell currentEditCell = null;

        /// <summary>Flag: Margin color follows the bottom row color, otherwise use margin color for margin.</summary>
        protected bool marginColorFollowsNeighbor = false;

        /// <summary>In default mode = this, in container mode the first grid found is used.</summary>
        protected Grid masterGrid;

        /// <summary>Flag the current state.</summary>
        internal StateValues state;
        
        /// <summary>State flag of operation mode.</summary>
        protected internal OperatingModes operatingMode;

        /// <summary>Cell editor for category column.</summary>
        private CellEditor categoryEditor = null;

        /// <summary>Manager for grids stock layout: Row and column header to fill gap to other grids.</summary>
        protected StockLayoutManager stockLayoutManager;

        /// <summary>The stock layout for column and row header.</summary>
        private StockLayout stockLayout = StockLayout.UserDefinedLayout;

        /// <summary>Indexer implementation class to follow the usual pattern to get xxx[] behind the xxx - like in grid.ColumnHeaders[...].</summary>
        private ColumnHeaderProxy columnHeaderProxy;

        /// <summary>Indexer implementation class to follow the usual pattern to get xxx[] behind the xxx - like in grid.RowHeaders[...].</summary>
        private RowHeaderProxy rowHeaderProxy;

        /// <summary>Indexer implementation class to follow the usual pattern to get xxx[] behind the xxx - like in grid.Bodies[...].</summary>
        private BodyProxy bodyProxy;

        /// <summary>Scrollbar manager.</summary>
        internal ScrollManager scrollManager;

        /// <summary>Leave grid on last cell with tab key.</summary>
	    private bool leaveGridOnLastCellTabKey = false;

        /// <summary>Manager class for selection stuff.</summary>
        internal ISelectionManager selectionManager;

        /// <summary>Designer variable.</summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary>Image to structure the margin.</summary>
        private Image marginImage = null;

        /// <summary>Engine for deferred execution.</summary>
        protected DeferredExecutionEngine deferredExecutionEngine = null;

        /// <summary>Column which fills the remaining width of the display area.</summary>
        protected Column noGapColumn = null;

        /// <summary>Original width of the column which fills the remaining width of the display area.</summary>
        protected int noGapColumnOriginalWidth = 0;

        /// <summary>Keyboard timer to adjust the auto repeat speed.</summary>
        internal KeyRepeatTimer keyRepeatTimer = null;

        /// <summary>Cell painter for fill remaining width of the display area.</summary>
        protected CellPainter gapPainter = null;

        /// <summary>Needed to handle focus issues.</summary>
        private bool hookedToParentForms = false;

        /// <summary>Ongoing leaving the control.</summary>
        protected bool leaving = false;

        /// <summary>Ongoing removing edit control.</summary>
        protected bool removeControl = false;

        /// <summary>Drag drop effect.</summary>
        private DragDropEffects dragEffect = DragDropEffects.None;

        /// <summary>Flag to allow drag.</summary>
        private bool allowDrag = false;

        /// <summary>Flag to allow auto fill out.</summary>
        private bool allowAutoFillout = false;

        /// <summary>Executed flag.</summary>
        private bool onMouseDownExecuted = false;

        /// <summary>Flag to edit only the edit button.</summary>
        private bool canEditOnlyEditButton = false;

        /// <summary>Flag to edit the cell.</summary>
        private bool canEditCell = false;

        /// <summary>Constant.</summary>
        private const int sensibleDistance = 5;   // must be a positive odd integer (e.g. 3,5,7...)

        /// <summary>Hierarchy manager of the grid.</summary>
        protected IHierarchyManager _hierarchyManager = null;

        /// <summary>Service container for the grid.</summary>
        protected System.ComponentModel.Design.ServiceContainer cd;

#region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
		public Grid() : this(null)
		{
		}

#endregion


#region Constructor part

        /// <summary>Maximum rows to insert for a auto fill out action.</summary>
        private int maxNumberOfAutoFillOutInsertedRows = 100;   // -1 = no limitation other wise the maximum count
        
        /// <summary>Label for row counting. Normaly be translated according to the installed language.</summary>
        internal string autoFillOutInsertObjectCounterText = string.Empty;

        /// <summary>Substance for selection mode.</summary>
        private SelectionMode selectionMode = SelectionMode.MultipleCell;  

        /// <summary>Flag to control if rows can be selected by ctrl.</summary>
        protected bool separateRowSelection = true;

        /// <summary>Flag to activate selection by right mouse button.</summary>
        private bool rightMouseButtonSelect = true;
    
        /// <summary>Indexer implementation class to follow the usual pattern to get xxx[] behind the xxx - like in grid.Columns[...].</summary>
        /// <remarks>Initialized here with new because constructor is called so often so we save some time because shure that it is never be set null ;-).</remarks>
        internal CompleteColumnCache columnCache = new CompleteColumnCache();

        /// <summary>Indexer implementation class to follow the usual pattern to get xxx[] behind the xxx - like in grid.VisibleColumns[...].</summary>
        /// <remarks>Initialized here with new because constructor is called so often so we save some time because shure that it is never be set null ;-).</remarks>
        internal ColumnCache columns = new ColumnCache();

        /// <summary>Rows visible in the view area.</summary>
        /// <remarks>Initialized here with new because constructor is called so often so we save some time because shure that it is never be set null ;-).</remarks>
        internal RowCache rows = new RowCache();
    
        /// <summary>Flag for display: active.</summary>
        private bool active = true;   

        /// <summary>Grid color.</summary>
        private Color borderColor = Color.FromArgb(0xd3, 0xd3, 0xd3);

        /// <summary>Border color of the locked columns.</summary>
        protected Color lockedColumnsBorderColor = Color.Empty;  

        /// <summary>Height of all rows in the grid.</summary>
        private int rowHeight = 20;

        /// <summary>Width of all colums in the grid.</summary>
        private int columnWidth = 50;

        /// <summary>Width of lines in the grid.</summary>
        private int borderWidth = 1;

        /// <summary>Margin color.</summary>
        private Color marginColor = Color.FromArgb(0xf7,0xf3,0xe9); 

        /// <summary>Flag for margin grid painting.</summary>
        protected bool marginGrid = true;

        /// <summary>Flag for collapsable grid.</summary>
        protected bool collapsableHierarchy = true;

        /// <summary>Flag for collapsable categories.</summary>
        protected bool collapsableCategory = true;

        /// <summary>Internal column object for category.</summary>
        protected CategoryColumn categoryColumn = new CategoryColumn();
        
        /// <summary>Cell painter for category column.</summary>
        private CellPainter categoryPainter = new CellPainter();

        /// <summary>Storage for column headers.</summary>
        protected internal ArrayList gridColumnHeaders  = new ArrayList();

        /// <summary>Storage for row headers.</summary>
        protected internal ArrayList gridRowHeaders = new ArrayList();
                
        /// <summary>Storage for bodies.</summary>
        protected internal ArrayList gridBodies = new ArrayList();

        /// <summary>Vertical sync grids.</summary>
        internal ArrayList vertSyncGrids = new ArrayList();

        /// <summary>Horizontal sync grids.</summary>
        internal ArrayList horizSyncGrids = new ArrayList();

        /// <summary>Scroll mode of the scrollbars.</summary>
        protected ScrollMode scrollingMode = ScrollMode.Auto|ScrollMode.NoGap;    

        /// <summary>Ruling for the behaivoir after edit mode.</summary>
        private SelectionAfterEditMode selectionAfterEditMode = SelectionAfterEditMode.CellRight;    
        
        /// <summary>Grid handles tab key itself.</summary>
        private bool handleTabKey = true;    

        /// <summary>Flag if grid is allowed to select.</summary>
        private bool allowSelection = true;

        /// <summary>This color is used to draw a tinted rectangle during a selection in progress.</summary>
        protected Color selectionInProgressColor = Color.FromArgb(100,0,0,255);  

        /// <summary>Factor to scale the width.</summary>
        protected internal float scaleFactorDx = 1.0f;

        /// <summary>Factor to scale the height.</summary>
        protected internal float scaleFactorDy = 1.0f;

        /// <summary>Size of the client area.</summary>
        private Size clientSize = Size.Empty;
        
        /// <summary>Client rectangle.</summary>
        private Rectangle clientRectangle = Rectangle.Empty;

        /// <summary>Prototype row with the grid properties for rows.</summary>
        internal Row prototypeRow = new Row(null);

        /// <summary>Flag for header block grid painting.</summary>
        protected bool headerBlockGrid = true;

        /// <summary>Flag for painting the grid.</summary>
        protected internal bool paintGrid = true;

        /// <summary>Flag to select the next cell after the edit operation terminated.</summary>
        private bool selectNextCellAfterEditTerminate = true;

        /// <summary>Size of the area around the mouse down position in which mouse moves are ignored.</summary>
        private Size onMouseDownSensibleAreaSize = new Size(3, 3);

        /// <summary>Area around the mouse down position in which mouse moves are ignored.</summary>
        private Rectangle onMouseDownSensibleArea = Rectangle.Empty;

        /// <summary>Style of drag operations.</summary>
        private DragStyles dragStyle = DragStyles.SelectionArea;

        /// <summary>Area around the drag start position in which no drag is started.</summary>
        private Rectangle startingDragSensibleRectArea = new Rectangle(0, 0, 0, 0);

#endregion


#region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="protoTypeGrid">insert pattern grid</param>
		internal Grid(Grid protoTypeGrid)
		{
            // The grid is its own master until AddGrid assigns another master, so MasterGrid is
            // never null during construction.
            MasterGrid = this;  // need to determine the grid containing the database in static analysis

            scrollManager = new ScrollManager(this);
            stockLayoutManager = new StockLayoutManager(this);
            selectionManager = new SelectionManager(this);

            // A prototype grid copies look, scrolling and header layout from its container, so
            // bodies and headers created through AddGrid match the container.
            if (protoTypeGrid != null) 
            {
                BorderWidth = protoTypeGrid.BorderWidth;
                RowHeight = protoTypeGrid.RowHeight;
                ColumnWidth = protoTypeGrid.ColumnWidth;
                MarginColor = protoTypeGrid.MarginColor;
                MarginColorFollowsNeighbor = protoTypeGrid.MarginColorFollowsNeighbor;
                SelectionInProgressColor = protoTypeGrid.SelectionInProgressColor;
                this.Font = protoTypeGrid.Font;
                this.ForeColor = protoTypeGrid.ForeColor;
                BorderColor = protoTypeGrid.BorderColor;
                this.BackColor = protoTypeGrid.BackColor;
                // The header position fields are copied directly rather than through a property,
                // so no layout rebuild runs at this early point.
                stockLayoutManager.columnHeaderPos = protoTypeGrid.stockLayoutManager.columnHeaderPos;
                stockLayoutManager.rowHeaderPos = protoTypeGrid.stockLayoutManager.rowHeaderPos;
                ScrollerThickness = protoTypeGrid.ScrollerThickness;
                this.ScrollMode = protoTypeGrid.ScrollMode;
            }

            // Column changes are subscribed before the proxies are built and before
            // InitializeComponent runs, so no change can be missed later.
            columnCache.ColumnChangedEvent += new ColumnChangedEventHandler(OnColumnChanged);
            
            rowProxy = new RowProxy(this);
            cellProxy = new CellProxy(this);
            bodyProxy = new BodyProxy(this);
            columnHeaderProxy = new ColumnHeaderProxy(this);
            rowHeaderProxy = new RowHeaderProxy(this);

			InitializeComponent();

            // The category column is set up last, because it needs the category painter that is
            // created in the field initialisers.
            InitCategoryColumn();
        }

#endregion


#region Transaction stuff

        /// <summary>Transaction notifier.</summary>
        public event TransactionNotifyHandler TransactionNotifyEvent;

        /// <summary>
        /// Fire the watchers.
        /// </summary>
        /// <param name="args">args</param>
        internal void FireTransactionNotifyEvent(TransactionNotifyEventArgs args)
        {
            // Notifications are dropped while the grid is in the Start state, so transactions
            // created during setup, for example by AddColumn before DoOperation, never reach
            // listeners, even though their helpers are created and disposed normally.
            if (TransactionNotifyEvent != null
                && state != StateValues.Start)
            {
                TransactionNotifyEvent(this, args);
            }
        }

        /// <summary>
        ///  Flag to suppress a rebuild for a large number of operations at once and after that a manual run or at the end of the method execute one time complete rebuild.
        /// </summary>
        public bool SuppressRebuild
        {
            set
            {
                suppressRebuild = value;
            }
        }

#endregion


#region Access stuff

        /// <summary>Maximum rows to insert for a auto fill out action.</summary>
        public int MaxNumberOfAutoFillOutInsertedRows
        {
            get
            {
                return maxNumberOfAutoFillOutInsertedRows;
            }
            set
            {
                maxNumberOfAutoFillOutInsertedRows = value;
            }
        }

        /// <summary>Selection mode value.</summary>
		public SelectionMode SelectionMode
		{
			get				
			{ 
				return selectionMode;
			}
			set	
			{ 
				selectionMode = value;
			}
		}
		
        /// <summary>Flag to control if rows can be selected by ctrl key to make more selections.</summary>
        public bool SeparateRowSelection
		{
			get{ return separateRowSelection; }
			set{ separateRowSelection = value; }
		}

        /// <summary>Flag can be used to activate mouse selection via right mouse button.</summary>
        public bool RightMouseButtonSelect
        {
            get
            {
                return rightMouseButtonSelect; 
            }
            set
            {
                rightMouseButtonSelect = value; 
            }
        }

        /// <summary>This property provides the underlying control. Do not try to access this from userexits.</summary>
        public UserControl BaseControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>Accessor for grid cells as property array.</summary>
        public ICellAccess Cells
        {
            get
            {
                return cellProxy;
            }
        }

        /// <summary>Associated (bounded) data - Serverside binding.</summary>
	    public IViewData GridData
        {
            set
            {
                SetNewGridData(value);
            }
            get{ return gridData; }
        }

        /// <summary>
        /// Performs all operations to bind the gridcontrol to a new gridData source.
        /// </summary>
        /// <param name="newViewData">New gridData source.</param>
        private void SetNewGridData(IViewData newViewData)
        {
            //if there was a gridData source bounded before and the new gridData source has a different type,
            //we need to clear the rowCache and the hierarchyManager, because these have a new sort order for new rows.
            if (GridData != null)
            {
                // If the new source has a different kind (extended or plain), the hierarchy
                // manager and the row cache are discarded, because each is built for one kind of
                // source.
                bool isIViewDataExt = gridData is IViewDataExt;
                bool newIsIViewDataExt = newViewData is IViewDataExt;

                if (isIViewDataExt != newIsIViewDataExt)
                {
                    //the new gridData source is not the same as the old type
                    //so we need to clear the rowCache and the hierarchyManager
                    _hierarchyManager = null;
                    if (_rowCache != null)
                    {
                        _rowCache.Dispose();
                        _rowCache = null;
                    }
                }

                // The old handler is always unhooked, even when the handler was never attached,
                // which is harmless for a .NET event.
                GridData.MatrixChangedEvent -= new MatrixChangedEventHandler(OnMatrixChanged);
            }

            gridData = newViewData;
            // The matrix handler is attached only for a grid holding data, not for a container,
            // and only once it is in operation. DoOperation calls this method again to attach it
            // at the right time.
            if (GridData != null
                && (operatingMode & OperatingModes.Container) == 0
                && state == StateValues.InOperation)
            {
                GridData.MatrixChangedEvent += new MatrixChangedEventHandler(OnMatrixChanged);
            }

            if (RowCache != null)
            {
                this.RowCache.ViewData = newViewData;
            }
        }


        /// <summary>Columns access interface.</summary>
        public IColumnAccess Columns
        {
            get { return columnCache; }
        }

        /// <summary>Column groups access interface.</summary>
        public IColumnGroupAccess ColumnGroups
        {
            get 
            {
                if (columnGroups == null)
                {
                    columnGroups = new ColumnGroupProxy(this);
                }
                return columnGroups; 
            }
        }

        /// <summary>Visible columns access interface.</summary>
        public IColumnAccess VisibleColumns
        {
            get { return columns; }
        }

        /// <summary>Rows access interface.</summary>
        public IRowAccess Rows
        {
            get { return rowProxy; }
        }

        #endregion


#region Help stuff

        /// <summary>
        /// Create the background grid image. Always call if size changes.
        /// </summary>
        /// <param name="width">Width of image in pixel.</param>
        /// <param name="height">Height of image in pixel.</param>
        protected void CreateGridImage(int width, int height)
        {
            if (gridImage != null)
            {
                gridImage.Dispose();
            }
            // Bitmap rejects a zero or negative size, so a minimum of one pixel is used. For
            // example, a 0×300 control gets a 1×300 image.
            int w = (width > 0 ? width : 1);
            int h = (height > 0 ? height : 1);
            gridImage = new Bitmap(w, h);
        }

#endregion


#region Grid data accessor classes

        internal RowCache RowCache
        {
            get
            {
                if (_rowCache == null)
                {
                    // The kind of cache depends on the data source. With no data at all the
                    // property stays null, so callers must check for null before the grid has
                    // data.
                    if (gridData is IViewDataExt)
                    {
                        _rowCache = new RowCacheExt(this);
                    }
                    else if (GridData != null)
                    {
                        _rowCache = new RowCache(GridData);
                    }
                }
                return _rowCache;
            }
        }
        #endregion


#region Display stuff

        /// <summary>
        /// Flag to declare whether in this grid the cursor row ("pencil") is displayed or not.
        /// </summary>
        public bool DefaultInputRow
        {
            get
            { 
                return defaultInputRow; 
            }
            set
            {
                // Nothing runs when the value does not change, which avoids needless rebuilds and
                // endless recursion among synchronised grids.
                if (defaultInputRow != value)
                {
                    defaultInputRow = value;
                    if (!defaultInputRow)
                    {
                        if (selectionManager != null)
                        {
                            // Turning off the pencil row first removes it from the selection, so
                            // the selection never refers to a row that will not be shown.
                            selectionManager.CheckRowDeleteFromSelection(AreaDescription.DefaultRow);
                        }
                    }

                    foreach (Grid grid in vertSyncGrids)
                    {
                        grid.DefaultInputRow = value;
                    }

                    // While the grid is still in the Start state, only the flag is stored. The
                    // first rebuild in DoOperation picks it up.
                    if (state != StateValues.Start)
                    {
                        Rebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Total width of grid including all columns.
        /// </summary>
        protected internal int XOutOfColumn
        {
            get
            {
                return xOutOfColumn;
            }
            set
            {
                xOutOfColumn = value;
                SetCategoryWidth();
            }
        }

        /// <summary>
        /// Total height of grid including all rows.
        /// </summary>
        protected internal int YOutOfRow
        {
            get
            {
                return yOutOfRow;
            }
            set
            {
                yOutOfRow = value;
            }
        }

        /// <summary>
        /// Grids display state activity flag. Inactive grids are displayed gray.
        /// </summary>
		public bool Active
		{
			set 
			{ 
				if(active != value)
				{
					active = value;
					
					// set cells style			
					if(rows != null && columns != null)
					{
						// Only visible cells are restyled. Cells created later get their style
						// from the selection manager.
						foreach(Row row in rows)
						{
							foreach(Column col in columns)
							{
								Cell c = Cells[col.Identifier, row.Identifier];
							
								if(c != null)
								{
									if(active)
									{
										c.CellStyle |= Cell.CellStyles.Active;
									}
									else
									{
										c.CellStyle &= ~Cell.CellStyles.Active;
									}
								}
							}
						}
						Refresh();
					}
				}
			}
		    get { return active; }
		}

        /// <summary>
        /// Color of all rasterlines.
        /// </summary>
        public Color BorderColor
        {
            get{ return borderColor; }
            set{ borderColor = value; }
        }

        /// <summary>
        /// Color of right border of last locked column.
        /// </summary>
        public Color LockedColumnsBorderColor
        {
            get{ return lockedColumnsBorderColor; }
            set{ lockedColumnsBorderColor = value; }
        }

		/// <summary>The height of all rows. If single rows have another height, then this value is fall back.</summary>
		public int	RowHeight 
		{
			set 
			{ 
				rowHeight = value;
                // The prototype row hands the height to rows created later. Vertical slaves
                // follow, so synchronised rows keep the same height.
                if (prototypeRow != null)
                {
                    prototypeRow.Height = value; 
                }

                foreach (Grid vertSyncGrid in vertSyncGrids)
                {
                    vertSyncGrid.RowHeight = value;
                }
			}
			get { return rowHeight; }
		}
		/// <summary>The width of all columns. If single columns have another width, then this value is fall back.</summary>
   		public int ColumnWidth 
		{
			set 
			{ 
				columnWidth = value;
                foreach (Grid horizSyncGrid in horizSyncGrids)
                {
                    // Horizontal slaves get the field directly rather than through the property,
                    // so the change does not cascade further.
                    horizSyncGrid.columnWidth = value;
                }
			}
			get { return columnWidth; }
		}
   		/// <summary>The width of the lines in the grid.</summary>
   		public int BorderWidth 
		{
			set { borderWidth = value; }
			get { return borderWidth; }
		}

        /// <summary>Margin color follows neighbor bottom row color with the hue of the margin color.</summary>
        public bool MarginColorFollowsNeighbor
        {
            set
            {
                marginColorFollowsNeighbor = value;
            }
            get
            {
                return marginColorFollowsNeighbor;
            }
        }

        /// <summary>Scaled grid can leave space for margin area to right and below of the grid.</summary>
        public Color MarginColor
        {
            get
            {
                return marginColor;
            }
            set
            {
                marginColor = value;
            }
        }

        /// <summary>Scaled grid can leave space for margin area to right and below of the grid. Set painting off to paint a solid block of the color set by MarginColor.</summary>
        public bool MarginGrid
        {
            get
            {
                return marginGrid;
            }
            set
            {
                marginGrid = value;
            }
        }

        /// <summary>The proper grid for the always same properties of a Grid (e.g. contain Database).</summary>
        protected internal virtual Grid MasterGrid
        {
            get
            {
                return masterGrid;
            }
            set
            {
                masterGrid = value;
            }
        }

        /// <summary>The flag value defines if rows are expandable.
        /// <BR/>This is a partial control of effect of the DisplayExpansionSymbol flag because a third state is needed to declare when expandable but symbol should be hidden.<BR/>
        /// </summary>
        public bool CollapsableHierarchy
        {
            set
            {
                collapsableHierarchy = value;
            }
            get
            {
                return collapsableHierarchy;
            }
        }

        /// <summary>The flag value defines if hierarchical expansion symbols are visible on the display.
        /// <BR/>See CollapsableHierarchy for further informations.<BR/>
        /// </summary>
        public bool DisplayCategoryExpansionSymbol
        {
            set
            {
                categoryColumn.DisplayHierarchy = value;
                collapsableCategory = value;
                // While the grid is still in the Start state, only the flags are stored. Otherwise
                // every collapsed category is toggled once before the rebuild, so that hiding the
                // expansion symbols never leaves a category collapsed and unreachable.
                if (state != StateValues.Start)
                {
                    if (GridData.CategoryList != null)
                    {
                        foreach (object category in GridData.CategoryList)
                        {
                            Row row = this.RowCache[category];
                            if (row != null && !row.Expanded)
                            {
                                ProcessHierarchy(row);
                            }
                        }
                    }

                    Rebuild();
                }
            }
            get
            {
                return collapsableCategory;
            }
        }

#endregion
        

#region State stuff

        /// <summary>
        /// State transition.
        /// We supply a hook here to add more checks on state transitions.
        /// </summary>
        /// <param name="state"></param>
        private void StateTransition(StateValues state)
        {
            this.state = state;
        }

#endregion


#region Row/column events

        /// <summary>Row count changing eventhandler.</summary>
        public event RowInsertedEventHandler RowInsertedEvent;
        /// <summary>Row count changing eventhandler.</summary>
        public event RowDeletedEventHandler RowDeletedEvent;
        /// <summary>Column count changing eventhandler.</summary>
        public event ColumnInsertedEventHandler ColumnInsertedEvent;
        /// <summary>Column count changing eventhandler.</summary>
        public event ColumnDeletedEventHandler ColumnDeletedEvent;

        #endregion


#region Row - Column/Group - Modify methods
		
		/// <summary>
		/// Method to add a new row in a grid view. It is wished that the only grid with database
		/// connectivity (grid field data != null) will not modified by the external world.
		/// </summary>
		/// <param name="startingRowIdent">The idenfier (Object) of the row in front of that the new row should be placed.</param>
		/// <param name="newRowIdent">The new row identifier (Object).</param>
		/// <returns>New row identifier (Object) if success otherwise null.</returns>
		/// <exception cref="GridException"><B>CorruptedGrid</B> Catch a grid exception if it still occurs.</exception>
        public object AddRow(object startingRowIdent, object newRowIdent)
		{
			object rowId = null;
			object[] newIds = AddRows(1, startingRowIdent, new object[1] {newRowIdent});
			
			if (newIds.Length == 1)
			{
				rowId = newIds[0];
			}
			return rowId;
		}

        /// <summary>
        /// It multiple rows at once will be added to the database. Either it wished to add a determined block of
        /// rows or needed number of rows with unknown row identifications. In this case newRowIdent can be null and the
        /// database adds just uncertain rows.
        /// </summary>
        /// <param name="rowCount">Count of rows to be added. The shall not be less than the length of the newRowIdent array.</param>
        /// <param name="startingRowIdent">Row from where on the new rows are inserted.</param>
        /// <param name="newRowIdent">Row identifications as an array of arbitrary objects.</param>
        /// <returns>Row identifications.</returns>
        protected object[] AddRows(int rowCount, object startingRowIdent, object[] newRowIdent)
        {
            return AddRows(rowCount, startingRowIdent, newRowIdent, true, null);
        }

        /// <summary>
        /// It multiple rows at once will be added to the database. Either it wished to add a determined block of
        /// rows or needed number of rows with unknown row identifications. In this case newRowIdent can be null and the
        /// database adds just uncertain rows.
        /// </summary>
        /// <param name="rowCount">Count of rows to be added. The shall not be less than the length of the newRowIdent array.</param>
        /// <param name="startingRowIdent">Row from where on the new rows are inserted.</param>
        /// <param name="newRowIdent">Row identifications as an array of arbitrary objects.</param>
        /// <param name="spawnTransaction">Flag to release transaction events.</param>
        /// <param name="creationHints">Creation hints for the row to insert.</param>
        /// <returns>Row identifications.</returns>
        protected object[] AddRows(int rowCount, object startingRowIdent, object[] newRowIdent, bool spawnTransaction, CreationHints creationHints)
        {
            // A negative count is accepted and treated as its absolute value, so for example -3
            // inserts three rows.
            if (rowCount < 0)
            {
                rowCount = -rowCount;
            }

            // A shorter identifier array is padded with nulls up to rowCount. Null entries ask the
            // data source to choose the identifier. For example, two identifiers with rowCount 4
            // become [a, b, null, null].
            if (newRowIdent != null
                && newRowIdent.Length < rowCount)
            {
                object[] newNewRowIdent = new object[rowCount];
                newRowIdent.CopyTo(newNewRowIdent, 0);
                newRowIdent = newNewRowIdent;
            }
            
            // Any open cell editor is closed and committed first, so the edited value is written
            // before the row structure changes underneath it.
            if (state == StateValues.SingleCellEdit)
            {
                CloseEditing(true);
            }

            MatrixChangeEventArgs matrixArgs = PrepareMatrixChangeEventArgs(MatrixChangeEventArgs.MatrixChangeType.Row, rowCount, newRowIdent);
            // Passing spawnTransaction false yields a null helper inside the using block. This
            // lets FinishAutoFillOutOperation wrap the whole insert in its own single transaction
            // instead of nesting one per call; every use of th below must allow for null.
            using (TransactionHelper th = spawnTransaction ? new TransactionHelper(this, TransactionTask.MatrixChange, null, matrixArgs, false) : null)
            {
                try
                {
                    object startingRowIdentifier = CheckHierarchyByAddingRow(startingRowIdent);
                    // When the target is the pencil input row, insertion goes to the bottom of the
                    // real data instead, because the default row is never stored in the data
                    // source.
                    if (startingRowIdentifier == AreaDescription.DefaultRow)
                    {
                        startingRowIdentifier = AreaDescription.BottomRow;
                    }

                    for (int i = 0; i < rowCount; ++i)
                    {
                        // Each inserted row becomes the anchor for the next one, so a block of
                        // rows ends up in the order requested rather than each new row landing
                        // directly in front of the original start row.
                        IAreaData insertedRows = GridData.InsertRow(startingRowIdentifier, true, newRowIdent[i], creationHints);

                        if (insertedRows != null)
                        {
                            if (th != null)
                            {
                                // The transaction is marked committed as soon as any single row is
                                // inserted. If all inserts return null, it ends as discarded, the
                                // default for a helper created with good set to false.
                                th.Good();
                            }

                            //the new startingRowIdentifier is the new ID of the inserted row
                            startingRowIdentifier = ((object[])insertedRows.ContainedArea.RowIdentifiers)[0];

                            // The returned array is filled in place with the identifiers the data
                            // source really assigned. Positions whose insert returned null keep
                            // the value the caller passed in, which may be null.
                            newRowIdent[i] = startingRowIdentifier;
                        }
                    }

                    foreach (Grid grid in vertSyncGrids)
                    {
                        // Synchronised grids that share the same data source are skipped, because
                        // the row already exists there. Only grids with their own data get a
                        // matching insert, and they receive the caller's original starting row
                        // rather than the adjusted one.
                        if (grid.GridData != GridData)
                        {
                            grid.AddRows(rowCount, startingRowIdent, newRowIdent);
                        }
                    }
                    
                    OnMatrixChanged(matrixArgs);

                    for (int i = 0; i < rowCount; ++i)
                    {
                        if (RowInsertedEvent != null
                            && state != StateValues.Start
                            && state != StateValues.Disposed)
                        {
                            // The visible row cache is used, so for a row that was inserted
                            // outside the visible area the lookup can yield null, and that null is
                            // what the event argument carries.
                            Row row = rows[newRowIdent[i]];
                            RowInsertedEvent(this, new RowCountChangeEventArgs(row, true));
                        }
                    }
                }
                catch (System.OutOfMemoryException)   // handling of catchable exceptions
                {
                    throw;
                }
                catch (System.StackOverflowException)
                {
                    throw;
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                }
            }

            return newRowIdent;
		}

        /// <summary>
        /// Checks if the row at identifier has child elements. 
        /// If so, then we have to determine the row with the highest index (lowest row).
        /// </summary>
        /// <param name="startingRowIdentifier"></param>
        /// <returns></returns>
        private object CheckHierarchyByAddingRow(object startingRowIdentifier)
        {
            object newStartingRowIdentifier = null;
            // With the pencil row shown, a request to add at the bottom is treated like the pencil
            // row itself and is not resolved through the data.
            if (startingRowIdentifier == AreaDescription.DefaultRow || (DefaultInputRow && startingRowIdentifier == AreaDescription.BottomRow))
            {
                newStartingRowIdentifier = AreaDescription.DefaultRow;
            }
            else
            {
                // The row is looked up through a single-column area on the leftmost column only to
                // normalise the caller's identifier to the one the data source uses.
                IAreaData area = GridData.RetrieveAreaData(new AreaDescription(new string[] { "_mostleftcolumn_" }, new object[] { startingRowIdentifier }));
                if (area != null)
                {
                    newStartingRowIdentifier = ((object[])area.ContainedArea.RowIdentifiers)[0];
                }
            }

            // When the starting row has children, the insert point is moved below its whole
            // subtree, so a new row is not placed between a parent and its children.
            if (newStartingRowIdentifier != null
                && newStartingRowIdentifier != AreaDescription.DefaultRow
                && HierarchyManager.HasChild(newStartingRowIdentifier))
            {
                object nextRow = HierarchyManager.ReadNextRow(newStartingRowIdentifier, 1);
                if (nextRow != null
                    && nextRow != AreaDescription.DefaultRow)
                {
                    // The index just before the next row after the subtree is the last descendant.
                    // For example, a parent at index 4 whose next sibling sits at index 9 gives
                    // index 8.
                    int nextIndex = GridData.IndexFromRow(nextRow) - 1;
                    startingRowIdentifier = GridData.RowFromIndex(nextIndex);
                }
                else
                {
                    // When nothing follows the subtree, the very last data row is the insert
                    // anchor.
                    startingRowIdentifier = GridData.RowFromIndex(GridData.GetRowCount() - 1);
                }
            }

            return startingRowIdentifier;
        }

        /// <summary>
        /// Method to delete a column in a grid view including the bound data column in the database.
        /// </summary>
        /// <param name="columnIdentifier">Identifier (Object) of the column to be deleted.</param>
        /// <param name="deleteFromDatabase">Flag to delete it in the database also.</param>
        /// <returns></returns>
        public void DeleteColumn(string columnIdentifier, bool deleteFromDatabase)
        {
            MatrixChangeEventArgs matrixArgs = PrepareMatrixChangeEventArgs(MatrixChangeEventArgs.MatrixChangeType.Column, -1, new object[] { columnIdentifier });

            using (TransactionHelper th = new TransactionHelper(this, TransactionTask.MatrixChange, null, matrixArgs, false))
            {
                try
                {
                    if (deleteFromDatabase)
                    {
                        RemoveColumnFromData(columnIdentifier);
                        // The null check cannot fail inside this using block. The transaction is
                        // committed only when the data source was also changed; a cache-only
                        // deletion ends as discarded.
                        if (th != null)
                        {
                            th.Good();
                        }
                    }

                    if (ColumnDeletedEvent != null
                        && state != StateValues.Start
                        && state != StateValues.Disposed)
                    {
                        // The event is raised before OnMatrixChanged removes the column from the
                        // caches, so listeners can still look it up among the visible columns.
                        ColumnDeletedEvent(this, new ColumnCountChangeEventArgs(columns[columnIdentifier], deleteFromDatabase));
                    }

                    OnMatrixChanged(matrixArgs);

                    DeleteColumnInSelectionWhenWholeRowSelectedMode(columnIdentifier);
                }
                catch (System.OutOfMemoryException)   // handling of catchable exceptions
                {
                    throw;
                }
                catch (System.StackOverflowException)
                {
                    throw;
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                }
            }
        }

        private void DeleteColumnInSelectionWhenWholeRowSelectedMode(string columnIdentifier)
        {
            if (columnIdentifier != null)
            {
                if (SelectionMode == SelectionMode.MultipleRow
                    || SelectionMode == SelectionMode.SingleRow)
                {
                    if (selectionManager.CurrentSelection != null
                        && selectionManager.CurrentSelection.SelectedAreas.Count > 0)
                    {
                        foreach (AreaDescription aDesc in selectionManager.CurrentSelection.SelectedAreas)
                        {
                            // The new column array is one shorter than the selection's old array,
                            // and its entries are filled from the head of the column cache, after
                            // this column has already left that cache. This keeps whole-row
                            // selections spanning every column.
                            string[] columns = new string[aDesc.ColumnIdentifiers.Length - 1];
                            if (columns.Length != 0)
                            {
                                columnCache.cache.CopyTo(columns);
                                aDesc.ColumnIdentifiers = columns;
                            }
                            else
                            {
                                ClearSelection();
                            }
                        }
                    }
                }
            }
        }
    
        /// <summary>
        /// Method to delete a column in a grid view including the bound data column in the database.
        /// </summary>
        /// <param name="columnIdentifier">Identifier (Object) of the column to be deleted.</param>
        /// <returns></returns>
        public void DeleteColumn(string columnIdentifier)
		{
            DeleteColumn(columnIdentifier, true);
		}

        /// <summary>
        /// Remove a column from the grids column cache (only grid).
        /// </summary>
        /// <param name="columnForRemovalId">Identifier of column.</param>
        private void RemoveColumnFromCache(string columnForRemovalId)
        {
            // If the deleted column is the one stretched to fill the gap, the reference is
            // dropped, so that ResetNoGapColumn does not later restore the width of a column that
            // no longer exists.
            if (noGapColumn != null
                && noGapColumn.Identifier == columnForRemovalId)
            {
                noGapColumn = null;
            }

            Column columnOld = columnCache[columnForRemovalId];

            columnCache.Remove(columnForRemovalId);

            if (columnOld != null)
            {
                // Cells are detached from events after the column leaves the cache, so that no
                // change notification arrives for a column that is no longer known.
                columnOld.ClearContainedCellsAndDetachCellsFromEvents();
            }

            foreach (Grid grid in horizSyncGrids)
            {
                grid.RemoveColumnFromCache(columnForRemovalId);
            }
        }

        /// <summary>
        /// Remove a column including data from data source (database).
        /// </summary>
        /// <param name="columnIdentForRemoval">Identifier of the column to delete.</param>
        private void RemoveColumnFromData(string columnIdentForRemoval)
		{
            GridData.DeleteColumns(new string[] { columnIdentForRemoval });

            // sync all horizontal grids
            foreach (Grid grid in horizSyncGrids)
            {
                // Synchronised grids that share this data source are skipped, because deleting the
                // column once in that data source already covers them.
                if (GridData != grid.GridData)
                {
                    grid.RemoveColumnFromData(columnIdentForRemoval);
                }
            }
		}

        /// <summary>
        /// Method to delete a row in a grid view including the bound data row in the database.
        /// </summary>
        /// <param name="rowIdent">Identifier (Object) of the row to be deleted.</param>
        public void DeleteRow(object rowIdent)
        {
            MatrixChangeEventArgs matrixArgs = PrepareMatrixChangeEventArgs(MatrixChangeEventArgs.MatrixChangeType.Row, -1, new object[] { rowIdent });

            using (TransactionHelper th = new TransactionHelper(this, TransactionTask.MatrixChange, null, matrixArgs, false))
            {
                try
                {
                    GridData.DeleteRows(new object[] { rowIdent });

                    // The transaction is committed right after the data source call. If DeleteRows
                    // throws, the exception is logged and the transaction ends as discarded.
                    th.Good();

                    foreach (Grid grid in vertSyncGrids)
                    {
                        if (grid.GridData != GridData)
                        {
                            grid.DeleteRow(rowIdent);
                        }
                    }

                    // The event fires before OnMatrixChanged drops the row from the visible cache,
                    // so the lookup still finds it when the row is on screen.
                    if (RowDeletedEvent != null
                        && state != StateValues.Start
                        && state != StateValues.Disposed)
                    {
                        Row row = rows[rowIdent];
                        RowDeletedEvent(this, new RowCountChangeEventArgs(row, true));
                    }

                    OnMatrixChanged(matrixArgs);
                }
                catch (System.OutOfMemoryException)   // handling of catchable exceptions
                {
                    throw;
                }
                catch (System.StackOverflowException)
                {
                    throw;
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                }
            }
        }

        /// <summary>
        /// Clears all visible rows and cells.
        /// </summary>
        public void ClearVisibleRows()
        {
            // Rows are always taken from index 0, because each removal shifts the remaining rows
            // down.
            while (rows.Count > 0)
            {
                rows[0].ClearContainedCellsAndDetachCellsFromEvents();
                rows.Remove(rows[0]);
            }

            foreach (Grid grid in vertSyncGrids)
            {
                grid.ClearVisibleRows();
            }
        }

        /// <summary>
        /// Method to delete a category in a grid view including the bound data category in the database.
        /// </summary>
        /// <param name="categoryRowIdentifier">Identifier (Object) of the category to be deleted.</param>
        public void DeleteCategory(object categoryRowIdentifier)
        {
            MatrixChangeEventArgs matrixArgs = PrepareMatrixChangeEventArgs(MatrixChangeEventArgs.MatrixChangeType.Row, -1, new object[] { categoryRowIdentifier });

            using (TransactionHelper th = new TransactionHelper(this, TransactionTask.MatrixChange, null, matrixArgs, false))
            {
                try
                {
                    GridData.DeleteCategory(new object[] { categoryRowIdentifier });

                    th.Good();

                    foreach (Grid grid in vertSyncGrids)
                    {
                        if (grid.GridData != GridData)
                        {
                            grid.DeleteCategory(categoryRowIdentifier);
                        }
                    }

                    OnMatrixChanged(matrixArgs);
                }
                catch (System.OutOfMemoryException)   // handling of catchable exceptions
                {
                    throw;
                }
                catch (System.StackOverflowException)
                {
                    throw;
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                }
            }
        }


        #endregion


#region MatrixChanged grid data event listener stuff

        /// <summary>
        /// Prepares arguments object for matrix change event.
        /// </summary>
        /// <param name="type">Type of matrix change.</param>
        /// <param name="numOfElements">Number of elements (can be negative to remove).</param>
        /// <param name="identifiers">Group of element identifiers.</param>
        private MatrixChangeEventArgs PrepareMatrixChangeEventArgs(MatrixChangeEventArgs.MatrixChangeType type, int numOfElements, object[] identifiers)
        {
            return new MatrixChangeEventArgs() { EventType = type, NumOfElements = numOfElements, Identifiers = identifiers };
        }

        /// <summary>
        /// Handle synchron scrollable sibling column events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void OnColumnChanged(object sender, ColumnChangedEventArgs args)
        {
            // sync all horizontal grids
            foreach (Grid horizGrid in horizSyncGrids)
            {
                Column col = horizGrid.columnCache[args.Column.Identifier];
                switch (args.Reason)
                {
                    case ColumnChangedEventArgs.Reasons.ReadOnly:
                        col.ReadOnly = args.Column.ReadOnly; 
                        break;
                    case ColumnChangedEventArgs.Reasons.Lock:
                        col.Lock = args.Column.Lock;
                        break;
                    case ColumnChangedEventArgs.Reasons.Visibility:
                        {
                            col.Visible = args.Column.Visible;   
                            // When a column is hidden in cell selection mode, it leaves the
                            // selection so that hidden cells are never selected. A selection
                            // covering all columns is left alone.
                            if (SelectionMode == SelectionMode.MultipleCell
                                && !selectionManager.AllColumnsSelected
                                && !(col.Visible))
                            {
                                selectionManager.CheckColumnDeleteFromSelection(col.Identifier);
                            }
                        }
                        break;
                    case ColumnChangedEventArgs.Reasons.Width:
                        col.Width = args.Column.Width;
                        break;
                    case ColumnChangedEventArgs.Reasons.ColumnGroup:
                        col.ColumnGroupIdentifier = args.Column.ColumnGroupIdentifier;
                        break;
                }
            }

            // Horizontal rebuilding can bring up the horizontal scroll bar. That bar takes height
            // from the client area, so a vertical rebuild follows to refill the rows.
            bool h = HorizontalScrollbarActive;
            Rebuild(RebuildModes.Horizontally
                    | RebuildModes.KeepLeftColumn
                    | RebuildModes.KeepTopRow
                    | RebuildModes.KeepSelection);
            if (!h && HorizontalScrollbarActive)
            {
                Rebuild(RebuildModes.Vertically
                        | RebuildModes.KeepLeftColumn
                        | RebuildModes.KeepTopRow
                        | RebuildModes.KeepSelection);
            }
        }

        /// <summary>
        /// Handle column header events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected internal void OnColumnHeaderColumnChanged(object sender, ColumnChangedEventArgs args)
        {
            Column col = columnCache[args.Column.Identifier];

            if (col != null)
            {
                switch (args.Reason)
                {
                    case ColumnChangedEventArgs.Reasons.Width:
                        col.Width = args.Column.Width;
                        return;
                    case ColumnChangedEventArgs.Reasons.Move:
                        break;
                    default:
                        return;
                }

                // The new place is taken from the sender's column order, because the moved header
                // already sits in its new position there, and the column is placed in front of its
                // new right neighbour.
                int idx = ((IGrid)sender).Columns.IndexOf(args.Column.Identifier);
                Column neighborRight = null;
                if (idx + 1 < ((IGrid)sender).Columns.Count)
                {
                    neighborRight = ((IGrid)sender).Columns[idx + 1];
                }

                ReorderColumn(col.Identifier, (neighborRight != null ? neighborRight.Identifier : null));
            }
        }

        /// <summary>
        /// Reorders a column by new column identifier or by moving an old column to the new place (repositioning).
        /// </summary>
        /// <param name="columnToReOrderIdentifier">Identifier of the column to order or to move.</param>
        /// <param name="neighborRightIdentifier">Neighbor at the right side to the new position.</param>
        protected internal void ReorderColumn(string columnToReOrderIdentifier, string neighborRightIdentifier)
        {
            int left = 0;
            // The first unlocked visible column is remembered so that the view keeps its
            // horizontal scroll position after the reorder.
            if (columnCache.LockedColumnsCount < columns.Count)
            {
                Column c = columns[columnCache.LockedColumnsCount];
                left = columnCache.IndexOf(c);
            }

            Column col = columnCache[columnToReOrderIdentifier];

            columnCache.Remove(columnToReOrderIdentifier);

            if (neighborRightIdentifier != null)
            {
                int idxR = columnCache.IndexOf(neighborRightIdentifier);
                // The neighbour's index is read after removal, so the column lands exactly in
                // front of it. A null neighbour means the column goes to the end.
                columnCache.Insert(idxR, col);
            }
            else
            {
                columnCache.Add(col);
            }

            ReorderCurrentSelection(columnToReOrderIdentifier, neighborRightIdentifier);

            // sync all horizontal grids
            foreach (Grid horizGrid in horizSyncGrids)
            {
                horizGrid.ReorderColumn(columnToReOrderIdentifier, neighborRightIdentifier);
            }

            // The rebuild keeps the same index in the full cache as the left edge, not the same
            // column. After a move, another column may end up at that index.
            Rebuild(RebuildModes.Horizontally | RebuildModes.KeepSelection, null, columnCache[left].Identifier);
        }

        private void ReorderCurrentSelection(string columnToReOrderIdentifier, string neighborRightIdentifier)
        {
            if (Selection != null)
            {
                AreaDescription aDesc = Selection.ContainsColumn(columnToReOrderIdentifier);
                if (aDesc != null
                    && aDesc.ColumnIdentifiers.Length > 1)
                {
                    // Only selections that span several columns are reordered, so the selected
                    // column block keeps the new visual order.
                    ArrayList cols = new ArrayList(aDesc.ColumnIdentifiers);

                    cols.Remove(columnToReOrderIdentifier);

                    if (neighborRightIdentifier != null)
                    {
                        int idxR = cols.IndexOf(neighborRightIdentifier);
                        if (idxR > -1)
                        {
                            cols.Insert(idxR, columnToReOrderIdentifier);
                        }
                        else
                        {
                            // If the right neighbour lies outside the selection, the moved column
                            // goes to whichever end of the selected block it now sits nearest in
                            // the full column order.
                            int lastColumnIndex = columnCache.IndexOf(cols[cols.Count - 1] as string);

                            if (columnCache.IndexOf(columnToReOrderIdentifier) > lastColumnIndex)
                            {
                                cols.Add(columnToReOrderIdentifier);
                            }
                            else
                            {
                                cols.Insert(0, columnToReOrderIdentifier);
                            }
                        }
                    }
                    else
                    {
                        cols.Add(columnToReOrderIdentifier);
                    }

                    // The list is copied back into the existing array, whose length does not
                    // change, because exactly one identifier was removed and one inserted.
                    cols.CopyTo(aDesc.ColumnIdentifiers);
                }
            }
        }

        #endregion


#region CategoryPainter/Editor

        /// <summary>Painter for category column.</summary>
        public CellPainter CategoryPainter
        {
            set
            {
                categoryPainter = value;
                categoryColumn.Painter = categoryPainter;
                if (categoryPainter != null)
                {
                    categoryPainter.AssociatedGrid = this;
                }
            }
            get
            {
                return categoryPainter;
            }
        }

        /// <summary>Editor for category column.</summary>
        public CellEditor CategoryEditor
        {
            set
            {
                categoryEditor = value;
                categoryColumn.Editor = categoryEditor;
                if (categoryColumn.Editor != null)
                {
                    categoryColumn.Editor.AssociatedGrid = this;
                }
            }
            get
            {
                return categoryEditor;
            }
        }


        /// <summary>
        /// Initializes the category column object.
        /// </summary>
        private void InitCategoryColumn()
        {
            categoryColumn.Painter = CategoryPainter;
            // The category painter exists from field initialisation, so AssociatedGrid can be set
            // without a null check. The editor may be null.
            categoryColumn.Painter.AssociatedGrid = this;
            categoryColumn.Editor = CategoryEditor;
            if (categoryColumn.Editor != null)
            {
                categoryColumn.Editor.AssociatedGrid = this;
            }
            // The category column gets a fixed identifier so the selection and the key handling
            // can recognise it among the normal columns.
            categoryColumn.Identifier = "_categorycolumn_";  // for selection
            categoryColumn.DisplayHierarchy = collapsableCategory;
        }

#endregion


#region StockLayout/Header/Body stuff

        /// <summary>Agency to header/body structure asset.</summary>
        public StockLayout StockLayout
        {
            get
            {
                return stockLayout;
            }
            set
            {
                stockLayout = value;
                stockLayoutManager.StockLayoutCreator();
            }
        }

        /// <summary>Readonly interface to Column headers.</summary>
        public IColumnHeaderAccess ColumnHeaders
        {
            get
            {
                return columnHeaderProxy;
            }
        }

        /// <summary>Readonly interface to Row headers.</summary>
        public IRowHeaderAccess RowHeaders
        {
            get
            {
                return rowHeaderProxy;
            }
        }

        /// <summary>Readonly interface to Bodies.</summary>
        public IBodyAccess Bodies
        {
            get
            {
                return bodyProxy;
            }
        }

        /// <summary>
        /// Add another grid to the grid master. In static analyses the gridMaster parameter specifies the grid or in
        /// case of headers/bodies the stehende grid if the new gride type is a header or the grid with the database connection
        /// if the new grid type is body.
        /// </summary>
        /// <param name="gridType">Grid type that following the gridMaster grid. Types are Grid, GridColumnHeader or GridRowHeader. </param>
        /// <param name="master">Master grid. </param>
        /// <param name="gridRelation">Syn modes (for header/bodies is the approprite sync mode preselected due to grid type).</param>
        /// <returns>The created grid according to the wished type.</returns>
        public Grid AddGrid(Type gridType, IGrid master, GridRelationMode gridRelation)
        {
            Grid grid;

            // Once a sub-grid is added, this grid becomes a container and stops painting data and
            // handling data events itself.
            operatingMode |= OperatingModes.Container;  // do not use normal grid methods

            if (gridType == typeof(Grid))
            {
                grid = new Grid(this);
                gridBodies.Add(grid);
            }
            else if (gridType == typeof(GridColumnHeader))
            {
                grid = new GridColumnHeader(this);
                gridColumnHeaders.Add(grid);
                // A relation of 0 means no choice was made. Headers then default to the one
                // synchronisation their position needs.
                if (gridRelation == 0)
                {
                    gridRelation = GridRelationMode.HorizontalSync;
                }
            }
            else if (gridType == typeof(GridRowHeader))
            {
                grid = new GridRowHeader(this);
                gridRowHeaders.Add(grid);
                if (gridRelation == 0)
                {
                    gridRelation = GridRelationMode.VerticalSync;
                }
            }
            else
            {
                // Only the three known grid types are accepted. Anything else throws before any
                // list or control is changed.
                throw new GridException("Unknown grid type " + gridType, GridException.ReasonID.ArgumentError);
            }
				
            if (master != null)
            {
                if ((gridRelation & GridRelationMode.HorizontalSync) != 0)
                {
                    ((Grid)master).horizSyncGrids.Add(grid);
                    grid.operatingMode |= OperatingModes.HorizontalSlave;
                    grid.MasterGrid = (Grid)master;
                }
                if ((gridRelation & GridRelationMode.VerticalSync) != 0)
                {
                    ((Grid)master).vertSyncGrids.Add(grid);
                    grid.operatingMode |= OperatingModes.VerticalSlave;
                    grid.MasterGrid = (Grid)master;
                }
            }

            Controls.Add(grid);

            return grid;
        }       

#endregion


#region Calculation

        /// <summary>
        /// Calculate the grids width.
        /// </summary>
	    protected internal void PrecalcGridWidth()
        {
            XOutOfColumn = 0;
            foreach (Column c in columnCache)
            {
                // A width of -1 means the column uses the grid default width. For example, widths
                // [-1, 80] with a default of 50 total 130.
                if (c.Width == -1)
                {
                    XOutOfColumn += ColumnWidth;
                }
                else
                {
                    XOutOfColumn += c.Width;
                }
            }
        }

        /// <summary>
        /// Calculate the grids height.
        /// </summary>
		protected internal void PrecalcGridHeight()
		{
			yOutOfRow = 0;
            foreach (Row r in RowCache)
            {
                if (r.Height == -1)
                {
                    yOutOfRow += RowHeight;
                }
                else
                {
                    yOutOfRow += r.Height;
                }
			}
		}

#endregion


#region Matrix change stuff

        /// <summary>
        /// Callback for matrix changes.
        /// </summary>
        /// <param name="args">Arguments.</param>
        protected void OnMatrixChanged(MatrixChangeEventArgs args)
        {
            switch (args.EventType)
            {
                default:
                    // Every other change type is ignored, so unknown types cause no rebuild.
                    return;  // avoid redundant updating
                case MatrixChangeEventArgs.MatrixChangeType.Row:
                    {
                        // The test is an equality check, so a grid that is a vertical slave and
                        // also has other mode bits set still handles row changes itself.
                        if (operatingMode != OperatingModes.VerticalSlave)
                        {
                            // A negative element count marks a deletion, which matches how
                            // DeleteRow and DeleteCategory build their arguments with -1.
                            if (args.NumOfElements < 0)
                            {
                                OnRowsDeleted(args);
                            }
                            else
                            {
                                OnRowsAdded(args);
                            }
                        }
                    }
                    break;
                case MatrixChangeEventArgs.MatrixChangeType.Update:
                    {
                        if (operatingMode != OperatingModes.VerticalSlave)
                        {
                            Rebuild();
                        }
                    }
                    break;
                case MatrixChangeEventArgs.MatrixChangeType.Column:
                    {
                        // Column changes are skipped only for a grid whose mode is exactly
                        // HorizontalSlave, because the master forwards column cache updates to its
                        // horizontal slaves itself.
                        if (operatingMode != OperatingModes.HorizontalSlave)
                        {
                            if (args.NumOfElements < 0)
                            {
                                OnColumnsDeleted(args);
                            }
                            else
                            {
                                OnColumnsAdded(args);
                            }
                        }
                    }
                    break;
                case MatrixChangeEventArgs.MatrixChangeType.Contents:
                    {
                        // some data were changed therefore rebuild complete grid but keep viewport position
                        if (operatingMode != OperatingModes.HorizontalSlave)
                        {
                            Rebuild();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a row to the row cache or release it. Do it if the row was modified else do the dispose software pattern.
        /// </summary>
        /// <param name="row"></param>
        private void AddToRowCacheOrDispose(Row row)
        {
            // Only rows marked as modified, for example rows with a changed expansion state, are
            // kept in the row cache. Unmodified rows carry nothing worth keeping and are rebuilt
            // from the data on demand.
            if (row.Modified)
            {
                row.ClearContainedCellsAndDetachCellsFromEvents();

                // The pencil row, rows no longer in the data, and rows already cached are never
                // added, so the cache never holds a duplicate or a stale identifier.
                if (row.Identifier != AreaDescription.DefaultRow
                    && GridData.IndexFromRow(row.Identifier) != -1
                    && this.RowCache[row.Identifier] == null)
                {
                    this.RowCache.AddSorted(row);
                }
            }
            else
            {
                row.Dispose();
            }
        }

        /// <summary>
        /// Matrix change by adding rows method.
        /// </summary>
        /// <param name="args">Arguments.</param>
        protected void OnRowsAdded(MatrixChangeEventArgs args)
        {
            // Rebuilding first makes the new rows visible, which the expansion correction below
            // needs because it looks them up in the visible rows.
            Rebuild(RebuildModes.Vertically
                    | RebuildModes.KeepTopRow
                    | RebuildModes.KeepSelection
                    | RebuildModes.KeepEditMode);

            // When rows default to expanded, a freshly built row may disagree with the extended
            // data source's own expansion state. Such rows are collapsed so the display follows
            // the data.
            if (prototypeRow.Expanded == true)
            {
                IViewDataExt vDataEx = gridData as IViewDataExt;

                if (vDataEx != null)
                {
                    foreach (object rowId in (object[])args.Identifiers)
                    {
                        Row row = rows[rowId];
                        if (row != null
                            && row.Expanded == true
                            && vDataEx.HasChildRow(rowId)
                            && vDataEx.IsRowExpanded(rowId) == false)
                        {
                            row.Expanded = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matrix change by adding columns method.
        /// </summary>
        /// <param name="args">Arguments.</param>
        protected void OnColumnsAdded(MatrixChangeEventArgs args)
        {
            Rebuild(RebuildModes.Horizontally
                    | RebuildModes.KeepLeftColumn
                    | RebuildModes.KeepSelection);
        }

        /// <summary>
        /// Checks for edit terminate if the deleted rows contains the row which is editable.
        /// </summary>
        /// <param name="deletedRowIdentifiers">Deleted rows.</param>
        /// <returns></returns>
        protected bool CheckForEditTerminateInDeletedRows(List<object> deletedRowIdentifiers)
        {
            // sync all vertical grids
            foreach (Grid grid in vertSyncGrids)
            {
                // Synchronised grids are checked first, so every grid closes its editor before any
                // row disappears from the caches.
                grid.CheckForEditTerminateInDeletedRows(deletedRowIdentifiers);
            }

            bool isCloseEditingPerformed = false;

            if (deletedRowIdentifiers != null)
            {
                foreach (object rowId in deletedRowIdentifiers)
                {
                    // The editor is closed without moving the selection, because the row holding
                    // it is gone. The selected cell is compared by reference with each deleted
                    // identifier.
                    if (state == StateValues.SingleCellEdit
                        && rowId == ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0])
                    {
                        CloseEditing(false);
                        isCloseEditingPerformed = true;
                    }
                    // The row is also removed from the selection even when no editor was open, so
                    // the selection never points to a deleted row.
                    selectionManager.CheckRowDeleteFromSelection(rowId);
                }
            }

            return isCloseEditingPerformed;
        }

        /// <summary>
        /// Checks for edit terminate if the deleted columns contains the column which is editable.
        /// </summary>
        /// <param name="deletedColumnsIdentifiers">Deleted columns.</param>
        /// <returns></returns>
        protected bool CheckForEditTerminateInDeletedColumns(string[] deletedColumnsIdentifiers)
        {
            // sync all horizontal grids
            foreach (Grid grid in horizSyncGrids)
            {
                grid.CheckForEditTerminateInDeletedColumns(deletedColumnsIdentifiers);
            }

            bool isCloseEditingPerformed = false;

            if (deletedColumnsIdentifiers != null)
            {
                foreach (string colId in deletedColumnsIdentifiers)
                {
                    if (state == StateValues.SingleCellEdit
                        && colId == selectionManager.CurrentSelection.SelectedAreas[0].ColumnIdentifiers[0])
                    {
                        CloseEditing(false);
                        isCloseEditingPerformed = true;
                    }

                    selectionManager.CheckColumnDeleteFromSelection(colId);
                }
            }

            return isCloseEditingPerformed;
        }

        /// <summary>
        /// Remove the row identifier from the caches.
        /// </summary>
        /// <param name="rowIdentifier">Identifier of the row.</param>
        protected void DeleteRowFromCachesAndDetachFromEvents(object rowIdentifier)
        {
            // The row is removed from both the long-term row cache and the visible rows. Only the
            // visible row owns live cells that must be detached.
            this.RowCache.Remove(this.RowCache[rowIdentifier]);

            Row referenceRow = rows[rowIdentifier];
            if (referenceRow != null)
            {
                referenceRow.ClearContainedCellsAndDetachCellsFromEvents();
                rows.Remove(referenceRow);
            }
        }

        /// <summary>
        /// Rows deleting matrix change method.
        /// </summary>
        /// <param name="args">MatrixChangeEventArgs args</param>
        protected void OnRowsDeleted(MatrixChangeEventArgs args)
        {
            List<object> deletedRowIdentifiers = new List<object>();
            foreach (object rowIdentifier in (object[])args.Identifiers)
            {
                // Only identifiers that the data source no longer knows are treated as deleted.
                // Rows that survived, for example a category whose delete failed, are kept.
                if (GridData.IndexFromRow(rowIdentifier) == -1)
                {
                    deletedRowIdentifiers.Add(rowIdentifier);
                }
            }

            CheckForEditTerminateInDeletedRows(deletedRowIdentifiers);

            foreach (object rowIdentifier in deletedRowIdentifiers)
            {
                DeleteRowFromCachesAndDetachFromEvents(rowIdentifier);
                foreach (Grid grid in vertSyncGrids)
                {
                    grid.DeleteRowFromCachesAndDetachFromEvents(rowIdentifier);
                }
            }

            Rebuild(RebuildModes.Vertically | RebuildModes.KeepTopRow);
        }

        private object FindFirstExistingRowInVisibleRows()
        {
            object rowId = null;

            foreach (Row row in rows)
            {
                if (row.Identifier != AreaDescription.DefaultRow
                    && GridData.IndexFromRow(row.Identifier) > -1)
                {
                    rowId = this.HierarchyManager.CheckForCollapsed(row.Identifier);
                    break;
                }
            }

            return rowId;
        }

        /// <summary>
        /// Matrix change by deleting columns method.
        /// </summary>
        /// <param name="args">Arguments.</param>
        protected void OnColumnsDeleted(MatrixChangeEventArgs args)
        {
            // The generic identifier array is copied into a string array because the column
            // helpers below work on string identifiers.
            string[] deletedColumnsIdentifiers = new string[((object[])args.Identifiers).Length];
            ((object[])args.Identifiers).CopyTo(deletedColumnsIdentifiers, 0);

            CheckForEditTerminateInDeletedColumns(deletedColumnsIdentifiers);
            foreach (string colIdentifier in deletedColumnsIdentifiers)
            {
                RemoveColumnFromCache(colIdentifier);
            }

            Rebuild(RebuildModes.Horizontally
                    | RebuildModes.KeepLeftColumn);
        }

#endregion


#region Scrolling stuff

        /// <summary>Scroll mode as bitwise combinations of Auto,NoVisible,NoGap.</summary>
        public ScrollMode ScrollMode
        {
            set
            {
                scrollingMode = value;
                scrollManager.VerticalScrollMode = value;
                scrollManager.HorizontalScrollMode = value;
            }
            get
            {
                return scrollingMode;
            }
        }

        /// <summary>
        /// Width of scrollbars in pixel.
        /// </summary>
        public int ScrollerThickness
        {
            set
            {
                scrollManager.ScrollerThickness = value;
            }
            get
            {
                return scrollManager.ScrollerThickness;
            }
        }

        /// <summary>
        /// Flag to dec vertical scrollbar.
        /// </summary>
        public bool VerticalScrollbarActive
        {
            get
            {
                return scrollManager.IsVerticalScrollbarActive;
            }
        }

        /// <summary>
        /// Flag to dec horizontal scrollbar.
        /// </summary>
        public bool HorizontalScrollbarActive
        {
            get
            {
                return scrollManager.IsHorizontalScrollbarActive;
            }
        }

        #endregion


#region Set most visible

        /// <summary>
        /// Method to set a specified row to the top row of the view by a complete rebuild.
        /// </summary>
        /// <param name="rowIdentifier">The identifier of the wished row.</param>
        public void SetMostTopVisibleRow(object rowIdentifier)
        {
            if (state != StateValues.Start)
            {
                if (rowIdentifier == AreaDescription.DefaultRow)
                {
                    if (GridData.GetRowCount() > 0)
                    {
                        rowIdentifier = GridData.RowFromIndex(GridData.GetRowCount() - 1);
                    }
                    else
                    {
                        rowIdentifier = null;
                    }
                }

                if (rowIdentifier != null)
                {
                    if (MasterGrid.ExpandShowRow(rowIdentifier))
                    {
                        Rebuild();
                    }
                    scrollManager.ScrollVertical(rowIdentifier);
                }
            }
        }

        /// <summary>
        /// Method to set a specified column to the left most column of the view by a complete rebuild.
        /// </summary>
        /// <param name="columnIdentifier">The identifier of the wished column.</param>
        public void SetMostLeftVisibleColumn(string columnIdentifier)
        {
            if (state != StateValues.Start)
            {
                scrollManager.ScrollHorizontal(columnIdentifier);
            }
        }

        #endregion
        
        
#region Selections

        /// <summary>Ruling the  behaivors after edit mode.</summary>
        public SelectionAfterEditMode SelectionAfterEditMode
        {
            set
            {
                selectionAfterEditMode = value;
            }
            get
            {
                if(SelectionMode == SelectionMode.MultipleRow
                    || SelectionMode == SelectionMode.SingleRow)
                {
                    if(selectionAfterEditMode == SelectionAfterEditMode.CellRight)
                    {
                        this.selectionAfterEditMode = SelectionAfterEditMode.EditCell;
                    }
                }

                return selectionAfterEditMode;
            }
        }

        /// <summary>Grid handles tab key itself.</summary>
        public bool HandleTabKey
        {
            get
            {
                return handleTabKey;
            }
            set
            {
                handleTabKey = value;
            }
        }

        /// <summary>Flag to leave grid on last cell with tab key.</summary>
        public bool LeaveGridOnLastCellTabKey
        {
            get
            {
                return leaveGridOnLastCellTabKey;
            }
            set
            {
                leaveGridOnLastCellTabKey = value;
            }
        }

        /// <summary>Value for allow selections.</summary>
        public bool AllowSelection
        {
            get 
            { 
                // The Undefined selection mode turns selection off for good, because the field is
                // overwritten and is not restored when the mode later changes.
                if (SelectionMode == SelectionMode.None)
                {
                    allowSelection = false;
                }
                return allowSelection;
            }
            set
            {
                allowSelection = value;
            }
        }

        /// <summary>
        /// Make the data items visible.
        /// </summary>
        /// <param name="rowIdents">Row identifiers.</param>
        /// <returns>True if all were made expanded.</returns>
        protected bool MakeRowsVisibleIfCollapsed(object[] rowIdents)
        {
            bool allExpanded = true;

            foreach (object rowId in rowIdents)
            {
                if (GridData != null
                    && GridData.GetParent(rowId) != null)
                {
                    object idExpanded = this.HierarchyManager.CheckForCollapsed(rowId);
                    // The outermost collapsed ancestor is expanded repeatedly until the row is
                    // visible. If an expansion does not change the result, the loop stops and
                    // reports failure rather than looping forever.
                    while (idExpanded != rowId
                           && idExpanded != null)
                    {
                        object id = idExpanded;
                        ExpandRow(idExpanded);

                        idExpanded = this.HierarchyManager.CheckForCollapsed(rowId);
                        if (id == idExpanded)
                        {
                            allExpanded = false;
                            break;
                        }
                    }
                }
            }

            return allExpanded;
        }

        /// <summary>Event for client messages of selection events.</summary>
		public event SelectEventHandler SelectEvent;

        /// <summary>
        /// Create a new selection by setting a list of rows and columns.
        /// </summary>
        /// <param name="columnIdentArray">A list with columns.</param>
        /// <param name="rowIdentArray">A list with rows.</param>
        public void CreateSelection(string[] columnIdentArray, object[] rowIdentArray)
        {
            ClearSelection(true, false);
            // A new selection is created only when every row could be made visible, so the
            // selection never holds a hidden row.
            if (MakeRowsVisibleIfCollapsed(rowIdentArray))
            {
                selectionManager.CreateSelection(columnIdentArray, rowIdentArray);
            }
            Invalidate();
            Update();
        }

        /// <summary>Provides the actual selection.</summary>
		public Selection Selection
		{
			get { return selectionManager.Selection; }
		}

        /// <summary>This color is used to draw a tinted rectangle during a selection in progress.</summary>
        public Color SelectionInProgressColor
        {
            set { selectionInProgressColor = value; }
            get { return selectionInProgressColor; }
        }

        /// <summary>
        /// Clear the selection.
        /// </summary>
        public virtual void ClearSelection()
        {
            ClearSelection(true, true);
            // The full clear notifies listeners and then clears this grid once more with
            // notification, which may raise the select event twice.
            selectionManager.ClearGridSelection(true);
        }

        /// <summary>
        /// Calls select event during drag proccess.
        /// </summary>
        /// <param name="args">SelectEventArgs</param>
        protected internal void OnSelectEvent(SelectEventArgs args)
        {
            if (SelectEvent != null)
            {
                SelectEvent(this, args);
            }
        }

        /// <summary>
        /// Clears the selection of the whole grid (sync) or the local grid only.
        /// </summary>
        /// <param name="allSyncGrids">All grids (sync) or only the local grid.</param>
        /// <param name="fireSelectEvent">SelectEvent to fire (true) or not (false).</param>
        protected internal virtual void ClearSelection(bool allSyncGrids, bool fireSelectEvent)
        {
            if (allSyncGrids)
            {
                // Clearing starts at the master, so the selection is cleared in every synchronised
                // grid, not only in the grid that was clicked.
                MasterGrid.selectionManager.ClearGridSelection(fireSelectEvent);
                foreach (Grid grid in MasterGrid.horizSyncGrids)
                {
                    grid.selectionManager.ClearGridSelection(fireSelectEvent);
                }
                foreach (Grid grid in MasterGrid.vertSyncGrids)
                {
                    grid.selectionManager.ClearGridSelection(fireSelectEvent);
                }
            }
            else
            {
                selectionManager.ClearGridSelection(fireSelectEvent);
            }
        }

        /// <summary>Handles row height.</summary>
        /// <param name="row">A Row.</param>
        /// <param name="height">The new height of the row.</param>
        protected void OnRowHeightChanged(Row row, int height)
        {
            int index = rows.IndexOf(row);
            // A row that is not visible is matched in the row caches of the vertical slaves by
            // identifier.
            if (index < 0)
            {
                foreach (Grid vertGrid in vertSyncGrids)
                {
                    Row slaveRow = vertGrid.RowCache[row.Identifier];
                    if (slaveRow != null)
                    {
                        slaveRow.Height = height;
                    }
                }
            }
            else
            {
                ApplyHeightChangeToVerticalSlaves(index, height);
            }

            // Offsets are recomputed only in operation and when rows exist. A single height change
            // moves every row below it.
            if (state == StateValues.InOperation && rows.Count > 0)
            {
                CalculateRowOffsets();
            }
        }

        private void ApplyHeightChangeToVerticalSlaves(int rowIdx, int height)
        {
            // change height of rows in client columns
            foreach (Grid vertGrid in vertSyncGrids)
            {
                try
                {
                    // Slaves are matched by position, not by identifier, which relies on
                    // synchronised grids keeping their rows in the same order.
                    if(vertGrid.rows.Count > rowIdx)
                    {
                        vertGrid.rows[rowIdx].Height = height;
                    }
                    else
                    {
                        if(vertGrid.RowCache.Count > rowIdx)
                        {
                            vertGrid.RowCache[rowIdx].Height = height;
                        }
                    }
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                }
            }
        }

        /// <summary>Get ordered column identifiers.</summary>
        protected internal string[] GetAllOrderedColumnIdentifiers()
        {
            ArrayList cache = new ArrayList();

            foreach (Column c in columnCache)
            {
                cache.Add(c.Identifier);
            }
                    
            string[] all = new string[columnCache.Count];
            cache.CopyTo(all);

            return all;
        }

#endregion


#region Add column/row/categorie

        /// <summary>
        /// Adds a new category. The category will inserted after the row belowNeighbour.
        /// </summary>
        /// <param name="categoryDescriptor">Text for the category</param>
        /// <param name="categoryIdentifier">Text for the wished tag value for the category in the database (null, if no restrictions from you)</param>
        /// <param name="belowNeighbour">The neighbour (boundary) below category place for insert.</param>
        /// <returns></returns>
        public virtual object AddCategory(object categoryDescriptor, object categoryIdentifier, CategoryRow belowNeighbour)
        {
            MatrixChangeEventArgs matrixArgs = PrepareMatrixChangeEventArgs(MatrixChangeEventArgs.MatrixChangeType.Row, 1, new object[] { categoryIdentifier });

            IAreaData id = null;

            using (TransactionHelper th = new TransactionHelper(this, TransactionTask.MatrixChange, null, matrixArgs, false))
            {
                id = GridData.InsertCategory(belowNeighbour, false, categoryIdentifier, categoryDescriptor);
                // The event arguments carry the identifier that the data source really assigned,
                // which may differ from the one asked for.
                matrixArgs.Identifiers = new object[] { ((object[])id.ContainedArea.RowIdentifiers)[0] };
                th.Good();

                foreach (Grid grid in vertSyncGrids)
                {
                    if (grid.GridData != null
                        && grid.GridData != GridData)
                    {
                        grid.AddCategory(categoryDescriptor, ((object[])id.ContainedArea.RowIdentifiers)[0], belowNeighbour);
                    }
                }

                if (state == StateValues.InOperation)
                {
                    Rebuild();
                }
            }

            // Any failure in InsertCategory propagates, because there is no catch here. The helper
            // then ends as discarded because Good was never reached.
            return ((object[])id.ContainedArea.RowIdentifiers)[0];
        }

        /// <summary>
        /// Adds a new column.
        /// </summary>
        /// <param name="painter">Cell painter of the column.</param>
        /// <param name="editor">Editor to the column.</param>
        /// <param name="columnIdentifier">Assigned identifier of the column.</param>
        /// <param name="rightNeighbour">Column object of neighbour.</param>
        /// <returns></returns>
        public virtual Column AddColumn(CellPainter painter, CellEditor editor, string columnIdentifier, Column rightNeighbour)
        {
            // The editor is committed before the column layout changes.
            if (state == StateValues.SingleCellEdit)
            {
                CloseEditing(true);
            }

            // A painter is required because every visible cell paints through its column painter.
            // Clones for synchronised grids are made from it as well.
            if (painter == null)
            {
                throw new GridException("Missing CellPainter", GridException.ReasonID.ArgumentError);
            }

            MatrixChangeEventArgs matrixArgs = PrepareMatrixChangeEventArgs(MatrixChangeEventArgs.MatrixChangeType.Column, 1, null);

            Column column = null;
            using (TransactionHelper th = new TransactionHelper(this, TransactionTask.MatrixChange, null, matrixArgs, false))
            {
                bool alreadyExisted = false;

                if (GridData != null)
                {
                    // An existing data column is reused and only added to the view.
                    // ColumnInsertedEvent then reports that no new data column was created.
                    alreadyExisted = GridData.ContainsColumn(columnIdentifier);

                    if (!alreadyExisted)
                    {
                        // predecessor to right side
                        string rightN = rightNeighbour != null ? rightNeighbour.Identifier : "_mostrightcolumn_";
                        IAreaData tmp = GridData.InsertColumn(rightN, false, columnIdentifier);
                        if (tmp != null)
                        {
                            columnIdentifier = tmp.ContainedArea.ColumnIdentifiers[0];
                        }
                    }
                }

                th.Good();

                if (columnIdentifier != null)
                {
                    matrixArgs.Identifiers = new object[] { columnIdentifier };

                    column = new Column();
                    column.Painter = painter;
                    column.Editor = editor;
                    column.Identifier = columnIdentifier;
                    columnCache.Insert(rightNeighbour, column);

                    // create column in other sync grids 
                    foreach (Grid grid in horizSyncGrids)
                    {
                        // Every synchronised grid gets its own painter and editor clones, because
                        // they hold per-grid state such as AssociatedGrid.
                        CellPainter thepainter = (CellPainter)painter.Clone();
                        CellEditor theeditor = (editor == null) ? null : (CellEditor)editor.Clone();
                        Column rn = null;
                        if (rightNeighbour != null)
                        {
                            rn = grid.columnCache[rightNeighbour.Identifier];
                        }
                        grid.AddColumn(thepainter, theeditor, columnIdentifier, rn);
                    }

                    if (state != StateValues.Start)
                    {
                        // Layout and painter links are only needed once the grid runs. During
                        // setup, DoOperation runs InitializeColumns on every column.
                        InitializeColumnForInsert(column, rightNeighbour);

                        if (ColumnInsertedEvent != null)
                        {
                            ColumnInsertedEvent(this, new ColumnCountChangeEventArgs(column, !alreadyExisted));
                        }
                    }
                    Rebuild(RebuildModes.Horizontally, null, columnIdentifier);
                }

                AddColumnInSelectionWhenWholeRowSelectedMode(column);
            }

            return column;
	    }

        private void AddColumnInSelectionWhenWholeRowSelectedMode(Column newColumn)
        {
            if (newColumn != null)
            {
                if (SelectionMode == SelectionMode.MultipleRow
                    || SelectionMode == SelectionMode.SingleRow)
                {
                    if (selectionManager.CurrentSelection != null
                        && selectionManager.CurrentSelection.SelectedAreas.Count > 0)
                    {
                        foreach (AreaDescription aDesc in selectionManager.CurrentSelection.SelectedAreas)
                        {
                            // The whole-row selection array grows by one and is refilled from the
                            // column cache, so the selection keeps spanning every column including
                            // the new one.
                            string[] columns = new string[aDesc.ColumnIdentifiers.Length + 1];
                            columnCache.cache.CopyTo(columns);
                            aDesc.ColumnIdentifiers = columns;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check some initialisation to a new inserted column by copy this properties from another.
        /// </summary>
	    protected void InitializeColumnForInsert(Column column, Column prototype)
	    {
            // set grid for painter
            column.Painter.AssociatedGrid = this;
            if (column.Editor != null)
            {
                column.Editor.AssociatedGrid = this;
            }
            if (prototype != null)
            {
                column.Width = prototype.Width;
                column.Lock = prototype.Lock;
                column.ColumnGroupIdentifier = prototype.ColumnGroupIdentifier;
            }
        }

        /// <summary>
        /// Check some initialisation to all columns based on the column cache.
        /// </summary>
        private void InitializeColumns()
        {
            foreach (Column column in columnCache)
            {
                if (column.Width < 0)
                {
                    column.Width = ColumnWidth;
                }

                // set grid for painter
                column.Painter.AssociatedGrid = this;
                if (column.Editor != null)
                {
                    column.Editor.AssociatedGrid = this;
                }
            }
        }

        /// <summary>
        /// Calculate the offsets to all columns.
        /// </summary>
        protected void CalculateColumnOffsets()
        {
            int x = 0;
            foreach (Column column in columns)
            {
                column.XOffset = x;
                int width = (column.Width == -1) ? ColumnWidth : column.Width;
                x += width;
            }
            XOutOfColumn = x;
        }

        /// <summary>
        /// Calculate the offsets to all rows.
        /// </summary>
		protected void CalculateRowOffsets()
		{
			int y = 0;
			foreach(Row row in rows)
			{
				row.YOffset = y;
				int height = (row.Height == -1) ? RowHeight : row.Height;
				y += height;
			}
			YOutOfRow = y;
		}

        /// <summary>
        /// Reset border schema.
        /// </summary>
        /// <param name="c">Cell to paint.</param>
        protected virtual void SetDefaultBorderSchema(Cell c)
        {
            if (LockedColumnsBorderColor != Color.Empty)
            {
                // Only the last locked column gets the separator colour. An empty colour turns the
                // feature off.
                int lastLockedColumnIndex = columnCache.LockedColumnsCount - 1;
                if (lastLockedColumnIndex >= 0 && c.AssociatedColumn == columnCache[lastLockedColumnIndex])
                {
                    c.Painter.RightBorder.Color = LockedColumnsBorderColor;
                }
            }

            // In grid border mode each cell draws only its right and lower borders, so
            // neighbouring cells never draw the same line twice.
            if (c.AssociatedColumn.BorderSchema == Column.BorderSchemaMode.AUTO)
            {
                c.Painter.RightBorder.Width = BorderWidth;
                c.Painter.LowerBorder.Width = BorderWidth;
                c.Painter.LeftBorder.Width = 0;
                c.Painter.UpperBorder.Width = 0;
            }
        }

        /// <summary>
        /// Create cells for column in rows.
        /// </summary>
        /// <param name="colIndex">Column index.</param>
        /// <param name="areaData">areaData</param>
		protected void CreateCellsForColumn(int colIndex, IAreaData areaData)
		{
			if(colIndex >= 0)
			{
				Column col = columns[colIndex];
                foreach (Row row in rows)
                {
                    Cell cell = row.CellFactory(col, areaData);
                    selectionManager.SetCellStyle(cell);
                    SetDefaultBorderSchema(cell);
                    col.AddCell(cell, null);
                }
			}
		}

        /// <summary>
        /// Create quantity of cells for row at position rowIndex.
        /// </summary>
        /// <param name="rowIndex">Row index.</param>
        /// <param name="areaData">areaData</param>
        protected void CreateCellsForRow(int rowIndex, IAreaData areaData)
		{
			if(rowIndex >= 0)
			{
				Row row = rows[rowIndex];
                foreach (Column col in columns)
                {
                    Cell cell = row.CellFactory(col, areaData);
                    selectionManager.SetCellStyle(cell);
                    SetDefaultBorderSchema(cell);
                    row.AddCell(cell, null);
                }
			}
		}

        internal void SetCategoryWidth()
        {
            categoryColumn.Width = (XOutOfColumn > ClientSize.Width) ? ClientSize.Width : XOutOfColumn;
        }


        #endregion


#region IGrid implementation

        /// <summary>
        /// Here we can inject additional methods in the beginning of first paint routine.
        /// </summary>
        protected virtual void FirstPaintProlog()
        {
        }

        /// <summary>Go to operation mode after all inits.</summary>
        public virtual void DoOperation()
		{
			// DoOperation runs only once. A second call, including the recursive calls to
			// synchronised grids and sub-grids, returns at once.
			if(state != StateValues.Start)
			{
				return;
			}

            prototypeRow.Height = RowHeight;

            stockLayoutManager.StockLayoutGenerator();
            InitializeColumns();
            
            // The state is switched before the synchronised grids start, so they already see this
            // grid as operating when they reach back to it.
            StateTransition(StateValues.InOperation);
            
            // start sync grids
            foreach(Grid hsync in horizSyncGrids)
            {
                hsync.DoOperation();
            }
            foreach(Grid vsync in vertSyncGrids)
            {
                vsync.DoOperation();
            }

            // start all headers (recursive)
            foreach(Grid colHeader in gridColumnHeaders)
            {
                colHeader.DoOperation();
            }
            foreach(Grid rowHeader in gridRowHeaders)
            {
               rowHeader.DoOperation();
            }

            // start all bodies (recursive)
            foreach(Grid body in gridBodies)
            {
                body.DoOperation();
            }

            // start the grid with data
            if ((operatingMode & OperatingModes.Container) == 0)
            {
                // A grid that holds data must have a data source by now. Containers need none.
                if(GridData == null)
			    {
                    throw new GridException(GridException.ReasonID.MissingGridData);
                }

                CreateGridImage(Size.Width, Size.Height);
                // The data source is given to the row cache before the first full rebuild, so the
                // rows are built from the current data.
                RowCache.ViewData = GridData;
                Rebuild(RebuildModes.Vertically | RebuildModes.Horizontally
                        | RebuildModes.RebuildCaches);

                // bind it for user representation (we swap it first down here to allow the user stuff to access the database)
                SetNewGridData(gridData);
            }

            FirstPaintProlog();

		}

#endregion


#region Windows designer stuff (ignore for analysis)

        /// <summary>Flag the back image for the margin area.</summary>
        public Image MarginImage
        {
            set
            {
                marginImage = value;
                Invalidate();
            }
            get
            {
                return marginImage;
            }
        }

        /// <summary>
        /// Required designer stuff for windows forms - do not modify.
        /// </summary>
		protected virtual void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();

            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Grid));
            autoFillOutInsertObjectCounterText = (string)resources.GetObject("AutoFillOutInsertObjectCounterText");

			this.Name = "TableControl";
		}

#endregion


#region Scale after load

        /// <summary>
        /// Scale Grid to target size after load.
        /// </summary>
        /// <param name="dx">Ratio to width.</param>
        /// <param name="dy">Ratio to height.</param>
        protected override void ScaleCore(float dx, float dy)
        {
            scaleFactorDx = dx;
            scaleFactorDy = dy;
            // Only a container starts the scaling. Each sub-grid is scaled once through the table
            // of grids already handled.
            if ((operatingMode & OperatingModes.Container) != 0)
            {
              Hashtable gridsHandled = new Hashtable();

                ApplyScaleFactor(gridsHandled, dx, dy);
            }
        }

        protected void ApplyScaleFactor(Hashtable gridsHandled, float dx, float dy)
        {
            // The table of handled grids stops repeat visits, because a grid can be reached
            // through several synchronisation and header lists.
            if (gridsHandled[this] != null)
            {
                return;
            }

            // Rounding to the nearest integer keeps scaled sizes close. For example, a row height
            // of 20 at a factor of 1.25 becomes 25.
            rowHeight = Convert.ToInt32(rowHeight * dy);
            columnWidth = Convert.ToInt32(columnWidth * dx);
            prototypeRow.Height = rowHeight;
            base.ScaleCore(dx, dy);
            CreateGridImage(Width, Height);     // change image size because it is drawn to client not scaled

            if ((operatingMode & OperatingModes.Container) == 0)
            {
                if (RowCache != null)
                {
                    foreach (Row r in RowCache)
                    {
                        // The change event is suppressed for this one change, so scaling does not
                        // trigger height propagation for every row one by one.
                        r.SuppressHeightChangeEventForNextChange();
                        r.Height = Convert.ToInt32(r.Height * dy);
                        r.OverallScaleFactor = r.OverallScaleFactor * dy;
                    }
                }

                foreach (Column c in columnCache)
                {
                    c.SuppressWidthChangeEventForNextChange();
                    c.Width = Convert.ToInt32(c.Width * dx);
                    c.OverallScaleFactor = c.OverallScaleFactor * dx;
                }

                // change width of all columns and height of all rows, calculate x-, y-offsets by XOutOfColumn, YOutOfRow

                Rebuild(RebuildModes.Vertically | RebuildModes.Horizontally
                    | RebuildModes.KeepLeftColumn | RebuildModes.KeepTopRow);
            }
            gridsHandled[this] = true;
            foreach (Grid g in horizSyncGrids)
            {
                g.ApplyScaleFactor(gridsHandled, dx, dy);
            }
            foreach (Grid g in vertSyncGrids)
            {
                g.ApplyScaleFactor(gridsHandled, dx, dy);
            }
            foreach (Grid g in gridColumnHeaders)
            {
                g.ApplyScaleFactor(gridsHandled, dx, dy);
            }
            foreach (Grid g in gridRowHeaders)
            {
                g.ApplyScaleFactor(gridsHandled, dx, dy);
            }
            foreach (Grid g in gridBodies)
            {
                g.ApplyScaleFactor(gridsHandled, dx, dy);
            }
        }

#endregion


#region Rebuild the grid

        /// <summary>
        /// Checking the selection.
        /// </summary>
        /// <param name="mode">RebuildModes mode</param>
        protected void MarkSelection(RebuildModes mode)
        {
	        if ((mode & RebuildModes.KeepSelection) != 0)
            {
                if (selectionManager.CurrentSelection != null
                    && selectionManager.CurrentSelection.SelectedAreas != null)
                {
                    if ((mode & RebuildModes.Horizontally) != 0)
                    {
                        // Clearing the checked flags makes the later selection check reconsider
                        // whole row and column blocks after the rebuild.
                        selectionManager.CurrentSelection.SelectedAreas.CheckedForColumnBlockSelection = false;
                    }
                    if ((mode & RebuildModes.Vertically) != 0)
                    {
                        selectionManager.CurrentSelection.SelectedAreas.CheckedForRowBlockSelection = false;
                    }
                }
            }
        }

        protected void CheckSelection(RebuildModes mode)
        {
            if ((mode & RebuildModes.KeepSelection) != 0
                && (mode & RebuildModes.RebuildCaches) != 0 // a rebuild for cache updating happend
                && selectionManager.CurrentSelection != null
                && selectionManager.CurrentSelection.SelectedAreas != null
                && selectionManager.CurrentSelection.SelectedAreas.CheckedForRowBlockSelection == false)
            {
                if (IsSingleCellSelected)
                {
                    // After a cache rebuild, a single-cell selection is checked again to see
                    // whether its row now counts as entirely selected.
                    selectionManager.CheckRowsSelectionEntire(((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0]);
                }
            }

            if (state == StateValues.SingleCellEdit)
            {
                if (currentEditCell != null)
                {
                    string cId = currentEditCell.AssociatedColumn != null ? currentEditCell.AssociatedColumn.Identifier : null;
                    object rId = currentEditCell.AssociatedRow != null ? currentEditCell.AssociatedRow.Identifier : null;

                    if (VisibleColumns != null
                        && VisibleColumns.IndexOf(cId) >= 0
                        && Rows != null
                        && Rows.IndexOf(rId) >= 0)
                    {
                        // The cell being edited is repainted in the normal style, so the selection
                        // does not show through under the edit control.
                        Cell c = Cells[cId, rId];

                        RepaintCellInNormalCellStyle(c);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuild the visible cells to display visible area. This method will regulary not needed if you use the library right.
        /// </summary>
        public void Rebuild()
        {
            // SuppressRebuild makes every public rebuild do nothing, so a batch of changes can be
            // followed by one rebuild at the end.
            if (suppressRebuild)
            {
                return;
            }

            Rebuild(RebuildModes.Vertically | RebuildModes.Horizontally
			        | RebuildModes.KeepLeftColumn | RebuildModes.KeepTopRow
                    | RebuildModes.RebuildCaches | RebuildModes.KeepSelection); 
        }

	
		/// <summary>
		/// Rebuild the visible cells to display visible area. This method will regulary not needed if you use the
        /// library in the correct manner.
		/// </summary>
		/// <param name="mode">Rebuild method</param>
        /// <remarks>Only called by Microsoft Windows message thread for that reason there is no chance of multi thread
        /// interference. Do not call these methods from CreateGrid(),... before SetDataValues().</remarks>
        /// <exception cref="GridException"><B>Standard Exception</B> Inconsistent data view throw a standard exception.</exception>
		public void Rebuild(RebuildModes mode)
		{
            if (suppressRebuild)
            {
                return;
            }

            if (state != StateValues.Start
                && state != StateValues.Disposed)
            {
                // Public rebuilds are handed to the shared deferred engine. Several requests in
                // one burst can then merge into one real rebuild.
                DeferredExecutionEngine.ExecuteRebuild(this, mode);
            }
        }

        public void DeferredRebuild(RebuildModes mode)
        {
            Rebuild(mode, null, null);
        }

        /// <summary>
        /// Gets or creates a deferred execution engine.
        /// </summary>
        protected DeferredExecutionEngine DeferredExecutionEngine
        {
            get
            {
                if (state != StateValues.Start
                    && deferredExecutionEngine == null)
                {
                    Grid master = this;
                    // The engine is taken from the topmost grid, so all nested grids share one
                    // queue.
                    while (master.Parent is Grid)
                    {
                        master = master.Parent as Grid;
                    }
                    if (master.deferredExecutionEngine == null)
                    {
                        master.deferredExecutionEngine = new DeferredExecutionEngine();
                    }
                    deferredExecutionEngine = master.deferredExecutionEngine;
                }
                return deferredExecutionEngine;
            }
        }

        /// <summary>
        /// Rebuild the grid - this method does the real job, see Rebuild().
        /// </summary>
        /// <param name="mode">Rebuild modes.</param>
        /// <param name="firstRowIdent">First row to show.</param>
        /// <param name="firstColIdent">First column to show.</param>
        /// <exception cref="GridException"><B>CorruptedGrid</B> Missing grid data.</exception>
        protected void Rebuild(RebuildModes mode, object firstRowIdent, string firstColIdent)
        {
            if (state != StateValues.Start
                && state != StateValues.Disposed)
            {
                if ((mode & RebuildModes.RebuildCaches) != 0)
                {
                    if ((mode & RebuildModes.Horizontally) != 0) // update column visibility cache
                    {
                        RebuildColumnCache();
                    }

                    if ((mode & RebuildModes.Vertically) != 0) // update row visibility cache
                    {
                        RebuildRowCache();
                    }
                }

                // used for rebuild edit mode
                if ((mode & RebuildModes.KeepTopRow) != 0
                    && rows.Count > 0)
                {
                    // The first row that still exists, or its nearest expanded ancestor, becomes
                    // the new top row, so deleted rows do not cause a jump to the start.
                    firstRowIdent = FindFirstExistingRowInVisibleRows();
                }

                if ((mode & RebuildModes.KeepLeftColumn) != 0
                    && columns.Count > columnCache.LockedColumnsCount)
                {
                    firstColIdent = null;
                    int counter = 0;
                    // use the current added
                    foreach (Column c in columns)
                    {
                        // The first unlocked visible column that still exists marks the horizontal
                        // position.
                        if (c.Lock == false && columnCache[c.Identifier] != null)
                        {
                            firstColIdent = c.Identifier;
                            break;
                        }
                        counter++;
                    }
                    // test for gap column
                    if (firstColIdent != null
                        && noGapColumn != null
                        && firstColIdent.Equals(noGapColumn.Identifier)
                        && counter + 1 < columns.Count)
                    {
                        string tstfirstColIdent = firstColIdent;
                        firstColIdent = columns[counter + 1].Identifier;
                        if (columnCache[firstColIdent] == null)
                        {
                            firstColIdent = tstfirstColIdent;
                        }
                    }
                }

                MarkSelection(mode);

                if ((mode & RebuildModes.Horizontally) != 0)
                {
                    if ((mode & RebuildModes.Vertically) != 0)
                    {
                        // When rebuilding in both directions, the rows go back to the cache first,
                        // so the horizontal pass does not build cells for rows that are about to
                        // be replaced.
                        RowsToRowCacheOrDispose();
                    }
                    RebuildHorizontally(mode, firstColIdent);
                }
                if ((mode & RebuildModes.Vertically) != 0)
                {
                    RebuildVertically(mode, firstRowIdent);
                }

                CheckSelection(mode);

                // Unless told to keep it, any open edit is closed after a rebuild, because its
                // cell may have been replaced.
                if ((mode & RebuildModes.KeepEditMode) == 0) // if a edit operation was in progress, abort
                {
                    CloseEditing(true);
                }
            }
        }

        /// <summary>
        /// Sorts the rows into cache or disposes it. Do it for all sync grids.
        /// </summary>
        protected void RowsToRowCacheOrDispose()
        {
            // Every visible row is cached or disposed, then the visible list is emptied.
            foreach (Row r in rows)
            {
                AddToRowCacheOrDispose(r);
            }
            rows.Clear();

            foreach (Grid grid in vertSyncGrids)
            {
                grid.RowsToRowCacheOrDispose();
            }
        }

        /// <summary>
        /// Sort and purge the row cache for the grid and the sync columns.
        /// </summary>
        protected void RebuildRowCache()
        {
            this.RowCache.SortByIndexRemoveNonExistent();

            foreach (Grid grid in vertSyncGrids)
            {
                grid.RebuildRowCache();
            }
        }

        /// <summary>
        /// Rebuild vertical.
        /// </summary>
        /// <param name="mode">Rebuild modes.</param>
        /// <param name="firstRowIdent">First row to show.</param>
        private void RebuildVertically(RebuildModes mode, object firstRowIdent)
        {
            RowsToRowCacheOrDispose();

            this.HierarchyManager.ResetRowsCount();

            scrollManager.ResetVerticalScroller();

            // move down
            if (firstRowIdent == null || !scrollManager.IsVerticalScrollbarActive) 
            {
                // manual control from down
                if ((operatingMode & OperatingModes.VerticalSlave) == 0 || firstRowIdent == null)
                {
                    firstRowIdent = AreaDescription.TopRow;
                }
                MoveByRow(firstRowIdent);
            }
            // scroll up
            else
            {
                scrollManager.ScrollVertical(firstRowIdent);
            }
        }

        /// <summary>
        /// Clears all visible columns and cells.
        /// </summary>
        internal protected void ClearViewColumnCache()
        {
            while (columns.Count > 0)
            {
                columns[0].ClearContainedCellsAndDetachCellsFromEvents();
                columns.Remove(columns[0]);
            }

            foreach (Grid grid in horizSyncGrids)
            {
                grid.ClearViewColumnCache();
            }
        }

        /// <summary>
        /// Sort the column cache.
        /// </summary>
        protected void RebuildColumnCache()
        {
            // The loop runs backwards, so removing a column does not skip the one after it.
            for (int i = columnCache.Count - 1; i >= 0; i--)
            {
                if (!GridData.ContainsColumn(columnCache[i].Identifier))
                {
                    columnCache.Remove(columnCache[i]);
                }
            }

            foreach (Grid grid in horizSyncGrids)
            {
                grid.RebuildColumnCache();
            }
        }

        /// <summary>
        /// Rebuild the grid horizontal.
        /// </summary>
        /// <param name="mode">Rebuild modes.</param>
        /// <param name="firstColIdent">First column to show.</param>
        private void RebuildHorizontally(RebuildModes mode, string firstColIdent)
        {
            ClearViewColumnCache();

            scrollManager.ResetHorizontalScroller();

            // just a move to right
            if (firstColIdent == null || !scrollManager.IsHorizontalScrollbarActive) 
            {
                // manual control from right
                if ((operatingMode & OperatingModes.HorizontalSlave) == 0 || firstColIdent == null) 
                {
                    // With no columns, the start column is null and the view stays empty.
                    firstColIdent = (columnCache.Count > 0) ? columnCache[0].Identifier : null;
                }
                MoveByColumn(firstColIdent);
            }
            // scroll left
            else
            {
                scrollManager.ScrollHorizontal(firstColIdent);
            }
        }

        /// <summary>
        /// Add all cells of column to rows structure.
        /// </summary>
        /// <param name="col"></param>
        private void AddColumnCellsToRows(Column col)
        {
            int rowCounter = 0;
            foreach (Row row in rows)
            {
                // Cells are taken by row position, so a column's cell list must be in the same
                // order as the visible rows.
                Cell c = (Cell) col.ContainedCells[rowCounter];
                row.ContainedCells.Add(col.ContainedCells[rowCounter]);
                rowCounter++;
            }
        }

        /// <summary>
        /// Set the painters for grid border.
        /// </summary>
        protected virtual void SetLeftMostColumnBorderSchema(bool reset)
        {
            if (columns.Count > 0)
            {
                if (reset) // reset to default
                {
                    foreach (Cell cell in columns[0].ContainedCells)
                    {
                        if (cell.AssociatedColumn.BorderSchema == Column.BorderSchemaMode.AUTO)
                        {
                            // Removing the left border before the rebuild means the previous first
                            // column does not keep a double line.
                            cell.Painter.LeftBorder.Width = 0;
                        }
                    }
                }
                else 
                {
                    // A left border is drawn only when no row header sits to the left and draws
                    // that edge instead.
                    if (stockLayoutManager.rowHeaderPos != StockLayoutManager.LeftRightPos.Left)
                    {
                        foreach (Cell cell in columns[0].ContainedCells)
                        {
                            if (cell.AssociatedColumn.BorderSchema == Column.BorderSchemaMode.AUTO)
                            {
                                cell.Painter.LeftBorder.Width = BorderWidth;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the painters for grid border.
        /// </summary>
        protected virtual void SetTopMostRowBorderSchema(bool reset)
        {
            if(rows.Count > 0)
            {
                if (reset) // reset to default
                {
                    foreach (Cell c in rows[0].ContainedCells)
                    {
                        if (c.AssociatedColumn.BorderSchema == Column.BorderSchemaMode.AUTO)
                        {
                            c.Painter.UpperBorder.Width = 0;
                        }
                    }
                }
                else
                {
                    // A top border is drawn only when no column header sits above.
                    if (stockLayoutManager.columnHeaderPos != StockLayoutManager.TopBottomPos.Top)
                    {
                        foreach (Cell c in rows[0].ContainedCells)
                        {
                            if (c.AssociatedColumn.BorderSchema == Column.BorderSchemaMode.AUTO)
                            {
                                c.Painter.UpperBorder.Width = BorderWidth;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill with fake column at right that fills to end of grids width area.
        /// </summary>
        /// <param name="column">Column.</param>
        /// <param name="width">Width.</param>
        internal void SetNoGapColumn(Column column, int width)
        {
            noGapColumn = column;

            // The width is saved before stretching so that ResetNoGapColumn can restore it.
            noGapColumnOriginalWidth = column.Width;
            if (Selection != null
                && Selection.ContainsColumn(column.Identifier) != null)
            {
                // An editor on this column is closed first, because stretching changes the cell
                // rectangle under it.
                CloseEditing(true);
            }
            column.SuppressWidthChangeEventForNextChange();
            column.Width = width;


            // change width for column in sync grids
            foreach (Grid horizSync in horizSyncGrids)
            {
                horizSync.columnCache[column.Identifier].Width = width;
            }
        }

        /// <summary>
        /// Get the gap filling column.
        /// </summary>
        internal Column NoGapColumn
        {
            get
            {
                return noGapColumn;
            }
        }

        /// <summary>
        /// Reset the gap filling column at last column.
        /// </summary>
        internal void ResetNoGapColumn()
        {
            if (noGapColumn != null)
            {
                noGapColumn.SuppressWidthChangeEventForNextChange();
                noGapColumn.Width = noGapColumnOriginalWidth;

                // change width for column in sync grids
                foreach (Grid horizSync in horizSyncGrids)
                {
                    horizSync.columnCache[noGapColumn.Identifier].Width = noGapColumnOriginalWidth;
                }
                noGapColumn = null;
                noGapColumnOriginalWidth = 0;
            }
        }

        /// <summary>
        /// Move horizontal.
        /// </summary>
        /// <param name="leftStartColIdent"></param>
        internal void MoveByColumn(string leftStartColIdent)
        {
            MoveByColumn(leftStartColIdent, false);
        }

        /// <summary>
        /// Move horizontal.
        /// </summary>
        /// <param name="leftStartColIdent"></param>
        /// <param name="update"></param>
        internal void MoveByColumn(string leftStartColIdent, bool update)
        {
            MoveByColumnPreparation(leftStartColIdent);

            if (HorizontallyRebuiltEvent != null)
            {
                HorizontallyRebuiltEvent(this, new EventArgs());
            }
            
            RedrawGridsHorizontal(update);
        }

        /// <summary>
        /// Redraw the grids.
        /// </summary>
        /// <param name="update">Flag to update.</param>
        protected internal void RedrawGridsHorizontal(bool update)
        {
            Invalidate();
            if (update)
            {
                Update();
            }
            foreach (Grid grid in horizSyncGrids)
            {
                grid.RedrawGridsHorizontal(update);
            }
        }

        /// <summary>
        /// Prepartion to move by column.
        /// </summary>
        /// <param name="leftStartColIdent">Column start id.</param>
        protected void MoveByColumnPreparation(string leftStartColIdent)
        {
            foreach (Grid grid in horizSyncGrids)
            {
                grid.MoveByColumnPreparation(leftStartColIdent);
            }

            // recover the instance
            SetLeftMostColumnBorderSchema(true);

            // clear columns
            ColumnCache removeCache = new ColumnCache();
            // Visible columns move to a removal list. Columns still visible after the rebuild are
            // taken back out, and only the rest are disposed.
            while (columns.Count > 0)
            {
                removeCache.Add(columns[0]); // copy handle to remove cache
                columns.Remove(columns[0]); // copy handle from all to visible view cache
            }

            // prepare for new contained cells
            foreach (Row row in rows)
            {
                row.ContainedCells.Clear();
            }

            int x = 0;
            IEnumerator e = columnCache.GetViewColumnEnumerator(columnCache[leftStartColIdent]);	
            while(e.MoveNext())
            {
                // Columns are added until the client width is filled. The last one may be partly
                // visible.
                if(x >= ClientSize.Width)
                {
                    break;
                }

                Column col = (Column) e.Current; // get active column

                columns.Add(col); 	    // clear and rebuild visible view
                removeCache.Remove(col);	// remove col from remove cache without rebuilding

                // create data cells for column, if not already cached
                if (col.ContainedCells.Count == 0)
                {
                    AreaDescription aDesc = new AreaDescription(new string[] { col.Identifier }, AreaDescription.TopRow, 0);

                    IAreaData areaData = GridData.RetrieveAreaData(aDesc);

                    CreateCellsForColumn(columns.Count - 1, areaData); 
                }
                AddColumnCellsToRows(col);

                selectionManager.CheckColumnSelectionEntire(col.Identifier);

                if (col.Width == -1)
                {
                    col.Width = ColumnWidth;
                }
                x += col.Width;
            }

            // store positions columns
            CalculateColumnOffsets();

            CheckEditInViewByColumnRebuild();

            // destroy non visible
            foreach (Column c in removeCache)
            {
                // remove cells from remove cache without corrupting the cache structure
                foreach (Cell cell in c.ContainedCells)
                {
                    // Category cells span all columns and are kept while any column is visible.
                    // Only when the last column goes are they disposed.
                    if (cell.AssociatedRow is CategoryRow
                        && columns.Count > 0)
                    {
                        // the vertical categories must preserved but used over the saved vertical items.
                        // due to the removal if the last horizontal element in view that vertical items must be deleted.
                    }
                    else
                    {
                        cell.Dispose();
                    }
                }
                c.ContainedCells.Clear();
            }

            SetLeftMostColumnBorderSchema(false);
            SetTopMostRowBorderSchema(false);

            if (selectionManager.CurrentSelection != null
                && selectionManager.CurrentSelection.SelectedAreas.Count == 0)
            {
                ClearSelection();
            }
        }

        private void CheckEditInViewByColumnRebuild()
        {
            // Without selection no editing can go on, so the editor closes without committing.
            if ((AllowSelection == false) || (SelectionMode == SelectionMode.None))
            {
                CloseEditing(false);
            }
            else
            {
                if (state == StateValues.SingleCellEdit)
                {
                    if (editControl != null)
                    {
                        AreaDescription cellArea = editControl.Tag as AreaDescription;
                        if (cellArea != null)
                        {
                            string columnIdentifier = cellArea.ColumnIdentifiers[0];
                            object rowIdentifier = ((object[])cellArea.RowIdentifiers)[0];
                            int idx = columns.IndexOf(columnIdentifier);

                            // The category column never appears among the visible columns, so it
                            // is checked by identifier.
                            bool isCategory = (columnIdentifier == "_categorycolumn_");

                            if (idx >= 0 || isCategory)
                            {
                                // When the edited cell was disposed during the rebuild, the editor
                                // is reopened on the new cell.
                                if (currentEditCell == null || currentEditCell.IsDisposed)
                                {
                                    currentEditCell = Cells[columnIdentifier, rowIdentifier];
                                    if (currentEditCell != null)
                                    {
                                        StateTransition(StateValues.InOperation);
                                        OnNormalEdit(currentEditCell, null);
                                    }
                                }
                                else
                                {
                                    RepaintCellInNormalCellStyle(currentEditCell);
                                    // Only the horizontal position changes, because a column
                                    // rebuild never moves rows.
                                    editControl.Left = currentEditCell.AssociatedColumn.XOffset + currentEditCell.Painter.UsableRectangle.Left;
                                }
                            }
                            else
                            {
                                if (currentEditCell != null && !currentEditCell.IsDisposed)
                                {
                                    currentEditCell.DetachFromEvents();
                                }
                                CloseEditing(false);
                                // After the edited column scrolls out of view, the state stays in
                                // edit mode so that scrolling back can restore the editor.
                                StateTransition(StateValues.SingleCellEdit);
                            }
                        }
                    }
                    else
                    {
                        CloseEditing(true);
                    }
                }
            }
        }

#endregion


#region Vertical rebuild cache

        /// <summary>
        /// Add all cells of row to column structure.
        /// </summary>
        /// <param name="row">Row.</param>
        private void AddRowCellsToColumns(Row row)
        {
            int colCounter = 0;
            foreach (Column col in columns)
            {
                // Cells are taken by column position, so a row's cell list must be in the same
                // order as the visible columns.
                Cell c = (Cell) row.ContainedCells[colCounter];
                col.ContainedCells.Add(c);
                colCounter++;
            }
        }

        /// <summary>Vertical rebuild event for sync'ed grids.</summary>
        public event VerticallyRebuiltEventHandler VerticallyRebuiltEvent;

        /// <summary>Horizontal rebuild event for the master grid.</summary>
        public event HorizontallyRebuiltEventHandler HorizontallyRebuiltEvent;

        /// <summary>
        /// Move vertical.
        /// </summary>
        /// <param name="topStartRowIdent">Top row start id.</param>
        internal void MoveByRow(object topStartRowIdent)
        {
            MoveByRow(topStartRowIdent, false);
        }

        /// <summary>
        /// Move vertical.
        /// </summary>
        /// <param name="topStartRowIdent">Top row start id.</param>
        /// <param name="update"></param>
        internal void MoveByRow(object topStartRowIdent, bool update)
        {
            MoveByRowPreparation(topStartRowIdent);

            if (VerticallyRebuiltEvent != null)
            {
                VerticallyRebuiltEvent(this, new EventArgs());
            }
            
            RedrawGridsVertical(update);
        }

        /// <summary>
        /// Redraw the grids.
        /// </summary>
        /// <param name="update">Flag to update.</param>
        protected internal void RedrawGridsVertical(bool update)
        {
            Invalidate();
            if (update)
            { 
                Update();
            }
            foreach (Grid grid in vertSyncGrids)
            {
                grid.RedrawGridsVertical(update);
            }
        }

        protected Row RowFactory(object rowIdent)
        {
            Row row = null;

            // The pencil row, category rows and normal rows are told apart only by identifier.
            // Category rows get the category column as their single column.
            if (rowIdent == AreaDescription.DefaultRow)
            {
                row = new DefaultInputRow(prototypeRow);
            }
            else if (GridData.CategoryList != null
                     && GridData.CategoryList.Contains(rowIdent))
            {
                row = new CategoryRow(prototypeRow);

                //set the fake Column for category items
                row.AssociatedColumn = categoryColumn;
            }
            else
            {
                row = new Row(prototypeRow);
            }

            // Every row created here reports height changes to the grid.
            row.OnHeightChanged += new Row.HeightChangeCallback(OnRowHeightChanged);
            row.Identifier = rowIdent;

            return row;
        }

        /// <summary>
        /// Vertical rebuild preparation method.
        /// </summary>
        /// <param name="topStartRowIdent">Start row id.</param>
        /// <remarks>Be aware that multiple grids can access columns at a time for that reason all references to
        /// column's members must be declared readonly.</remarks>
        /// <exception cref="GridException"><B>CorruptedGrid</B> No data service available.</exception>
        protected void MoveByRowPreparation(object topStartRowIdent)
		{
            foreach (Grid grid in vertSyncGrids)
            {
                grid.MoveByRowPreparation(topStartRowIdent);
            }

            // recover the instance
            SetTopMostRowBorderSchema(true);

            // clear rows
            RowCache removeCache = rows;
            rows = new RowCache();

            // get valid row ident
            object rowId = topStartRowIdent;
            IAreaData areaData = null;

            if (rowId == AreaDescription.DefaultRow)
            {
                areaData = null;
            }
            else
            {
                AreaDescription aDesc = new AreaDescription(AreaDescription.AllColumns, rowId, 0);
                
                areaData = GridData.RetrieveAreaData(aDesc);
                // An empty answer ends the loop at once, unless the pencil row is shown, in which
                // case that row becomes the only row.
                if (((object[])areaData.ContainedArea.RowIdentifiers).Length < 1)
                {
                    rowId = null;
                }
                else
                {
                    rowId = ((object[])areaData.ContainedArea.RowIdentifiers)[0];
                }

                if (rowId == null
                    && DefaultInputRow)
                {
                    rowId = AreaDescription.DefaultRow;
                }
            }
      
            // prepare for new contained cells
            foreach (Column c in columns)
            {
                c.ContainedCells.Clear();
            }
                
            int y = 0;
            // Rows are added until the client height is filled or the hierarchy has no next row.
            while(y < ClientSize.Height && rowId != null)
            {
                // set pointer to row
                Row row = null;
                // The order of lookups matters: rows from the previous view keep their cells,
                // cached rows need new cells, and unknown rows are created.
                int idx = removeCache.IndexOf(rowId);
                if (idx >= 0)
                {
                    row = removeCache[idx]; // get handle from cache
                    rows.Add(row); 	    // clear and rebuild visible view
                    removeCache.Remove(row);	// remove row from remove cache without rebuilding
                }
                else
                {
                    idx = this.RowCache.IndexOf(rowId);
                    if(idx >= 0)
                    {
                        row = this.RowCache[idx]; // get handle from cache
                        rows.Add(row);

                        // create data cells for row
                        CreateCellsForRow(rows.Count - 1, areaData);
                    }
                    else
                    {
                        // create new row
                        row = RowFactory(rowId);
                        rows.Add(row);

                        // create data cells for row
                        CreateCellsForRow(rows.Count - 1, areaData);
                    }
                }
                // fill cells (only columns in this grid)
                selectionManager.CheckRowsSelectionEntire(row.Identifier);
                AddRowCellsToColumns(row);

                if (row.Height == -1)
                {
                    row.Height = RowHeight;
                }
			    y += row.Height;
			    
                // The next row comes from the hierarchy manager, so collapsed children are
                // skipped.
                rowId = this.HierarchyManager.ReadNextRow(rowId, 1);
                if (rowId == AreaDescription.DefaultRow)
                {
                    areaData = null;
                }
                else
                {
                    areaData = GridData.RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, new object[] { rowId }));
                }
            }
            // store positions rows
            CalculateRowOffsets();

            CheckEditInViewByRowRebuild();

            // destroy non visible rows
            foreach (Row r in removeCache)
            {
                foreach (object cell in r.ContainedCells)
                {
                    ((Cell)cell).Dispose();
                }

                r.ContainedCells.Clear();

                // remove row from rowcache only, if it's not recached
                if (this.RowCache[r.Identifier] == null)
                {
                    r.Dispose();
                }
            }

            SetTopMostRowBorderSchema(false);
            SetLeftMostColumnBorderSchema(false);

            if (selectionManager.CurrentSelection != null && selectionManager.CurrentSelection.SelectedAreas.Count == 0)
            {
                ClearSelection();
            }
        }

        private void CheckEditInViewByRowRebuild()
        {
            if ((AllowSelection == false) || (SelectionMode == SelectionMode.None))
            {
                CloseEditing(false);
            }
            else
            {
                if (state == StateValues.SingleCellEdit)
                {
                    // Unlike the column check, this one does not test for a missing edit control.
                    AreaDescription cellArea = editControl.Tag as AreaDescription;
                    if (cellArea != null)
                    {
                        string columnIdentifier = cellArea.ColumnIdentifiers[0];
                        object rowIdentifier = ((object[])cellArea.RowIdentifiers)[0];
                        Row row = rows[rowIdentifier];

                        if (row != null)
                        {
                            if (currentEditCell == null || currentEditCell.IsDisposed)
                            {
                                currentEditCell = Cells[columnIdentifier, rowIdentifier];
                                if (currentEditCell != null)
                                {
                                    StateTransition(StateValues.InOperation);
                                    OnNormalEdit(currentEditCell, null);
                                }
                            }
                            else
                            {
                                RepaintCellInNormalCellStyle(currentEditCell);
                                // Only the vertical position changes, because a row rebuild never
                                // moves columns.
                                editControl.Top = row.YOffset + currentEditCell.Painter.UsableRectangle.Top;
                            }
                        }
                        else
                        {
                            if (currentEditCell != null && !currentEditCell.IsDisposed)
                            {
                                currentEditCell.DetachFromEvents();
                            }
                            CloseEditing(false);
                            // After the edited row scrolls out, the state stays in edit mode so
                            // scrolling back can restore the editor.
                            StateTransition(StateValues.SingleCellEdit);
                        }
                    }
                    else
                    {
                        CloseEditing(true);
                    }
                }
            }
        }
        #endregion


#region Event stuff

        /// <summary>Event handler.</summary>
        protected virtual void OnGotFocus(object sender, EventArgs args)
        {
            base.OnGotFocus(args);
            DoOnGotFocus();
        }

        /// <summary>Virtual method in use of focus events.</summary>
        protected virtual void DoOnGotFocus()
        {
        }

        /// <summary>Event handler.</summary>
        protected override void OnLostFocus(EventArgs args)
        {
            // While the edit control is being removed, focus loss is ignored, so it does not close
            // editing again from inside the close.
            if (!removeControl)
            {
                base.OnLostFocus(args);
                if (state != StateValues.Disposed)
                {
                    DoOnLostFocus();
                }
            }
        }

        /// <summary>To be overridden.</summary>
        protected virtual void DoOnLostFocus()
        {
            if (operatingMode != OperatingModes.Container)
            {
                // Only a real loss of focus, not a move to the grid's own edit control, finishes
                // operations.
                if (!ContainsFocus)
                {
                    FinishOperationsAndResetGrid();
                }
            }
        }

        private void ResetFlagsForMouseMethods()
        {
            onMouseDownExecuted = false;
        }

        internal KeyRepeatTimer KeyRepeatTimer
        {
            get
            {
                if (keyRepeatTimer == null)
                {
                    keyRepeatTimer = new KeyRepeatTimer();
                }
                return keyRepeatTimer;
            }
        }

        /// <summary>
        /// Handles keyboard event.
        /// </summary>
        /// <param name="keyData">Keys that have been pressed.</param>
        /// <returns>true if user hit return key.</returns>
        protected override bool IsInputKey(Keys keyData)
        {
			// Arrow keys and tab are claimed as input keys, so WinForms does not use them to move
			// focus to another control.
			if(   keyData == Keys.Tab
				|| keyData == (Keys.Shift | Keys.Tab)
				|| keyData == Keys.Up
				|| keyData == Keys.Down
				|| keyData == Keys.Left
				|| keyData == Keys.Right)
			{

				// only if we decide to handle tab key in own instance...
				if (!HandleTabKey)
				{
                    switch (keyData)
                    {
                        case Keys.Up:
                            if (CanProcessTabUp)
                            {
                                return true;
                            }
                            break;
                        case Keys.Down:
                            if (CanProcessTabDown)
                            {
                                return true;
                            }
                            break;
                        case Keys.Left:
                            if (CanProcessTabLeft)
                            {
                                return true;
                            }
                            break;
                        case Keys.Right:
                            if (CanProcessTabRight)
                            {
                                return true;
                            }
                            break;
                    }
					return base.IsInputKey (keyData);
				}

				switch(keyData)
				{
					case (Keys.Tab):
                    // With LeaveGridOnLastCellTabKey set, tab on the last cell is not claimed, so
                    // focus moves on.
                    if (LeaveGridOnLastCellTabKey)
                        {
                            if (!CanProcessTab)
                            {
                                //process only edit data, e.g. pressing key for editing data
                                return base.IsInputKey(keyData);
                            }
                        }
                        break;
					case (Keys.Shift|Keys.Tab):
                        if (LeaveGridOnLastCellTabKey)
                        {
                            if (!CanProcessShiftTab)
                            {
                                //process only edit data, e.g. pressing key for editing data
                                return base.IsInputKey(keyData);
                            }
                        }
						break;
				}
				return true;
			}

			return base.IsInputKey (keyData);	
		}

        /// <summary>
        /// Can process the shift+tab key through or pass it to outside the grid.
        /// </summary>
        private bool CanProcessShiftTab
        {
            get
            {
                return DoCanProcessShiftTab();
            }
        }

        /// <summary>
        /// Calculates if shift+tab can be processed through or passed it to outside the grid.
        /// </summary>
        private bool DoCanProcessShiftTab()
        {
            bool processTab = true;

            if (LeaveGridOnLastCellTabKey)
            {
                if (Selection != null)
                {
                    bool upperMost = true;
                    if (scrollManager.IsVerticalScrollbarActive)
                    {
                        // The top-left edge counts only with both scroll bars at zero, or with no
                        // scroll bars at all.
                        if (scrollManager.VerticalScrollbarValue != 0)
                        {
                            upperMost = false;
                        }
                    }

                    bool leftMost = true;
                    if (scrollManager.IsHorizontalScrollbarActive)
                    {
                        if (scrollManager.HorizontalScrollbarValue != 0)
                        {
                            leftMost = false;
                        }
                    }

                    if (leftMost && upperMost)
                    {
                        Cell cell = null;
                        ArrayList cellArray = columns[0].ContainedCells;
                        if (cellArray.Count > 0)
                        {
                            cell = cellArray[0] as Cell;
                        }

                        if (cell != null
                            && selectionManager.CurrentSelection.SelectedAreas.ContainsArea(cell.AssociatedRow.Identifier, cell.AssociatedColumn.Identifier) != null)
                        {
                            processTab = false;
                        }
                    }
                }
                else
                {
                    // Without a selection, tab is kept inside the grid only when it has rows to
                    // select.
                    processTab = rows.Count != 0;
                }
            }

            return processTab;
        }

        /// <summary>
        /// Can process the tab key through or pass it to outside the grid.
        /// </summary>
        private bool CanProcessTab
        {
            get
            {
                return DoCanProcessTab();
            }
        }

        /// <summary>
        /// Calculates if tab key can be processed through or passed it to outside the grid.
        /// </summary>
        private bool DoCanProcessTab()
        {
            bool processTab = true;

            if (LeaveGridOnLastCellTabKey)
            {
                if (Selection != null)
                {
                    bool lowerMost = true;
                    if (scrollManager.IsVerticalScrollbarActive)
                    {
                        // The bottom-right edge counts only with both scroll bars at their
                        // maximum.
                        if (scrollManager.VerticalScrollbarMaxValue != scrollManager.VerticalScrollbarValue)
                        {
                            lowerMost = false;
                        }
                    }

                    bool rightMost = true;
                    if (scrollManager.IsHorizontalScrollbarActive)
                    {
                        if (scrollManager.HorizontalScrollbarMaxValue != scrollManager.HorizontalScrollbarValue)
                        {
                            rightMost = false;
                        }
                    }

                    if (rightMost && lowerMost)
                    {
                        ArrayList cellArray = columns.Last.ContainedCells;
                        Cell cell = null;
                        if (cellArray.Count > 0)
                        {
                            cell = cellArray[cellArray.Count-1] as Cell;
                        }

                        if (cell != null
                            && selectionManager.CurrentSelection.SelectedAreas.ContainsArea(cell.AssociatedRow.Identifier, cell.AssociatedColumn.Identifier) != null)
                        {
                            processTab = false;
                        }
                    }
                }
                else    
                {
                    processTab = rows.Count != 0;
                }
            }

            return processTab;
        }

        /// <summary>
        /// Can process the tab key up through or pass it to outside the grid.
        /// </summary>
        private bool CanProcessTabUp
        {
            get
            {
                bool processTab = true;
                if (Selection != null)
                {
                    bool upperMost = true;
                    if (scrollManager.IsVerticalScrollbarActive)
                    {
                        if (scrollManager.VerticalScrollbarValue != 0)
                        {
                            upperMost = false;
                        }
                    }

                    if (upperMost)
                    {
                        Row row = rows[0];
                        if (selectionManager.CurrentSelection.SelectedAreas.ContainsRow(row.Identifier) != null)
                        {
                            processTab = false;
                        }
                    }
                }
                else
                {
                    processTab = false;
                }

                return processTab;
            }
        }

        /// <summary>
        /// Can process the tab key left through or pass it to outside the grid.
        /// </summary>
        private bool CanProcessTabLeft
        {
            get
            {
                bool processTab = true;
                if (Selection != null)
                {
                    bool leftMost = true;
                    if (scrollManager.IsHorizontalScrollbarActive)
                    {
                        if (scrollManager.HorizontalScrollbarValue != 0)
                        {
                            leftMost = false;
                        }
                    }

                    if (leftMost)
                    {
                        Column col = columns[0];
                        if (selectionManager.CurrentSelection.SelectedAreas.ContainsColumn(col.Identifier) != null)
                        {
                            processTab = false;
                        }
                    }
                }
                else
                {
                    processTab = false;
                }

                return processTab;
            }
        }

        /// <summary>
        /// Can process the tab key down through or pass it to outside the grid.
        /// </summary>
        private bool CanProcessTabDown
        {
            get
            {
                bool processTab = true;
                if (Selection != null)
                {
                    bool lowerMost = true;
                    if (scrollManager.IsVerticalScrollbarActive)
                    {
                        if (scrollManager.VerticalScrollbarMaxValue != scrollManager.VerticalScrollbarValue)
                        {
                            lowerMost = false;
                        }
                    }

                    if (lowerMost)
                    {
                        Row row = rows.Last;
                        if (selectionManager.CurrentSelection.SelectedAreas.ContainsRow(row.Identifier) != null)
                        {
                            processTab = false;
                        }
                    }
                }
                else
                {
                    processTab = false;
                }

                return processTab;
            }
        }

        /// <summary>
        /// Can process the tab key right through or pass it to outside the grid.
        /// </summary>
        private bool CanProcessTabRight
        {
            get
            {
                bool processTab = true;
                if (Selection != null)
                {
                    bool rightMost = true;
                    if (scrollManager.IsHorizontalScrollbarActive)
                    {
                        if (scrollManager.HorizontalScrollbarMaxValue != scrollManager.HorizontalScrollbarValue)
                        {
                            rightMost = false;
                        }
                    }

                    if (rightMost)
                    {
                        Column col = columns.Last;
                        if (selectionManager.CurrentSelection.SelectedAreas.ContainsColumn(col.Identifier) != null)
                        {
                            processTab = false;
                        }
                    }
                }
                else
                {
                    processTab = false;
                }

                return processTab;
            }
        }

        /// <summary>Handles on key down event, giving the selection feature.</summary>
        /// <param name="args">The key args.</param>
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
            if (!DoOnKeyDown(args))
            {
                // Only keys not handled by navigation can start editing.
                CheckEditModeForOnKeyDown(args);
            }
        }

        /// <summary>Handle key strokes in edit mode.</summary>
        /// <param name="args">The key args.</param>
        protected virtual void CheckEditModeForOnKeyDown(KeyEventArgs args)
        {
            IKeyboardService ks = (GetService(typeof(IKeyboardService)) as IKeyboardService);

            if (ks != null)
            {
                object ch = ks.StartEditModeOnKeyDown(args);
                if (ch != null
                    && StartEditing(null)
                    && !Focused)
                {
                    ks.SendKeyStrokesToControl(args, ch);
                    args.Handled = true;
                }
            }
        }

        /// <summary>Method to override - must return false if performed.</summary>
        /// <param name="args">The key args.</param>
        protected virtual bool DoOnKeyDown(KeyEventArgs args)
        {
            bool performed = true;
            // The repeat timer slows down held keys. A suppressed repeat counts as handled.
            if (KeyRepeatTimer.TestKeyRepeat(args))
            {
                performed = ProcessOnKeyDown(args);
            }
            return performed;
        }

        /// <summary>This is the 'counterpart' to the OnKeyDown method.</summary>
        protected override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);
            DoOnKeyUp(args);
        }

        /// <summary>Reset KeyRepeatTimer.</summary>
        protected virtual void DoOnKeyUp(KeyEventArgs args)
        {
            KeyRepeatTimer.Reset();
        }

        private bool ProcessOnKeyDown(KeyEventArgs args)
        {
            bool result = false;

            // While a drag, fill or mouse selection is running, Escape cancels it and nothing else
            // happens.
            if (args.KeyData == Keys.Escape
                && selectionManager.Mode != SelectionManagerMode.None)
            {
                ResetFlagsForMouseMethods();
                SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(selectionManager.Mode);
                selectionManager.SelectionManagerModeFinish(ref fin, true);
                return true;
            }

            // Situation 1 (only handled here, work is done in invoking grid)
            if (args.KeyData == Keys.Escape
                || args.KeyData == Keys.Enter
                || args.KeyData == Keys.F2
                || args.KeyData == Keys.F4
                || args.KeyData == (Keys.Alt | Keys.Down))
            {
                // The selection is scrolled into view first. Keys do nothing when it cannot be
                // shown.
                if (IsSelectionInView || selectionManager.BringSelectionInView())
                {
                    result = true;
                    switch (args.KeyData)
                    {
                        case Keys.Escape:
                            if (selectionManager.Mode != SelectionManagerMode.None)
                            {
                                ResetGridWithoutFinishingOperations();
                            }
                            break;
                        case Keys.F2:
                            if (state != StateValues.SingleCellEdit)
                            {
                                Cell cell = Cells[selectionManager.CurrentSelection.SelectedAreas[0].ColumnIdentifiers[0], 
													((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0]];
                                if (cell != null)
                                {
                                    OnNormalEdit(cell, null);
                                }
                            }
                            break;
                        case Keys.F4:
                        case Keys.Enter:
                            {
                                if (state != StateValues.SingleCellEdit)
                                {
                                    Cell cell = Cells[selectionManager.CurrentSelection.SelectedAreas[0].ColumnIdentifiers[0],
														((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0]];
                                    if (cell != null)
                                    {
                                        // Enter moves on to the next cell when the cell has no
                                        // advanced editor.
                                        if (!OnAdvancedEdit(cell, null))
                                        {
                                            //move to next cell if there is no advanced editor
                                            SelectTab();
                                        }
                                    }
                                }
                            }
                            break;
                        case (Keys.Alt | Keys.Down):
                            CleanUpKeyboardBuffer(args);
                            // Alt+Down empties the keyboard buffer and then behaves like Enter.
                            goto case Keys.Enter;
                        default:
                            result = false;
                            break;
                    }
                }
            }
            // Situation 2
			else if(args.KeyData == Keys.PageDown
				|| args.KeyData == Keys.PageUp
				|| args.KeyData == Keys.Home
                || (args.KeyData == (Keys.Control | Keys.Home))
				|| args.KeyData == Keys.End
                || (args.KeyData == (Keys.Control | Keys.End))
				|| args.KeyData == Keys.Up
				|| args.KeyData == Keys.Down
				|| args.KeyData == Keys.Left
				|| args.KeyData == Keys.Right
				|| args.KeyData == Keys.Tab
				|| args.KeyData == (Keys.Shift | Keys.Tab)
                || args.KeyData == (Keys.Control | Keys.A))
            {
                if (Selection == null)
                {
                    // Without a selection, navigation keys first select the top-left cell.
                    SelectCellDefaultInOnKeyDown();
                }

                if (IsSelectionInView || selectionManager.BringSelectionInView())
                {
                    result = true;
                    switch (args.KeyData)
                    {
                        case Keys.PageDown:
                            SelectPageDown();
                            break;
                        case Keys.PageUp:
                            SelectPageUp();
                            break;
                        case Keys.Home:
                            SelectHomeRow();
                            break;
                        case Keys.Control | Keys.Home:
                            SelectHome();
                            break;
                        case Keys.End:
                            SelectEndRow();
                            break;
                        case Keys.Control | Keys.End:
                            SelectEnd();
                            break;
                        case Keys.Up:
                            SelectUp(selectionManager.CurrentSelection.SelectedAreas[0]);
                            break;
                        case Keys.Down:
                            SelectDown(selectionManager.CurrentSelection.SelectedAreas[0]);
                            break;
                        case Keys.Left:
                            SelectLeft(true);
                            break;
                        case Keys.Right:
                            SelectRight(true);
                            break;
                        case Keys.Tab:
                            SelectTab();
                            break;
                        case Keys.Shift | Keys.Tab:
                            SelectShiftTab();
                            break;
                        case Keys.Control | Keys.A:
                            SelectControlA();
                            break;
                        default:
                            result = false;
                            break;
                    }
                        
                }
            }
            return result;
        }

        /// <summary>Deletes the buffer of the keyboard, if necessary.</summary>
        /// <param name="args">The key args.</param> 
        protected void CleanUpKeyboardBuffer(KeyEventArgs args)
        {
            IKeyboardService ks = (GetService(typeof(IKeyboardService)) as IKeyboardService);
            
            if (ks != null)
            {
                ks.CleanUpKeyboardBuffer(args);
            }
        }

        /// <summary>Navigation to top grid.</summary>
        private void SelectCellDefaultInOnKeyDown()
        {
            scrollManager.ScrollTopMost();
            scrollManager.ScrollLeftMost();
            if (rows.Count > 0)
            {
                Row row = rows[0];
                if (row.ContainedCells.Count > 0)
                {
                    Cell cell = row.ContainedCells[0] as Cell;
                    selectionManager.SelectCell(cell);
                }
            }
        }

        /// <summary>Handling of type PreCheck or PostCheck.</summary>
        protected override bool ProcessKeyMessage(ref Message m)
        {
            return (base.ProcessKeyMessage(ref m));
        }
        /// <summary>Handling to pre and post check key event.</summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            return (base.PreProcessMessage(ref msg));
        }
        /// <summary>Handling dialog key strokes.</summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return (base.ProcessDialogKey(keyData));
        }
        /// <summary>Handling all kind of key strokes.</summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            return (base.ProcessKeyPreview(ref m));
        }

        /// <summary>
        /// Determs if the current selection is in view.
        /// </summary>
        private bool IsSelectionInView
        {
            get
            {
                if (selectionManager.CurrentSelection != null
                    && selectionManager.CurrentSelection.SelectedAreas.Count > 0)
                {
                    object rowIdentifier = ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0];
                    string columnIdentifier = selectionManager.CurrentSelection.SelectedAreas[0].ColumnIdentifiers[0];

                    bool rowInView = false;
                    bool columnInView = false;

                    // A selection counts as in view only when both its first row and its first
                    // column are visible. The category column always counts as visible.
                    if (rows[rowIdentifier] != null)
                    {
                        rowInView = true;
                    }
                    if (columns[columnIdentifier] != null)
                    {
                        columnInView = true;
                    }
                    else if (columnIdentifier == "_categorycolumn_")
                    {
                        columnInView = true;
                    }

                    if (rowInView && columnInView)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>Handles the key pressed event.</summary>
        /// <param name="args">Key args with key char property.</param>
        protected override void OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);
            DoOnKeyPress(args);
        }

        /// <summary>Handling of typing letters and switch to input edit mode.</summary>
        /// <param name="args">Key args with key char property.</param>
        protected virtual void DoOnKeyPress(KeyPressEventArgs args)
        {
            if (IsSelectionInView)
            {
                switch (args.KeyChar)
                {
                    case '\r':
                    case '\t':
                    case '\x1b':
                        {
                            // do nothing (special characters) see OnKeyDown() for service invokes
                        }
                        break;
                    default:
                        {
                            IKeyboardService ks = (GetService(typeof(IKeyboardService)) as IKeyboardService);
                            // Without a keyboard service, typed characters start editing here.
                            // With one, CheckEditModeForOnKeyDown handles it.
                            if (ks == null)
                            {
                                StartEditing(args);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>Handles the event of typing the first letter for edit purpose.</summary>
        /// <param name="args">Key args for the letter, that switch on the edit mode. If it is Enter or null, the mode switch with empty char string.</param>
        protected bool StartEditing(KeyPressEventArgs args)
        {
            bool result = false;

            // Editing starts only for a single selected cell that is not already being edited.
            if (IsSingleCellSelected && state != StateValues.SingleCellEdit)
            {
                Cell cell = Cells[selectionManager.CurrentSelection.SelectedAreas[0].ColumnIdentifiers[0], ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0]];
                if (cell != null)
                {
                    result = OnNormalEdit(cell, new CellEditEventArgs(null, args, null, EditModes.Normal));
                }
            }

            return result;
        }

        /// <summary>Evaluates the selection, if it is a whole row selection mode.</summary>
        internal bool IsSingleRowSelected
        {
            get
            {
                return selectionManager.CurrentSelection != null
                       && selectionManager.CurrentSelection.SelectedAreas.IsSingleWholeRowSelected(this.Columns);
            }
        }

        /// <summary>Evaluates the selection, if it is a single cell selected selection or multi selection (isSingleSelectionSelected property = true)</summary>
        internal bool IsSingleCellSelected
        {
            get
            {
                return selectionManager.CurrentSelection != null
                    && selectionManager.CurrentSelection.SelectedAreas.IsSingleCellSelectionArea;
            }
        }

        /// <summary>
        /// Cover the multi property of the selection and be backwards compatible to older class versions with true and false.
        /// </summary>
        internal bool IsSingleSelectionSelected
        {
            get
            {
                return CheckIsSingleSelectionSelected();
            }
        }

        /// <summary>
        /// Check the cases if it is a single cell selected selection or multi selection.
        /// </summary>
        private bool CheckIsSingleSelectionSelected()
        {
            bool selected = false;

            if (selectionManager.CurrentSelection != null)
            {
                if (SelectionMode == SelectionMode.MultipleCell
                    || SelectionMode == SelectionMode.SingleCell)
                {
                    selected = IsSingleCellSelected;
                }
                else if (SelectionMode == SelectionMode.MultipleRow
                      || SelectionMode == SelectionMode.SingleRow)
                {
                    selected = IsSingleRowSelected;
                }
            }

            return selected;
        }

        private bool SelectPageUp()
        {
            bool result = false;
            if (scrollManager.ScrollOnePageUp())
            {
                if (Rows.Count > 0)
                {
                    object rowId = Rows[0].Identifier;
                    string colId = Columns[0].Identifier;

                    // keep same column
                    if (Selection != null)
                    {
                        // The column of the selection is kept while paging. Only the row changes
                        // to the new top row.
                        AreaDescription aDesc = Selection.FirstSelectedAreaConsideringDefaultSelection;
                        if (aDesc != null)
                        {
                            if (aDesc.ColumnIdentifiers != null
                                && aDesc.ColumnIdentifiers.Length > 0)
                            {
                                colId = aDesc.ColumnIdentifiers[0];
                            }
                        }
                    }

                    CreateSelectionOnKeyDown(colId, rowId);
                    result = true;
                }
            }
            return result;
        }

        private bool SelectPageDown()
        {
            bool result = false;
            if (scrollManager.ScrollOnePageDown())
            {
                if (Rows.Count > 0)
                {
                    object rowId = Rows[0].Identifier;
                    string colId = Columns[0].Identifier;

                    // keep same column
                    if (Selection != null)
                    {
                        AreaDescription aDesc = Selection.FirstSelectedAreaConsideringDefaultSelection;
                        if (aDesc != null)
                        {
                            if (aDesc.ColumnIdentifiers != null
                                && aDesc.ColumnIdentifiers.Length > 0)
                            {
                                colId = aDesc.ColumnIdentifiers[0];
                            }
                        }
                    }

                    CreateSelectionOnKeyDown(colId, rowId);
                    result = true;
                }
            }
            return result;
        }

        private bool SelectHome()
        {
            if (IsSelectionInView)
            {
                try
                {
                    if (rows.Count > 0)
                    {
                        scrollManager.ScrollTopMost();
                        object rowId = rows[0].Identifier;
                        string colId = selectionManager.CurrentSelection.SelectedAreas[0].ColumnIdentifiers[0];
                        selectionManager.CreateSelection(new string[] { colId }, new object[] { rowId });
                        Invalidate();
                        Update();
                        return true;
                    }
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                    return false;
                }
            }
            return false;
        }

        private bool SelectHomeRow()
        {
            if (IsSelectionInView)
            {
                try
                {
                    if (columns.Count > 0)
                    {
                        scrollManager.ScrollLeftMost();
                        string colId = columns[0].Identifier;
                        object rowId = ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0];
                        selectionManager.CreateSelection(new string[] { colId }, new object[] { rowId });
                        Invalidate();
                        Update();
                        return true;
                    }
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                    return false;
                }
            }
            return false;
        }

        private bool SelectEnd()
        {
            if (IsSelectionInView)
            {
                try
                {
                    if (rows.Count > 0)
                    {
                        scrollManager.ScrollBottomMost();
                        object rowId = rows.Last.Identifier;
                        string colId = selectionManager.CurrentSelection.SelectedAreas[0].ColumnIdentifiers[0];
                        selectionManager.CreateSelection(new string[] { colId }, new object[] { rowId });
                        Invalidate();
                        Update();
                        return true;
                    }
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                    return false;
                }
            }
            return false;
        }

        private bool SelectEndRow()
        {
            if (IsSelectionInView)
            {
                try
                {
                    if (columns.Count > 0)
                    {
                        scrollManager.ScrollRightMost();
                        object rowId = ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0];
                        string colId = columns.Last.Identifier;
                        selectionManager.CreateSelection(new string[] { colId }, new object[] { rowId });
                        Invalidate();
                        Update();
                        return true;
                    }
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                    return false;
                }
            }
            return false;
        }

        private bool SelectLeft(bool throughAllColumns)
        {
            if (selectionManager.CurrentSelection != null && IsSelectionInView)
            {
                string colId = MoveLeft(selectionManager.CurrentSelection.SelectedAreas[0], throughAllColumns);
                if (colId != null)
                {
                    CreateSelectionOnKeyDown(colId, ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0]);
                    return true;
                }
            }
            return false;
        }

        internal string MoveLeft(AreaDescription fromCellArea, bool troughAllColumns)
        {
            string colId = null;

            if (SelectionMode == SelectionMode.SingleCell
                || SelectionMode == SelectionMode.MultipleCell)
            {
                int idx = columns.IndexOf(fromCellArea.ColumnIdentifiers[0]);

                // The category cell counts as the first column.
                if (idx == -1
                    && fromCellArea.ColumnIdentifiers[0] == "_categorycolumn_")
                {
                    idx = 0;
                }

                // within visible range
                if (idx - 1 >= 0)
                {
                    Column column = columns[idx - 1];

                    // Moving into a locked column by scrolling keeps the same column index
                    // instead, so the view does not jump onto frozen columns.
                    if (troughAllColumns && column.Lock && scrollManager.ScrollOneLeft())
                    {
                        colId = columns[idx].Identifier;
                    }
                    else
                    {
                        colId = column.Identifier;
                    }
                }
                // outside left border
                else if (idx > -1)
                {
                    if (columns[fromCellArea.ColumnIdentifiers[0]].Lock)
                    {
                        if (troughAllColumns && scrollManager.ScrollOneLeft())
                        {
                            colId = columns[idx].Identifier;
                        }
                    }
                    else if (scrollManager.ScrollOneLeft())
                    {
                        colId = columns[idx].Identifier;
                    }
                }
            }

            return colId;
        }

        private bool SelectRight(bool throughAllColumns)
        {
            if (selectionManager.CurrentSelection != null && IsSelectionInView)
            {
                string colId = MoveRight(selectionManager.CurrentSelection.SelectedAreas[0], throughAllColumns);
                if (colId != null)
                {
                    CreateSelectionOnKeyDown(colId, ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0]);
                    return true;
                }
            }
            return false;
        }

        internal string MoveRight(AreaDescription fromCellArea, bool throughAllColumns)
        {
            Column column = null;

            if (SelectionMode == SelectionMode.SingleCell
                || SelectionMode == SelectionMode.MultipleCell)
            {
                Column viewColumn = this.columns[fromCellArea.ColumnIdentifiers[0]];

                if (viewColumn == null
                    && fromCellArea.ColumnIdentifiers[0] == "_categorycolumn_")
                {
                    viewColumn = this.columns.Last;
                }

                int idx = this.columns.IndexOf(viewColumn);

                if (idx + 1 < this.columns.Count) // within visible range
                {
                    if (throughAllColumns)
                    {
                        // jump gap to unlocked columns
                        if (columnCache.LockedColumnsCount > 0)
                        {
                            // Stepping from the last locked column into the unlocked area scrolls
                            // fully left, so the first unlocked column is shown.
                            if ((idx + 1) == columnCache.LockedColumnsCount)
                            {
                                scrollManager.ScrollLeftMost();
                            }
                        }
                    }

                    column = this.columns[idx + 1];
                }
                else if (scrollManager.ScrollOneRight()) // outside right border
                {
                    column = this.columns.Last;
                }

                // in case of filling gap column and by using the context menu so happens that column is placed behing viewarea
                if (column != null)
                {
                    // A partly hidden column is scrolled into full view, but never past the locked
                    // columns.
                    while ((column.XOffset + column.Width) > ClientSize.Width
                           && columns.IndexOf(column) > columnCache.LockedColumnsCount)
                    {
                        // until no more right scroll is possible by scrollbar (end reached)            
                        if (scrollManager.ScrollOneRight() == false)
                        {
                            break;
                        }
                    }
                }
            }

            if (column == null)
            {
                return null;
            }

            return column.Identifier;
        }

        private bool SelectUp(AreaDescription fromCellArea)
        {
            if (selectionManager.CurrentSelection != null)
            {
                object rowId = MoveUp(fromCellArea);
                if (rowId != null)
                {
                    CreateSelectionOnKeyDown(fromCellArea.ColumnIdentifiers[0], rowId);
                    return true;
                }
            }
            return false;
        }

        internal object MoveUp(AreaDescription fromCellArea)
        {
            object rowId = null;

            int idx = rows.IndexOf(((object[])fromCellArea.RowIdentifiers)[0]);

            // within visible range
            if (idx - 1 >= 0)
            {
                rowId = rows[idx - 1].Identifier;
            }
            // outside top border
            else if (scrollManager.ScrollOneUp())
            {
                rowId = rows[0].Identifier;
            }
            
            return rowId;
        }

        private bool SelectDown(AreaDescription fromCellArea)
        {
            if (selectionManager.CurrentSelection != null)
            {
                object rowId = null;

                rowId = MoveDown(fromCellArea);

                if (rowId != null)
                {
                    CreateSelectionOnKeyDown(fromCellArea.ColumnIdentifiers[0], rowId);
                    return true;
                }
            }
            return false;
        }

        internal object MoveDown(AreaDescription fromCellArea)
        {
            object rowId = null;

            int idx = rows.IndexOf(((object[])fromCellArea.RowIdentifiers)[0]);

            // within visible range
            if (idx + 1 < rows.Count)
            {
                rowId = rows[idx + 1].Identifier;
            }
            // outside bottom border
            else if (scrollManager.ScrollOneDown() && idx < rows.Count)
            {
                rowId = rows[idx].Identifier;
            }

            if (rowId != null)
            {
                Row row = rows[rowId];
                // A partly hidden row at the bottom is scrolled until it is fully visible or no
                // more scrolling is possible.
                while ((row.YOffset + row.Height) > ClientSize.Height)
                {
                    // until no more down scroll is possible by scrollbar (end reached)
                    if (scrollManager.ScrollOneDown() == false)
                    {
                        break;
                    }
                }
            }
            return rowId;
        }

        private Cell CreateSelectionOnKeyDown(string columnIdentifier, object rowIdentifier)
        {
            if (columnIdentifier == "_categorycolumn_")
            {
                // The category column is not selectable as a cell, so the first visible column
                // takes its place.
                columnIdentifier = columns[0].Identifier;
            }

            Cell cell = Cells[columnIdentifier, rowIdentifier];
            
            if (cell != null)
            {
                SelectCell(cell);
                Invalidate();
            }
            return cell;
        }

		private bool SelectControlA()
		{
            bool result = false;
            if (Rows.Count > 0)
            {
                CreateSelection(GetAllOrderedColumnIdentifiers(), (object[])AreaDescription.AllRows);
                result = true;
            }
			return result;
		}

        internal bool SelectShiftTab()
		{
            bool result = false;
			if(selectionManager.CurrentSelection != null && IsSelectionInView)
			{
                Column column = columnCache[selectionManager.CurrentSelection.SelectedAreas[0].ColumnIdentifiers[0]];

				if(column != null)
				{
                    bool throughAllColumns = true;
                    // In a locked column, shift+tab does not scroll the unlocked area.
                    if (column.Lock)
                    {
                        throughAllColumns = false;
                    }
                    if (!SelectLeft(throughAllColumns))
					{
                        object rowId = ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0];

						// At the left edge shift+tab wraps to the last column of the previous row.
						if (HierarchyManager.ReadNextRow(rowId, -1) != null)
						{
							scrollManager.ScrollRightMost();

                            int rowIdx = rows.IndexOf(rowId);

                            Cell cell = null;
                            if (rowIdx > -1 && rowIdx < columns.Last.ContainedCells.Count)
                            {
                                cell = columns.Last.ContainedCells[rowIdx] as Cell;
                            }
                            else
                            {
                                return false;
                            }

							if(cell != null)
							{
                                return SelectUp(new AreaDescription(new string[] { cell.AssociatedColumn.Identifier }, new object[] { cell.AssociatedRow.Identifier }));
							}
						}
					}
				}
			}
            return result;
        }

        internal bool SelectTab()
        {
            bool result = false;

            if (selectionManager.CurrentSelection != null && IsSelectionInView)
            {
                result = SelectRight(true);

                if (!result)
                {
                    object rowId = ((object[])selectionManager.CurrentSelection.SelectedAreas[0].RowIdentifiers)[0];

                    if (HierarchyManager.ReadNextRow(rowId, 1) != null)
                    {
                        // Without locked columns, wrapping to the next row scrolls fully left
                        // first.
                        if (columnCache.LockedColumnsCount == 0)
                        {
                            scrollManager.ScrollLeftMost();
                        }

                        int rowIdx = rows.IndexOf(rowId);

                        Cell cell = null;
                        if (rowIdx >= 0 && rowIdx < columns[0].ContainedCells.Count)
                        {
                            cell = columns[0].ContainedCells[rowIdx] as Cell;
                        }
                        else
                        {
                            return false;
                        }

                        if (cell != null)
                        {
                            if (SelectDown(new AreaDescription(new string[] { cell.AssociatedColumn.Identifier }, new object[] { cell.AssociatedRow.Identifier })))
                            {
                                return true;
                                }
                        }
                    }
                }
            }
            return result;
        }

#endregion


#region Misc

        /// <summary>Recreates the grid image and rebuilds the view after a size change.</summary>
        /// <param name="e">Event args.</param>
        protected override void OnResize(EventArgs e)
        {
            if (state != StateValues.Start
                && state != StateValues.Disposed)
            {
                // A grid holding data rebuilds to the new size and keeps any open editor. A
                // container with zero size skips the base resize.
                if (operatingMode != OperatingModes.Container)
                {
                    CreateGridImage(Size.Width, Size.Height);
                    Rebuild(RebuildModes.Vertically | RebuildModes.Horizontally
                            | RebuildModes.KeepLeftColumn | RebuildModes.KeepTopRow
                            | RebuildModes.KeepEditMode);
                }
                else if (ClientSize.Width <= 0 || ClientSize.Height <= 0)
                {
                    return;
                }
            }

            base.OnResize(e);
        }

        /// <summary>Size of the visible drawing area of the grid. (calculated)</summary>
        protected internal virtual Size ClientSize
        {
            get
            {
                int x = Width;
                int y = Height;
                if(scrollManager != null)
                {
                    // The client size excludes the scroll bars, so rows and columns never fill the
                    // area under them.
                    x -= scrollManager.VerticalScrollbarWidth;
                    y -= scrollManager.HorizontalScrollbarHeight;
                }
                clientSize.Width = x;
                clientSize.Height = y;
                return clientSize;
            }
            set
            {
                Size = value;
            }
        }

        /// <summary>Rectangle of the grids visible display area. (Readonly)</summary>
        protected internal Rectangle ClientRectangle
        {
            get
            {
                clientRectangle.Location = base.ClientRectangle.Location;
                clientRectangle.Width = ClientSize.Width;
                clientRectangle.Height = ClientSize.Height;
                return clientRectangle;
            }
        }

        /// <summary>
        /// Draw the margins.
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        /// <param name="g">Base graphics</param>
		protected void DrawMargins(PaintEventArgs e, Graphics g)
		{
			// Margins are drawn only when the repaint area reaches beyond the used width or
			// height.
			if(e.ClipRectangle.X + e.ClipRectangle.Width > XOutOfColumn)
			{
                if (MarginGrid == false || MarginImage != null)
				{
                    DrawMarginSolidRight(g);
                }
                else
                {
                    DrawMarginGridRight();
                }
			}
			if(e.ClipRectangle.Y + e.ClipRectangle.Height > YOutOfRow)
			{
                if (MarginGrid == false || MarginImage != null)
                {
                    DrawMarginSolidBottom(g);
                }
                else
                {
                    DrawMarginGridBottom();
                }
			}
		}

        /// <summary>
        /// Draw margin right of grid.
        /// </summary>
        /// <param name="g">Base graphics</param>
        private void DrawMarginSolidRight(Graphics g)
		{
            Brush brush = null;
            if (MarginImage != null)
            {
                brush = new TextureBrush(MarginImage);
            }
            else
            {
                brush = new SolidBrush(MarginColor);
            }
                
            // A zero or negative width means the columns fill the client area and no margin is
            // drawn.
            int w = ClientSize.Width - XOutOfColumn;
            if (w > 0)
            {
                g.FillRectangle(brush, XOutOfColumn, 0, w, ClientSize.Height);
            }
            brush.Dispose();
        }

        /// <summary>
        /// Draw margin at bottom of grid.
        /// </summary>
        /// <param name="g">Base graphics</param>
        private void DrawMarginSolidBottom(Graphics g)
        {
            Brush brush = null;
            if (MarginImage != null)
            {
                TextureBrush t = new TextureBrush(MarginImage);
                // The texture is shifted so its pattern lines up with the top of the bottom
                // margin.
                t.TranslateTransform(0, YOutOfRow);
                brush = t;
            }
            else
            {
                brush = new SolidBrush(MarginColor);
            }
            
            int h = ClientSize.Height - YOutOfRow;
            if (h > 0)
            {
                g.FillRectangle(brush, 0, YOutOfRow, ClientSize.Width, h);
            }
            brush.Dispose();
        }

        /// <summary>
        /// Draw margin right of grid.
        /// </summary>
        private void DrawMarginGridRight()
        {
            if (columns.Count > 0)
            {
                int w = base.Width - xOutOfColumn;
                
                if (w > 0)
                {
                    Column tmpCol = new Column(xOutOfColumn);
                    tmpCol.Width = w;

                    int idx = columns.Count - 1;
                    if (idx > -1 && rows.Count > 0)
                    {
                        Cell tmpCell = new Cell();
                        foreach (Row tmpRow in rows)
                        {
                            // Margin cells copy the painter of the last visible cell in each row,
                            // so the margin looks like the grid continues.
                            Cell refCell = tmpRow.ContainedCells[idx] as Cell;
                            if (gapPainter != null)
                            {
                                tmpCell.Painter = gapPainter;
                                refCell.Painter.CloneBase(tmpCell.Painter);
                            }
                            else
                            {
                                tmpCell.Painter = refCell.Painter.Clone() as CellPainter;
                            }
                            tmpCell.AssociatedColumn = tmpCol;
                            tmpCell.Painter.HideCellAreas();

                            tmpCell.AssociatedRow = refCell.AssociatedRow;
                            if (MarginColorFollowsNeighbor == false)
                            {
                                tmpCell.Painter.BackColor = MarginColor;
                            }
                            CorrectBorderSchemaForRightMarginGrid(tmpCell);
                            tmpCell.OnPaint(this, new CellPaintEventArgs(gridImage, new Rectangle(xOutOfColumn, tmpRow.YOffset, w, tmpRow.Height)));
                        }

                        tmpCell.Dispose();
                    }
                }
            }
            else
            {
                // With no columns, the whole right area is filled solid.
                using (Graphics g = Graphics.FromImage(gridImage))
                {
                    DrawMarginSolidRight(g);
                }
            }
        }

        /// <summary>
        /// Correct border for right side of grid.
        /// </summary>
        /// <param name="cell">Cell</param>
        protected virtual void CorrectBorderSchemaForRightMarginGrid(Cell cell)
        {
            if (columns.Count > 0)
            {
                cell.Painter.LeftBorder.Width = 0;
            }
        }

        /// <summary>
        /// Draw margin at bottom of grid.
        /// </summary>
        private void DrawMarginGridBottom()
        {
            int y1 = YOutOfRow;
            int y2 = base.Height;
            DoDrawMarginGridBottom(gridImage, y1, y2);
        }

        internal void DoDrawMarginGridBottom(Image image, int y1, int y2)
        {
            // Empty ranges draw nothing. Rows of the default height are drawn until the bottom is
            // reached.
            if (y1 < y2)
            {
                Column tmpCol = null;

                int w = base.Width - xOutOfColumn;
                if (w > 0)
                {
                    tmpCol = new Column(xOutOfColumn);
                    tmpCol.Width = w;
                }

                Cell tmpCell = new Cell(); // do not update on margin image
                tmpCell.AssociatedRow = new Row(prototypeRow);
                tmpCell.AssociatedRow.Height = RowHeight;

                CellPainter basePainter = new CellPainter();
                basePainter.AssociatedGrid = this;
                basePainter.BackColor = MarginColor;
                while (y1 < y2)
                {
                    tmpCell.AssociatedRow.YOffset = y1;
                    tmpCell.Painter = basePainter;
                    int i = 0;
                    foreach (Column c in columns)
                    {
                        tmpCell.AssociatedColumn = c;
                        SetDefaultBorderSchema(tmpCell);

                        if (rows.Last != null)
                        {
                            Row lastRow = rows.Last;

                            if (gapPainter != null)
                            {
                                tmpCell.Painter = gapPainter;
                            }
                            (lastRow.ContainedCells[i] as Cell).Painter.CloneBase(tmpCell.Painter);
                            tmpCell.Painter.HideCellAreas();
                        }

                        basePainter.BackColor = MarginColor;
                        CorrectBorderSchemaForBottomMarginGrid(tmpCell);

                        tmpCell.OnPaint(this, new CellPaintEventArgs(image, new Rectangle(c.XOffset, y1, c.Width, tmpCell.AssociatedRow.Height)));
                        i++;
                    }
                    if (tmpCol != null)
                    {
                        CorrectBorderSchemaForRightMarginGrid(tmpCell);
                        tmpCell.OnPaint(this, new CellPaintEventArgs(image, new Rectangle(xOutOfColumn, y1, tmpCol.Width, tmpCell.AssociatedRow.Height)));
                    }
                    y1 += tmpCell.AssociatedRow.Height;
                }

                // The base painter is put back before disposal, so the shared gap painter is not
                // disposed with the temporary cell.
                tmpCell.Painter = basePainter;  // to dispose painter
                tmpCell.Dispose();
            }
        }

        /// <summary>Flag for special drawing of header like header block structure existing.</summary>
        public bool HeaderBlockGrid
        {
            get
            {
                return headerBlockGrid;
            }
            set
            {
                headerBlockGrid = value;
            }
        }

        /// <summary>
        /// Draw grid to fill gap between header, body and footer.
        /// </summary>
        /// <param name="g">Base graphics</param>
        protected void DrawHeaderBlockGrid(Graphics g)
        {
            if (ColumnHeaders.Count == 1)
            {
                IGridColumnHeader colHead = ColumnHeaders[0];

                if (RowHeaders.Count == 1)
                {
                    IGridRowHeader rowHead = RowHeaders[0];

                    // The block image is sized to the gap between the headers and is created again
                    // when either header changes size.
                    if (gridImage == null
                        || gridImage.Height != colHead.BaseControl.ClientSize.Height
                        || gridImage.Width != rowHead.BaseControl.ClientSize.Width)
                    {
                        CreateGridImage(rowHead.BaseControl.ClientSize.Width, colHead.BaseControl.ClientSize.Height);
                    }

                    if (colHead.Rows.Count > 0 
                        && colHead.Rows[0].ContainedCells.Count > 0 
                        && (colHead.Rows[0].ContainedCells[0] as Cell).Painter != null
                        && (colHead.Rows[0].ContainedCells[0] as Cell).Painter.AssociatedGrid != null)
                    {
                        Cell headerTmp = new Cell();

                        if (colHead.GapPainter != null)
                        {
                            headerTmp.Painter = colHead.GapPainter;

                            (colHead.Rows[0].ContainedCells[0] as Cell).Painter.CloneBase(headerTmp.Painter);
                        }
                        else
                        {
                            CellPainter painterTmp = (colHead.Rows[0].ContainedCells[0] as Cell).Painter.Clone() as CellPainter;
                            headerTmp.Painter = painterTmp;
                        }
                        headerTmp.Painter.HideCellAreas();

                        foreach (Column c in rowHead.VisibleColumns)
                        {
                            headerTmp.AssociatedColumn = c;

                            foreach (Row r in colHead.Rows)
                            {
                                headerTmp.AssociatedRow = r;
                                SetDefaultBorderSchema(headerTmp);

                                if (colHead.Lighted)
                                {
                                    headerTmp.Painter.LeftLightBar = true;
                                    headerTmp.Painter.TopLightBar = true;
                                }

                                if (r == colHead.Rows[0])
                                {
                                    // The outer edges of the block get borders and the inner ones
                                    // do not, so the block joins both headers cleanly.
                                    headerTmp.Painter.UpperBorder.Width = 1;
                                }
                                if (r == colHead.Rows[colHead.Rows.Count - 1])
                                {
                                    headerTmp.Painter.LowerBorder.Width = 0;
                                }
                                if (c == rowHead.VisibleColumns[0])
                                {
                                    headerTmp.Painter.LeftBorder.Width = 1;
                                }
                                if (c == rowHead.VisibleColumns[rowHead.VisibleColumns.Count - 1])
                                {
                                    headerTmp.Painter.RightBorder.Width = 0;
                                }

                                headerTmp.OnPaint(this, new CellPaintEventArgs(gridImage, new Rectangle(c.XOffset, r.YOffset, c.Width, r.Height)));
                            }
                        }

                        headerTmp.Dispose();

                        g.DrawImage(gridImage,
                                    rowHead.BaseControl.Left,
                                    colHead.BaseControl.Top);
                    }
                }
            }
        }

        /// <summary>
        /// Correct border for bottom side of grid.
        /// </summary>
        /// <param name="c">Cell</param>
        protected virtual void CorrectBorderSchemaForBottomMarginGrid(Cell c)
        {
            if (rows.Count > 0)
            {
                c.Painter.UpperBorder.Width = 0;
            }
        }

        /// <summary>Override default method.</summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
	    }

        /// <summary>
        /// Default paint method. May be called by user always in case of a need.
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // base.OnPaint() is the reason of flickering
            if (paintGrid 
                && !e.ClipRectangle.IsEmpty)
            {
                DrawGrid(e);
            }
        }

        protected virtual void DrawGrid(PaintEventArgs e)
        {
            if (state != StateValues.Disposed)
            {
                if ((operatingMode & OperatingModes.Container) == 0
                    && state != StateValues.Start)
                {
                    using (Graphics g = Graphics.FromImage(gridImage))
                    {
                        if (!e.ClipRectangle.IsEmpty)
                        {
                            // hit test all cells in view area
                            Cell[] cellHits = HitTest(e.ClipRectangle);
                            if (cellHits != null)
                            {
                                foreach (Cell cell in cellHits)
                                {
                                    object data = cell.CellData;
                                    cell.OnPaint(this, new CellPaintEventArgs(gridImage, new Rectangle(cell.AssociatedColumn.XOffset, cell.AssociatedRow.YOffset, cell.AssociatedColumn.Width, cell.AssociatedRow.Height)));
                                }
                            }

                            // then redraw rest (margins)
                            DrawMargins(e, g);

                            // The selection is drawn on a clone, so the shared grid image keeps no
                            // selection marks between paints.
                            Image dummyImage = gridImage;
                            dummyImage = (Image)gridImage.Clone();

                            bool doNotCloneGridImage = false;

                            using (Graphics gforegroundimage = Graphics.FromImage(dummyImage))
                            {
                                // draw selection if needed (do this here because we need to see the cell images)
                                doNotCloneGridImage = selectionManager.OnPaintFromGrid(gforegroundimage, e.ClipRectangle);
                            }
                            // When the selection manager has drawn directly, the clone is not
                            // copied to the screen.
                            if (doNotCloneGridImage == false)
                            {
                                e.Graphics.DrawImage(dummyImage, 0, 0);
                            }

                            // destroy clone
                            if (dummyImage != gridImage)
                            {
                                dummyImage.Dispose();
                            }
                        }
                    }
                }
                else
                {
                    using (Brush brush = new SolidBrush(MarginColor))
                    {
                        e.Graphics.FillRectangle(brush, e.ClipRectangle);
                    }

                    // draw block header
                    if (state != StateValues.Start
                        && HeaderBlockGrid
                        && (stockLayoutManager.columnHeaderPos != StockLayoutManager.TopBottomPos.Neutral)
                        && (stockLayoutManager.rowHeaderPos != StockLayoutManager.LeftRightPos.Neutral))
                    {
                        DrawHeaderBlockGrid(e.Graphics);
                    }
                }
            }
        }

        private EditButtonModes editButtonMode = EditButtonModes.RowExtendedWhenOneCellSelected;
        /// <summary>A mode which adjusts the visibility of the editor button.
        /// By settings of this properiety you can always show the edit cell button. (EditButtonModes.ShowAlways)
        /// Or you can just show the edit cell button if the row is selected. (EditButtonModes.RowExtendedWhenOneCellSelected)
        /// Or you can just show the edit cell button if the cell is selected. (EditButtonModes.CellSelected)</summary>
        public EditButtonModes EditButtonMode
        {
            set
            {
                editButtonMode = value;
            }
            get
            {
                return editButtonMode;
            }
        }

		/// <summary>Repainting normal selected cell.</summary>
		/// <param name="c">The cell to repaint.</param>
		private void RepaintCellInNormalCellStyle(Cell c)
		{
			c.CellStyle = Cell.CellStyles.Normal;
			c.AutoFilloutPainting = Cell.AutoFilloutPaintings.None;
			c.DragDropPainting = Cell.DragDropPaintings.None;

            // The cell is repainted only while it is still attached and not disposed.
            if (c.CellDataChangeEventAttached                // do not causes problems with editor while the cell still exists
                && !c.IsDisposed)                           // was not disposed
            {
                Invalidate(new Rectangle(c.AssociatedColumn.XOffset, c.AssociatedRow.YOffset, c.AssociatedColumn.Width, c.AssociatedRow.Height));
                Update();
            }
		}

        private bool OnEdit(Cell cell, CellEditEventArgs args)
        {
            bool result = false;

            if (state != StateValues.SingleCellEdit)
            {
                // Read-only cells never start editing.
                if ((cell.CellData.CellRestriction & CellDescription.CellRestrictions.ReadOnly) == 0)
                {
                    RepaintCellInNormalCellStyle(cell);

                    // The edit transaction covers the current selection. Its end stays open until
                    // editing ends.
                    editTransactionHelper = new TransactionHelper(this, TransactionTask.DataModification, selectionManager.CurrentSelection != null ? selectionManager.CurrentSelection.SelectedAreas : null, null, true);
                    editTransactionHelper.Indifferent();

                    try
                    {
                        if (!hookedToParentForms)
                        {
                            HookToParentForms();
                        }

                        PrepareEditControl(cell);

                        if (args == null)
                        {
                            args = new CellEditEventArgs(editControl, null, null, EditModes.Normal);
                        }
                        else
                        {
                            args.EditControl = editControl;
                        }

                        StateTransition(StateValues.SingleCellEdit);

                        // get rid of key repeat state left from the last removed edit cell
                        KeyRepeatTimer.Reset();

                        if (cell.Editor != null)
                        {
                            if (args.MouseEventArgs != null)
                            {
                                // Mouse coordinates are moved from grid space into the edit
                                // control's space.
                                args.MouseEventArgs = new MouseEventArgs(
                                    args.MouseEventArgs.Button,
                                    args.MouseEventArgs.Clicks,
                                    (args.MouseEventArgs.X - currentEditRectangle.X),
                                    (args.MouseEventArgs.Y - currentEditRectangle.Y),
                                    args.MouseEventArgs.Delta);
                            }

                            cell.Editor.OnEdit(cell, args);

                            result = true;
                        }
                    }
                    catch (SystemException x)
                    {
                        GridDebug.AddMessageToLogFile(this, x);
                        // If opening the editor fails, editing ends at once and the grid is not
                        // left in edit mode.
                        OnEditTerminated();
                    }
                }
            }

            return result;
        }

        /// <summary>Needed to handle focus issues for preparing editing control.</summary>
        private void HookToParentForms()
        {
            for (Control p = FindForm(); p != null; p = p.Parent)
            {
                // Only forms that are themselves children get the Leave handler, so leaving an
                // embedded form closes the editor.
                if (p is Form && p.Parent != null)
                {
                    p.Leave += new EventHandler(OnDeactivateForm);
                }
            }
            hookedToParentForms = true;
        }

        /// <summary>Needed to handle focus issues for unhooking editing control from form events.</summary>
        private void UnhookFromParentForms()
        {
            if (hookedToParentForms)
            {
                for (Control p = FindForm(); p != null; p = p.Parent)
                {
                    if (p is Form && p.Parent != null)
                    {
                        p.Leave -= new EventHandler(OnDeactivateForm);
                    }
                }
            }
            hookedToParentForms = false;
        }

        /// <summary>Event handler for close editing feature.</summary>
        private void OnDeactivateForm(object sender, EventArgs e)
        {
            CloseEditing(true);
        }

        /// <summary>Handles grid leave for activating selection view.</summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave (e);
            DoOnLeave();
        }

        /// <summary>Virtual method for handling leave event.</summary>
        protected virtual void DoOnLeave()
        {
            leaving = true;
            try
            {
                CloseEditing(false);
            }
            finally
            {
                leaving = false;
            }
        }

        /// <summary>Really terminate current edit operation by calling the cell editor to finish because that editor cares about values.</summary>
        /// <param name="selectNextCell">If set, the next cell will be selected in accordance with the pattern.</param>
        internal void CloseEditing(bool selectNextCell)
        {
            if (state == StateValues.SingleCellEdit)
            {
                if (currentEditCell != null && !currentEditCell.IsDisposed)
                {
                    // The flag is set for the duration of the editor's termination call, which
                    // comes back through OnEditTerminated, and is always restored.
                    selectNextCellAfterEditTerminate = selectNextCell;
                    try
                    {
                        currentEditCell.Editor.OnEditTerminated();
                    }
                    finally
                    {
                        selectNextCellAfterEditTerminate = true;
                    }
                }
                else
                {
                    // If the edited cell is gone, only the state is reset.
                    StateTransition(StateValues.InOperation);
                }
            }
        }

        /// <summary>Really terminate current edit operation without lets cell editor finishing because that editor cares about values.</summary>
        /// <param name="selectNextCell">If set, the next cell will be selected in accordance with the pattern.</param>
        internal void CloseEditingWithoutChanges(bool selectNextCell)
        {
            if (state == StateValues.SingleCellEdit)
            {
                if (currentEditCell != null && !currentEditCell.IsDisposed)
                {
                    selectNextCellAfterEditTerminate = selectNextCell;
                    try
                    {
                        OnEditTerminated();
                    }
                    finally
                    {
                        selectNextCellAfterEditTerminate = true;
                    }
                }
                else
                {
                    StateTransition(StateValues.InOperation);
                }
            }
        }

        /// <summary>Wrap up method called by cell editor after clearing up edit mode.</summary>
        internal void OnEditTerminated()
        {
            if (state == StateValues.SingleCellEdit)
            {
                selectionManager.SetCellStyle(currentEditCell);

                editControl.Visible = false;

                #region invalidate area
                Point pointEditControlLocation = editControl.Location;
                // The area to repaint covers both the edit control and the cell rectangle,
                // whichever is larger.
                Size sizeMax = new Size((editControl.ClientSize.Width > currentEditRectangle.Width ? editControl.ClientSize.Width : currentEditRectangle.Width),
                                        (editControl.ClientSize.Height > currentEditRectangle.Height ? editControl.ClientSize.Height : currentEditRectangle.Height));
            
                Rectangle invalidateRect = new Rectangle(pointEditControlLocation, sizeMax);
                #endregion
                StateTransition(StateValues.InOperation);
                Control top;
                top = TopLevelControl;
                if (top == null) 
                {
                    top = GetTopControl();
                }
                // Focus returns to the grid only when the form still has focus and the grid is not
                // being left.
                if (top.ContainsFocus && !leaving)
                {
                    Focus();
                }

                editControl.Enabled = false; // needed in case of combobox when user clicks on combobox but not on arrow tab

                Invalidate(invalidateRect);
                Update();

                // The next cell is selected before the edit cell reference is cleared, because the
                // selection needs that cell.
                SelectNextCellAfterEdit(currentEditCell);
                currentEditCell = null;

                if (editTransactionHelper != null)
                {
                    editTransactionHelper.Dispose();
                    editTransactionHelper = null;
                }
            }
        }
        /// <summary>Search for the up most container.</summary>
        private Control GetTopControl()
        {
            Control top = this;
            while (top.Parent != null)
            {
                top = top.Parent;
            }
            return top;
        }

        /// <summary>Select next cell after finish editing in depends on the current edited cell.</summary>
        /// <param name="currentCell">The edited cell.</param>
        private void SelectNextCellAfterEdit(Cell currentCell)
        {
            if (currentCell != null
                && selectNextCellAfterEditTerminate)
            {
                switch (SelectionAfterEditMode)
                {
                    case SelectionAfterEditMode.None:
                        ClearSelection();
                        break;
                    case SelectionAfterEditMode.CellRight:
                        SelectTab();
                        break;
                    case SelectionAfterEditMode.CellBelow:
                        SelectDown(new AreaDescription(new string[] { currentCell.AssociatedColumn.Identifier }, new object[] { currentCell.AssociatedRow.Identifier }));
                        break;
                    case SelectionAfterEditMode.EditCell:
                        {
                            if (IsSingleSelectionSelected == false
                                && Selection.ContainsArea(currentCell.AssociatedRow.Identifier, currentCell.AssociatedColumn.Identifier) == null)
                            {
                                CreateSelection(new string[] { currentCell.AssociatedColumn.Identifier }, new object[] { currentCell.AssociatedRow.Identifier });
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>Kill the floating edit control, but not if it contains the focus or grid did not contain the focuse before.</summary>
        private void DisposeEditControl()
        {
            if (editControl != null)
            {
                // Focus moves to the grid before the control is removed, so focus does not drop to
                // nothing.
                if (editControl.ContainsFocus)
                {
                    Focus();
                }
                
            	bool oldFocused = Focused;
                if (Contains(editControl))
                {
                    // The flag keeps focus loss during removal from closing editing again.
                    removeControl = true;
                	try
                    {
                        SafeRemoveControlFromContainer(this, editControl);
                    }
                    finally
                    {
                        removeControl = false;
                    }
                }
                editControl.Dispose();
                editControl = null;
                if(oldFocused == true && Focused == false)
                {
                    Focus();
                }
            }
        }

        /// <summary>
        /// Create floating edit control (text box, drop down list, etc.).
        /// </summary>
        /// <param name="c">Cell below the edit window.</param>
		private void PrepareEditControl(Cell c)
		{
		    DisposeEditControl();

		    editControl = new EditContainerControl();
            editControl.Visible = false;

            // The edit rectangle comes from the painter in cell space and is then shifted by the
            // cell's offsets.
            currentEditRectangle = c.Painter.GetEditRectangle(new Rectangle(0, 0, c.AssociatedColumn.Width, c.AssociatedRow.Height));
            currentEditRectangle.Y += c.AssociatedRow.YOffset;
            currentEditRectangle.X += c.AssociatedColumn.XOffset;

            editControl.Location = currentEditRectangle.Location;
            editControl.ClientSize = currentEditRectangle.Size;
            
            Controls.Add(editControl);

            AreaDescription cellArea = new AreaDescription(new string[] {c.AssociatedColumn.Identifier}, new object[] {c.AssociatedRow.Identifier});
            // The tag records which cell is edited, so rebuilds can find it again by identifier.
            editControl.Tag = cellArea;
        }

		/// <summary>Given a location in mouse coordinates, this method returns the cell selection that
		/// contains the location.<BR/>
		/// <B>null</B> is returned, if there is no cells in this grid (at least there are no visible cells).</summary>
		/// <param name="location">The location inside grid in screen/window coordinates (lebft top corner is 0/0).</param>
		public Cell HitTest(Point location)
		{
            return DoHitTest(location);
		}

        /// <summary>Given a location in mouse coordinates, this method returns the cell selection that
        /// contains the location.<BR/>
        /// <B>null</B> is returned, if there is no cells in this grid (at least there are no visible cells).</summary>
        /// <param name="clientPoint">The location inside grid in client coordinates.</param>
        protected Cell DoHitTest(Point clientPoint)
        {
            Cell result = null;

            if (ClientRectangle.Contains(clientPoint))
            {
                int start = -1;
                Column column = columns.FindColumn(clientPoint.X, ref start);
			    if (column != null)
			    {
                    int end = -1;
                    Row row = rows.FindRow(clientPoint.Y, ref end);
				    // The row index is checked against the column's cells, because the cells may
				    // not be built yet.
				    if (row != null && end >= 0 && end < column.ContainedCells.Count)
                    {
                        result = (Cell)column.ContainedCells[end];
                    }
                }
            }

            return result;
        }

        /// <summary>Given a rectangle in mouse coordinates, this method returns an array of cells that intersect
        /// the rectangle.<BR/>
        /// An empty array is returned, if there is no cells in this grid (at least there are no visible cells).</summary>
        /// <param name="clientRect">The rectangle in client coordinates.</param>
        protected Cell[] HitTest(Rectangle clientRect)
        {
            try
            {
                // A negative size gives an empty result.
                if (clientRect.Width < 0 || clientRect.Height < 0)
                {
                    return System.Array.Empty<Cell>();
                }

                List<Cell> cellCache = new List<Cell>();
                Cell hitCell = null;

                int colIdx = -1;
                int rowIdx = -1;
                Column start = columns.FindColumn(clientRect.X, ref colIdx);

                if (start != null && colIdx >= 0 && rows.FindRow(clientRect.Y, ref rowIdx) != null && rowIdx >= 0)
                {
                    hitCell = rowIdx < start.ContainedCells.Count ? (Cell)start.ContainedCells[rowIdx] : null;
                }

                if (hitCell != null)
                {
                    // hit test
                    for (int c = colIdx; c < columns.Count; c++)
                    {
                        Column column = columns[c];
                        // The loops stop at the first column and row that start beyond the
                        // rectangle.
                        if (column.XOffset >= (clientRect.X + clientRect.Width)) // left margin column reached
                        {
                            break;
                        }

                        for (int r = rowIdx; r < rows.Count; r++)
                        {
                            if (rows[r].YOffset >= (clientRect.Y + clientRect.Height) // bottom margin row reached
                                || r >= column.ContainedCells.Count) // bottom margin of all rows in column reached
                            {
                                break;
                            }

                            cellCache.Add(column.ContainedCells[r] as Cell);
                        }
                    }
                }
                return cellCache.Count == 0 ? System.Array.Empty<Cell>() : cellCache.ToArray();
            }
            catch (System.OutOfMemoryException)   // handling of catchable exceptions
            {
                throw;
            }
            catch (System.StackOverflowException)
            {
                throw;
            }
            catch (System.Exception x)
            {
                GridDebug.AddMessageToLogFile(this, x);
                ErrorService.AddMessage(this, OutputChannels.Console, x);
            }
            return System.Array.Empty<Cell>();
        }

        #endregion


#region Drag and drop

        /// <summary>Event handler for finishing drag and drop operation.</summary>
        /// <param name="drgevent">Drag event args.</param>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            try
            {
                base.OnDragDrop (drgevent);
            }
            finally
            {
                // Drag end is handled only when the grid has focus and no mouse capture.
                if (!Capture && Focused)
                {
                    OnEndDragDrop();
                }
            }
        }

        /// <summary>Cover the DragEnter event.</summary>
        /// <param name="drgevent">The drag args.</param>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
        }

        /// <summary>Cover the DragLeave event.</summary>
        /// <param name="e">The args.</param>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            SelectionManagerModeFinishDefine sm = new SelectionManagerModeFinishDefine(SelectionManagerMode.Drag);
            // Leaving the grid during a drag finishes the drag in leave mode.
            sm.SetDragModeOnLeave();
            selectionManager.SelectionManagerModeFinish(ref sm, false);
        }

        /// <summary>Event handler for move of drag and drop operation.</summary>
        /// <param name="drgevent">Drag event args.</param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            try
            {
                base.OnDragOver (drgevent);
            }
            finally
            {
                dragEffect = drgevent.Effect;
                if (!Capture && Focused)
                {
                    Point clientPoint = PointToClient(new Point(drgevent.X, drgevent.Y));
                    OnMoveDragDrop(new MouseEventArgs(Control.MouseButtons, 1, clientPoint.X, clientPoint.Y, 0));
                }
            }
        }

        /// <summary>Flag for drag and drop enabling.</summary>
        public bool AllowDrag
        {
            get 
            {
                return allowDrag; 
            }
            set 
            { 
                allowDrag = value; 
            }
        }

        /// <summary>The area that get the drop data.</summary>
        public AreaDescription DropArea
        {
            get
            {
                return selectionManager.GetSelectedAreaFromFirstAndLastSelectedCellsArray(true);
            }
        }

        /// <summary>Handler for the begin of drag and drop operation.</summary>
        public event DragBeginHandler DragBeginEvent;

        /// <summary>Called if drag starts.</summary>
        protected internal virtual bool OnDragBegin()
        {
            bool dragged = false;

	        if (DragBeginEvent != null)
	        {
                // The mode is set before the event, so listeners see the grid dragging. The drag
                // is treated as done when the handler returns.
                selectionManager.Mode = SelectionManagerMode.Drag;
		        DragBeginEvent(this, new EventArgs());
                dragged = true;
	        }

            if (dragged) 
            {
                OnEndDragDrop();
                ResetFlagsForMouseMethods();
            }

            return dragged;
        }

        /// <summary>Method that handels drag and drop motions.</summary>
        /// <param name="e">Mouse args.</param>
		private void OnMoveDragDrop(MouseEventArgs e)
		{
            ProcessDrag(HitTest(new Point(e.X, e.Y)), e);
		}

        private void ProcessDrag(Cell currentCell, MouseEventArgs e)
        {
            selectionManager.SelectionManagerModeProcess(SelectionManagerMode.Drag, currentCell, e);
        }

        private bool ChangeDragAreaCursor(MouseEventArgs e)
        {
            bool changedCursor = false;
            if (e.Button == MouseButtons.None)
            {
                Point p = new Point(e.X, e.Y);
                Cell c = HitTest(p);
                if (c != null)
                {
                    if (c.Painter != null)
                    {
                        Cursor cu = Cursor.Current;
                        if (c.Painter.HitTest(c.AssociatedColumn.XOffset, c.AssociatedRow.YOffset, new Point(e.X, e.Y)) == CellPainter.CellAreas.DragDropFrame
                            && Cursor.Current != Cursors.Cross)
                        {
                            Cursor.Current = Cursors.Cross;
                            changedCursor = true;
                        }
                    }
                }
            }

            return changedCursor;
        }

        private bool ChangeAutoFillOutDragAreaCursor(MouseEventArgs e)
        {
            bool changedCursor = false;
            if (e.Button == MouseButtons.None)
            {
                Point p = new Point(e.X, e.Y);
                Cell c = HitTest(p);
                if (c != null)
                {
                    if (c.Painter != null)
                    {
                        Cursor cu = Cursor.Current;
                        if (c.Painter.HitTest(c.AssociatedColumn.XOffset, c.AssociatedRow.YOffset, new Point(e.X, e.Y)) == CellPainter.CellAreas.Nothing
                            && Cursor.Current != Cursors.Cross)
                        {
                            Cursor.Current = Cursors.Cross;
                            changedCursor = true;
                        }
                    }
                }
            }

            return changedCursor;
        }

#endregion


#region AutoFillOut handling

        /// <summary>Flag for auto fill out tool enabling.</summary>
        public bool AllowAutoFillout
        {
            get 
            {
                return allowAutoFillout; 
            }
            set 
            { 
                allowAutoFillout = value; 
            }
        }

        /// <summary>The area that get the auto fill out data.</summary>
        public AreaDescription AutoFilloutArea
        {
            get
            {
                return selectionManager.GetSelectedAreaFromFirstAndLastSelectedCellsArray(true);
            }
        }

        /// <summary>Handler for the end of autofillout operation.</summary>
        public event AutoFilloutHandler AutoFilloutEndEvent;

        /// <summary>Handler for the begin of autofillout operation.</summary>
        public event AutoFilloutHandler AutoFilloutBeginEvent;

        /// <summary>Called if auto fill out starts.</summary>
        private void OnAutoFilloutBegin()
        {
            selectionManager.Mode = SelectionManagerMode.AutoFillout;

            if (AutoFilloutBeginEvent != null
                && Selection != null && Selection.Count > 0)
            {
                AreaDescription aDesc = new AreaDescription(Selection[0]);
                AutoFilloutBeginEvent(this, new AutoFillOutEventArgs(aDesc));
            }
        }

        /// <summary>Called if auto fill out is finished.</summary>
        /// <param name="autoFillOutArea">The area of autofillout.</param>
        private void OnAutoFilloutFinished(AreaDescription autoFillOutArea)
        {
            if (AutoFilloutEndEvent != null)
            {
                AutoFillOutEventArgs args = new AutoFillOutEventArgs(autoFillOutArea);
                AutoFilloutEndEvent(this, args);
            }
        }

#endregion


#region MouseEvents

        /// <summary>Switch between lines and scroll with mouse wheel.</summary>
        /// <param name="e">The mouse args.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel scrolls one row per notch, whatever the delta size.
            if (operatingMode != OperatingModes.Container
                && e.Button == MouseButtons.None)
            {
                if (e.Delta > 0)
                {
                    scrollManager.ScrollOneUp();
                }
                else
                {
                    scrollManager.ScrollOneDown();
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>Handling of mouse clicks.</summary>
        /// <param name="e">The mouse args.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            DoOnMouseDown(e);
            base.OnMouseDown(e);
        }

        /// <summary>Handling on mouse down (virtual method).</summary>
        protected internal virtual void DoOnMouseDown(MouseEventArgs e)
        {
            DoBaseOnMouseDown(e);
        }
        
        /// <summary>Operating of mouse down.</summary>
        /// <param name="e">Mouse args.</param>
        private void DoBaseOnMouseDown(MouseEventArgs e)
        {
            onMouseDownExecuted = true;
            // Small movements just after a mouse down are ignored, so a click does not start a
            // selection.
            onMouseDownSensibleArea.Location = new Point(e.X, e.Y);
            onMouseDownSensibleArea.Size = onMouseDownSensibleAreaSize;

            Cell hitTestResult = DoHitTest(new Point(e.X, e.Y));
            if (hitTestResult != null)
            {
                if (e.Button == MouseButtons.Right)
                {
                    ProcessRightMouseDownClick(hitTestResult, e);
                }
                else if (e.Button == MouseButtons.Left)
                {
                    ProcessLeftMouseDownClick(hitTestResult, e);
                }
                else if (e.Button == MouseButtons.Middle)
                {
                    Focus();
                }
            }
        }

        /// <summary>Handling mouse moves.</summary>
        /// <param name="e">Mouse args.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            DoOnMouseMove(e);
            base.OnMouseMove(e);
        }

        /// <summary>Handling on mouse move (virtual method).</summary>
        protected internal virtual void DoOnMouseMove(MouseEventArgs e)
        {
            // A move without buttons after a mouse down clears the pending flag, which covers a
            // missed mouse up.
            if (e.Button == MouseButtons.None 
                && onMouseDownExecuted)
            {
                onMouseDownExecuted = false;
            }

            if (DragStyle == DragStyles.SelectionAreaFrame)
            {
                ChangeDragAreaCursor(e);
            }
            else
            {
                ChangeAutoFillOutDragAreaCursor(e);
            }

            if (onMouseDownExecuted)
            {
                // helps against permanent selections from within the cells
                if (onMouseDownSensibleArea.IsEmpty == false
                    && onMouseDownSensibleArea.Contains(e.X, e.Y))
                {
                    return;
                }
                onMouseDownSensibleArea = Rectangle.Empty;

                DoBaseOnMouseMove(e);
            }
        }

        /// <summary>Operating of mouse move.</summary>
        /// <param name="e">Mouse args.</param>
        protected internal virtual void DoBaseOnMouseMove(MouseEventArgs e)
        {
	        if (AllowSelection)
	        {
		        if(e.Button == MouseButtons.Left)
		        {
                    Cell hitTestResult = DoHitTest(new Point(e.X, e.Y));
                    if (Selection != null)
                    {
                        ProcessSelectionMove(hitTestResult, e);
                    }
		        }
	        }
        }

        /// <summary>Process mouse moving.</summary>
        /// <param name="e">Mouse args.</param>
        private void ProcessSelectionMove(Cell currentCell, MouseEventArgs e)
        {
            if (AllowAutoFillout 
                && selectionManager.SelectionManagerModePrepared(SelectionManagerMode.AutoFillout))
            {
                if (selectionManager.Mode == SelectionManagerMode.None)
                {
                    OnAutoFilloutBegin();
                }
                selectionManager.SelectionManagerModeProcess(SelectionManagerMode.AutoFillout, currentCell, e);
            }
            else if (AllowDrag
                && selectionManager.SelectionManagerModePrepared(SelectionManagerMode.Drag))
            {
                if (dragStyle == DragStyles.SelectionArea)
                {
                    // A drag starts only after the mouse leaves the small area around the start
                    // point.
                    if (!StartingDragSensibleRectArea.Contains(e.X, e.Y))
                    {
                        startingDragSensibleRectArea = Rectangle.Empty;
                        OnDragBegin();
                    }
                }
                else if (dragStyle == DragStyles.SelectionAreaFrame)
                {
                    OnDragBegin();
                }
            }
            else if (AllowSelection 
                     && selectionManager.SelectionManagerModePrepared(SelectionManagerMode.Selection))
            {
                selectionManager.SelectionManagerModeProcess(SelectionManagerMode.Selection, currentCell, e);
            }
        }

        /// <summary>Handling mouse up.</summary>
        /// <param name="e">Mouse args.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            DoOnMouseUp(e);
            base.OnMouseUp(e);
        }

        /// <summary>Handling on mouse up (virtual method).</summary>
        protected internal virtual void DoOnMouseUp(MouseEventArgs e)
        {
            if (onMouseDownExecuted)
            {
                onMouseDownExecuted = false;
                DoBaseOnMouseUp(e);
            }
        }

        /// <summary>Operating of mouse up.</summary>
        /// <param name="e">Mouse args.</param>
        private void DoBaseOnMouseUp(MouseEventArgs e)
        {
            ProcessOnMouseUp(e);
        }

        private void SelectRows(object[] rowIdentifiers)
        {
            foreach (Grid grid in MasterGrid.vertSyncGrids)
            {
                grid.selectionManager.CreateSelection(GetAllOrderedColumnIdentifiers(), rowIdentifiers);
            }

            MasterGrid.selectionManager.CreateSelection(GetAllOrderedColumnIdentifiers(), rowIdentifiers);
        }

        /// <summary>
        /// Returns the dataindex of the rowIdentifier. If the rowIdentifier is the defaultRow, the returned dataindex is the dataindex of the last row.
        /// </summary>
        /// <param name="rowIdent">Row Identifier (could be null if defaultRow = true).</param>
        /// <param name="defaultRow">Flag for default row inserting.</param>
        private int GetDataIndexCheckForDefaultRow(ref object rowIdent, ref bool defaultRow)
        {
            int dataIndex = -1;

            if (rowIdent == AreaDescription.DefaultRow)
            {
                defaultRow = true;
                // The pencil row counts as after the last data row, and its identifier becomes the
                // bottom marker.
                dataIndex = GridData.GetRowCount() - 1;
                rowIdent = AreaDescription.BottomRow;
            }
            else
            {
                dataIndex = GridData.IndexFromRow(rowIdent);
            }

            return dataIndex;
        }

        /// <summary>
        /// Method to get the selected rows between the last selected cell and the selectedRowIdentifier.
        /// </summary>
        /// <param name="selectedRowIdentifier">Selected row identifier.</param>
        /// <returns></returns>
        private object[] GetShiftSelectedRows(object selectedRowIdentifier)
        {
            object[] rowIdents = null;
            if (selectionManager.CurrentSelection != null && selectionManager.CurrentSelection.SelectedAreas.Count > 0)
            {
                bool defaultRow = false;
                                
                int lastPosition = -1;
                AreaDescription lastArea = selectionManager.CurrentSelection.SelectedAreas.Last;

                object lastRowIdentifier = ((object[])lastArea.RowIdentifiers)[((object[])lastArea.RowIdentifiers).Length - 1];
                int lastDataIndex = GetDataIndexCheckForDefaultRow(ref lastRowIdentifier, ref defaultRow);
                if (defaultRow)
                {
                    // A position of 0 marks that the earlier end of the range was the pencil row.
                    lastPosition = 0;
                }

                defaultRow = false;
                int selectedDataIndex = GetDataIndexCheckForDefaultRow(ref selectedRowIdentifier, ref defaultRow);

                if (defaultRow && lastPosition == 0)
                {
                    rowIdents = new object[1];
                    rowIdents[0] = AreaDescription.DefaultRow;
                }
                else
                {
                    int diffDataIndices = Math.Abs(lastDataIndex - selectedDataIndex);
                    
                    // The count is negative when reading upwards from the last selected row.
                    if (lastDataIndex >= selectedDataIndex)
                    {
                        diffDataIndices = -diffDataIndices;
                    }

                    rowIdents = GridData.RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, lastRowIdentifier, diffDataIndices)).ContainedArea.RowIdentifiers;

                    // The pencil row is added at the matching end of the range, because the data
                    // source never returns it.
                    if (defaultRow || lastPosition == 0)
                    {
                        object[] result = new object[rowIdents.Length + 1];
                        if (lastPosition == 0)
                        {
                            lastRowIdentifier = AreaDescription.DefaultRow;
                            result[0] = AreaDescription.DefaultRow;
                            Array.Copy(rowIdents, 0, result, 1, rowIdents.Length);
                        }
                        else
                        {
                            selectedRowIdentifier = AreaDescription.DefaultRow;
                            Array.Copy(rowIdents, 0, result, 0, rowIdents.Length);
                            result[result.Length - 1] = AreaDescription.DefaultRow;
                        }
                        rowIdents = result;
                    }
                }
            }
            else
            {
                rowIdents = new object[1];
                rowIdents[0] = selectedRowIdentifier;
            }

            return rowIdents;
        }

        private bool ProcessShiftKeySelection(Cell currentCell)
        {
            bool eventHandled = false;

            if (AllowSelection)
            {
                eventHandled = selectionManager.HandleKeySelection(new KeyEventArgs(Keys.Shift), currentCell);
            }

            return eventHandled;
        }

		private bool ProcessCtrlKeySelection(Cell currentCell)
		{
			bool eventHandled = false;
			
            if (AllowSelection && SeparateRowSelection)
            {
                eventHandled = selectionManager.HandleKeySelection(new KeyEventArgs(Keys.ControlKey), currentCell);
            }

			return eventHandled;
		}

        public DragStyles DragStyle
        {
            set
            {
                dragStyle = value;
            }
            get
            {
                return dragStyle;
            }
        }

        public Rectangle StartingDragSensibleRectArea
        {
            get
            {
                return startingDragSensibleRectArea;
            }
        }

        private void ProcessRightMouseDownClick(Cell currentCell, MouseEventArgs e)
        {
            if (AllowSelection && RightMouseButtonSelect)
            {
                // A right click inside the selection leaves it alone, so a context menu can act on
                // it.
                if(selectionManager.CurrentSelection != null
                   && selectionManager.CurrentSelection.SelectedAreas.ContainsArea(currentCell.AssociatedRow.Identifier, currentCell.AssociatedColumn.Identifier) != null)
                {
                    //do not select cell again, because it is already selected
                    //otherwise the selection would disappear in this case
                    return;
                }

                SelectCellInOnMouseDown(currentCell);
            }
        }

        /// <summary>Process mouse down.</summary>
        /// <param name="currentCell">Current cell.</param>
        /// <param name="e">Mouse args.</param>
        protected virtual void ProcessLeftMouseDownClick(Cell currentCell, MouseEventArgs e)
        {
            // Ctrl and Shift clicks extend the selection. If handled, the mouse down does nothing
            // else.
            if (ModifierKeys == Keys.Control
                && Selection != null && currentCell != null)
            {
                if (ProcessCtrlKeySelection(currentCell))
                {
                    onMouseDownExecuted = false;
                    return;
                }
            }

            if (ModifierKeys == Keys.Shift
                && Selection != null && currentCell != null)
            {
                if (ProcessShiftKeySelection(currentCell))
                {
                    onMouseDownExecuted = false;
                    return;
                }
            }

            // A click on a selected cell may start fill or drag. Only otherwise does it select.
            if (!DoInitAutoFillOutOrDragDrop(currentCell, e))
            {
                if (SelectCellInOnMouseDown(currentCell))
                {
                    DoInitMultiSelection(currentCell, e);
                }
            }
        }

        private void SetDragSensibleArea(MouseEventArgs e)
        {
            // The drag area is centred on the click point. A distance of 5 with an offset of 2
            // covers from -2 to +2.
            startingDragSensibleRectArea.X = e.X - 2;
            startingDragSensibleRectArea.Y = e.Y - 2;
            startingDragSensibleRectArea.Width = sensibleDistance;
            startingDragSensibleRectArea.Height = sensibleDistance;
        }

        /// <summary>Selectes a cell on mouse down event.</summary>
        /// <param name="currentCell">The current cell.</param>
        private bool SelectCellInOnMouseDown(Cell currentCell)
        {     
            bool selected = false;

            CloseEditing(false);
            canEditOnlyEditButton = false;

            if (AllowSelection)
            {
                SelectCell(currentCell);
                selected = true;
            }
            else
            {
                // Without selection a click only allows editing.
                canEditCell = true;
            }

            return selected;
        }

        /// <summary>
        /// Method to initialize selectionManager if necessary (and possible).
        /// </summary>
        /// <param name="currentCell">Current cell.</param>
        /// <param name="e">Mouse event args.</param>
        internal void DoInitMultiSelection(Cell currentCell, MouseEventArgs e)
        {
            selectionManager.SelectionManagerModeInitialize(SelectionManagerMode.Selection, currentCell);
        }

        internal bool DoInitAutoFillOutOrDragDrop(Cell currentCell, MouseEventArgs e)
        {
            bool initialized = false;

            int x = currentCell.AssociatedColumn.XOffset;
            int y = currentCell.AssociatedRow.YOffset;

            //if we don't have a painter, this is definitely an error and needs further investigation
            if (currentCell.Painter != null)
            {
                CellPainter.CellAreas area = currentCell.Painter.HitTest(x, y, new Point(e.X, e.Y));

                if (currentCell != null && Selection != null &&
                    Selection.ContainsArea(currentCell.AssociatedRow.Identifier, currentCell.AssociatedColumn.Identifier) != null)
                {
                    if (AllowAutoFillout && area == CellPainter.CellAreas.Nothing)
                    {
                        InitializeAutoFillOut(currentCell);
                        initialized = true;
                    }
                    else if (AllowDrag)
                    {
						if (dragStyle == DragStyles.SelectionArea)
                        {
                            InitializeDrag(currentCell);
                            SetDragSensibleArea(e);
                            initialized = true;
                        }
                        else if (dragStyle == DragStyles.SelectionAreaFrame && area == CellPainter.CellAreas.DragDropFrame)
                        {
                            InitializeDrag(currentCell);
                            initialized = true;
                        }
                    }
                }
            }

            return initialized;
        }

        private void SelectCell(Cell currentCell)
        {
            if (IsSingleSelectionSelected)
            {
                // A second click on the only selected cell allows editing. Otherwise only its edit
                // button counts.
                if ((currentCell.CellStyle & Cell.CellStyles.ActiveEditingEdit) > 0)
                {
                    canEditCell = true;
                }
                else
                {
                    canEditCell = false;
                    //set flag to edit the edit button (dialog button), but only when we have clicked on this button at MouseUp
                    canEditOnlyEditButton = true;
                }
            }
            else
            {
                canEditCell = false;
                canEditOnlyEditButton = false;
            }

            // A cell already open for editing is not selected again.
            if (canEditCell == false)
            {
                selectionManager.SelectCell(currentCell);
            }
        }

        private void InitializeDrag(Cell currentCell)
        {
            selectionManager.SelectionManagerModeInitialize(SelectionManagerMode.Drag, currentCell);
        }

        private void InitializeAutoFillOut(Cell currentCell)
        {
            selectionManager.SelectionManagerModeInitialize(SelectionManagerMode.AutoFillout, currentCell);
        }

        /// <summary>Selection needed if single cell editing is allowed on mouse up.</summary>
        /// <param name="currentCell">The current cell.</param>
        /// <param name="area">The area.</param>
        private void SelectCellInOnMouseUp(Cell currentCell, CellPainter.CellAreas area)
        {
            SelectCellInOnMouseDown(currentCell);
        }

        /// <summary>Handling effects to release mouse up.</summary>
        /// <param name="e">Mouse arguments with location information.</param>
        protected virtual void ProcessOnMouseUp(MouseEventArgs e)
        {
	        if(e.Button == MouseButtons.Left)
	        {
                if (selectionManager.Mode == SelectionManagerMode.None)
                {
                    FinishNormalSelection(DoHitTest(new Point(e.X, e.Y)), e);

			        // we could have list object defined in grid which resides after grid in focus order - due to undefined window manager focus changes
                    if (state != StateValues.Disposed)
                    {
                        ResetSelectionPreparations();
                    }
                }
                else
                {
				    FinishSpecialSelections();
		        }
	        }
        }

        private void FinishOperationsAndResetGrid()
        {
                CloseEditing(false);  // we could have send close command before so remove cell without cell data change
                FinishSpecialSelections();
                KeyRepeatTimer.Reset();
                ResetFlagsForMouseMethods();
        }

        /// <summary>Method to reset the grid without finishing running operations.</summary>
        internal void ResetGridWithoutFinishingOperations()
        {
            ResetSelectionPreparations();
            SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.None);
            selectionManager.SelectionManagerModeFinish(ref fin, true);
            KeyRepeatTimer.Reset();
            ResetFlagsForMouseMethods();
        }

        /// <summary>
        /// Operation on end of drag and drop.
        /// </summary>
        private void OnEndDragDrop()
        {
            if (selectionManager != null)
            {
                if (selectionManager.Mode == SelectionManagerMode.Drag)
                {
                    FinishSpecialSelections();
                }
            }
        }
        /// <summary>
        /// Operation on end of drag.
        /// </summary>
        private void FinishDragOperation()
        {
            SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.Drag);
            selectionManager.SelectionManagerModeFinish(ref fin, false);
        }

        private AreaDescription FinishAutoFillOutOperation()
        {
            SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.AutoFillout);
            selectionManager.SelectionManagerModeFinish(ref fin, false);

            AreaDescription autoFillOutArea = fin.AffectedArea;
            int newInsertedRowCount = fin.NewInsertedRowInAutoFillOutMode;

            if (autoFillOutArea != null)
            {
                bool isDefaultRow = false;
                // The pencil row is dropped from the fill range before adding the new rows.
                if (((object[])autoFillOutArea.RowIdentifiers)[((object[])autoFillOutArea.RowIdentifiers).Length - 1] == AreaDescription.DefaultRow)
                {
                    isDefaultRow = true;
                }

                if (newInsertedRowCount > 0)
                {
                    MatrixChangeEventArgs matrixArgs = PrepareMatrixChangeEventArgs(MatrixChangeEventArgs.MatrixChangeType.Row, newInsertedRowCount, null);
                    
                    // All rows of the fill are inserted as one transaction.
                    using (TransactionHelper th = new TransactionHelper(this, TransactionTask.MatrixChange, null, matrixArgs, false))
                    {
                        object[] newIds = new object[newInsertedRowCount];

                        CreationHints creationHints = new CreationHints(autoFillOutArea.ColumnIdentifiers, true, Selection != null ? Selection.IsMultiRowsSelected(Columns) : false);

                        newIds = AddRows(newInsertedRowCount, AreaDescription.BottomRow, newIds, false, creationHints);

                        th.Good();

                        matrixArgs.Identifiers = newIds;

                        if (newIds != null && newIds.Length > 0)
                        {
                            // The new rows are added to the end of the fill range.
                            int oldLen = isDefaultRow ? ((object[])autoFillOutArea.RowIdentifiers).Length - 1 : ((object[])autoFillOutArea.RowIdentifiers).Length;

                            object[] temp = new object[oldLen + newIds.Length];
                            ((object[])autoFillOutArea.RowIdentifiers).CopyTo(temp, 0);
                            newIds.CopyTo(temp, oldLen);
                            autoFillOutArea.RowIdentifiers = temp;
                        }

                        OnAutoFilloutFinished(autoFillOutArea);
                    }
                }
                else
                {
                    OnAutoFilloutFinished(autoFillOutArea);
                }
            }

            return autoFillOutArea;
        }

		/// <summary>Operatings if selection is finished.</summary>
		private void FinishMultiSelection()
		{
            SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.Selection);
            selectionManager.SelectionManagerModeFinish(ref fin, false);
		}

        private void ResetSelectionPreparations()
        {
            // All three prepared modes are reset and end.
            SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.Drag);
            selectionManager.SelectionManagerModeFinish(ref fin, true);
            fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.AutoFillout);
            selectionManager.SelectionManagerModeFinish(ref fin, true);
            fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.Selection);
            selectionManager.SelectionManagerModeFinish(ref fin, true);
        }

        private void FinishSpecialSelections()
		{
            switch (selectionManager.Mode)
            {
                case SelectionManagerMode.None:
                    ResetSelectionPreparations();
                    break;
                case SelectionManagerMode.Selection:
                    if (selectionManager != null)
                    {
                        FinishMultiSelection();
                        SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.None);
                        selectionManager.SelectionManagerModeFinish(ref fin, true);
                    }
                    break;
                case SelectionManagerMode.AutoFillout:
                    if (selectionManager != null)
                    {
                        FinishAutoFillOutOperation();
                        SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.None);
                        selectionManager.SelectionManagerModeFinish(ref fin, true);
                    }
                    break;
                case SelectionManagerMode.Drag:
                    if (selectionManager != null)
                    {
                        FinishDragOperation();
                        SelectionManagerModeFinishDefine fin = new SelectionManagerModeFinishDefine(SelectionManagerMode.None);
                        selectionManager.SelectionManagerModeFinish(ref fin, true);
                    }
                    break;
            }
        }

        /// <summary>Handles the finishing of normal selection.</summary>
        /// <param name="currentCell">The current cell.</param>
        /// <param name="e">Mouse args.</param>
        private void FinishNormalSelection(Cell currentCell, MouseEventArgs e)
        {
            if (currentCell != null)
            {
                Point p = new Point(e.X, e.Y);
                CellPainter.CellAreas area = currentCell.Painter.HitTest(currentCell.AssociatedColumn.XOffset, currentCell.AssociatedRow.YOffset, p);

                if (selectionManager.SelectionManagerModePrepared(SelectionManagerMode.Drag)
                    && dragStyle == DragStyles.SelectionArea)
				{
                    // Within the drag area a release counts as a plain click.
                    if(StartingDragSensibleRectArea.Contains(p))
                    {
                        SelectCellInOnMouseUp(currentCell, area);
                        DoFinishNormalSelection(e, currentCell, area);
                    }
                }
                else if (!selectionManager.SelectionManagerModePrepared(SelectionManagerMode.AutoFillout)
                         || area != CellPainter.CellAreas.Nothing)
                {
                    DoFinishNormalSelection(e, currentCell, area);
                }
                else if (selectionManager.SelectionManagerModePrepared(SelectionManagerMode.AutoFillout)
                    && area == CellPainter.CellAreas.Nothing)
                {
                    SelectCellInOnMouseUp(currentCell, area);
                    DoFinishNormalSelection(e, currentCell, area);
                }
            }
        }

        private void DoFinishNormalSelection(MouseEventArgs e, Cell currentCell, CellPainter.CellAreas area)
        {
			// hierarchy management
			if(area == CellPainter.CellAreas.Indentation || area == CellPainter.CellAreas.ExpandCollapse)
			{
				OnProcessHierarchy(currentCell, area);
				return;
			}

			if(((currentCell.CellStyle & Cell.CellStyles.ActiveEditingEdit) > 0) || !AllowSelection)
			{
                if (canEditCell)
                {
                    if (area == CellPainter.CellAreas.EditButton)
                    {
                        OnAdvancedEdit(currentCell, new CellEditEventArgs(null, null, e, EditModes.Advance));
                    }
                    else
                    {
                        OnNormalEdit(currentCell, new CellEditEventArgs(null, null, e, EditModes.Normal));
                    }

                    return;
                }
                else
                {
                    // The advanced editor opens only from its button when the cell allows it.
                    if (canEditOnlyEditButton && area == CellPainter.CellAreas.EditButton
                        && (currentCell.CellStyle & Cell.CellStyles.ActiveEditingAdvanced) > 0)
                    {
                        OnAdvancedEdit(currentCell, new CellEditEventArgs(null, null, e, EditModes.Advance));
                    }
                }
			}
		}

        /// <summary>
        /// Process hierarchical items.
        /// </summary>
        /// <param name="currentCell"></param>
        /// <param name="area"></param>
        private void OnProcessHierarchy(Cell currentCell, CellPainter.CellAreas area)
        {
            CloseEditing(true);
            if (area == CellPainter.CellAreas.ExpandCollapse && CollapsableHierarchy)
            {
                Row row = currentCell.AssociatedRow;
                if (row is CategoryRow
                    && !collapsableCategory)
                {
                    return;
                }
                ProcessHierarchy(row);
                Rebuild(RebuildModes.Vertically | RebuildModes.KeepTopRow);
            }
        }

        /// <summary>
        /// Edit a cell by his identifier.
        /// </summary>
        /// <param name="columnIdentifier">Identifier of column.</param>
        /// <param name="rowIdentifier">Identifier of row.</param>
        /// <param name="mode">EditMode</param>
        public bool EditCell(string columnIdentifier, object rowIdentifier, EditModes mode)
        {
            bool result = false;

            if (columnIdentifier != null && rowIdentifier != null)
            {
                AreaDescription cellArea = new AreaDescription(new string[] { columnIdentifier }, new object[] { rowIdentifier });
                IAreaData areaD = GridData.RetrieveAreaData(cellArea);

                if (areaD != null)
                {
                    Cell editCell = Cells[areaD.ContainedArea.ColumnIdentifiers[0], ((object[])areaD.ContainedArea.RowIdentifiers)[0]];
                    if (editCell != null)
                    {
                        CloseEditing(true);

                        if (mode == EditModes.Advance)
                        {
                            result = OnAdvancedEdit(editCell, null);
                        }
                        else if (mode == EditModes.Normal)
                        {
                            result = OnNormalEdit(editCell, null);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true if an edit operation is ongoing.
        /// </summary>
        public bool IsEditOperationOngoing
        {
            get
            {
                return state == StateValues.SingleCellEdit ;
            }
        }
        /// <summary>Handling of changing cell into format with more original controls.</summary>
        private bool OnAdvancedEdit(Cell editCell, CellEditEventArgs args)
        {
            editCell = CheckForDefaultRowCellForEdit(editCell);

            if (editCell != null && editCell.Editor != null)
            {
                if (args == null)
                {
                    args = new CellEditEventArgs(null, null, null, EditModes.Advance);
                }
                else
                {
                    args.EditMode = EditModes.Advance;
                }

                this.currentEditCell = editCell;
                ResetSelectionPreparations();
                return OnEdit(editCell, args);
            }

            return false;
        }

        /// <summary>Handling of normal cell and so normal cell editor.</summary>
        private bool OnNormalEdit(Cell editCell, CellEditEventArgs args)
        {
            editCell = CheckForDefaultRowCellForEdit(editCell);

            if (editCell != null && editCell.Editor != null)
            {
                if (args == null)
                {
                    args = new CellEditEventArgs(null, null, null, EditModes.Normal);
                }
                else
                {
                    args.EditMode = EditModes.Normal;
                }

                this.currentEditCell = editCell;
                ResetSelectionPreparations();
                return OnEdit(editCell, args);
            }

            return false;
        }

        /// <summary>
        /// Checks on whether the default row is selected and inserts a new row to edit.
        /// </summary>
        /// <param name="cell">The cell to check.</param>
        protected virtual Cell CheckForDefaultRowCellForEdit(Cell cell)
        {
            // Editing the pencil row first creates a real row and edits that.
            if (cell.AssociatedRow.Identifier == AreaDescription.DefaultRow)
            {
                try
                {
                    string columnIdent = cell.AssociatedColumn.Identifier;
                    object rowIdent = OnClickAddDefaultInputRow(columnIdent);
                    cell = Cells[columnIdent, rowIdent];
                }
                catch (System.OutOfMemoryException)   // handling of catchable exceptions
                {
                    throw;
                }
                catch (System.StackOverflowException)
                {
                    throw;
                }
                catch (System.SystemException x)
                {
                    GridDebug.AddMessageToLogFile(this, x);
                    throw new GridException("Add last row for particuler cell failed:\n" + x.ToString(),
                                            GridException.ReasonID.CorruptedGridData);
                }
            }
            return cell;
        }

        /// <summary>
        /// Called by grid or external strings by clicking on default cursor row => new row will be added belos the last existing one.
        /// </summary>
		/// <param name="columnIdent">Identifier of the column.</param>
		private object OnClickAddDefaultInputRow(string columnIdent)
		{
			object rowIdent = null;
            object rowTest = MasterGrid.HierarchyManager.ReadNextRow(AreaDescription.DefaultRow, -1);
			
            // With no rows, the new row goes to the top.
            if (rowTest == null)
            {
                rowTest = AreaDescription.TopRow;
            }

			rowIdent = MasterGrid.AddRow(rowTest, null);
            if (scrollManager.IsVerticalScrollbarActive)
            {
                scrollManager.ScrollBottomMost();
            }

            if (rowIdent != null)
            {
                selectionManager.CreateSelection(new string[] { columnIdent }, new object[] { rowIdent });
            }

            return rowIdent;
        }

        internal IHierarchyManager HierarchyManager
        {
            get
            {
                if (_hierarchyManager == null)
                {
                    if (gridData is IViewDataExt)
                    {
                        _hierarchyManager = new HierarchyManagerExt(this);
                    }
                    else if (GridData != null)
                    {
                        _hierarchyManager = new HierarchyManager(this);
                    }
                }
                return _hierarchyManager;
            }
        }

        /// <summary>
        /// Check row identifier to hide complete element with all childs recusivly by scroll to the row where is expanded and expand all collapsd rows between.
        /// </summary>
        /// <param name="rowIdent">Row identifier.</param>
        /// <returns>True if a row was collapsed during the scrolling down.</returns>
        private bool ExpandShowRow(object rowIdent)
        {
            bool collapsed = false;

            object expandedRowId = this.HierarchyManager.CheckForCollapsed(rowIdent);

            // Each collapsed ancestor is expanded and the method calls itself, until the row is
            // shown.
            if (expandedRowId != null
                && expandedRowId != rowIdent)
            {
                SetMostTopVisibleRow(expandedRowId);
                Row expandedRow = rows[expandedRowId];

                if (expandedRow != null)
                {
                    if (!expandedRow.Expanded)
                    {
                        ProcessHierarchy(expandedRow);
                    }

                    ExpandShowRow(rowIdent);

                    collapsed = true;
                }
            }

            return collapsed;
        }

        /// <summary>
        /// Method to expand a row by his rowIdentifier.
        /// </summary>
        /// <param name="rowIdentifier">The identifier of the row which is wished to expand.</param>
        public void ExpandRow(object rowIdentifier)
        {
            if (rowIdentifier != null)
            {
                Row row = rows[rowIdentifier];

                if (row != null)
                {
                    if (!row.Expanded)
                    {
                        ProcessHierarchy(row);
                        Rebuild(RebuildModes.Vertically | RebuildModes.KeepTopRow);
                    }
                }
                else
                {
                    row = this.RowCache[rowIdentifier];
                    if (row != null)
                    {
                        if (!row.Expanded)
                        {
                            ProcessHierarchy(row);
                            Rebuild(RebuildModes.Vertically | RebuildModes.KeepTopRow);
                        }
                    }
                    else
                    {
                        // An unknown row is added to the cache in the wanted state and the method
                        // runs again.
                        AddNewRowToRowCache(rowIdentifier, true);
                        if (this.RowCache[rowIdentifier] != null)
                        {
                            ExpandRow(rowIdentifier);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Called by ExpandRow if a new row is to insert into the row catche.
        /// </summary>
        /// <param name="rowIdentifier">RowIdentifier of the row to insert.</param>
        /// <param name="expanded">Flag if the row is expanded.</param>
        private void AddNewRowToRowCache(object rowIdentifier, bool expanded)
        {
            if (this.HierarchyManager.HasChild(rowIdentifier))
            {
                if (this.RowCache[rowIdentifier] == null)
                {
                    Row newRow = RowFactory(rowIdentifier);
                    // If the new row already has the wanted state, it is not needed.
                    if (newRow.Expanded == expanded)
                    {
                        newRow.Dispose();
                    }
                    else
                    {
                        newRow.Modified = true;
                        AddToRowCacheOrDispose(newRow);

                        foreach (Grid grid in vertSyncGrids)
                        {
                            grid.AddNewRowToRowCache(rowIdentifier, expanded);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to collapse a row by his rowIdentifier.
        /// </summary>
        /// <param name="rowIdentifier">The identifier of the row which is wished to collapse.</param>
        public void CollapseRow(object rowIdentifier)
        {
            if (rowIdentifier != null)
            {
                Row row = rows[rowIdentifier];
                if (row != null)
                {
                    if (row.Expanded)
                    {
                        ProcessHierarchy(row);
                        Rebuild(RebuildModes.Vertically | RebuildModes.KeepTopRow);
                    }
                }
                else
                {
                    row = this.RowCache[rowIdentifier];
                    if (row != null)
                    {
                        if (row.Expanded)
                        {
                            ProcessHierarchy(row);
                            Rebuild(RebuildModes.Vertically | RebuildModes.KeepTopRow);
                        }
                    }
                    else
                    {
                        AddNewRowToRowCache(rowIdentifier, false);
                        if (this.RowCache[rowIdentifier] != null)
                        {
                            CollapseRow(rowIdentifier);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expand or collapse a row.
        /// </summary>
        /// <param name="row">Row which is wished to edit.</param>
		protected void ProcessHierarchy(Row row)
		{
            if (this.HierarchyManager.HasChild(row.Identifier))
            {
                // ProcessHierarchy() must applied for client grids also
                // by grid with master data travers the chain
                foreach (Grid grid in vertSyncGrids)
                {
                    // Slave grids toggle the same row, so expansion stays in step.
                    Row clientCategoryRow = grid.rows[row.Identifier];
                    if (clientCategoryRow == null)
                    {
                        clientCategoryRow = grid.RowCache[row.Identifier];
                    }

                    if (clientCategoryRow != null)
                    {
                        grid.ProcessHierarchy(clientCategoryRow);
                    }
                }

                // The row is toggled and then cached, because it now differs from default.
                row.Expanded = !row.Expanded;

                AddToRowCacheOrDispose(row);
                this.HierarchyManager.OnExpandChanged(row.Identifier, row.Expanded);
            }
        }


        /// <summary>
        /// Method to release all the expanded rows to a collapsed state.
        /// </summary>
        public void CollapseAllRows()
        {
            if (this.HierarchyManager != null)
            {
                this.HierarchyManager.CollapseAllRows();
            }
            // The default changes, and the cache is emptied because every row now matches it.
            prototypeRow.Expanded = false;
            if (this.RowCache != null)
            {
                foreach (Row row in this.RowCache)
                {
                    row.Expanded = false;
                }
                this.RowCache.Clear();
            }

            foreach (Grid grid in vertSyncGrids)
            {
                grid.CollapseAllRows();
            }

            Rebuild(RebuildModes.Vertically | RebuildModes.KeepTopRow);
        }

        /// <summary>
        /// Method to release all the collapsed rows to a expanded state.
        /// </summary>
        public void ExpandAllRows()
        {
            this.HierarchyManager.ExpandAllRows();
            prototypeRow.Expanded = true;
            foreach (Row row in this.RowCache)
            {
                row.Expanded = true; 
            }
            this.RowCache.Clear();

            foreach (Grid grid in vertSyncGrids)
            {
                grid.ExpandAllRows();
            }

            Rebuild(RebuildModes.Vertically | RebuildModes.KeepTopRow);
        }

#endregion


#region Dispose stuff

        protected virtual void DoDispose(bool disposing)
        {
            if (disposing)
            {
                // Form handlers are removed first, so no event reaches a disposed grid.
                UnhookFromParentForms();
                DisposeEditControl();
                
                if (components != null)
                {
                    components.Dispose();
                }

                if (GridData != null)
                {
                    GridData.MatrixChangedEvent -= new MatrixChangedEventHandler(OnMatrixChanged);
                }

                columnCache.ColumnChangedEvent -= new ColumnChangedEventHandler(OnColumnChanged);

                if (rows != null)
                {
                    foreach (Row row in rows)
                    {
                        foreach (object cell in row.ContainedCells)
                        {
                            ((Cell)cell).Dispose();
                        }
                        row.ContainedCells.Clear();
                        row.Dispose();
                    }
                    rows = null;
                }

                if (gridImage != null)
                {
                    gridImage.Dispose();
                    gridImage = null;
                }

                if (editTransactionHelper != null)
                {
                    editTransactionHelper.Dispose();
                    editTransactionHelper = null;
                }

                if (selectionManager != null)
                {
                    selectionManager.Dispose();
                    selectionManager = null;
                }

                if (scrollManager != null)
                {
                    scrollManager.Dispose();
                    scrollManager = null;
                }

                if (deferredExecutionEngine != null)
                {
                    deferredExecutionEngine.Dispose();
                    deferredExecutionEngine = null;
                }

                _hierarchyManager = null;
                stockLayoutManager = null;
                horizSyncGrids = null;
                vertSyncGrids = null;
                gridColumnHeaders = null;
                gridRowHeaders = null;
                gridBodies = null;
                _rowCache = null;
                rowProxy = null;
                cellProxy = null;
                bodyProxy = null;
                columnHeaderProxy = null;
                rowHeaderProxy = null;
                categoryPainter = null;
                categoryEditor = null;
                keyRepeatTimer = null;

                MasterGrid = null;

                RemoveGridFromCollections(this);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Remove a grid from all caches.
        /// </summary>
        /// <param name="grid">Grid to remove.</param>
        protected void RemoveGridFromCollections(Grid grid)
        {
            Grid topParentGrid = this;
            Hashtable gridCheckedTable = new Hashtable();

            gridCheckedTable[topParentGrid] = true;
            // The walk goes to the topmost grid parent. The table stops a loop.
            while (topParentGrid.BaseControl.Parent != null
                && topParentGrid.BaseControl.Parent is Grid)
            {
                topParentGrid = topParentGrid.BaseControl.Parent as Grid;
                if (gridCheckedTable[topParentGrid] != null)
                {
                    break;
                }
                gridCheckedTable[topParentGrid] = true;
            }

            topParentGrid.DoRemoveGridFromCollections(grid);
        }

        /// <summary>
        /// Remove a grid from all caches.
        /// </summary>
        /// <param name="grid">Grid to remove.</param>
        protected void DoRemoveGridFromCollections(Grid grid)
        {
            if (horizSyncGrids != null)
            {
                horizSyncGrids.Remove(grid);
                // A copy is iterated because the nested calls change the lists.
                foreach (Grid tmpGrid in horizSyncGrids.Clone() as ArrayList)
                {
                    tmpGrid.DoRemoveGridFromCollections(grid);
                }
            }
            if (vertSyncGrids != null)
            {
                vertSyncGrids.Remove(grid);
                foreach (Grid tmpGrid in vertSyncGrids.Clone() as ArrayList)
                {
                    tmpGrid.DoRemoveGridFromCollections(grid);
                }
            }
            if (gridColumnHeaders != null)
            {
                gridColumnHeaders.Remove(grid);
                foreach (Grid tmpGrid in gridColumnHeaders.Clone() as ArrayList)
                {
                    tmpGrid.DoRemoveGridFromCollections(grid);
                }
            }
            if (gridRowHeaders != null)
            {
                gridRowHeaders.Remove(grid);
                foreach (Grid tmpGrid in gridRowHeaders.Clone() as ArrayList)
                {
                    tmpGrid.DoRemoveGridFromCollections(grid);
                }
            }
            if (gridBodies != null)
            {
                gridBodies.Remove(grid);
                foreach (Grid tmpGrid in gridBodies.Clone() as ArrayList)
                {
                    tmpGrid.DoRemoveGridFromCollections(grid);
                }
            }
        }

        /// <summary>
        /// Default disposer method for user control libray.
        /// Although this method is public it should not be called when the grid is part of a StockLayout, for example by master container.
        /// </summary>
        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing
                && state != StateValues.Disposed)
            {
                // The state is set first, so repeat calls and nested disposal stop early.
                StateTransition(StateValues.Disposed);

                foreach (Grid tmpGrid in horizSyncGrids.Clone() as ArrayList)
                {
                    tmpGrid.Dispose(fDisposing);
                }
                foreach (Grid tmpGrid in vertSyncGrids.Clone() as ArrayList)
                {
                    tmpGrid.Dispose(fDisposing);
                }
                foreach (Grid tmpGrid in gridColumnHeaders.Clone() as ArrayList)
                {
                    tmpGrid.Dispose(fDisposing);
                }
                foreach (Grid tmpGrid in gridRowHeaders.Clone() as ArrayList)
                {
                    tmpGrid.Dispose(fDisposing);
                }
                foreach (Grid tmpGrid in gridBodies.Clone() as ArrayList)
                {
                    tmpGrid.Dispose(fDisposing);
                }
	            
                DoDispose(fDisposing);
            }
        }

#endregion


#region Service container

        protected override object GetService(Type serviceType)
        {
            // Services added to the grid win over those of the parent.
            object service = ServiceContainer.GetService(serviceType);

            if (service == null)
            {
                service = base.GetService(serviceType);
            }
            return service;
        }

        /// <summary>
        /// From IService provider interface.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        /// <summary>
        /// Method to get or create the service container for the grid.
        /// </summary>
        protected System.ComponentModel.Design.ServiceContainer ServiceContainer
        {
            get
            {
                if (cd == null)
                {
                    cd = new System.ComponentModel.Design.ServiceContainer();
                }
                return cd;
            }
        }

        /// <summary>
        /// Add a service to the grid.
        /// </summary>
        /// <param name="serviceType">Service type.</param>
        /// <param name="serviceInstance">Instance.</param>
        public void AddService(Type serviceType, object serviceInstance)
        {
            ServiceContainer.AddService(serviceType, serviceInstance);
        }

        /// <summary>
        /// Remove a service to the grid.
        /// </summary>
        /// <param name="serviceType">Service type.</param>
        public void RemoveService(Type serviceType)
        {
            ServiceContainer.RemoveService(serviceType);
        }

#endregion


#region Control container

        /// <summary>
        /// Removes a control from its container, temporarily making hidden parents visible.
        /// </summary>
        /// <param name="container">Container.</param>
        /// <param name="control">Control.</param>
        internal protected static void SafeRemoveControlFromContainer(ContainerControl container, Control control)
        {
            if (control != null && container != null && container.Contains(control))
            {
                // A hidden container is made visible during removal and restored afterwards.
                if (!container.Visible)
                {
                    SafeRemove(container, container, control); // don't care about parent, since there is no potential for reading dirty memory
                }
                else
                {
                    container.Controls.Remove(control);
                }
            } 
        }

        /// <summary>
        /// Removes a control while all parents are made visible, then restores their visibility.
        /// </summary>
        /// <param name="parent">Parent control.</param>
        /// <param name="container">Container.</param>
        /// <param name="removeControl">Remove it.</param>
        protected static void SafeRemove(Control parent, Control container, Control removeControl)
        {
            if (parent != null)
            {
                bool bwasvis = parent.Visible;

                // Each hidden parent is shown, then restored after the removal deeper in the
                // chain.
                if (!bwasvis)
                {
                    parent.Visible = true;
                 }

                SafeRemove(parent.Parent, container, removeControl);
                
                if (parent.Visible != bwasvis)
                {
                    parent.Visible = bwasvis;
                }
            }
            else
            {
                container.Controls.Remove(removeControl);
            }
        }

#endregion

        /// <summary>
        /// Override for requesting accessibility instance.
        /// </summary>
        /// <returns></returns>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new GridAccessibleObject(this);
        }

        /// <summary>Helper for creating transactions.</summary>
        public class TransactionHelper : IDisposable
        {
            #region Members
            /// <summary>
            /// Each helper carries one argument object for its whole life, so the Start
            /// notification and the closing notification reach listeners with the same
            /// TransactionId and can be paired by reference or by id.
            /// </summary>
            private TransactionNotifyEventArgs transactionArgs = new TransactionNotifyEventArgs();
            private Grid grid;
            private TransactionFrame frameEnd = TransactionFrame.EndCommit;
            private bool disposed = false;
            /// <summary>
            /// The counter is static, so ids are numbered across every grid in the process rather
            /// than per grid. Together with the owning grid in TransactionId, this tells nested or
            /// overlapping transactions apart. For example, a third helper created anywhere gets
            /// number 3, whichever grid it belongs to.
            /// </summary>
            protected static int transactionCount = 0;
            #endregion

            #region Constructors
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="grid">Grid.</param>
            /// <param name="task">Task.</param>
            /// <param name="dataModifyDescription">Describes the data modification.</param>
            /// <param name="matrixArgs">Describes the matrix change.</param>
            /// <param name="good">Works with this transaction, or if set to false, you may later not need it.</param>
            public TransactionHelper(Grid grid, TransactionTask task, Selection dataModifyDescription, MatrixChangeEventArgs matrixArgs, bool good)
            {
                this.grid = grid;
                
                // The end frame is chosen at construction and may later be changed through Good,
                // Bad or Indifferent. Callers that pass false get a discard unless some step in
                // the work succeeds and calls Good before disposal.
                this.frameEnd = good ? TransactionFrame.EndCommit : TransactionFrame.EndDiscard;
                if (this.grid != null)
                {
                    // The counter is incremented only when a grid is given, so a helper built with
                    // a null grid takes no id and sends no notifications at all.
                    TransactionHelper.transactionCount++;
                    this.transactionArgs.TransactionId = new TransactionId(grid, TransactionHelper.transactionCount);
                    this.transactionArgs.MatrixChangeDescription = matrixArgs;
                    this.transactionArgs.TransactionFrame = TransactionFrame.Start;
                    this.transactionArgs.TransactionTask = task;
                    this.transactionArgs.DataModificationDescription = dataModifyDescription;
                    // The Start frame goes out immediately. FireTransactionNotifyEvent suppresses
                    // it while the grid is still in the Start state, so nothing is reported before
                    // DoOperation has run.
                    this.grid.FireTransactionNotifyEvent(this.transactionArgs);
                }
            }
            #endregion

#region Access stuff

            /// <summary>Call this if you know, that you slow down the use with this transaction.</summary>
            public void Bad()
            {
                this.frameEnd = TransactionFrame.EndDiscard;
            }

            /// <summary>Call this if you know that you get nice results with this transaction. That's normally not necessary.</summary>
            public void Good()
            {
                this.frameEnd = TransactionFrame.EndCommit;
            }

            /// <summary>Marks the transaction end as neither committed nor discarded.</summary>
            public void Indifferent()
            {
                // Used for edit transactions, whose end is reported as neither committed nor
                // discarded, because the edit can end by commit or by cancel elsewhere.
                this.frameEnd = TransactionFrame.End;
            }

#endregion

            #region IDisposable Members

            /// <summary>
            /// Do not call directly - implicitely called from using() statement.
            /// </summary>
            public void Dispose()
            {
                // The disposed flag makes the closing frame go out at most once, even when Dispose
                // is reached both from a using block and from an explicit call such as the one in
                // OnEditTerminated.
                if (! this.disposed)
                {
                    this.disposed = true;
                    if (this.grid != null)
                    {
                        // The closing frame reuses the argument object from the Start notification
                        // and only overwrites its frame, so the task, the matrix description and
                        // the data description stay identical between start and end.
                        this.transactionArgs.TransactionFrame = this.frameEnd;
                        this.grid.FireTransactionNotifyEvent(this.transactionArgs);
                    }
                }
            }

            #endregion
        }
    }
}
