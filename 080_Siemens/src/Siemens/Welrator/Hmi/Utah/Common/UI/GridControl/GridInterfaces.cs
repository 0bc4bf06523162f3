/*
 * Declares the public contracts and enums of the grid control. IGrid brings together the facet
 * interfaces for element access, structure, operations, matrix changes, layout, selection,
 * categories, hierarchy, scrolling, stock layout, transactions, drag and drop, auto fill-out and
 * editing, and adds service registration and disposal. Header grids extend IGrid, and the access
 * interfaces look up cells, rows and columns by position or by identifier. Internal interfaces
 * cover deferred rebuilds and selection management. Several enums are flag sets, and several give
 * more than one name to the same value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    public delegate void AutoFilloutHandler(object sender, AutoFillOutEventArgs args);

    public delegate void ColumnChangedEventHandler(object sender, ColumnChangedEventArgs reason);

    public delegate void ColumnDeletedEventHandler(object sender, ColumnCountChangeEventArgs args);

    public delegate void ColumnInsertedEventHandler(object sender, ColumnCountChangeEventArgs args);

    public delegate void ColumnSortOrderHandler(object sender, EventArgs args);

    public delegate void DragBeginHandler(object sender, EventArgs args);

    /// <summary>
    /// MoveRows and SelectionAreaFrame take the implicit values 2 and 3.
    /// </summary>
    public enum DragStyles
    {
        SelectionFrame = 0,
        SelectionArea = 1,
        MoveRows,
        SelectionAreaFrame
    }

    /// <summary>
    /// ComplexCellTypes follows as 3, and None, at zero, is the unset value.
    /// </summary>
    public enum EditButtonModes
    {
        None = 0,
        RowExtendedWhenOneCellSelected = 1,
        Selection = 2,
        ComplexCellTypes
    }

    /// <summary>
    /// ReadOnly takes 2; IGridEdit.EditCell receives one of these modes in each call.
    /// </summary>
    public enum EditModes
    {
        Normal = 0,
        Advance = 1,
        ReadOnly
    }

    /// <summary>
    /// The two sync bits combine: VerticalSync | HorizontalSync is 3, a value without a name of its
    /// own, and Default (0) means neither bit is set.
    /// </summary>
    [Flags]
    public enum GridRelationMode
    {
        Default = 0,
        VerticalSync = 1,
        HorizontalSync = 2,
    }

    public delegate void HorizontallyRebuiltEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Bodies, column headers and row headers are each exposed as an indexed, counted, non-generic
    /// IEnumerable, so a foreach over one yields object and casts each item to the element type the
    /// loop declares.
    /// </summary>
    public interface IBodyAccess : IEnumerable
    {
        IGrid this[int index] { get; }

        int Count { get; }
    }

    public interface ICaptionItems
    {
        /// <summary>
        /// This caption indexer is the only settable indexer among these access interfaces; it is
        /// keyed by column identifier and row index.
        /// </summary>
        CellDescription this[string columnIdentifier, int rowIndex] { get; set; }
    }

    /// <summary>
    /// A cell can be reached four ways, pairing a column index or identifier with a row index or
    /// identifier. An int row argument binds to the index overloads, so a row identifier that is
    /// itself a boxed int has to be passed typed as object to reach the identifier overloads.
    /// </summary>
    public interface ICellAccess
    {
        Cell this[int columnIndex, int rowIndex] { get; }

        Cell this[string columnIdentifier, int rowIndex] { get; }

        Cell this[int columnIndex, object rowIdentifier] { get; }

        Cell this[string columnIdentifier, object rowIdentifier] { get; }
    }

    /// <summary>
    /// IndexOf accepts either a Column or its string identifier, and IGridElementAccess uses this
    /// one type for both Columns and VisibleColumns.
    /// </summary>
    public interface IColumnAccess : IEnumerable
    {
        Column this[int columnIndex] { get; }

        Column this[string columnIdentifier] { get; }

        int IndexOf(Column column);

        int IndexOf(string columnIdentifier);

        int Count { get; }
    }

    public interface IColumnGroupAccess : IEnumerable
    {
        Column this[string columnGroupIdentifier] { get; }
    }

    public interface IColumnHeaderAccess : IEnumerable
    {
        IGridColumnHeader this[int index] { get; }

        int Count { get; }
    }

    /// <summary>
    /// Being internal, it can be used only inside this assembly; the mode argument is a
    /// RebuildModes flag set.
    /// </summary>
    internal interface IDeferredMethods
    {
        void DeferredRebuild(RebuildModes mode);
    }

    /// <summary>
    /// IGrid inherits sixteen interfaces. AddService and RemoveService take the same Type key that
    /// GetService(Type), inherited from IServiceProvider, takes.
    /// </summary>
    public interface IGrid : IGridElementAccess, IGridStructure, IGridOperation, IGridMatrixChange, IGridLayout, IGridSelection, IGridCategory, IGridHierarchy, IGridScrolling, IGridStockLayout, ITransactionNotify, IGridDragDrop, IGridAutoFillout, IGridEdit, IServiceProvider, IDisposable
    {
        UserControl BaseControl { get; }

        /// <summary>Whether the grid control is disposed.</summary>
        bool IsDisposed { get; }

        /// <summary>
        /// GridData is read-write, so the bound IViewData can be replaced on an existing grid.
        /// </summary>
        IViewData GridData { get; set; }

        void AddService(Type serviceType, object serviceInstance);

        void RemoveService(Type serviceType);
    }

    public interface IGridAutoFillout
    {
        bool AllowAutoFillout { get; set; }

        int MaxNumberOfAutoFillOutInsertedRows { get; set; }

        AreaDescription AutoFilloutArea { get; }

        event AutoFilloutHandler AutoFilloutBeginEvent;

        event AutoFilloutHandler AutoFilloutEndEvent;
    }

    public interface IGridCategory
    {
        bool DisplayCategoryExpansionSymbol { get; set; }

        CellPainter CategoryPainter { get; set; }

        CellEditor CategoryEditor { get; set; }

        /// <summary>
        /// Categories are keyed by an object identifier, the same kind of argument that
        /// DeleteCategory takes later.
        /// </summary>
        object AddCategory(object categoryDescriptor, object categoryIdentifier, CategoryRow belowNeighbour);

        void DeleteCategory(object categoryIdentifier);
    }

    /// <summary>
    /// A column header is a full IGrid, so every grid member applies to it as well; the extra
    /// members cover caption rows, lighting, colors and column resize or reorder.
    /// </summary>
    public interface IGridColumnHeader : IGrid
    {
        int NumberOfRows { get; set; }

        ICaptionItems CaptionItems { get; }

        event ColumnSortOrderHandler SortedChangeEvent;

        bool Lighted { get; set; }

        Color BorderLightColor { get; set; }

        Color ReorderArrowColor { get; set; }

        Color ResizeIndicatorLineColor { get; set; }

        CellPainter GapPainter { get; set; }

        event ColumnChangedEventHandler ColumnChangedEvent;

        bool AllowColumnResize { get; set; }

        bool AllowColumnReorder { get; set; }
    }

    public interface IGridDragDrop
    {
        DragStyles DragStyle { get; set; }

        bool AllowDrag { get; set; }

        AreaDescription DropArea { get; }

        event DragBeginHandler DragBeginEvent;
    }

    public interface IGridEdit
    {
        EditButtonModes EditButtonMode { get; set; }

        /// <summary>
        /// EditCell addresses the cell by column identifier and row identifier, the same pair that
        /// the identifier overloads of ICellAccess take, and returns a bool.
        /// </summary>
        bool EditCell(string columnIdentifier, object rowIdentifier, EditModes mode);

        bool IsEditOperationOngoing { get; }
    }

    public interface IGridElementAccess
    {
        /// <summary>
        /// HitTest maps a Point to a Cell, while the access properties expose cells, rows, columns
        /// and column groups.
        /// </summary>
        Cell HitTest(Point location);

        ICellAccess Cells { get; }

        IRowAccess Rows { get; }

        IColumnAccess VisibleColumns { get; }

        IColumnAccess Columns { get; }

        IColumnGroupAccess ColumnGroups { get; }
    }

    public interface IGridHierarchy
    {
        bool CollapsableHierarchy { get; set; }

        void CollapseAllRows();

        void ExpandAllRows();

        void CollapseRow(object rowIdentifier);

        void ExpandRow(object rowIdentifier);
    }

    /// <summary>
    /// ForeColor, BackColor and Font match Control properties in name and type, so a Control
    /// subclass can implement them with the members it inherits.
    /// </summary>
    public interface IGridLayout
    {
        Color BorderColor { get; set; }

        Color LockedColumnsBorderColor { get; set; }

        Color ForeColor { get; set; }

        Color BackColor { get; set; }

        Font Font { get; set; }

        bool Active { get; set; }

        int RowHeight { get; set; }

        int ColumnWidth { get; set; }

        int BorderWidth { get; set; }

        bool MarginColorFollowsNeighbor { get; set; }

        Color MarginColor { get; set; }

        bool MarginGrid { get; set; }

        bool HeaderBlockGrid { get; set; }

        bool DefaultInputRow { get; set; }
    }

    public interface IGridMatrixChange
    {
        /// <summary>
        /// New columns are placed relative to rightNeighbour and new rows relative to
        /// startingRowIdentifier, and each kind of change has its own inserted and deleted events.
        /// </summary>
        void DeleteColumn(string columnIdentifier, bool deleteFromDatabase);

        void DeleteColumn(string columnIdentifier);

        void DeleteRow(object rowIdentifier);

        void ClearVisibleRows();

        event ColumnInsertedEventHandler ColumnInsertedEvent;

        event ColumnDeletedEventHandler ColumnDeletedEvent;

        Column AddColumn(CellPainter painter, CellEditor editor, string columnIdentifier, Column rightNeighbour);

        event RowInsertedEventHandler RowInsertedEvent;

        event RowDeletedEventHandler RowDeletedEvent;

        object AddRow(object startingRowIdentifier, object newRowIdent);
    }

    /// <summary>
    /// SuppressRebuild can only be set, so a caller cannot read back whether rebuilds are
    /// suppressed and has to track its own setting.
    /// </summary>
    public interface IGridOperation
    {
        void DoOperation();

        void Rebuild();

        /// <summary>
        /// The mode argument is a flag set; for example BothDirections | KeepTopRow is 3 + 8 = 11.
        /// </summary>
        void Rebuild(RebuildModes mode);

        bool SuppressRebuild { set; }

        event VerticallyRebuiltEventHandler VerticallyRebuiltEvent;

        event HorizontallyRebuiltEventHandler HorizontallyRebuiltEvent;
    }

    public interface IGridRowHeader : IGrid
    {
        int NumberOfColumns { get; set; }

        bool Lighted { get; set; }

        Color BorderLightColor { get; set; }
    }

    public interface IGridScrolling
    {
        /// <summary>
        /// ScrollMode is a flag set without a zero member, so Auto | NoGap is 3, and an unset value
        /// matches no name.
        /// </summary>
        ScrollMode ScrollMode { get; set; }

        int ScrollerThickness { get; set; }

        bool VerticalScrollbarActive { get; }

        bool HorizontalScrollbarActive { get; }

        void SetMostTopVisibleRow(object rowIdentifier);

        void SetMostLeftVisibleColumn(string columnIdentifier);
    }

    public interface IGridSelection
    {
        bool HandleTabKey { get; set; }

        bool LeaveGridOnLastCellTabKey { get; set; }

        Color SelectionInProgressColor { get; set; }

        SelectionMode SelectionMode { get; set; }

        bool SeparateRowSelection { get; set; }

        SelectionAfterEditMode SelectionAfterEditMode { get; set; }

        bool RightMouseButtonSelect { get; set; }

        event SelectEventHandler SelectEvent;

        /// <summary>
        /// CreateSelection takes an array of column identifiers and an array of row identifiers,
        /// the same signature that ISelectionManager declares.
        /// </summary>
        void CreateSelection(string[] columnIdentArray, object[] rowIdentArray);

        void ClearSelection();

        Selection Selection { get; }
    }

    public interface IGridStockLayout
    {
        StockLayout StockLayout { get; set; }
    }

    public interface IGridStructure
    {
        /// <summary>
        /// AddGrid takes the grid Type, the master grid and a GridRelationMode flag set, and
        /// returns a concrete Grid.
        /// </summary>
        Grid AddGrid(Type gridType, IGrid master, GridRelationMode gridRelation);

        IColumnHeaderAccess ColumnHeaders { get; }

        IRowHeaderAccess RowHeaders { get; }

        IBodyAccess Bodies { get; }
    }

    /// <summary>
    /// Rows are identified by object values, while GetScrollIndexFromRow and GetPageNumberOfRows
    /// map between rows and int positions.
    /// </summary>
    public interface IHierarchyManager
    {
        bool HasChild(object rowIdent);

        object ReadNextRow(object currentRowID, int numberOfRows);

        void ResetRowsCount();

        object CheckForCollapsed(object rowIdent);

        int OnExpandChanged(object rowIdentifier, bool expand);

        void CollapseAllRows();

        void ExpandAllRows();

        int SrollableRowsCount { get; }

        int GetScrollIndexFromRow(object rowIdent);

        int GetPageNumberOfRows(int startingRowDataIndex);
    }

    public interface IKeyboardService
    {
        object StartEditModeOnKeyDown(KeyEventArgs keyDownArgs);

        void SendKeyStrokesToControl(KeyEventArgs keyDownArgs, object additionalData);

        void CleanUpKeyboardBuffer(KeyEventArgs keyDownArgs);
    }

    /// <summary>
    /// Rows are indexed by int position or by object identifier; an int argument binds to the
    /// position overload, so an identifier that is an int has to be passed as object.
    /// </summary>
    public interface IRowAccess : IEnumerable
    {
        Row this[int rowIndex] { get; }

        Row this[object rowIdentifier] { get; }

        int IndexOf(object rowIdentifier);

        int IndexOf(Row row);

        int Count { get; }
    }

    public interface IRowHeaderAccess : IEnumerable
    {
        IGridRowHeader this[int index] { get; }

        int Count { get; }
    }

    /// <summary>
    /// Four methods take a SelectionManagerMode, named for initialize, prepared, process and
    /// finish. The finish method takes its SelectionManagerModeFinishDefine struct by ref, so the
    /// implementer can change the caller's copy.
    /// </summary>
    internal interface ISelectionManager : IDisposable
    {
        SelectEventArgs CurrentSelection { get; }

        bool AllColumnsSelected { get; }

        void CheckColumnDeleteFromSelection(string columnIdentifier);

        void CheckRowDeleteFromSelection(object deletedRowIdentifier);

        void CreateSelection(string[] columnIdentArray, object[] rowIdentArray);

        Selection Selection { get; }

        void ClearGridSelection(bool fireSelectEvent);

        void SetCellStyle(Cell cell);

        void CheckColumnSelectionEntire(string columnIdentifier);

        void CheckRowsSelectionEntire(object rowIdentifier);

        SelectionManagerMode Mode { get; set; }

        void SelectCell(Cell cell);

        bool NotInSelectionProcess { get; }

        bool BringSelectionInView();

        bool OnPaintFromGrid(Graphics g, Rectangle clipRectangle);

        AreaDescription GetSelectedAreaFromFirstAndLastSelectedCellsArray(bool inOrder);

        bool HandleKeySelection(KeyEventArgs args, Cell currentCell);

        void SelectionManagerModeInitialize(SelectionManagerMode mode, Cell currentCell);

        bool SelectionManagerModePrepared(SelectionManagerMode mode);

        void SelectionManagerModeProcess(SelectionManagerMode mode, Cell currentCell, MouseEventArgs e);

        void SelectionManagerModeFinish(ref SelectionManagerModeFinishDefine define, bool resetOnly);
    }

    public interface ITransactionNotify
    {
        event TransactionNotifyHandler TransactionNotifyEvent;
    }

    public enum LineStyles
    {
        Normal = 0,
        Nonclosed = 1,
        None
    }

    /// <summary>
    /// The modes combine: VerticalSlave | HorizontalSlave is 3, Container (4) can be added to that,
    /// and Normal (0) is the empty set.
    /// </summary>
    [Flags]
    public enum OperatingModes
    {
        Normal = 0,
        VerticalSlave = 1,
        HorizontalSlave = 2,
        Container = 4,
    }

    /// <summary>
    /// No member is zero; BothDirections is Vertically | Horizontally (3), and KeepBoth is
    /// KeepLeftColumn | KeepTopRow (12).
    /// </summary>
    [Flags]
    public enum RebuildModes
    {
        Vertically = 1,
        Horizontally = 2,
        BothDirections = 3,
        KeepLeftColumn = 4,
        KeepTopRow = 8,
        KeepBoth = 12,
        RebuildCaches = 16,
        KeepSelection = 32,
        KeepEditMode = 64,
        /// <summary>
        /// Forced, KeepChanges and SetColumn continue the bits at 128, 256 and 512.
        /// </summary>
        Forced = 0x80,
        KeepChanges = 0x100,
        SetColumn = 0x200
    }

    public delegate void RowDeletedEventHandler(object sender, RowCountChangeEventArgs args);

    public delegate void RowInsertedEventHandler(object sender, RowCountChangeEventArgs args);

    [Flags]
    public enum ScrollMode
    {
        Auto = 1,
        NoGap = 2,
        RowByRow = 0x4
    }

    public delegate void SelectEventHandler(object sender, SelectEventArgs args);

    public enum SelectionAfterEditMode
    {
        None = 0,
        EditCell = 1,
        CellRight = 2,
        CellBelow = 3,
        FirstCell
    }

    public enum SelectionManagerMode
    {
        None = 0,
        Selection = 1,
        Drag = 2,
        AutoFillout = 3,
    }

    /// <summary>
    /// Block, Extended and FullRow take 5, 6 and 7. The aliases share 1 and 3, so Enum.ToString of
    /// those values may return any of the names that share the value.
    /// </summary>
    public enum SelectionMode
    {
        None = 0,
        SingleCell = 1,
        SingleRow = 2,
        MultipleCell = 3,
        MultipleRow = 4,
        Block,
        Extended,
        FullRow,
        // The names other views of the group set: one or several cells, one range of cells.
        Cells = SingleCell,
        MultiCells = MultipleCell,
        OneRange = MultipleCell,
        SingleRange = MultipleCell
    }

    /// <summary>
    /// ColumnAndRowHeaders, FullSurface and Layout2 also equal 4, the same value as Body and Click.
    /// </summary>
    public enum StockLayout
    {
        UserDefinedLayout = 0,
        BodyOnly = 1,
        TopColumnHeaderSingleBody = 2,
        LeftRowHeaderSingleBody = 3,
        TopColumnHeaderLeftRowHeaderSingleBody = 4,
        // The text views' layout (088, the last they set), the XY curve list's (095), the table column list's (082) and the
        // value axis list's (093): a column header on top and a row header left of the one body, as their code reads
        // ColumnHeaders[0] and RowHeaders[0].
        Body = TopColumnHeaderLeftRowHeaderSingleBody,
        // The device language font settings view's (088): the user clicks its rows, numbered in a row header (read as
        // RowHeaders[0], with its context menu), under a column header whose captions it numbers (ColumnHeaders).
        Click = TopColumnHeaderLeftRowHeaderSingleBody,
        ColumnAndRowHeaders = TopColumnHeaderLeftRowHeaderSingleBody,
        FullSurface = TopColumnHeaderLeftRowHeaderSingleBody,
        Layout2 = TopColumnHeaderLeftRowHeaderSingleBody,
        // The text views' first layout (088's BaseTextView, set before Body): a row header left of the one body.
        RowHeader = LeftRowHeaderSingleBody,
        // The device grid's layout (090): a column header on top of its one body, as the grid's code reads ColumnHeaders[0].
        TrackBar = TopColumnHeaderSingleBody,
        // No stock layout: the grid's own start state, in which the layout manager builds and places nothing.
        None = UserDefinedLayout
    }

    /// <summary>
    /// Start is 1, and the End names fill 2 through 6.
    /// </summary>
    public enum TransactionFrame
    {
        None = 0,
        Start = 1,
        End = 2,
        EndCommit = 3,
        EndDiscard = 4,
        EndShutdown = 5,
        EndTimeout = 6,
    }

    public delegate void TransactionNotifyHandler(object sender, TransactionNotifyEventArgs args);

    public enum TransactionTask
    {
        None = 0,
        DataModification = 1,
        MatrixChange = 2,
    }

    public delegate void VerticallyRebuiltEventHandler(object sender, EventArgs e);
}
