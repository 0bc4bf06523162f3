/*
 * Vetoes updates of the monitoring structures collection while the view frame is hidden. Attach
 * subscribes to the view logic's cancelable Updating event. The handler sets Cancel only when a
 * frame exists, is not closed and is not visible; with no frame, or with a closed frame, the
 * update goes ahead.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using Siemens.Automation.FrameApplication;

using System;
using System.ComponentModel;

/// <summary>
/// Cancel collection update when view frame invisible.
/// </summary>
internal class CancelCollectionUpdateWhenViewFrameInvisible
{
    private readonly IViewFrameProvider m_ViewFrameProvider;
    private IMonitoringStructuresViewLogic m_ViewLogic;

    /// <summary>
    /// Initializes a new instance of the <see cref="CancelCollectionUpdateWhenViewFrameInvisible"/> class.
    /// </summary>
    public CancelCollectionUpdateWhenViewFrameInvisible(IViewFrameProvider viewFrameProvider)
    {
        if (viewFrameProvider == null)
        {
            throw new ArgumentNullException(nameof(viewFrameProvider));
        }

        m_ViewFrameProvider = viewFrameProvider;
    }

    /// <summary>
    /// Attaches view logic.
    /// </summary>
    public void Attach(IMonitoringStructuresViewLogic viewLogic)
    {
        // Calling Detach first prevents a second subscription when Attach is called again.
        Detach();
        m_ViewLogic = viewLogic;
        if (m_ViewLogic != null)
        {
            m_ViewLogic.Updating += ViewLogic_Updating;
        }
    }

    /// <summary>
    /// Detaches view logic.
    /// </summary>
    public void Detach()
    {
        if (m_ViewLogic != null)
        {
            m_ViewLogic.Updating -= ViewLogic_Updating;
        }
    }

    private void ViewLogic_Updating(object sender, CancelEventArgs e)
    {
        // The frame is fetched from the provider on every update rather than cached, so the check
        // always uses the provider's current frame.
        IViewFrame viewFrame = m_ViewFrameProvider.ViewFrame;
        if (viewFrame == null)
        {
            return;
        }

        if (viewFrame.IsClosed)
        {
            return;
        }

        if (!viewFrame.Visible)
        {
            e.Cancel = true;
        }
    }
}
