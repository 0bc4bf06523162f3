/*
 * Extends the DevExpress dock manager so that every panel it creates is a DockPanelX and its
 * layout manager is a DockLayoutManagerX. CreateDockPanel builds each panel through DockPanelX's
 * public wrappers: first the optional control container, then the layout for the docking style,
 * then the link back to this manager. Only the IContainer constructor adds a sizing rule, which
 * limits the width of any panel whose control tree holds a control named "ToolboxFrame".
 */
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking.Helpers;
using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dock
{
    public class DockManagerX : DockManager
    {
        #region Public Methods

        public DockManagerX()
        {
        }

        public DockManagerX(System.Windows.Forms.ContainerControl container) : base(container)
        {
        }

        public DockManagerX(System.ComponentModel.IContainer container) : base(container)
        {
            // This handler is attached only in this constructor, so managers built with the other
            // two constructors allow any width.
            Sizing += new SizingEventHandler((s, e) =>
            {
                if (GetSpecificControl((e as DockPanelEventArgs).Panel))
                {
                    // A resize to 200 is cancelled and the panel keeps its old size, while 220 or
                    // more goes through.
                    if (e.NewSize.Width < 220)
                    {
                        (e as DockPanelCancelEventArgs).Cancel = true;
                    }
                }
            });
        }

        #endregion Public Methods

        #region Protected methods

        protected override DockPanel CreateDockPanel(DockingStyle dock, bool createControlContainer)
        {
            DockPanelX dockPanelX = new DockPanelX();
            if (createControlContainer)
            {
                dockPanelX.CreateControlContainerX();
            }

            dockPanelX.SetDockLayoutX(dock);
            dockPanelX.SetDockManagerX(this);
            return dockPanelX;
        }

        protected override DockLayoutManager CreateLayoutManager()
        {
            return new DockLayoutManagerX(this);
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Searches depth-first and stops at the first control whose Name exactly matches; a tree
        /// with no match returns false.
        /// </summary>
        private bool GetSpecificControl(System.Windows.Forms.Control control)
        {
            if (control.Name.Equals("ToolboxFrame"))
            {
                return true;
            }
            if (control.Controls.Count > 0)
            {
                foreach (System.Windows.Forms.Control myControl in control.Controls)
                {
                    if (GetSpecificControl(myControl))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion Private methods
    }
}
