// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Grid: the grid control; its
// body part holds the rows, the selection and the reference cell. Create makes the parts (body, column
// header, row header), each a Grid of its own over the grid's columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class Grid : System.Windows.Forms.ContainerControl, IGrid, IGridTreeListView, IGridStockLayout, IGridElementAccess, Siemens.Automation.DomainServices.DomainGrid.IGridScrolling
    {
        private readonly Grid m_Owner;
        private readonly ColumnCollection m_Columns;
        private readonly Dictionary<Tuple<string, object>, Cell> m_Cells = new Dictionary<Tuple<string, object>, Cell>();
        private readonly Dictionary<Tuple<string, int>, CellDescription> m_Captions = new Dictionary<Tuple<string, int>, CellDescription>();
        private IGrid m_ColumnHeader;
        private IGrid m_RowHeader;
        private IViewData m_GridData;
        private int m_UpdateCount;
        private object m_TopRow;

        public Grid()
        {
            m_Columns = new ColumnCollection();
        }

        /// <summary>The designer's set-up of a derived grid (its constructor calls it); the grid itself sets up nothing.</summary>
        protected virtual void InitializeComponent()
        {
        }

        /// <summary>A part of the owner: the body shares the owner's columns, a header has caption columns of its own.</summary>
        protected Grid(Grid owner, bool isBody)
        {
            m_Owner = owner;
            m_Columns = isBody ? owner.m_Columns : new ColumnCollection();
            Dock = DockStyle.Fill;
        }

        public IGrid Body { get; set; }

        public IGrid[] Bodies => Body == null ? null : new[] { Body };

        public IGrid ColumnHeader => m_ColumnHeader;

        public IGrid RowHeader => m_RowHeader;

        public IColumnAccess Columns => m_Columns;

        public SelectionManager SelectionManager { get; } = new SelectionManager();

        /// <summary>The cell edited or marked last (e.g. the one an error is shown on).</summary>
        public Cell ReferenceCell { get; set; }

        public object ReferenceCellRowIdentifier => ReferenceCell?.AssociatedRow?.Identifier;

        public string ReferenceCellColumnIdentifier => ReferenceCell?.AssociatedColumn?.Identifier?.ToString();

        public bool DisplayIndentations { get; set; } = true;

        public ViewMode GridViewMode { get; set; }

        /// <summary>The ready-made layout; large fields give the rows twice the height.</summary>
        public StockLayout StockLayout
        {
            get => m_StockLayout;
            set
            {
                if (value != m_StockLayout && (value == StockLayout.LargeFields || m_StockLayout == StockLayout.LargeFields))
                    GridLayout.RowHeight = value == StockLayout.LargeFields ? GridLayout.RowHeight * 2 : GridLayout.RowHeight / 2;
                m_StockLayout = value;
            }
        }

        private StockLayout m_StockLayout;

        public bool AllowColumnResize { get; set; } = true;

        /// <summary>Whether the user may fill cells by dragging the selection's autofill handle.</summary>
        public bool AllowAutoFillout { get; set; }

        /// <summary>How much may be selected at once (that of the grid's selection manager).</summary>
        public SelectionMode SelectionMode
        {
            get => SelectionManager.SelectionMode;
            set => SelectionManager.SelectionMode = value;
        }

        private readonly System.ComponentModel.Design.ServiceContainer m_Services = new System.ComponentModel.Design.ServiceContainer();

        /// <summary>Offers the service to those who ask the grid for one (e.g. the view it shows).</summary>
        public void AddService(Type serviceType, object service) => m_Services.AddService(serviceType, service);

        protected override object GetService(Type service) => m_Services.GetService(service) ?? base.GetService(service);

        /// <summary>The rows shown, each with its cells.</summary>
        public Siemens.Automation.CommonServices.GenericBrowser.Extensions.IRowAccess Rows => new RowAccess(this);

        /// <summary>Raised once, when the grid's control is created (before it first shows).</summary>
        public event EventHandler Load;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Load?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler VerticallyRebuiltEvent;

        public event EventHandler HorizontallyRebuiltEvent;

        public event EventHandler<ColumnHeaderGridOperationEventArgs> StartColumnHeaderGridOperation;

        public Control BaseControl => this;

        public IViewData GridData
        {
            get => Body != null && Body != this ? Body.GridData : m_GridData;
            set
            {
                if (Body != null && Body != this)
                {
                    Body.GridData = value;
                    return;
                }
                m_GridData = value;
                m_Cells.Clear();
            }
        }

        public GridToolTipManager ToolTipManager { get; } = new GridToolTipManager();
        public GridLayout GridLayout { get; } = new GridLayout();
        public GridCutCopyPaste GridCutCopyPaste { get; set; } = new GridCutCopyPaste();
        public bool DisplayContextMenu { get; set; } = true;
        public bool Sorting { get; set; }
        public bool AllowColumnReorder { get; set; } = true;
        public bool AllowColumnHide { get; set; } = true;
        public bool AllowRowReorder { get; set; } = true;
        public bool RowHeaderVisible { get; set; }

        /// <summary>The column that shows the rows' hierarchy.</summary>
        public string HierarchyColumn { get; private set; }

        /// <summary>The control of the cell edit in progress, null when no cell is edited.</summary>
        public Control CellEditorControl { get; private set; }

        /// <summary>The control that has the input: the cell editor's while a cell is edited.</summary>
        public new Control ActiveControl => CellEditorControl ?? (m_Owner == null ? (Body as Grid)?.ActiveControl : null);

        public ICellTable Cells => new CellTable(this);

        public ICaptionTable CaptionItems => new CaptionTable(this);

        public event MouseEventHandler GridMouseDoubleClick;
        public event EventHandler<ContextMenuEventArgs> ContextMenuItemsEdit;
        public event EventHandler<SelectEventArgs> DeleteRequested;
        public event EventHandler<DeleteRowsEventArgs> DeleteRowsEvent;
        public event EditEventHandler EndEdit;
        public event EventHandler<SortEventArgs> SortRequested;

        public void Create(Control parent = null)
        {
            if (m_Owner != null)
                throw new InvalidOperationException("A part of a grid creates no parts.");
            if (Body == null)
            {
                var body = new Grid(this, true);
                Body = body;
                var columnHeader = new GridColumnHeader(this) { Dock = DockStyle.Top, Height = GridLayout.RowHeight };
                foreach (Column column in m_Columns)
                    columnHeader.m_Columns.Add(NewCaptionColumn(column));
                m_ColumnHeader = columnHeader;
                m_RowHeader = new Grid(this, false) { Dock = DockStyle.Left, Width = 40 };
                Controls.Add(body);
                Controls.Add(m_RowHeader.BaseControl);
                Controls.Add(m_ColumnHeader.BaseControl);
            }
            parent?.Controls.Add(this);
        }

        public Column AddColumn(CellPainter painter, CellEditor editor, string columnHeading)
        {
            return AddColumn(columnHeading, new Column { Painter = painter, Editor = editor });
        }

        /// <summary>When the grid shows scroll bars.</summary>
        public ScrollMode ScrollMode { get; set; } = ScrollMode.Auto;

        /// <summary>Adds a column whose identifier is its heading; a template gives its painter, editor and width.</summary>
        public Column AddColumn(string columnHeading, Column template = null)
        {
            if (columnHeading == null)
                throw new ArgumentNullException(nameof(columnHeading));
            var column = new Column { Identifier = columnHeading };
            if (template != null)
            {
                column.Painter = template.Painter;
                column.Editor = template.Editor;
                column.Width = template.Width;
            }
            m_Columns.Add(column);
            (m_ColumnHeader as Grid)?.m_Columns.Add(NewCaptionColumn(column));
            return column;
        }

        private static Column NewCaptionColumn(Column column) => new Column { Identifier = column.Identifier, Width = column.Width, Painter = new StringCellPainter() };

        public void DoOperation()
        {
            if (m_UpdateCount == 0)
                Rebuild();
        }

        public void BeginUpdate()
        {
            m_UpdateCount++;
        }

        public void EndUpdate()
        {
            if (m_UpdateCount > 0 && --m_UpdateCount == 0)
                Rebuild();
        }

        public void Rebuild() => Rebuild(RebuildModes.None);

        /// <summary>Drops the cells made from the view data so they are read anew, and repaints.</summary>
        public void Rebuild(RebuildModes rebuildModes)
        {
            if (Body != null && Body != this)
            {
                Body.Rebuild(rebuildModes);
                return;
            }
            m_Cells.Clear();
            if ((rebuildModes & RebuildModes.RecalculateWidth) != 0)
                OptimizeColumns(AreaDescription.AllColumns);
            Invalidate();
            VerticallyRebuiltEvent?.Invoke(this, EventArgs.Empty);
            HorizontallyRebuiltEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Widens or narrows each column to its heading and its cells' texts.</summary>
        public void OptimizeColumns(object[] columnIdentifiers)
        {
            IEnumerable<Column> columns = columnIdentifiers == AreaDescription.AllColumns
                ? m_Columns
                : (columnIdentifiers ?? new object[0]).Select(c => m_Columns[c?.ToString()]).Where(c => c != null);
            foreach (Column column in columns.ToList())
            {
                int width = TextRenderer.MeasureText(column.Identifier?.ToString() ?? string.Empty, Font).Width;
                foreach (object row in GetRows())
                {
                    string text = GetCell(column.Identifier?.ToString(), row).CellData?.Content?.ReadValue()?.ToString() ?? string.Empty;
                    width = Math.Max(width, TextRenderer.MeasureText(text, Font).Width);
                }
                column.Width = width + 8;
            }
        }

        public void SetMostTopVisibleRow(object rowIdentifier)
        {
            m_TopRow = rowIdentifier;
            Invalidate();
        }

        public void SetDisplayHierarchy(string columnIdentifier)
        {
            HierarchyColumn = columnIdentifier;
        }

        /// <summary>The selected areas.</summary>
        public Selection Selection => SelectionManager.Selection;

        public bool LeaveGridOnLastCellTabKey { get; set; }

        public bool AllowRowHeaderResize { get; set; } = true;

        /// <summary>The height of a row, in pixels.</summary>
        public int RowHeight
        {
            get => GridLayout.RowHeight;
            set => GridLayout.RowHeight = value;
        }

        /// <summary>The column headers of the grid (none before it is created).</summary>
        public IGridColumnHeader[] ColumnHeaders => m_ColumnHeader is IGridColumnHeader header ? new[] { header } : new IGridColumnHeader[0];

        public event EventHandler<EditorEventArgs> ButtonClicked;

        /// <summary>Shows the row's child rows (its view data expands the row).</summary>
        public void ExpandRow(object rowIdentifier)
        {
            GridData?.ExpandRow(rowIdentifier);
            Invalidate();
        }

        /// <summary>Hides the row's child rows (its view data collapses the row).</summary>
        public void CollapseRow(object rowIdentifier)
        {
            (GridData as ViewData)?.CollapseRow(rowIdentifier);
            Invalidate();
        }

        /// <summary>The grid scrolls itself.</summary>
        public Siemens.Automation.DomainServices.DomainGrid.IGridScrolling ScrollManager => this;

        public event EventHandler HorizontalScrollbarActiveChanged;

        public bool HorizontalScrollbarActive => HorizontalScroll.Visible;

        public int ScrollBarThickness => SystemInformation.HorizontalScrollBarHeight;

        /// <summary>Brings the column into view (the grid draws all its columns).</summary>
        public void ScrollHorizontal(string columnIdentifier)
        {
            Invalidate();
        }

        /// <summary>Brings the cell's row into view as the top row.</summary>
        public void ScrollCellInView(object rowIdentifier, string columnIdentifier, bool alignTop)
        {
            SetMostTopVisibleRow(rowIdentifier);
        }

        /// <summary>Expands the rows of the grid's data (its view data expands all its rows).</summary>
        public void ExpandAllRows()
        {
            (GridData as ViewData)?.ExpandAllRows();
            Invalidate();
        }

        /// <summary>Collapses the rows of the grid's data (its view data collapses all its rows).</summary>
        public void CollapseAllRows()
        {
            (GridData as ViewData)?.CollapseAllRows();
            Invalidate();
        }

        /// <summary>The cell under the point: rows of the layout's height from the top visible row, columns by their widths.</summary>
        public Cell HitTest(Point point)
        {
            if (point.X < 0 || point.Y < 0)
                return null;
            var rows = GetRows();
            int top = m_TopRow == null ? 0 : Math.Max(0, rows.IndexOf(m_TopRow));
            int rowIndex = top + point.Y / GridLayout.RowHeight;
            if (rowIndex >= rows.Count)
                return null;
            int x = 0;
            foreach (Column column in m_Columns)
            {
                x += column.Width;
                if (point.X < x)
                    return GetCell(column.Identifier?.ToString(), rows[rowIndex]);
            }
            return null;
        }

        public void EditCell(object columnIdentifier, object rowIdentifier, EditModes editMode, char key = '\0')
        {
            Cell cell = GetCell(columnIdentifier?.ToString(), rowIdentifier);
            ReferenceCell = cell;
            CellEditor editor = cell.Editor;
            if (editor == null || cell.AssociatedColumn?.ReadOnly == true)
                return;
            editor.AssociatedCell = cell;
            editor.AssociatedGrid = m_Owner ?? this;
            if (editor.BeginEdit(new InitializationEventArgs(null, null, null), new CellContextData(this, cell)))
                CellEditorControl = editor.EditorControl;
        }

        /// <summary>Ends the cell edit in progress: the editor writes the value back, then EndEdit is raised.</summary>
        public void TerminateEdit()
        {
            Cell cell = ReferenceCell;
            if (cell?.Editor == null || CellEditorControl == null)
                return;
            var args = new EditEventArgs(cell.AssociatedColumn?.Identifier?.ToString(), cell.AssociatedRow?.Identifier);
            EndEdit?.Invoke(this, args);
            cell.Editor.OnEditTerminated();
            CellEditorControl = null;
        }

        /// <summary>Asks the handlers to edit the context menu, and gives the entries left; none when the menu is off.</summary>
        public BarItemCollection ShowContextMenu(BarItemCollection items)
        {
            if (!DisplayContextMenu)
                return new BarItemCollection();
            var args = new ContextMenuEventArgs(items);
            ContextMenuItemsEdit?.Invoke(this, args);
            var menu = args.ContextMenu as BarItemCollection;
            if (menu == null)
            {
                menu = new BarItemCollection();
                if (args.ContextMenu != null)
                    menu.AddRange(args.ContextMenu);
            }
            return menu;
        }

        /// <summary>The delete key on the body: asks the handlers to delete the selected rows.</summary>
        public void RequestDelete()
        {
            AreaDescription first = SelectionManager.Selection.Areas.FirstOrDefault();
            object row = first != null && first.RowIdentifiers.Length > 0 ? first.RowIdentifiers[0] : null;
            DeleteRowsEvent?.Invoke(this, new DeleteRowsEventArgs(row, null));
            DeleteRequested?.Invoke(this, new SelectEventArgs(SelectionManager.Selection));
        }

        /// <summary>A click on a column header: sorts when the header sorts, next order after the column's.</summary>
        public void RequestSort(string columnIdentifier)
        {
            Column column = m_Columns[columnIdentifier];
            if (!Sorting || column == null)
                return;
            SortRequested?.Invoke(this, new SortEventArgs(column));
            Rebuild();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Cell cell = HitTest(e.Location);
            GridMouseDoubleClick?.Invoke(this, new GridMouseEventArgs(e, cell?.AssociatedColumn?.Identifier?.ToString(), cell?.AssociatedRow?.Identifier));
        }

        private IList GetRows()
        {
            if (GridData is ViewData viewData)
                return viewData.RowIdentOrder;
            return m_Owner?.Body is Grid body && body != this ? body.GetRows() : new ArrayList();
        }

        /// <summary>The cell of the column in the row; the row holds the cells of all columns, in column order.</summary>
        private Cell GetCell(string columnIdentifier, object rowIdentifier)
        {
            var key = Tuple.Create(columnIdentifier, rowIdentifier);
            if (!m_Cells.TryGetValue(key, out Cell cell))
            {
                var row = new Row { Identifier = rowIdentifier };
                foreach (Column column in m_Columns)
                {
                    string identifier = column.Identifier?.ToString();
                    Cell rowCell = NewCell(column, identifier, row);
                    row.ContainedCells.Add(rowCell);
                    m_Cells[Tuple.Create(identifier, rowIdentifier)] = rowCell;
                }
                if (!m_Cells.TryGetValue(key, out cell))
                    m_Cells[key] = cell = NewCell(null, columnIdentifier, row);
            }
            return cell;
        }

        private Cell NewCell(Column column, string columnIdentifier, Row row)
        {
            var cell = new Cell
            {
                AssociatedColumn = column,
                AssociatedRow = row,
                Painter = column?.Painter,
                Editor = column?.Editor,
                CellData = new CellDescription { Content = GetContent(columnIdentifier, row.Identifier) }
            };
            if (column?.ReadOnly == true)
                cell.CellData.CellRestriction = CellRestrictions.NotEditable;
            column?.ContainedCells.Add(cell);
            return cell;
        }

        /// <summary>The bounds of the cell in the base control: rows of the layout's height from the top visible row,
        /// columns by their widths.</summary>
        private Rectangle GetBounds(Cell cell)
        {
            var rows = GetRows();
            int top = m_TopRow == null ? 0 : Math.Max(0, rows.IndexOf(m_TopRow));
            int rowIndex = rows.IndexOf(cell.AssociatedRow?.Identifier) - top;
            int x = 0;
            foreach (Column column in m_Columns)
            {
                if (column == cell.AssociatedColumn)
                    return new Rectangle(x, rowIndex * GridLayout.RowHeight, column.Width, GridLayout.RowHeight);
                x += column.Width;
            }
            return Rectangle.Empty;
        }

        /// <summary>The rows of a grid, each as the Row that holds its cells.</summary>
        private sealed class RowAccess : Siemens.Automation.CommonServices.GenericBrowser.Extensions.IRowAccess
        {
            private readonly Grid m_Grid;

            public RowAccess(Grid grid)
            {
                m_Grid = grid;
            }

            public int Count => m_Grid.GetRows().Count;

            public IEnumerator GetEnumerator()
            {
                string firstColumn = m_Grid.m_Columns.FirstOrDefault()?.Identifier?.ToString();
                foreach (object rowIdentifier in m_Grid.GetRows())
                    yield return m_Grid.GetCell(firstColumn, rowIdentifier).AssociatedRow;
            }
        }

        /// <summary>What an editor gets to know of the cell it edits.</summary>
        private sealed class CellContextData : ICellContextData
        {
            public CellContextData(Grid grid, Cell cell)
            {
                UsableRectangle = Rectangle.Inflate(grid.GetBounds(cell), -1, -1);
                Font = cell.Painter?.Font ?? grid.Font;
                BackColor = cell.Painter?.BackColor ?? grid.BackColor;
                ForeColor = cell.Painter?.ForeColor ?? grid.ForeColor;
                CurrentValue = cell.CellData?.Content?.ReadValue();
            }

            public Rectangle UsableRectangle { get; }
            public Font Font { get; }
            public Color BackColor { get; }
            public Color ForeColor { get; }
            public object CurrentValue { get; }
        }

        private CellContent GetContent(string columnIdentifier, object rowIdentifier)
        {
            if (GridData is ViewData viewData && viewData.ColumnCellAssoc[columnIdentifier ?? string.Empty] is string member)
            {
                ObjectAttribute attribute = viewData.ObjectAttributeFactory(rowIdentifier, member);
                return new CellContent { ReferringObject = rowIdentifier, MemberName = member, PropertyAdapter = attribute?.PropertyAdapter };
            }
            return new CellContent { ReferringObject = rowIdentifier };
        }

        private sealed class CellTable : ICellTable
        {
            private readonly Grid m_Grid;

            public CellTable(Grid grid)
            {
                m_Grid = grid;
            }

            public Cell this[string columnIdentifier, object rowIdentifier] => m_Grid.GetCell(columnIdentifier, rowIdentifier);

            public Cell this[int column, int row] => m_Grid.GetCell(m_Grid.m_Columns[column].Identifier?.ToString(), m_Grid.GetRows()[row]);
        }

        private sealed class CaptionTable : ICaptionTable
        {
            private readonly Grid m_Grid;

            public CaptionTable(Grid grid)
            {
                m_Grid = grid;
            }

            public CellDescription this[string columnIdentifier, int line]
            {
                get
                {
                    var key = Tuple.Create(columnIdentifier, line);
                    if (!m_Grid.m_Captions.TryGetValue(key, out CellDescription caption))
                        m_Grid.m_Captions[key] = caption = new CellDescription { Content = new CellContent() };
                    return caption;
                }
            }
        }

        // The designer's settings of a grid (063's F-address dialog sets them in InitializeComponent); kept as set.
        public bool Active { get; set; } = true;
        public bool AllowColumnResizingForBodyGrid { get; set; } = true;
        public bool AllowDrag { get; set; } = true;
        public bool AllowRowHide { get; set; }
        public bool AllowSelection { get; set; } = true;
        public object AutoFillOut { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; } = 1;
        public CellEditor CategoryEditor { get; set; }
        public int ColumnWidth { get; set; } = 50;
        public bool DefaultInputRow { get; set; }
        public string DefaultInputRowText { get; set; }
        public bool DelayRefresh { get; set; }
        public bool DisplayCategoryExpansionSymbol { get; set; }
        public DragStyles DragStyle { get; set; }
        public EditButtonModes EditButtonMode { get; set; }
        public Rectangle EditRectangle { get; set; }
        public bool EnableSilentMode { get; set; }
        public Color FrozenColumnBorderColor { get; set; }
        public Color FrozenRowBorderColor { get; set; }
        public object GridFindReplace { get; set; }
        public bool HandleTabKey { get; set; } = true;
        public bool HeaderBlockGrid { get; set; }
        public Color LockedColumnsBorderColor { get; set; }
        public Color MarginColor { get; set; }
        public bool MarginColorFollowsNeighbor { get; set; }
        public bool MarginGrid { get; set; }
        public Image MarginImage { get; set; }
        public int MaxNumberOfAutoFillOutInsertedRows { get; set; } = 100;
        public int MinimumResizeRowWidth { get; set; }
        public object PersistencyManager { get; set; }
        public object ResourceHandler { get; set; }
        public bool RightMouseButtonSelect { get; set; }
        public int ScrollerThickness { get; set; }
        public SelectionAfterEditMode SelectionAfterEditMode { get; set; }
        public Color SelectionInProgressColor { get; set; }
        public bool SeparateRowSelection { get; set; }
        public bool ShowDefaultErrorText { get; set; }
        public bool ShowTextinDefaultInputRow { get; set; }
        public object StockLayoutManagerObj { get; set; }

        /// <summary>Whether the user may collapse the rows' tree.</summary>
        public bool CollapsableHierarchy { get; set; } = true;

        /// <summary>Whether the column header shows.</summary>
        public bool ColumnHeaderVisible
        {
            get => Visible;
            set => Visible = value;
        }

        /// <summary>How the grid drags and drops rows and cells.</summary>
        public GridDragDrop GridDragDrop { get; } = new GridDragDrop();

        /// <summary>The horizontal scroll bar of the body.</summary>
        public Siemens.Automation.UI.Controls.HScrollBar HorizontalScrollBar { get; } = new Siemens.Automation.UI.Controls.HScrollBar();

        private sealed class ColumnCollection : IColumnAccess
        {
            private readonly List<Column> m_List = new List<Column>();

            public Column this[string identifier] => identifier == null ? null : m_List.FirstOrDefault(c => Equals(c.Identifier?.ToString(), identifier));

            public Column this[int index] => m_List[index];

            public int Count => m_List.Count;

            public int IndexOf(string identifier) => m_List.IndexOf(this[identifier]);

            public void Add(Column column)
            {
                if (this[column.Identifier?.ToString()] != null)
                    throw new ArgumentException("The grid has a column of that identifier already.", nameof(column));
                m_List.Add(column);
            }

            public IEnumerator<Column> GetEnumerator() => m_List.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            /// <summary>The columns' identifiers in order, each followed by a comma (e.g. "Name,Value,").</summary>
            public override string ToString() => string.Concat(m_List.Select(c => c.Identifier + ","));
        }
    }
}
