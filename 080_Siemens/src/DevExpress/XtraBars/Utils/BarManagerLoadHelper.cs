/*
 * Runs the one-time setup pass of a BarManager after loading. Items finish loading, bars and popup
 * menus build their links, recent-item state is rebuilt, and bar docking is refreshed. Load skips
 * the pass once Loaded is set, and it keeps the manager's lockFireChanged counter raised while
 * LoadCore runs.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Helpers;
using DevExpress.XtraBars.Alerter;
using System.Drawing.Design;
using DevExpress.LookAndFeel;
using System.Drawing.Drawing2D;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.Skins;
using DevExpress.XtraBars.Docking2010;
using DevExpress.Office.Utils;
using TypeConverter = DevExpress.Office.Utils.TypeConverter;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ToolbarForm;

namespace DevExpress.XtraBars.Utils {
    public class BarManagerLoadHelper
    {
        BarManager manager;
        bool loaded;
        public BarManagerLoadHelper(BarManager manager) {
            this.loaded = false;
            this.manager = manager;
        }
        /// <summary>
        /// Setting Loaded back to false lets Load run the pass again.
        /// </summary>
        public bool Loaded { get { return loaded; } set { loaded = value; } }
        public BarManager Manager { get { return manager; } }
        public virtual void Load()
        {
            if (Loaded) return;
            Manager.lockFireChanged++;
            try
            {
                LoadCore();
            }
            finally
            {
                // Decrementing in finally keeps the counter balanced even when LoadCore throws.
                Manager.lockFireChanged--;
            }
        }
        protected virtual void LoadCore()
        {
            try
            {
                foreach (BarItem item in Manager.Items)
                {
                    item.AfterLoadCore();
                }
                foreach (Bar bar in Manager.Bars)
                {
                    bar.CreateLinksFormLinksInfoCore();
                }
                foreach (BarLinksHolder holder in Manager.ItemHolders)
                {
                    if (holder is PopupMenu) (holder as PopupMenu).CreateLinksFormLinksInfoCore();
                }
            }
            finally
            {
                // This runs in finally, so recent items are rebuilt and loaded becomes true even
                // if link creation throws. The exception then still propagates, and the docking
                // steps below are skipped.
                Manager.HelperCore.RecentHelper.ClearRecentItems();
                Manager.HelperCore.RecentHelper.UpdateRecentItems();
                this.loaded = true;
            }
            try
            {
                // InUpdateDocking is true only while UpdateBarDocking runs and is reset in
                // finally. UpdateDockingOrder runs after that window.
                Manager.HelperCore.DockingHelper.InUpdateDocking = true;
                Manager.HelperCore.DockingHelper.UpdateBarDocking();
            }
            finally
            {
                Manager.HelperCore.DockingHelper.InUpdateDocking = false;
            }
            Manager.HelperCore.DockingHelper.UpdateDockingOrder();
        }
    }
}
