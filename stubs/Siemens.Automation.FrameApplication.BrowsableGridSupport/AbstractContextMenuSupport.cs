// Stand-in for the host framework: the context menus of a browsable grid; a grid derives its own.
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public abstract class AbstractContextMenuSupport : IContextMenuSupport
    {
        protected virtual GridParts OnSensitiveGridParts { get; }

        protected virtual IContextMenu CreateRowHeaderContextMenu(IGridRowHeader rowHeader, ContextMenuEventArgs e, Automation.FrameApplication.IMenuService menuService)
        {
            return default;
        }

        protected virtual string ViewId { get; }

        protected virtual IContextMenu CreateBodyContextMenu(IGrid body, ContextMenuEventArgs e, Automation.FrameApplication.IMenuService menuService)
        {
            return default;
        }
    }
}
