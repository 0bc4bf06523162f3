/*
 * Stops a debug watch job from being prepared while the view frame is hidden, by handling the
 * attached debug support's cancelable PreparingJob event. The checks match the collection-update
 * veto. A missing or closed frame lets preparation continue, and only an open frame that is not
 * visible sets Cancel.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;

using System;
using System.ComponentModel;

/// <summary>
/// Cancel prepare job when view frame invisible.
/// </summary>
internal class CancelPrepareJobWhenViewFrameInvisible
{
    private readonly IViewFrameProvider m_ViewFrameProvider;
    private IDebugSupport m_DebugSupport;

    /// <summary>
    /// Initializes a new instance of the <see cref="CancelPrepareJobWhenViewFrameInvisible"/> class.
    /// </summary>
    public CancelPrepareJobWhenViewFrameInvisible(IViewFrameProvider viewFrameProvider)
    {
        if (viewFrameProvider == null)
        {
            throw new ArgumentNullException(nameof(viewFrameProvider));
        }

        m_ViewFrameProvider = viewFrameProvider;
    }

    /// <summary>
    /// Attaches debug support.
    /// </summary>
    public void Attach(IDebugSupport debugSupport)
    {
        // Detaching before subscribing again keeps one handler per instance, even when Attach is
        // called repeatedly with the same debug support.
        Detach();
        m_DebugSupport = debugSupport;
        if (m_DebugSupport != null)
        {
            m_DebugSupport.PreparingJob += DebugSupport_PreparingJob;
        }
    }

    /// <summary>
    /// Detaches debug support.
    /// </summary>
    public void Detach()
    {
        if (m_DebugSupport != null)
        {
            m_DebugSupport.PreparingJob -= DebugSupport_PreparingJob;
        }
    }

    private void DebugSupport_PreparingJob(object sender, CancelEventArgs e)
    {
        // Read on each event, so a frame that the provider returns later than construction is
        // still checked.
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
