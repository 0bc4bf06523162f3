/*
 * Supplies the signal grid's context menus. The column header, row header and grid body are
 * flagged as sensitive. The row header and the body both build the same menu, from the menu id
 * given at construction and the selection the view currently reports.
 */
using System;
using System.Collections;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// Provides an ContextMenuSupport.
    /// </summary>
    class SignalGridContextMenuSupport : StandardContextMenuSupport
    {
        private readonly string m_MenuId;
        /// <summary>
        /// Only used as a service provider to look up the selection provider when a menu opens.
        /// </summary>
        private readonly IServiceProvider m_View;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">The view for which the tools for the ContextMenu are initialized.</param>
        /// <param name="menuId"></param>
        public SignalGridContextMenuSupport(IServiceProvider view, string menuId)
        {
            this.m_View = view;
            this.m_MenuId = menuId;
        }

        /// <summary>
        /// Some information about the sensetive grid parts.
        /// </summary>
        /// <see cref="StandardContextMenuSupport.OnSensitiveGridParts"/>
        protected override GridParts OnSensitiveGridParts
        {
            // Flags for the three grid parts where a context menu may be requested.
            get { return GridParts.ColumnHeader | GridParts.RowHeader | GridParts.Grid; }
        }

        /// <see cref="StandardContextMenuSupport.OnCreateRowHeaderContextMenu(IGridRowHeader, ContextMenuEventArgs, IMenuService)"/>
        protected override IContextMenu OnCreateRowHeaderContextMenu(
              IGridRowHeader rowHeader
            , ContextMenuEventArgs e
            , IMenuService menuService)
        {
            // Row header and body both delegate to CreateContextMenu, so they always show
            // identical menus.
            return  this.CreateContextMenu( menuService);
        }

        /// <see cref="StandardContextMenuSupport.OnCreateBodyContextMenu(IGrid, ContextMenuEventArgs, IMenuService)"/>
        protected override IContextMenu OnCreateBodyContextMenu(
              IGrid body
            , ContextMenuEventArgs e
            , IMenuService menuService)
        {
            return this.CreateContextMenu(menuService);
        }

        private IContextMenu CreateContextMenu(IMenuService menuService)
        {
          // If the view offers no ILocalSelectionProvider, or its selection is not an IList, the
          // menu is created with a null selection.
          IList selectedObject =
              this.m_View.GetService(typeof(ILocalSelectionProvider)) is ILocalSelectionProvider localSelectionProvider 
                ? localSelectionProvider.GetSelectedComponents() as IList 
                : null;
          // The cast gives the null a type, so the overload taking a NameObjectCollection is
          // chosen, with no extra collection passed.
          return menuService.CreateContextMenu(this.m_MenuId, selectedObject, (NameObjectCollection)null);
        }
    }
}
