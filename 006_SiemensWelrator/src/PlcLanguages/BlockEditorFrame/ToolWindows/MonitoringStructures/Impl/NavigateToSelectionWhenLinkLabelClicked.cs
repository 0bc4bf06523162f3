/*
 * Runs a navigation action when a button in the grid's "name" column is clicked. The clicked row
 * identifier is treated as a service provider and asked for an INavigationAction. Clicks in other
 * columns, rows that are not service providers and rows without that service are ignored.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

using System;

/// <summary>
/// Navigate to selection when link label clicked.
/// </summary>
internal class NavigateToSelectionWhenLinkLabelClicked
{
    private IGrid m_Grid;

    /// <summary>
    /// Attaches grid.
    /// </summary>
    public void Attach(IGrid grid)
    {
        Detach();
        m_Grid = grid;
        if (m_Grid != null)
        {
            m_Grid.ButtonClicked += Grid_ButtonClicked;
        }
    }

    /// <summary>
    /// Detaches grid.
    /// </summary>
    public void Detach()
    {
        if (m_Grid != null)
        {
            m_Grid.ButtonClicked -= Grid_ButtonClicked;
        }
    }

    private void Grid_ButtonClicked(object sender, EditorEventArgs e)
    {
        // The string != operator is ordinal, so the column must be identified exactly as lowercase
        // "name".
        if (e.ColumnIdentifier != "name")
        {
            return;
        }

        System.IServiceProvider serviceProvider = e.RowIdentifier as IServiceProvider;

        if (serviceProvider == null)
        {
            return;
        }

        INavigationAction navigationAction = serviceProvider.GetService<INavigationAction>();
        if (navigationAction != null)
        {
            navigationAction.Navigate();
        }
    }
}
