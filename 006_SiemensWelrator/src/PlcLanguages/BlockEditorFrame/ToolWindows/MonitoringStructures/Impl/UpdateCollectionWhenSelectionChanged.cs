/*
 * Refreshes the monitoring structures collection on every selection change reported by the
 * attached selection provider. The handler asks that same provider for the current selection info
 * and passes it to the view logic's Update. The collection therefore follows the provider that
 * raised the event.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using System;

/// <summary>
/// Update collection when selection changed.
/// </summary>
internal class UpdateCollectionWhenSelectionChanged
{
    private readonly IMonitoringStructuresViewLogic m_ViewLogic;
    private ISelectionInfoProvider m_SelectionInfoProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateCollectionWhenSelectionChanged"/> class.
    /// </summary>
    public UpdateCollectionWhenSelectionChanged(IMonitoringStructuresViewLogic viewLogic)
    {
        if (viewLogic == null)
        {
            throw new ArgumentNullException(nameof(viewLogic));
        }

        m_ViewLogic = viewLogic;
    }

    /// <summary>
    /// Attaches selection provider.
    /// </summary>
    public void Attach(ISelectionInfoProvider selectionProvider)
    {
        // Detaching first stops a repeated Attach from stacking a second handler.
        Detach();
        m_SelectionInfoProvider = selectionProvider;
        if (m_SelectionInfoProvider != null)
        {
            m_SelectionInfoProvider.SelectionChanged += SelectionChanged;
        }
    }

    /// <summary>
    /// Detaches selection provider.
    /// </summary>
    public void Detach()
    {
        if (m_SelectionInfoProvider != null)
        {
            m_SelectionInfoProvider.SelectionChanged -= SelectionChanged;
        }
    }

    private void SelectionChanged(object sender, EventArgs e)
    {
        // Built when the event fires, so the update sees the selection as it is after the change.
        SelectionInfo selectionInfo = m_SelectionInfoProvider.BuildSelectionInfo();
        m_ViewLogic.Update(selectionInfo);
    }
}
