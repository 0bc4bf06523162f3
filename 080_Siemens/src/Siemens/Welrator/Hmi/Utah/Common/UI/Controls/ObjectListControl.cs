/*
 * Shows a multi-selection list above a read-only info box: sweeping the mouse down the list
 * extends a contiguous selection that starts at the first item, sweeping up shrinks it, and the
 * info box shows the selected count through a format string. Assigning Names refills the list,
 * sizes the control to fit its items within DefaultSize, and selects the first item. UndoControlEx
 * loads undoable or redoable units from an undo manager in AttatchUndomanger. A mouse-up then
 * picks one, hides the control, passes the unit to XDoTo between the started and finished events,
 * and clears all attached state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.Spin;

// Resolving ambiguity between System.Drawing.Color and Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors 
using Color = System.Drawing.Color;
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// Multi-selection list control with description text box below.
    /// </summary>
    public class ObjectListControl : NonFocusControl
    {
        private System.ComponentModel.Container components = null;
        protected Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox InfoBox;
        protected Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox ObjectList;

        protected object selectedObject = null;
        /// <summary>
        /// Composite format whose {0} receives the number of selected items; when it is null the
        /// info box is left empty.
        /// </summary>
        protected string infoFormat = null;
        protected object[] names = null;
        public Size DefaultSize { get { return defaultSize; } set { defaultSize = value; } }
        /// <summary>
        /// Index of the last item the mouse swept to; -1 means none, so the first sweep selects
        /// from item 0.
        /// </summary>
        protected int oldSelectedItem = -1;
        /// <summary>
        /// Caps the height and sets the minimum width used by RecalcSize.
        /// </summary>
        protected Size defaultSize = new Size(250, 150);

        /// <summary>
        /// Item selected
        /// </summary>
        public object SelectedObject { get { return selectedObject; } }
        /// <summary>
        /// Description string format.
        /// No initialized...
        /// </summary>
        public string InfoFormat { get { return infoFormat; } set { infoFormat = (value != null) ? value : "xxx"; } }
        /// <summary>
        /// Names in list
        /// </summary>
        public object[] Names
        {
            set
            {
                // State is reset before refilling, so a null or empty array leaves both children
                // hidden and nothing selected.
                SuspendLayout();
                names = value;
                ObjectList.Items.Clear();
                oldSelectedItem = -1;
                selectedObject = null;
                InfoBox.Visible = false;
                ObjectList.Visible = false;
                if (names != null && names.Length > 0)
                {
                    InfoBox.Visible = true;
                    ObjectList.Visible = true;
                    ObjectList.Items.AddRange(names);
                    // Sizing runs before selection so the list already has its final height when
                    // item 0 is selected.
                    RecalcSize();
                    ObjectList.SelectedIndex = 0;
                    // A null sender tells the handler to repaint the info box at once.
                    ObjectList_SelectedIndexChanged(null, null);
                    // Selects item 0 while oldSelectedItem stays -1, so a first move to item 3
                    // calls ChangeState(-1, 3, true) and selects items 0 to 3.
                    ChangeState(-1, 0, true);
                    ResumeLayout(true);
                }
                else
                {
                    ResumeLayout(false);
                }
            }
            get { return names; }
        }

        /// <summary>
        /// The default constructor
        /// </summary>
        public ObjectListControl()
        {
            Init();
        }
        /// <summary>
        /// Initialize the control
        /// </summary>
        /// <param name="topLevelControl">True if the control will be used directly as a top-level control (e.g. on a toolbar)</param>
        public ObjectListControl(bool topLevelControl)
            : base(topLevelControl ? //WS_POPUP | WS_BORDER: TopLevel control (e.g. toolbar)
            unchecked((int)0x80800000)
            //WS_CHILD | WS_BORDER
            : 0x40800000)
        {
            Init();
        }
        public void SetAutotestInfoTextBox(string info)
        {
            InfoBox.SetAutotestInfo(info);
        }

        public void SetAutotestIdTextBox(string id)
        {
            InfoBox.SetAutotestId(id);
        }
        /// <summary>
        /// This setter and the next one target the list, not a spin button.
        /// </summary>
        public void SetAutotestInfoSpinButton(string info)
        {
            ObjectList.SetAutotestInfo(info);
        }

        public void SetAutotestIdSpinButton(string id)
        {
            ObjectList.SetAutotestId(id);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Height is the info box height, plus item height times item count, plus padding; width is
        /// the widest item text plus padding, never below DefaultSize.Width. With infoHeight 22,
        /// ItemHeight 13 and padding 8, five items give 22+65+8=95, which is kept. Twenty items
        /// give 290, above 150, so (150-22-8)/13=9 whole items fit and the height becomes 147.
        /// </summary>
        protected void RecalcSize()
        {
            Size size = ClientSize;
            int infoHeight = InfoBox.Size.Height;
            // The list's non-client height, doubled, serves as padding for both height and width.
            int allChildBorders = (ObjectList.Size.Height - ObjectList.ClientSize.Height) * 2;
            size.Width = 0;
            using (Graphics g = CreateGraphics())
            {
                int length = ObjectList.Items.Count;
                SizeF sz = g.MeasureString("test", ObjectList.Font);
                int elemHeight = ObjectList.ItemHeight;
                int fullListHeight = elemHeight * length;
                size.Height = infoHeight + fullListHeight + allChildBorders;
                if (size.Height > DefaultSize.Height)
                {
                    int lstHeight = (DefaultSize.Height - infoHeight - allChildBorders) / ObjectList.ItemHeight;
                    size.Height = infoHeight + elemHeight * lstHeight + allChildBorders;
                    // When the list is trimmed it will scroll, so the default scroll bar width is
                    // added to the width padding.
                    VScrollBar sb = new VScrollBar();
                    allChildBorders += sb.Width;
                }
                for (int i = 0; i < length; i++)
                {
                    sz = g.MeasureString(ObjectList.Items[i].ToString(), ObjectList.Font);
                    if ((int)sz.Width + allChildBorders > size.Width)
                    {
                        size.Width = (int)sz.Width + allChildBorders;
                    }
                }
            }
            if (size.Width < DefaultSize.Width)
            {
                size.Width = DefaultSize.Width;
            }
            // Children are laid out only on a size change: the list fills the top and the info box
            // spans the bottom edge.
            if (size != ClientSize)
            {
                ClientSize = size;
                InfoBox.Left = 0;
                InfoBox.Top = size.Height - infoHeight;
                InfoBox.Width = size.Width;
                ObjectList.Left = 0;
                ObjectList.Top = 0;
                ObjectList.Width = size.Width;
                ObjectList.Height = size.Height - InfoBox.Height;
            }
        }

        protected void ObjectList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (InfoFormat != null)
            {
                // For example, "Undo {0} Action(s)" with three items selected shows "Undo 3
                // Action(s)".
                InfoBox.Text = string.Format(InfoFormat, ObjectList.SelectedItems.Count);
                if (sender == null)
                {
                    InfoBox.Refresh();
                }
            }
            else
            {
                InfoBox.Text = "";
            }
        }

        /// <summary>
        /// The lower bound is exclusive and the upper bound inclusive, so ChangeState(2, 5, true)
        /// sets items 3, 4 and 5.
        /// </summary>
        protected void ChangeState(int from, int to, bool state)
        {
            while (++from <= to)
            {
                ObjectList.SetSelected(from, state);
            }
        }

        protected void ObjectList_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint gives -1 when no item is under the pointer, which is below any old
            // index, so ChangeState(-1, old, false) clears items 0 to old.
            int index = ObjectList.IndexFromPoint(e.X, e.Y);
            if (oldSelectedItem == index)
            {
                return;
            }
            else if (index > oldSelectedItem)
            {
                ChangeState(oldSelectedItem, index, true);
            }
            else
            {
                // Moving up from item 4 to item 1 calls ChangeState(1, 4, false), which clears
                // items 2 to 4 and leaves items 0 and 1 selected.
                ChangeState(index, oldSelectedItem, false);
            }
            oldSelectedItem = index;
        }

        protected void ObjectList_MouseLeave(object sender, EventArgs e)
        {
            bMouseInside = false;
        }

        protected void ObjectList_MouseEnter(object sender, EventArgs e)
        {
            bMouseInside = true;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.InfoBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
            this.ObjectList = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox();
            this.SuspendLayout ();
            this.Font = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.FontMetrics.DefaultFont;
            // 
            // InfoBox
            // 
            this.InfoBox.Location = new System.Drawing.Point(0, 128);
            this.InfoBox.Name = "InfoBox";
            this.InfoBox.ReadOnly = true;
            this.InfoBox.Size = new System.Drawing.Size(150, 22);
            this.InfoBox.TabIndex = 0;
            this.InfoBox.TabStop = false;
            this.InfoBox.Text = "textBox1";
            this.InfoBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ObjectList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            // 
            // ObjectList
            // 
            this.ObjectList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ObjectList.MouseMove += new System.Windows.Forms.MouseEventHandler (this.ObjectList_MouseMove);
            this.ObjectList.MouseEnter += new System.EventHandler (this.ObjectList_MouseEnter);
            this.ObjectList.MouseLeave += new System.EventHandler (this.ObjectList_MouseLeave);
            this.ObjectList.SelectedIndexChanged += new System.EventHandler (this.ObjectList_SelectedIndexChanged);
            this.ObjectList.Name = "ObjectList";
            this.ObjectList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.ObjectList.Size = new System.Drawing.Size(150, 128);
            this.ObjectList.TabIndex = 1;
            this.ObjectList.TabStop = false;
            this.ObjectList.UseTabStops = false;
            this.ObjectList.BackColor = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.WindowDefault;
            // 
            // ObjectListControl
            // 
            this.Controls.AddRange (new System.Windows.Forms.Control[]
            {
                this.ObjectList,
                this.InfoBox});
            this.Name = "ObjectListControl";
            this.ResumeLayout (false);
        }
        #endregion

        private void Init()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // doing everything 
            InitControl();
        }

    }

    /// <summary>
    /// MultiUndo unloaded window control, undo list implementation
    /// </summary>
    public class UndoControlEx : ObjectListControl
    {
        /// <summary>
        /// These four fields are set by AttatchUndomanger and cleared at the end of every mouse-up.
        /// </summary>
        IOleUndoManagerEx undoManagerEx;
        UndoAction action;
        IEvent undoActionStarted;
        IEvent undoActionFinished;
        /// <summary>
        /// Shared instance; after the first call, CreateUndoControlObject ignores topLevelControl
        /// and returns the existing control.
        /// </summary>
        static UndoControlEx undoControlObject;

        public UndoControlEx()
        {
            Init();
        }

        public UndoControlEx(bool topLevelControl)
            : base(topLevelControl)
        {
            Init();
        }

        public static UndoControlEx CreateUndoControlObject (bool topLevelControl)
        {
            if (undoControlObject == null)
            {
                undoControlObject = new UndoControlEx(topLevelControl);
            }
            return undoControlObject;
        }

        /// <summary>
        /// Returns true only when a manager is given and it reports a non-empty last description;
        /// the list is then filled from ArrayXdoable. In every other case the list is cleared and
        /// the result is false, although the manager and events are still stored.
        /// </summary>
        public bool AttatchUndomanger(IOleUndoManagerEx undoManagerEx, UndoAction action, IEvent undoActionStarted, IEvent undoActionFinished)
        {
            this.undoManagerEx = undoManagerEx;
            this.undoActionStarted = undoActionStarted;
            this.undoActionFinished = undoActionFinished;
            if (undoManagerEx != null)
            {
                string description = "";
                this.action = action;
                this.undoManagerEx.GetLastXdoDescription(out description, action);
                if (description.Length > 0)
                {
                    // The list shows the undo or redo units, and the header counts how many of
                    // them are selected.
                    this.InfoFormat = (this.action == UndoAction.Undo ? "Undo {0} Action(s)" : "Redo {0} Action(s)");
                    this.Names = undoManagerEx.ArrayXdoable(this.action);
                    return true;
                }
            }
            // Clear Names array
            this.Names = null;
            return false;
        }

        /// <summary>
        /// This runs after the base Init, so ObjectList already exists when MouseUp is subscribed.
        /// </summary>
        void Init()
        {
            ActivatedByMouse = true;
            DeactiveOnOutSideClick = false;
            ObjectList.MouseUp += new MouseEventHandler(ObjectList_MouseUp);
        }

        void ObjectList_MouseUp(object sender, MouseEventArgs e)
        {
            int index = ObjectList.IndexFromPoint(e.X, e.Y);
            // A release outside any item gives -1 and clears the choice, so no undo or redo runs.
            if (-1 != index)
            {
                selectedObject = ObjectList.Items[index];
            }
            else
            {
                selectedObject = null;
            }
            //Hide List
            IOleUndoUnit undounit = null;
            if (undoManagerEx != null)
            {
                if (SelectedObject != null)
                {
                    // Items that do not implement IOleUndoUnit leave undounit null, and nothing is
                    // executed.
                    undounit = SelectedObject as IOleUndoUnit;
                }
            }
            // A popup container is asked to hide its popup. Any other parent is hidden along with
            // this control.
            if(this.Parent != null)
            {
                if (this.Parent is PopupControlContainer)
                {
                    ((PopupControlContainer)this.Parent).HidePopup();
                }
                else 
                {
                    this.Hide();
                    this.Parent.Visible = false;
                }
            }
            else 
            {
                this.Hide();
            }
            // The started and finished events wrap XDoTo only when a unit was chosen and a manager
            // is attached.
            if (undounit != null && undoManagerEx != null)
            {
                //Fire undo action started event
                if (undoActionStarted != null)
                    undoActionStarted.Targets.Invoke(this, new EventArgs());
                //Do the Undo/Redo
                undoManagerEx.XDoTo(undounit, action);
                //Fire the undo action finished event
                if (undoActionFinished != null)
                    undoActionFinished.Targets.Invoke(this, new EventArgs());
            }
            //Clear the list
            this.Names = null;
            //Clear the undo manager
            this.undoManagerEx = null;
            // Because the events are dropped along with the manager, each use needs a new
            // AttatchUndomanger call; until then a mouse-up only hides the control.
            this.undoActionStarted = null;
            this.undoActionFinished = null;
        }
    }

}
