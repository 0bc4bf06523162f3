// Stand-in for the host framework: the standard context menus of a browsable grid.
using Siemens.Automation.FrameApplication;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class StandardContextMenuSupport : AbstractContextMenuSupport
    {
        public StandardContextMenuSupport()
        {
        }

        /// <summary>A support whose menus are those of the given view.</summary>
        public StandardContextMenuSupport(string viewId)
        {
            m_ViewId = viewId;
        }

        private readonly string m_ViewId;

        protected override string ViewId => m_ViewId;

        protected virtual GridParts OnSensitiveGridParts { get; }

        protected virtual IContextMenu OnCreateRowHeaderContextMenu(IGridRowHeader rowHeader, ContextMenuEventArgs e, IMenuService menuService)
        {
            return default;
        }

        protected virtual IContextMenu OnCreateBodyContextMenu(IGrid body, ContextMenuEventArgs e, IMenuService menuService)
        {
            return default;
        }
    }
}
