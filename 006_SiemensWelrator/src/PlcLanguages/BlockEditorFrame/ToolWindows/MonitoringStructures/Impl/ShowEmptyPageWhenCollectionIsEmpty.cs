namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using System;

/// <summary>
/// Show empty page when collection is empty.
/// </summary>
internal class ShowEmptyPageWhenCollectionIsEmpty
{
    private IMonitoringStructuresViewLogic m_ViewLogic;
    private readonly IGridContainerControl m_Control;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShowEmptyPageWhenCollectionIsEmpty"/> class.
    /// </summary>
    public ShowEmptyPageWhenCollectionIsEmpty(IGridContainerControl control)
    {
        if (control == null)
        {
            throw new ArgumentNullException(nameof(control));
        }

        m_Control = control;
    }

    /// <summary>
    /// Attaches view logic.
    /// </summary>
    public void Attach(IMonitoringStructuresViewLogic viewLogic)
    {
        Detach();
        m_ViewLogic = viewLogic;
        if (m_ViewLogic != null)
        {
            m_ViewLogic.Updated += ViewLogic_Updated;
        }
    }

    /// <summary>
    /// Detaches view logic.
    /// </summary>
    public void Detach()
    {
        if (m_ViewLogic != null)
        {
            m_ViewLogic.Updated -= ViewLogic_Updated;
        }
    }

    /// <summary>
    /// Any update that leaves the collection empty hides the grid and shows the empty page instead.
    /// </summary>
    private void ViewLogic_Updated(object sender, EventArgs e)
    {
        if (m_ViewLogic.IsCollectionEmpty)
        {
            m_Control.ShowGrid = false;
        }
        else
        {
            m_Control.ShowGrid = true;
        }
    }
}
