// Stands in for the DevExpress control library (no registry serves it): a panel that docks to a side of
// its form, floats, or hides and slides in.
using System;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking.Helpers;
namespace DevExpress.XtraBars.Docking
{
    public class DockPanel : Panel
    {
        private DockVisibility visibility = DockVisibility.Visible;
        private bool collapsed;

        public DockPanel()
        {
        }

        public event DockPanelEventHandler ClosedPanel;

        public event DockPanelEventHandler Collapsed;

        public event DockPanelEventHandler Collapsing;

        public event DockPanelEventHandler Expanded;

        public event DockPanelCancelEventHandler Expanding;

        public event VisibilityChangedEventHandler VisibilityChanged;

        public DockManager DockManager { get; private set; }

        public DockLayout DockLayout { get; set; }

        public Panel ControlContainer { get; private set; }

        public DockPanel ParentPanel { get; set; }

        // Of a panel of tabs: the tab in front.
        public DockPanel ActiveChild { get; set; }

        /// <summary>
        /// In this stub any panel with a ParentPanel counts as a tab. In DevExpress only a panel
        /// inside a tab container is a tab, not one inside a split container.
        /// </summary>
        public bool IsTab
        {
            get { return ParentPanel != null; }
        }

        public string TabText { get; set; }

        // Where the panel is docked; a change docks it to the matching side of its parent.
        public new DockingStyle Dock
        {
            get { return DockLayout == null ? DockingStyle.Float : DockLayout.Dock; }
            set
            {
                if (DockLayout == null)
                {
                    DockLayout = new DockLayout(value);
                }
                else
                {
                    DockLayout.Dock = value;
                }
                // Float maps to DockStyle.None, so the panel stays inside its parent. DevExpress
                // moves a floated panel into a floating form of its own.
                base.Dock = ToDockStyle(value);
            }
        }

        public DockVisibility Visibility
        {
            get { return visibility; }
            set
            {
                if (visibility == value)
                {
                    return;
                }
                DockVisibility old = visibility;
                visibility = value;
                base.Visible = value != DockVisibility.Hidden;
                VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs(this, value, old));
                if (value == DockVisibility.Hidden)
                {
                    ClosedPanel?.Invoke(this, new DockPanelEventArgs(this));
                }
            }
        }

        public new void Show()
        {
            Visibility = DockVisibility.Visible;
        }

        public new void Hide()
        {
            Visibility = DockVisibility.Hidden;
        }

        // Slides an auto-hidden panel in; Expanding handlers can stop it.
        public void ShowSliding()
        {
            if (!collapsed)
            {
                return;
            }
            DockPanelCancelEventArgs e = new DockPanelCancelEventArgs(this);
            Expanding?.Invoke(this, e);
            if (e.Cancel)
            {
                return;
            }
            collapsed = false;
            base.Visible = true;
            Expanded?.Invoke(this, new DockPanelEventArgs(this));
        }

        public void HideSliding()
        {
            if (collapsed)
            {
                return;
            }
            Collapsing?.Invoke(this, new DockPanelEventArgs(this));
            collapsed = true;
            if (visibility == DockVisibility.AutoHide)
            {
                base.Visible = false;
            }
            Collapsed?.Invoke(this, new DockPanelEventArgs(this));
        }

        protected void CreateControlContainer()
        {
            if (ControlContainer == null)
            {
                ControlContainer = new Panel { Dock = DockStyle.Fill };
                Controls.Add(ControlContainer);
            }
        }

        protected DockLayout CreateDockLayout(DockingStyle dock)
        {
            return new DockLayout(dock);
        }

        protected void SetDockManager(DockManager value)
        {
            DockManager = value;
        }

        private static DockStyle ToDockStyle(DockingStyle dock)
        {
            switch (dock)
            {
                case DockingStyle.Top:
                    return DockStyle.Top;
                case DockingStyle.Bottom:
                    return DockStyle.Bottom;
                case DockingStyle.Left:
                    return DockStyle.Left;
                case DockingStyle.Right:
                    return DockStyle.Right;
                case DockingStyle.Fill:
                    return DockStyle.Fill;
                default:
                    return DockStyle.None;
            }
        }
    }
}
