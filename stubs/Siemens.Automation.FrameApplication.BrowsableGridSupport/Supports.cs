// Stand-in for the host framework: the supports a browsable grid is created with.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    [System.Flags]
    public enum Supports : long
    {
        BrowsableTreeList = 0,
        ViewContainer = 0x1,
        UncommittedItemMarking = 0x2,
        Core = 0x4,
        TabularViewData = 0x8,
        CellDescriptionFactory = 0x10,
        Collapsing = 0x20,
        OperationsSupport = 0x40,
        AutoFilterSupport = 0x80,
        VerticalAutoFillSupport = 0x100,
        RemoveItemByDeleteKey = 0x200,
        ChangeItemsInContextMenu = 0x400,
        ShowContextMenuForCells = 0x800,
        ChangeCellsInContextMenu = 0x1000,
        UseBrowsableHeaderDescriptionProvider = 0x2000,
        GridOperations = 0x4000,
        RowHeader = 0x8000,
        Bookmarks = 0x10000,
        ColumHeader = 0x20000,
        RedundancyHandling = 0x40000,
        ToolTips = 0x80000,
        TableMode = 0x100000,
        CheckedColumn = 0x200000,
        ColumnHeader = 0x400000,
        ColumnReset = 0x800000,
        CommonCommands = 0x1000000,
        ProductLayoutCorrected = 0x2000000,
        Test = 0x4000000,
        Tree = 0x8000000,
        DeleteRelation = 0x10000000,
        CopyRelation = 0x20000000,
        PasteRelation = 0x40000000,
        // The supports the PLC languages' monitoring structures grid adds; past the 32 bits above, hence the long.
        UndoRedo = 0x80000000L,
        ColumnChooser = 0x100000000L,
        PropertyGrid = 0x200000000L,
        // Members the PLC languages name that this copy lacked. Callers mask All (All & ~RowHeader) and combine
        // the others, so All holds every bit (as All does in the other flag stand-ins) and each other a bit of its own.
        All = -1,
        Columns = 0x400000000L,
        CurrentRelatedElement = 0x800000000L,
        GridActions = 0x1000000000L,
        // Members the trace editor's signal grid names (a bit each).
        MultiCellSupport = 0x2000000000L,
        ContextMenuSupport = 0x4000000000L,
        DeleteRowSupport = 0x8000000000L,
        InsertRowSupport = 0x10000000000L,
    }
}
