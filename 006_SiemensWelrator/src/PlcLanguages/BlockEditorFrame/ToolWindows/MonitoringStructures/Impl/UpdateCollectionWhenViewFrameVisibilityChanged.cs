/*
 * Updates or clears the monitoring structures collection when the attached view frame is shown or
 * hidden. When the frame becomes visible, the handler builds current selection info and passes it
 * to the view logic. When the frame is hidden, the handler clears the collection.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using Siemens.Automation.FrameApplication;

using System;

/// <summary>
/// Update collection when view frame visibility changed.
/// </summary>
internal class UpdateCollectionWhenViewFrameVisibilityChanged
{
    private readonly ISelectionInfoProvider m_SelectionInfoProvider;
    private readonly IMonitoringStructuresViewLogic m_ViewLogic;
    private IViewFrame m_ViewFrame;

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateCollectionWhenViewFrameVisibilityChanged"/> class.
    /// </summary>
    public UpdateCollectionWhenViewFrameVisibilityChanged(ISelectionInfoProvider selectionProvider, IMonitoringStructuresViewLogic viewLogic)
    {
        if (selectionProvider == null)
        {
            throw new ArgumentNullException(nameof(selectionProvider));
        }

        if (viewLogic == null)
        {
            throw new ArgumentNullException(nameof(viewLogic));
        }

        m_SelectionInfoProvider = selectionProvider;
        m_ViewLogic = viewLogic;
    }

    /// <summary>
    /// Attaches view frame.
    /// </summary>
    public void Attach(IViewFrame viewFrame)
    {
        // Detaching first stops the previous frame from driving updates after another frame is
        // attached.
        Detach();
        m_ViewFrame = viewFrame;
        if (m_ViewFrame != null)
        {
            m_ViewFrame.VisibleChanged += ViewFrame_VisibleChanged;
        }
    }

    /// <summary>
    /// Detaches view frame.
    /// </summary>
    public void Detach()
    {
        if (m_ViewFrame != null)
        {
            m_ViewFrame.VisibleChanged -= ViewFrame_VisibleChanged;
        }
    }

    private void ViewFrame_VisibleChanged(object sender, EventArgs e)
    {
        // Visible is read when the event fires, so the action matches the frame's state after the
        // change.
        if (m_ViewFrame.Visible)
        {
            SelectionInfo selectionInfo = m_SelectionInfoProvider.BuildSelectionInfo();
            m_ViewLogic.Update(selectionInfo);
        }
        else
        {
            // A hidden frame gets an emptied collection rather than a stale one; the next time the
            // frame is shown, the collection is rebuilt from the current selection.
            m_ViewLogic.Clear();
        }
    }
}
