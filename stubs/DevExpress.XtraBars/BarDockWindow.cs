// Stands in for the DevExpress control library (no registry serves it): a window of a bar manager that
// docks like a bar and holds a control: docked at a side of the form (in a docked window control) or
// floating (in a floating form), with a caption, its sizes in both states, and inner windows shown as tabs.
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars.Objects;
namespace DevExpress.XtraBars
{
    public class BarDockWindow : Panel, Utils.IDockableObject
    {
        // The docked or floating control the window is shown in.
        internal CustomControl barControl;
        internal Size floatSize = new Size(200, 200);
        internal Point floatLocation = Point.Empty;
        private BarDockStyle dockStyle = BarDockStyle.Left;
        private BarDockStyle lastDockedStyle = BarDockStyle.Left;
        private int lockUpdate;
        private int selectedInnerWindowIndex;
        private string dockCaption;

        public event EventHandler Loaded;

        public BarManager Manager { get; set; }

        public Control Control { get; set; }

        // Called once the manager's layout is read back.
        public virtual void OnLoaded()
        {
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        public string DockCaption
        {
            get { return dockCaption ?? Text; }
            set { dockCaption = value; }
        }

        // Closed by the user: left out of the bar manager's lists until shown again.
        public bool Hidden { get; private set; }


        public bool IsDesignMode
        {
            get { return Site != null && Site.DesignMode; }
        }

        public BarDockStyle DockStyle
        {
            get { return dockStyle; }
            set
            {
                if (dockStyle == value) return;
                if (value != BarDockStyle.None) lastDockedStyle = value;
                dockStyle = value;
            }
        }

        public Size DockedSize { get; set; } = new Size(200, 200);

        public Size FloatSize
        {
            get { return floatSize; }
            set { floatSize = value; }
        }

        public Point FloatLocation
        {
            get { return floatLocation; }
            set { floatLocation = value; }
        }

        public BarItemBorderStyle DockedBorderStyle { get; set; } = BarItemBorderStyle.Single;

        public Color DockedBorderColor { get; set; } = SystemColors.ControlDark;

        // The windows shown as tabs of this one; the selected one is in front.
        public ArrayList InnerWindows { get; } = new ArrayList();

        public int SelectedInnerWindowIndex
        {
            get { return selectedInnerWindowIndex; }
            set
            {
                if (value < 0 || value >= InnerWindows.Count || value == selectedInnerWindowIndex) return;
                selectedInnerWindowIndex = value;
                SelectedInnerWindow.BringToFront();
                if (barControl != null) barControl.LayoutChanged();
            }
        }

        public BarDockWindow SelectedInnerWindow
        {
            get { return selectedInnerWindowIndex < InnerWindows.Count ? (BarDockWindow)InnerWindows[selectedInnerWindowIndex] : null; }
        }

        public int DockRow { get; set; } = -1;

        public int DockCol { get; set; } = -1;

        public int Offset { get; set; }

        // The dock control at the window's side, or null while it floats.
        public BarDockControl DockControl
        {
            get { return Manager == null || DockStyle == BarDockStyle.None ? null : Manager.DockControls[DockStyle]; }
        }

        public bool IsVisible
        {
            get { return Visible && !Hidden; }
            set
            {
                Hidden = !value;
                Visible = value;
            }
        }

        // A dock window shares its row with others.
        public bool UseWholeRow
        {
            get { return false; }
        }

        public bool CanUseSameRowAs(Utils.IDockableObject dockObject)
        {
            return !dockObject.UseWholeRow;
        }

        public void MakeDocking(BarDockControl dockControl, bool updateLayout)
        {
            if (dockControl == null) return;
            DockStyle = dockControl.DockStyle;
            dockControl.AddDockable(this, DockRow, DockCol);
            if (updateLayout) dockControl.DockRowChanged(dockControl.RowByDockable(this));
        }

        // Records the row and column the window ended up in.
        public void ApplyDockRowCol()
        {
            BarDockControl dockControl = DockControl;
            Docking.DockRow row = dockControl == null ? null : dockControl.RowByDockable(this);
            if (row == null) return;
            DockRow = dockControl.Rows.IndexOf(row);
            DockCol = row.IndexOf(this);
        }

        // Docks a window that became visible; undocks one that was hidden.
        void Utils.IDockableObject.VisibleChanged()
        {
            BarDockControl dockControl = DockControl;
            if (dockControl == null) return;
            if (IsVisible) MakeDocking(dockControl, true);
            else dockControl.RemoveDockable(this, true, false);
        }

        // Floats a docked window, or docks a floating one back at the side it had.
        public void SwitchDockStyle()
        {
            BarDockControl dockControl = DockControl;
            if (dockControl != null)
            {
                dockControl.RemoveDockable(this, true, false);
                DockStyle = BarDockStyle.None;
            }
            else
            {
                DockStyle = lastDockedStyle;
                MakeDocking(DockControl, true);
            }
        }

        public void HideDockWindow()
        {
            Hidden = true;
            BarDockControl dockControl = DockControl;
            if (dockControl != null) dockControl.RemoveDockable(this, true, false);
            if (barControl != null) barControl.Visible = false;
        }

        public void OnCloseButtonClickCore()
        {
            HideDockWindow();
        }

        // The title bar shows the window's caption.
        public void UpdateTitleBar(TitleBarEl titleBar)
        {
            if (titleBar != null) titleBar.Caption = DockCaption;
        }

        // The mouse went down on the title or on a tab (-1: the title): the window, or that inner window,
        // is dragged from here, with the mouse captured by the control it is shown in.
        public void StartMoving(Control control, int tabIndex)
        {
            if (tabIndex >= 0) SelectedInnerWindowIndex = tabIndex;
            if (control != null) control.Capture = true;
        }

        public void BeginUpdate()
        {
            lockUpdate++;
        }

        public void EndUpdate()
        {
            if (lockUpdate > 0 && --lockUpdate == 0 && barControl != null) barControl.LayoutChanged();
        }

        public void ClearParent()
        {
            if (Parent != null) Parent.Controls.Remove(this);
        }

        public void SelectInDesigner()
        {
            ISelectionService selection = Site == null ? null : (ISelectionService)Site.GetService(typeof(ISelectionService));
            if (selection != null) selection.SetSelectedComponents(new object[] { this });
        }

        // The form (or other container) the control is on.
        public static ContainerControl FindForm(Control control)
        {
            if (control == null) return null;
            return (ContainerControl)control.FindForm() ?? control.GetContainerControl() as ContainerControl;
        }

        // A control leaving its container must not stay the container's active control, or the container
        // would validate it later.
        public static void ClearUnvalidatedControl(Control control, Control host)
        {
            ContainerControl container = host as ContainerControl;
            if (container == null || control == null || container.ActiveControl == null) return;
            if (container.ActiveControl == control || control.Contains(container.ActiveControl)) container.ActiveControl = null;
        }
    }
}
