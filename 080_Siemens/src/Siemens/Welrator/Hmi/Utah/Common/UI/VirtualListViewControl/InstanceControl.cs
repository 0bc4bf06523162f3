/*
 * Hosts an owner-drawn virtual list view under a custom header, plus a hidden text box for editing
 * a row's first column in place. Row text lives in a hashtable keyed by row index whose values are
 * string arrays, one entry per column; the control never fills it itself but raises OnNewCacheData
 * when a hinted range is not cached, and subscribers are expected to populate VirtualCache.
 * WndProc catches list view WM_DRAWITEM messages and paints each row into an offscreen bitmap
 * (background, icon, grid lines, truncated column text) before copying it to the row's device
 * context. Column headers are built per folder Guid from ColumnsList, which holds either strings
 * or ColumnHeader objects, and are stored in ColumnsTable so returning to a folder reuses them.
 * VirtualCache, ColumnsList, ColumnsTable, HashIconTable and IconDefault are not created here and
 * must be assigned by the owner before headers change or rows draw.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl
{
    public class InstanceControl : Controls.UserControl
    {
        /// <summary>
        /// Loaded from the resource manager in the constructor and appended to the header control's
        /// icon list.
        /// </summary>
        private global::System.Drawing.Icon iconHeader = null;
        /// <summary>
        /// Holds the lParam of the last WM_NOTIFY, unmarshalled so WndProc can switch on its
        /// notification code.
        /// </summary>
        private NMHDR structHDR;
        private NMLISTVIEW structNMLISTVIEW;
        private NMLVCACHEHINT structCACHEINT;
        private User32.DRAWITEMSTRUCT structDRAWITEM;
        /// <summary>
        /// Copy of the last row drawn with the focus state; EditLabel takes the row index and
        /// rectangle from it, so editing targets the row that last painted as focused.
        /// </summary>
        private User32.DRAWITEMSTRUCT focusedDRAWITEM;
        new private global::System.ComponentModel.IContainer components;

        // delegates, events and general sender/get methods for querying base
        public event BeginDragEventHandler OnBeginDragEvent;

        /// <summary>
        /// Stays hidden until EditLabel shows it over the focused row; it is hidden again on lost
        /// focus or by SendTextBoxToBack.
        /// </summary>
        private global::System.Windows.Forms.TextBox textEditBox;
        public System.Windows.Forms.PictureBox pictureLine1;
        public System.Windows.Forms.PictureBox pictureLine2;
        private HeaderControl headerControl;

        /// <summary>
        /// Start 0 and end -1 describe an empty range until the first LVN_ODCACHEHINT overwrites
        /// both.
        /// </summary>
        private int cacheStart = 0;
        private int cacheEnd = -1;

        private global::System.Drawing.Icon iconDefault;
        /// <summary>
        /// The row count last given to LVM_SETITEMCOUNT; RefreshControl passes it, and
        /// VirtualListView.SetItemCount writes the sent count back here.
        /// </summary>
        private int maxItems;
        private global::System.Windows.Forms.ImageList imageListControl;
        private global::System.Drawing.Color backColorLV;
        private bool drawGrid;
        private global::System.Drawing.Color colorLineItem;
        private global::System.Drawing.Color oddRowsColor;
        private global::System.Drawing.Color selectedRowsColor;
        private global::System.Drawing.Color selectedLostFocusColor;
        private global::System.Drawing.Font fontRows;
        private int maxIndex;
        private Guid currentFolderGuid;
        /// <summary>
        /// Updated whenever a row is drawn with the focus state; used as the item index reported by
        /// OnAfterEditLabel.
        /// </summary>
        private int focusedIndex;
        private System.Collections.ArrayList columnsList;
        /// <summary>
        /// Maps a folder Guid to the ColumnHeader array built for it, so each folder's columns are
        /// built and measured only once.
        /// </summary>
        private System.Collections.Hashtable columnsTable;
        /// <summary>
        /// Row index to string array; element 0 is the first column's text.
        /// </summary>
        private System.Collections.Hashtable virtualCache;
        /// <summary>
        /// Row index to an index into imageListControl; rows without an entry are drawn with
        /// iconDefault.
        /// </summary>
        private System.Collections.Hashtable hashIconTable;
        private VirtualListView virtualListView;

        private System.Resources.ResourceManager iconRes = new System.Resources.ResourceManager("InstanceControl", System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// The row range is not passed on: subscribers receive empty EventArgs and must read
        /// CacheStart and CacheEnd, which WndProc sets before the hint leads here.
        /// </summary>
        private void GetRowsFromBase(int startRow, int endRow)
        {
            EventArgs e = new EventArgs();

            //if exists - let others fill the cache (me too)
            if (null != OnNewCacheData)
            {
                OnNewCacheData(this, e);
            }
        }

        /// <summary>
        /// Only the two ends of the hinted range are checked. For a hint of 40 to 60 with row 40
        /// cached but row 60 missing, the owner is asked; gaps between the ends go unnoticed.
        /// </summary>
        private void GetRowsFromCache(int startRow, int endRow)
        {
            //not defined - call owner
            if (!virtualCache.Contains(startRow) || !virtualCache.Contains(endRow))
            {
                GetRowsFromBase(startRow, startRow + 100);
            }
        }

        /// <summary>
        /// The Hashtable indexer yields null for an uncached row, so the result is null then; a
        /// cached row with fewer elements than iSubItem + 1 throws IndexOutOfRangeException.
        /// </summary>
        public string GetValueFromCache(int iItem, int iSubItem)
        {
            string[] strNames = virtualCache[iItem] as string[];
            if (null == strNames)
            {
                return null;
            }
            return strNames[iSubItem];
        }

        /// <summary>
        /// Changes the cached array in place; a row that is not cached is left alone and nothing is
        /// added.
        /// </summary>
        public void SetSubvalueInCache(int iItem, int iSubItem, string newValue)
        {
            string[] strNames = virtualCache[iItem] as string[];
            if (null != strNames)
            {
                strNames[iSubItem] = newValue;
                virtualCache[iItem] = strNames;
            }
        }

        public InstanceControl()
        {
            // Must run first: it creates virtualListView and headerControl, which the rest of the
            // constructor uses.
            InitializeComponent();
            maxIndex = 100;
            focusedIndex = 0;
            if (iconRes != null)
            {
                iconHeader = iconRes.GetObject("InstanceIcon") as System.Drawing.Icon;
                // The header control receives the icon even when GetObject returned null.
                headerControl.ArrIcons.Add(iconHeader);
            }

            // Gives the list view its back reference, needed for its SendTextBoxToBack calls and
            // MaxItems updates.
            virtualListView.SetInstanceControl(this);
            virtualListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            backColorLV = Theme.Colors.WindowLight;
            virtualListView.BackColor = Theme.Colors.WindowLight;
            oddRowsColor = Theme.Colors.WindowLight;
            colorLineItem = System.Drawing.Color.LightGray;
            drawGrid = true;
            selectedRowsColor = global::System.Drawing.SystemColors.ActiveCaption;
            selectedLostFocusColor = global::System.Drawing.SystemColors.Control;
            // Row text is drawn with this font, while all text measuring uses the control's Font.
            fontRows = virtualListView.Font;
            // Replaces any image list with a 32-bit, 16 by 16 list that ImageListControl can later
            // swap.
            imageListControl = new global::System.Windows.Forms.ImageList();
            imageListControl.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            imageListControl.TransparentColor = global::System.Drawing.Color.Transparent;
            imageListControl.ImageSize = new global::System.Drawing.Size(16,16);			// ICON_SIZE_SMALL
            virtualListView.SmallImageList = imageListControl;
        }

        public HeaderControl HeaderControl
        {
            get 
            {
                return headerControl;
            }
        }
        /// <summary>
        /// Overwritten by every cache hint, so a value set here lasts only until the next one.
        /// </summary>
        public int CacheStart
        {
            get { return cacheStart; }
            set { cacheStart = value; }
        }
        public global::System.Drawing.Icon IconDefault
        {
            get { return iconDefault; }
            set { iconDefault = value; }
        }
        public int CacheEnd
        {
            get { return cacheEnd; }
            set { cacheEnd = value; }
        }
        public int MaxItems
        {
            get { return maxItems; }
            set { maxItems = value; }
        }
        public global::System.Windows.Forms.ImageList ImageListControl
        {
            get { return imageListControl; }
            set 
            { 
                imageListControl = value;
                // Keeps the list view's SmallImageList pointing at the same list used to draw row
                // icons.
                virtualListView.SmallImageList = imageListControl;
            }
        }
        public global::System.Drawing.Color BackColorLV
        {
            get { return backColorLV; }
            set { backColorLV = value; }
        }
        /// <summary>
        /// Write-only; takes effect on the next row paint.
        /// </summary>
        public bool DrawGrid
        {
            set { drawGrid = value; }
        }
        public global::System.Drawing.Color OddRowsColor
        {
            get
            {
                return oddRowsColor;
            }
            set
            {
                oddRowsColor = value;
            }
        }
        public global::System.Drawing.Color SelectedRowsColor
        {
            get
            {
                return selectedRowsColor;
            }
            set
            {
                selectedRowsColor = value;
            }
        }
        public global::System.Drawing.Color SelectedLostFocusColor
        {
            get
            {
                return selectedLostFocusColor;
            }
            set
            {
                selectedLostFocusColor = value;
            }
        }
        public global::System.Drawing.Font FontRows
        {
            get
            {
                return fontRows;
            }
            set
            {
                fontRows = value;
            }
        }
        public int MaxIndex
        {
            get
            {
                return maxIndex;
            }
            set
            {
                maxIndex = value;
            }
        }
        public Guid CurrentFolderGuid
        {
            get
            {
                return currentFolderGuid;
            }
            set
            {
                currentFolderGuid = value;
            }
        }
        public int FocusedIndex
        {
            get { return focusedIndex; }
            set { focusedIndex = value; }
        }
        public System.Collections.ArrayList ColumnsList
        {
            get { return columnsList; }
            set { columnsList = value; }
        }

        public System.Collections.Hashtable ColumnsTable
        {
            get { return columnsTable; }
            set { columnsTable = value; }
        }
        /// <summary>
        /// WndProc reads Count on every list view draw, so this must be assigned before rows are
        /// painted.
        /// </summary>
        public System.Collections.Hashtable VirtualCache
        {
            get { return virtualCache; }
            set { virtualCache = value; }
        }

        public System.Collections.Hashtable HashIconTable
        {
            get { return hashIconTable; }
            set { hashIconTable = value; }
        }

        public VirtualListView ListControlView
        {
            get { return virtualListView; }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            components = new global::System.ComponentModel.Container();
            global::System.Resources.ResourceManager res = new global::System.Resources.ResourceManager(typeof(InstanceControl));
            virtualListView = new global::Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl.VirtualListView();
            textEditBox = new global::System.Windows.Forms.TextBox();
            pictureLine1 = new System.Windows.Forms.PictureBox();
            pictureLine2 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // virtualListView
            // 
            this.virtualListView.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.virtualListView.Name = "virtualListView";
            this.virtualListView.Size = new global::System.Drawing.Size(163, 179);
            this.virtualListView.TabIndex = 0;
            this.virtualListView.LabelEdit = false;
            this.virtualListView.View = global::System.Windows.Forms.View.Details;
            this.virtualListView.Sorting = global::System.Windows.Forms.SortOrder.None;
            this.virtualListView.LabelWrap = false;
            this.virtualListView.HeaderStyle = global::System.Windows.Forms.ColumnHeaderStyle.None;
            // 
            // headerControl
            // 
            headerControl = new Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl.HeaderControl(this);
            this.headerControl.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.headerControl.Size = new global::System.Drawing.Size(virtualListView.Width, 20);
            this.headerControl.Name = "OwnerDrawHeader";
            this.headerControl.TabIndex = 1;
            this.headerControl.OnSortEvent += new SortEventHandler(OnSortMethod);
            // 
            // textEditBox
            // 
            this.textEditBox.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this.textEditBox.Name = "textEditBox";
            this.textEditBox.AutoSize = false;
            this.textEditBox.Text = "textEditBox";
            this.textEditBox.WordWrap = false;
            this.textEditBox.Visible = false;
            this.textEditBox.SendToBack();
            this.textEditBox.TabIndex = 2;
            this.textEditBox.Location = new global::System.Drawing.Point(0, 30);
            this.textEditBox.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(textEditBox_KeyPress);
            this.textEditBox.LostFocus += new global::System.EventHandler(textEditBox_LostFocus);
            // pictureLine1

            this.pictureLine1.Visible = false;
            this.pictureLine2.Visible = false;

            this.Controls.AddRange(new global::System.Windows.Forms.Control[] { pictureLine1, pictureLine2, virtualListView, textEditBox, headerControl });
            this.Name = "InstanceControl";
            this.Size = new global::System.Drawing.Size(163, 179);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The second argument goes to LVM_SETITEMCOUNT as lParam. 0 lets the list view reset its
        /// scroll position. 2 (LVSICF_NOSCROLL) is passed when the caller does not want scrolling, and its meaning
        /// comes from the list view message.
        /// </summary>
        public void RefreshControl(bool bScroll)
        {
            // Uses the stored maxItems, so assign MaxItems before calling this to change the row
            // count.
            if (bScroll)
                ListControlView.SetItemCount(maxItems, 0);
            else
                ListControlView.SetItemCount(maxItems, 2);
        }

        /// <summary>
        /// Called by the list view on vertical and horizontal scroll and on key up, so the box does
        /// not float over a row that has moved.
        /// </summary>
        public void SendTextBoxToBack()
        {
            textEditBox.SendToBack();
            textEditBox.Visible = false;
        }

        /// <summary>
        /// Removes the current columns and builds or reuses the ones for folderGuid; the type of
        /// the first element decides the path, and every element must be of that type because each
        /// builder casts in its foreach.
        /// </summary>
        public void ChangeColumnHeaders(Guid folderGuid)
        {
            virtualListView.Columns.Clear();

            // With an empty list the columns are already cleared when the exception is thrown.
            if (columnsList.Count == 0)
            {
                throw new InstanceControlExeption("in ChangeColumnHeaders", InstanceControlExeption.ReasonID.MissingColumnHeaders);
            }

            if (columnsList[0] is string)
            {
                //dynamics requested columns
                InColumnListStrings(folderGuid);
            }
            else 
            {
                InColumnListColumnHeaders(folderGuid);
            }
            // Setting PosScrollH raises HScrollMove; the last column is then stretched to fill the
            // client width and maxItemWidth restarts from the first column's width.
            virtualListView.PosScrollH = 0;
            virtualListView.ChangeLastColumnWidth();
            maxItemWidth = virtualListView.Columns[0].Width;
            headerControl.PaintHeader();
        }

        /// <summary>
        /// A cached array for the folder is added as is; otherwise the ColumnHeader objects from
        /// columnsList are copied into a new array, added and cached under the Guid.
        /// </summary>
        private void InColumnListColumnHeaders(Guid guidFolder)
        {
            //not from dyn, directly - build and add columns to hash table
            if(columnsTable.ContainsKey(guidFolder))
            {
                virtualListView.Columns.AddRange((System.Windows.Forms.ColumnHeader[])columnsTable[guidFolder]);
                return;
            }

            System.Windows.Forms.ColumnHeader[] columns = new System.Windows.Forms.ColumnHeader[columnsList.Count];
            int indexCol = 0;
            foreach(System.Windows.Forms.ColumnHeader col in columnsList)
            {
                columns[indexCol] = col;
                indexCol++;
            }
            virtualListView.Columns.AddRange(columns);
            columnsTable.Add(guidFolder, columns);
        }

        /// <summary>
        /// Width is the largest of the padded header text width, a 100 pixel minimum and the padded
        /// width of row 0's cached value, with OffsetIcons added to row 0's value in the first
        /// column. Example: header 40, row 0 value 150, OffsetIcons 20 gives 170 in column 0 and
        /// 150 in any other column; with row 0 not cached a 40 pixel header gets 100.
        /// </summary>
        private void InColumnListStrings(Guid guidFolder)
        {
            int minHeaderWidth = 100;
            // if not already created - build columns
            if (columnsTable.ContainsKey(guidFolder))
            {
                System.Windows.Forms.ColumnHeader[] headers = (System.Windows.Forms.ColumnHeader[])columnsTable[guidFolder];
                virtualListView.Columns.AddRange(headers);
                return;
            }

            System.Windows.Forms.ColumnHeader[] tmpColumns = new System.Windows.Forms.ColumnHeader[columnsList.Count];
            int ix = 0;
            // headers from dynamics: just strings of the name
            foreach (string col in columnsList)
            {
                tmpColumns[ix] = new System.Windows.Forms.ColumnHeader();
                tmpColumns[ix].Text = col;
                string firstRowText = GetValueFromCache(0,ix);
                int dynamicsHeaderLength = (firstRowText == null) ? 0 : ((ix == 0) ? ColumnNameWidth(firstRowText) + this.HeaderControl.OffsetIcons : ColumnNameWidth(firstRowText));
                int headerLength = ColumnNameWidth(col);
                int maxLength = (headerLength > minHeaderWidth) ? headerLength : minHeaderWidth;
                tmpColumns[ix].Width = (dynamicsHeaderLength > maxLength) ? dynamicsHeaderLength : maxLength;
                ix++;
            }
            virtualListView.Columns.AddRange(tmpColumns);
            // Cached widths come from whatever row 0 held the first time the folder was shown and
            // are not remeasured later.
            columnsTable.Add(guidFolder, tmpColumns);
        }
        // events (for querying base)
        public event System.EventHandler OnNewCacheData;
        #region Event OnAfterEditLabel Handling

        /// <summary>
        /// Raised when the edit box loses focus with non-empty text; the cache is not updated here,
        /// so a handler has to do it.
        /// </summary>
        public event System.Windows.Forms.LabelEditEventHandler OnAfterEditLabel;
        #endregion

        /// <summary>
        /// Adds 10 pixels of padding and rounds the result. A new Graphics is created on every call
        /// and is disposed after measuring.
        /// </summary>
        int ColumnNameWidth(string strName)
        {
            using (System.Drawing.Graphics gm = CreateGraphics())
            {
                return (int)Math.Round(gm.MeasureString(strName, Font).Width + 10);
            }
        }

        /// <summary>
        /// No padding is added, and the caller's Graphics is used, here the row bitmap's.
        /// </summary>
        public int ItemNameWidth(System.Drawing.Graphics g, string strName)
        {
            return (int)Math.Round(g.MeasureString(strName, Font).Width);
        }

        /// <summary>
        /// Unlike SetSubvalueInCache, a missing row is not checked: the cast yields null and the
        /// assignment to element 0 throws.
        /// </summary>
        private void SetValueInCache(int iItem, string newText)
        {
            string[] tmpSubItems = (string[])virtualCache[iItem];
            tmpSubItems[0] = newText;
            virtualCache[iItem] = tmpSubItems;
        }


        /// <summary>
        /// Copies the list view's current columns into a new array in display order.
        /// </summary>
        private System.Windows.Forms.ColumnHeader[] GetCurrentHeaders()
        {
            System.Windows.Forms.ColumnHeader[] columns = new System.Windows.Forms.ColumnHeader[virtualListView.Columns.Count];
            int indexCol = 0;
            foreach (System.Windows.Forms.ColumnHeader col in virtualListView.Columns)
            {
                columns[indexCol] = col;
                indexCol++;
            }
            return columns;
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Draw items and cache hints are handled here before the base sees them; custom draw
            // and drag notifications are swallowed.
            WindowsMessages msg = (WindowsMessages)m.Msg;

            switch (msg)
            {
                case WindowsMessages.WM_DRAWITEM:
                    structDRAWITEM = (User32.DRAWITEMSTRUCT)m.GetLParam(typeof(User32.DRAWITEMSTRUCT));
                    User32.DrawItemTypes iCtlType = structDRAWITEM.CtlType;
                    // we are only interested in our own custom drawing
                    if (iCtlType == User32.DrawItemTypes.ODT_LISTVIEW)
                    {
                        // With an empty cache no row is painted, and the message still reaches the
                        // base.
                        if (virtualCache.Count > 0)
                        {
                            DrawItem(structDRAWITEM);
                        }
                    }
                    break;
                case WindowsMessages.WM_NOTIFY:
                    structHDR = (NMHDR)m.GetLParam(typeof(NMHDR));
                    switch (structHDR.codeNotify)
                    {
                        case MessageConstants.LVN_ENDLABELEDIT:
                            break;
                        case MessageConstants.LVN_BEGINLABELEDIT:
                            break;
                        case MessageConstants.NM_CUSTOMDRAW:
                            // rows are owner drawn, the base gets no custom draw notification
                            return;
                        case MessageConstants.LVN_ODCACHEHINT:		// new range in visible portion has been hinted at
                            structCACHEINT = (NMLVCACHEHINT)m.GetLParam(typeof(NMLVCACHEHINT));
                            // Stored before the cache check so OnNewCacheData subscribers can read
                            // the hinted range.
                            cacheStart = (int)structCACHEINT.iFrom;
                            cacheEnd = (int)structCACHEINT.iTo;
                            GetRowsFromCache(structCACHEINT.iFrom, structCACHEINT.iTo);
                            break;
                        // Left and right drags raise the same OnBeginDragEvent with the item index
                        // and action point; neither reaches the base.
                        case MessageConstants.LVN_BEGINDRAG:
                            structNMLISTVIEW = (NMLISTVIEW)m.GetLParam(typeof(NMLISTVIEW));
                            if (OnBeginDragEvent != null)
                            {
                                BeginDragEventArgs args = new BeginDragEventArgs(structNMLISTVIEW.iItem, new System.Drawing.Point(structNMLISTVIEW.ptAction.X, structNMLISTVIEW.ptAction.Y));
                                OnBeginDragEvent(this, args);
                            }
                            return;
                        case MessageConstants.LVN_BEGINRDRAG:
                            structNMLISTVIEW = (NMLISTVIEW)m.GetLParam(typeof(NMLISTVIEW));
                            if (OnBeginDragEvent != null)
                            {
                                BeginDragEventArgs args = new BeginDragEventArgs(structNMLISTVIEW.iItem, new System.Drawing.Point(structNMLISTVIEW.ptAction.X, structNMLISTVIEW.ptAction.Y));
                                OnBeginDragEvent(this, args);
                            }
                            return;
                    }
                    break;
            }
            // Reached by every message except custom draw and drag notifications, including draw
            // items that were painted here.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Draws a bottom line across the row image and one vertical line per column, white on
        /// selected rows and light gray otherwise. Example with OffsetIcons 20 and widths 100 and
        /// 80: lines at x 18 and 98; the right edge of the last column gets none.
        /// </summary>
        private void DrawItemLines(System.Drawing.Image rowImage, bool bSelected)
        {
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(rowImage);
            colorLineItem = (bSelected) ? System.Drawing.Color.White : System.Drawing.Color.LightGray;
            // line below
            System.Drawing.Pen dash = new System.Drawing.Pen(colorLineItem, (float)1);
            g.DrawLine(dash, 0, rowImage.Height - 1, rowImage.Width, rowImage.Height - 1);
            // lines to the right
            float posX = 0;
            // The first line is drawn 2 pixels left of the text offset. Later lines go 2 pixels
            // left of each column's right edge.
            float offsetPosX = (imageListControl == null) ? 0 : (float)(headerControl.OffsetIcons - 2);
            for (int i = 0; i < virtualListView.Columns.Count; i++)
            {
                int width = virtualListView.Columns[i].Width;
                g.DrawLine(dash, offsetPosX, 0, offsetPosX, rowImage.Height);
                posX += width;
                offsetPosX = posX - 2;
            }
            dash.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Only grows while rows draw, holding the widest measured item text; the first column
        /// includes the icon offset. ChangeColumnHeaders resets it.
        /// </summary>
        int maxItemWidth;
        public int MaxItemWidth
        {
            get
            {
                return maxItemWidth;
            }
        }

        /// <summary>
        /// Height of the last row rectangle drawn; 0 until a row has been painted.
        /// </summary>
        int rowHeight;
        public int RowHeight
        {
            get
            {
                return rowHeight;
            }
        }

        System.Drawing.Color backColorItem;
        /// <summary>
        /// Shared with DrawItemInMemory; each SetBackColorAndBrush call disposes the previous brush
        /// and creates a new one.
        /// </summary>
        System.Drawing.Brush brushItem;
        /// <summary>
        /// Unselected rows use backColorLV on even indices and oddRowsColor on odd, so row 3 gets
        /// oddRowsColor; both default to the same color. Selected rows get SelectedRowsColor with
        /// text in backColorLV while the control contains focus, else selectedLostFocusColor with
        /// black text.
        /// </summary>
        private void SetBackColorAndBrush(int iIndex, bool bSecleted)
        {
            //	determine background color to draw with
            backColorItem = (bSecleted) ? selectedLostFocusColor : ((iIndex % 2 == 0) ? backColorLV : oddRowsColor);
            // determine if listview has the focus
            bool hasListViewFocused = ( ContainsFocus ) ? true : false;
            // determine brush to draw text, when control has the focus
            if (brushItem != null) brushItem.Dispose();
            brushItem = (bSecleted && hasListViewFocused) ? new System.Drawing.SolidBrush(backColorLV) : new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            // if selected and has control focus, use selectedRowsColor, else changed backColorlv
            backColorItem = (bSecleted && hasListViewFocused) ? SelectedRowsColor : backColorItem;
        }

        /// <summary>
        /// Paints one row: records focus, fills the background, draws the icon and optional grid,
        /// then each column's text at y 2, truncated with an ellipsis when wider than its column.
        /// </summary>
        private void DrawItemInMemory(System.Drawing.Image rowImage, User32.DRAWITEMSTRUCT drawItemStruct)
        {
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(rowImage);
            bool bSecleted = ((ODS_State.SELECTED & drawItemStruct.itemState) != 0) ? true : false;
            bool bFocused = ((ODS_State.FOCUS & drawItemStruct.itemState) != 0);
            int currentIndex = drawItemStruct.itemID;
            if (bFocused)
            {
                focusedIndex = currentIndex;
                focusedDRAWITEM = drawItemStruct;
            }
            //	determine background color to draw with
            SetBackColorAndBrush(currentIndex, bSecleted);
            using (System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(backColorItem))
            {
                g.FillRectangle(backBrush, 0, 0, rowImage.Width, rowImage.Height);
            }
            //	 draw the item	
            //	icon
            int subIndex = (hashIconTable.ContainsKey(currentIndex)) ? (int)hashIconTable[currentIndex] : -1;
            // -1 marks a row without an entry in hashIconTable, which falls back to iconDefault.
            if (subIndex == -1)
                g.DrawIcon(iconDefault, 2, 1);
            else
                g.DrawImage(imageListControl.Images[subIndex], 2, 0);
            //  draw grid lines if requested
            if (drawGrid) DrawItemLines(rowImage, bSecleted);
            //	columns
            float posX = 0;
            // First column text starts after the icon area; later columns start at the running sum
            // of column widths.
            float offsetPosX = (imageListControl == null) ? 0 : headerControl.OffsetIcons;
            for (int jx = 0; jx < virtualListView.Columns.Count; jx++)
            {
                string strText = GetValueFromCache(currentIndex, jx);
                int columnWidth = virtualListView.Columns[jx].Width;

                int itemWidth = (jx == 0) ? 
                    ItemNameWidth(g, strText) + headerControl.OffsetIcons : ItemNameWidth(g, strText);
                maxItemWidth = (maxItemWidth > itemWidth) ? maxItemWidth : itemWidth;
                // use 3-dot string, if item is too long
                if(itemWidth > columnWidth)
                    strText = (jx == 0) ? 
                    Item3dotString(g, columnWidth - headerControl.OffsetIcons, strText) : Item3dotString(g, columnWidth, strText);
                g.DrawString(strText, fontRows, brushItem, offsetPosX, 2);
                posX += columnWidth;
                offsetPosX = posX;
            }
            g.Dispose();
        }

        /// <summary>
        /// Returns strItem unchanged when it fits. Otherwise it appends " ..." and repeatedly
        /// removes the character just before that suffix, so "ABCDEFG ..." becomes "ABCDEF ...",
        /// until the text fits or fewer than four characters remain, when "..." is returned.
        /// Measuring uses the control's Font.
        /// </summary>
        public string Item3dotString(System.Drawing.Graphics g, int colWidth, string strItem)
        {
            string tString = strItem + " ...";
            System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            sf.FormatFlags = System.Drawing.StringFormatFlags.FitBlackBox;

            System.Drawing.SizeF sz1 = g.MeasureString(strItem, this.Font);
            System.Drawing.SizeF sz2 = g.MeasureString(tString, this.Font);

            if (sz1.Width > colWidth)
            {
                while (sz2.Width > colWidth)
                {
                    if (tString.Length >= 4)
                        tString = tString.Remove(tString.Length - 4, 1);
                    else
                        return "...";
                    sz2 = g.MeasureString(tString, this.Font);
                }
                return tString;
            }
            else
            {
                return strItem;
            }
        }

        private void DrawItem(User32.DRAWITEMSTRUCT drawItemStruct)
        {
            // horizontal scrolling -> handles this nicely, too
            int posX = drawItemStruct.rcItem.Left;
            // rcItem.Left is the negative scroll offset: scrolled 50 pixels it is -50, making
            // PosScrollH 50; HScrollMove is raised only when the value changes.
            if (posX != -virtualListView.PosScrollH)
            {
                virtualListView.PosScrollH = -posX;
            }

            // This Graphics and the bitmap are disposed after the copy. Each paint allocates a new bitmap of
            // the full row size.
            System.Drawing.Graphics gr = System.Drawing.Graphics.FromHdcInternal(drawItemStruct.hDC);
            System.Drawing.Rectangle rc = drawItemStruct.rcItem.ToRectangle();
            // Recorded on every paint and exposed through RowHeight.
            rowHeight = rc.Height;
            System.Drawing.Image rowImage = new System.Drawing.Bitmap(rc.Width, rc.Height);
            DrawItemInMemory(rowImage, drawItemStruct);
            gr.DrawImage(rowImage, rc);
            rowImage.Dispose();
            gr.Dispose();
        }

        /// <summary>
        /// Shows the edit box over the first column of the last focused row. X is OffsetIcons minus
        /// the scroll offset, or 1 once scrolled past it: OffsetIcons 20 with PosScrollH 5 gives
        /// 15, with 30 gives 1. Y adds the header height because the header is docked above the
        /// list view.
        /// </summary>
        public void EditLabel()
        {
            int currentIndex = focusedDRAWITEM.itemID;
            int posX = ((headerControl.OffsetIcons) > virtualListView.PosScrollH) ? headerControl.OffsetIcons - virtualListView.PosScrollH : 1;
            string itemText = GetValueFromCache(currentIndex, 0);
            int itemWidth = ColumnNameWidth(itemText);
            // The text width is capped at the control width minus 2.
            itemWidth = (itemWidth < Size.Width) ? itemWidth : Size.Width - 2;
            textEditBox.Size = new System.Drawing.Size(itemWidth, focusedDRAWITEM.rcItem.Bottom - focusedDRAWITEM.rcItem.Top);

            textEditBox.Location = new System.Drawing.Point(posX, focusedDRAWITEM.rcItem.Top + 2 + headerControl.Size.Height);
            textEditBox.Text = itemText;
            textEditBox.Visible = true;
            textEditBox.BringToFront();
            textEditBox.Focus();
            textEditBox.SelectAll();
        }

        #region Event OnSortEvent Handling

        public event SortEventHandler OnSortingEvent;

        /// <summary>
        /// Forwards the header's sort events unchanged, with the header as sender.
        /// </summary>
        private void OnSortMethod(object sender, SortEventArgs e)
        {
            if (null != OnSortingEvent)
            {
                OnSortingEvent(sender, e);
            }

        }
        #endregion

        private void textEditBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            char key = e.KeyChar;
            if (key == (char)System.Windows.Forms.Keys.Return)
            {
                // Moving focus to the list view fires the box's LostFocus, which commits the edit.
                virtualListView.Focus();
            }
        }

        private void textEditBox_LostFocus(object sender, System.EventArgs e)
        {
            // When the box was already hidden, as SendTextBoxToBack does on scroll or key up,
            // nothing is raised and the edit is dropped.
            if (textEditBox.Visible)
            {
                textEditBox.Visible = false;
                System.Windows.Forms.LabelEditEventArgs itemText = new System.Windows.Forms.LabelEditEventArgs(focusedIndex, textEditBox.Text);
                // Empty text is discarded without notifying.
                if (OnAfterEditLabel != null && textEditBox.Text.Length > 0) OnAfterEditLabel(this, itemText);
            }
        }
    }

    /// <summary>
    /// Carries the dragged item index and the action point from the list view's drag notification.
    /// </summary>
    public class BeginDragEventArgs : EventArgs
    {
        int indexItem;
        System.Drawing.Point mousePoint;


        public BeginDragEventArgs(int indexItem, System.Drawing.Point mPoint)
        {
            this.indexItem = indexItem;
            this.mousePoint = mPoint;
        }

        public int IndexItem
        {
            get { return indexItem; }
        }

        public System.Drawing.Point MousePoint
        {
            get { return mousePoint; }
        }
    }

	/// <summary>
	/// Carries a ReasonID alongside the message; ToString appends it to the base text.
	/// </summary>
	public class InstanceControlExeption : Exception
	{
		private ReasonID instaceControlReason;
		public ReasonID InstaceControlReason
		{
			get
			{
				return instaceControlReason;
			}
			set
			{
				instaceControlReason = value;
			}
		}
		
		public InstanceControlExeption(ReasonID reason)
		{
			instaceControlReason = reason;
		}

		public InstanceControlExeption(string message, ReasonID reason) : base(message)
		{
			instaceControlReason = reason;
		}

		public InstanceControlExeption(string message, Exception innerException, ReasonID reason) : base(message, innerException)
		{
			instaceControlReason = reason;
		}

		public override string ToString()
		{
			return base.ToString() + " ReasonID: " + instaceControlReason.ToString();
		}

		public enum ReasonID
		{
			/// <summary>
			/// Thrown by ChangeColumnHeaders when ColumnsList is empty.
			/// </summary>
			MissingColumnHeaders,
		}
	}

}
