// Stands in for the Syncfusion control library (no registry serves it): the base of combo boxes
// whose list is a control of the derived class's choosing (CreateListControl). It shows an edit box
// with a drop-down button and opens the list in a PopupHost below it, or, with the Simple style,
// keeps the list open under the edit box. The selection follows a bound DataSource's position and
// moves it.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public abstract class ComboBoxBaseDataBound : Control
    {
        readonly TextBox m_Edit;
        readonly DropButton m_Button;
        readonly ObjectCollection m_Items;
        ComboBoxStyle m_Style = ComboBoxStyle.DropDown;
        bool m_IntegralHeight = true;
        object m_DataSource;
        PopupHost m_Popup;

        protected ComboBoxBaseDataBound()
        {
            m_Edit = new TextBox { BorderStyle = BorderStyle.Fixed3D };
            m_Edit.KeyDown += EditKeyDown;
            m_Button = new DropButton();
            m_Button.MouseDown += (s, e) => DroppedDown = !DroppedDown;
            ListControl = CreateListControl();
            InitListControl(ListControl);
            ListControl.SelectedValueChanged += ListSelectionChanged;
            ListControl.MouseUp += ListMouseUp;
            ListControl.Visible = false;
            m_Items = new ObjectCollection(this);
            Controls.Add(m_Edit);
            Controls.Add(m_Button);
            Controls.Add(ListControl);
            SetBounds(0, 0, 121, EditPortionHeight);
        }

        public event EventHandler DropDownStyleChanged;

        /// <summary>The control that shows the list.</summary>
        [Browsable(false)]
        public ListControl ListControl { get; }

        /// <summary>The items of the list (the list control must be a ListBox).</summary>
        public virtual ObjectCollection Items => m_Items;

        public virtual bool IntegralHeight
        {
            get => m_IntegralHeight;
            set => m_IntegralHeight = value;
        }

        /// <summary>The most items the open list shows at once.</summary>
        public int MaxDropDownItems { get; set; } = 8;

        public ComboBoxStyle DropDownStyle
        {
            get => m_Style;
            set
            {
                if (m_Style != value)
                {
                    DroppedDown = false;
                    m_Style = value;
                    OnDropDownStyleChanged(EventArgs.Empty);
                }
            }
        }

        public int SelectedIndex
        {
            get => ListControl.SelectedIndex;
            set => ListControl.SelectedIndex = value;
        }

        public override string Text
        {
            get => m_Edit.Text;
            set => m_Edit.Text = value;
        }

        /// <summary>The list the items come from; the selection follows its position.</summary>
        public object DataSource
        {
            get => m_DataSource;
            set
            {
                if (DataManager != null)
                {
                    DataManager.PositionChanged -= DataManagerPositionChanged;
                }
                m_DataSource = value;
                ListControl.DataSource = value;
                if (DataManager != null)
                {
                    DataManager.PositionChanged += DataManagerPositionChanged;
                }
            }
        }

        /// <summary>The position of the bound DataSource; null when none is bound.</summary>
        protected CurrencyManager DataManager => m_DataSource == null ? null : BindingContext?[m_DataSource] as CurrencyManager;

        public bool DroppedDown
        {
            get => m_Popup != null && m_Popup.Visible;
            set
            {
                if (value == DroppedDown || m_Style == ComboBoxStyle.Simple)
                {
                    return;
                }
                if (value)
                {
                    OpenPopup();
                }
                else
                {
                    ClosePopup();
                }
            }
        }

        /// <summary>The height of the edit box.</summary>
        public int EditPortionHeight => m_Edit.PreferredHeight;

        protected abstract ListControl CreateListControl();

        protected virtual void InitListControl(ListControl listControl)
        {
        }

        public abstract int FindString(string s);

        public abstract int FindString(string s, int startIndex);

        public abstract int FindStringExact(string s);

        public abstract int FindStringExact(string s, int startIndex);

        /// <summary>Where the list lies under the edit box (Simple style) in a control
        /// <paramref name="height"/> high.</summary>
        protected Rectangle GetEmbeddedChildBounds(int height)
        {
            int top = EditPortionHeight + 1;
            return new Rectangle(0, top, Width, Math.Max(0, height - top));
        }

        /// <summary>The height of the list's border (all but its client area).</summary>
        protected int GetListNCHeight()
        {
            return ListControl.Height - ListControl.ClientSize.Height;
        }

        /// <summary>The list is about to open; it is sized already by the derived class.</summary>
        protected virtual void OnBeforePopup()
        {
        }

        protected virtual void OnPopupClosed()
        {
        }

        protected virtual void OnDataManagerPositionChanged()
        {
        }

        protected virtual void OnDropDownStyleChanged(EventArgs e)
        {
            m_Edit.ReadOnly = m_Style == ComboBoxStyle.DropDownList;
            ListControl.Visible = m_Style == ComboBoxStyle.Simple;
            m_Button.Visible = m_Style != ComboBoxStyle.Simple;
            SetBounds(Left, Top, Width, m_Style == ComboBoxStyle.Simple ? Math.Max(Height, EditPortionHeight * 5) : EditPortionHeight);
            PerformLayout();
            DropDownStyleChanged?.Invoke(this, e);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (m_Style != ComboBoxStyle.Simple && m_Edit != null)
            {
                height = EditPortionHeight;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int edit = EditPortionHeight;
            int button = m_Style == ComboBoxStyle.Simple ? 0 : SystemInformation.VerticalScrollBarWidth;
            m_Edit.Bounds = new Rectangle(0, 0, Math.Max(0, Width - button), edit);
            m_Button.Bounds = new Rectangle(Width - button, 0, button, edit);
            if (m_Style == ComboBoxStyle.Simple && ListControl.Parent == this)
            {
                ListControl.Bounds = GetEmbeddedChildBounds(Height);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Popup != null)
            {
                ClosePopup();
                m_Popup.Dispose();
                m_Popup = null;
            }
            base.Dispose(disposing);
        }

        void OpenPopup()
        {
            if (m_Popup == null)
            {
                m_Popup = new PopupHost();
                m_Popup.Deactivate += (s, e) => ClosePopup();
            }
            Controls.Remove(ListControl);
            ListControl.Width = Width;
            ListControl.Visible = true;
            OnBeforePopup();
            m_Popup.Controls.Add(ListControl);
            ListControl.Location = Point.Empty;
            m_Popup.Bounds = new Rectangle(PointToScreen(new Point(0, Height)), ListControl.Size);
            m_Popup.Show();
        }

        void ClosePopup()
        {
            if (m_Popup == null || !m_Popup.Visible)
            {
                return;
            }
            m_Popup.Hide();
            m_Popup.Controls.Remove(ListControl);
            ListControl.Visible = false;
            Controls.Add(ListControl);
            OnPopupClosed();
        }

        void ListSelectionChanged(object sender, EventArgs e)
        {
            int index = ListControl.SelectedIndex;
            m_Edit.Text = index >= 0 && ListControl is ListBox list ? list.GetItemText(list.Items[index]) : string.Empty;
            if (DataManager != null && index >= 0 && DataManager.Position != index)
            {
                DataManager.Position = index;
            }
        }

        void ListMouseUp(object sender, MouseEventArgs e)
        {
            if (DroppedDown && ListControl is ListBox list)
            {
                int index = list.IndexFromPoint(e.Location);
                if (index >= 0)
                {
                    SelectedIndex = index;
                }
                ClosePopup();
            }
        }

        void EditKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter)
            {
                DroppedDown = false;
            }
            else if (e.KeyCode == Keys.Down && e.Alt)
            {
                DroppedDown = true;
            }
            else if ((e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) && ListControl is ListBox list && list.Items.Count > 0)
            {
                SelectedIndex = Math.Max(0, Math.Min(list.Items.Count - 1, SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1)));
                e.Handled = true;
            }
        }

        void DataManagerPositionChanged(object sender, EventArgs e)
        {
            OnDataManagerPositionChanged();
        }

        sealed class DropButton : Control
        {
            public DropButton()
            {
                SetStyle(ControlStyles.Selectable, false);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                ControlPaint.DrawComboButton(e.Graphics, ClientRectangle, Enabled ? ButtonState.Normal : ButtonState.Inactive);
                base.OnPaint(e);
            }
        }

        /// <summary>The items of the list, kept by its ListBox.</summary>
        public class ObjectCollection : IList
        {
            readonly ComboBoxBaseDataBound m_Owner;

            public ObjectCollection(ComboBoxBaseDataBound owner)
            {
                m_Owner = owner;
            }

            IList Items => (m_Owner.ListControl as ListBox)?.Items
                ?? throw new NotSupportedException("The combo box's list control keeps no items of its own.");

            public object this[int index] { get => Items[index]; set => Items[index] = value; }

            public int Count => Items.Count;

            public bool IsReadOnly => Items.IsReadOnly;

            public bool IsFixedSize => Items.IsFixedSize;

            public object SyncRoot => Items.SyncRoot;

            public bool IsSynchronized => Items.IsSynchronized;

            public int Add(object item) => Items.Add(item);

            public void AddRange(object[] items)
            {
                foreach (object item in items)
                {
                    Items.Add(item);
                }
            }

            public void Insert(int index, object item) => Items.Insert(index, item);

            public void Remove(object item) => Items.Remove(item);

            public void RemoveAt(int index) => Items.RemoveAt(index);

            public void Clear() => Items.Clear();

            public bool Contains(object item) => Items.Contains(item);

            public int IndexOf(object item) => Items.IndexOf(item);

            public void CopyTo(Array array, int index) => Items.CopyTo(array, index);

            public IEnumerator GetEnumerator() => Items.GetEnumerator();
        }
    }
}
