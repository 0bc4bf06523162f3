/*
 * Keeps the monitoring structures collection in step with the debug mode of the attached debug
 * support. When the mode turns on, the handler rebuilds selection info and updates the view logic
 * with it. When the mode turns off, the collection is cleared. The view logic and selection
 * provider are required at construction; the debug support comes later through Attach.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;

using System;

/// <summary>
/// Update collection when debug mode changed.
/// </summary>
internal class UpdateCollectionWhenDebugModeChanged
{
    private IDebugSupport m_DebugSupport;
    private readonly IMonitoringStructuresViewLogic m_ViewLogic;
    private readonly ISelectionInfoProvider m_SelectionProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateCollectionWhenDebugModeChanged"/> class.
    /// </summary>
    public UpdateCollectionWhenDebugModeChanged(IMonitoringStructuresViewLogic viewLogic, ISelectionInfoProvider selectionProvider)
    {
        if (viewLogic == null)
        {
            throw new ArgumentNullException(nameof(viewLogic));
        }

        if (selectionProvider == null)
        {
            throw new ArgumentNullException(nameof(selectionProvider));
        }

        m_ViewLogic = viewLogic;
        m_SelectionProvider = selectionProvider;
    }

    /// <summary>
    /// Attaches debug support.
    /// </summary>
    public void Attach(IDebugSupport debugSupport)
    {
        // Detaching first means the previous debug support no longer triggers updates once a new
        // one is attached.
        Detach();
        m_DebugSupport = debugSupport;
        if (m_DebugSupport != null)
        {
            m_DebugSupport.DebugModeChanged += DebugMode_Changed;
        }
    }

    /// <summary>
    /// Detaches debug support.
    /// </summary>
    public void Detach()
    {
        if (m_DebugSupport != null)
        {
            m_DebugSupport.DebugModeChanged -= DebugMode_Changed;
        }
    }

    private void DebugMode_Changed(object sender, EventArgs e)
    {
        // The mode is read from the debug support when the event fires, so the branch matches the
        // state after the change.
        if (m_DebugSupport.DebugMode)
        {
            SelectionInfo selectionInfo = m_SelectionProvider.BuildSelectionInfo();
            m_ViewLogic.Update(selectionInfo);
        }
        else
        {
            m_ViewLogic.Clear();
        }
    }
}
