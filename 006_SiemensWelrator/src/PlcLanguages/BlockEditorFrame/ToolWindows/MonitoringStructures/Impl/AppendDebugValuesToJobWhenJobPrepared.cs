/*
 * Fills a debug watch job from the rows of a grid view whenever the attached debug support raises
 * its PrepareJob event. The handler walks the rows in index order and asks each row that is a
 * service provider for an IPrepareJob service, which adds its entries to the shared job. The first
 * row whose PrepareJob returns true marks the job as full and ends the walk, so later rows add
 * nothing to that job.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

using System;

/// <summary>
/// Appends debug values to job when job prepared.
/// </summary>
internal class AppendDebugValuesToJobWhenJobPrepared
{
    private readonly IViewData m_ViewData;
    /// <summary>
    /// Set by Attach; Detach unsubscribes from whatever instance this field currently holds.
    /// </summary>
    private IDebugSupport m_DebugSupport;

    /// <summary>
    /// Initializes a new instance of the <see cref="AppendDebugValuesToJobWhenJobPrepared"/> class.
    /// </summary>
    public AppendDebugValuesToJobWhenJobPrepared(IViewData viewData)
    {
        if (viewData == null)
        {
            throw new ArgumentNullException(nameof(viewData));
        }

        m_ViewData = viewData;
    }

    /// <summary>
    /// Attaches debug support.
    /// </summary>
    public void Attach(IDebugSupport debugSupport)
    {
        // Unsubscribing first keeps a repeated Attach from leaving the handler on the previous
        // debug support, or from subscribing twice to the same one.
        Detach();
        m_DebugSupport = debugSupport;
        if (m_DebugSupport != null)
        {
            m_DebugSupport.PrepareJob += DebugSupport_PrepareJob;
        }
    }

    /// <summary>
    /// Detaches debug support.
    /// </summary>
    public void Detach()
    {
        if (m_DebugSupport != null)
        {
            m_DebugSupport.PrepareJob -= DebugSupport_PrepareJob;
        }
    }

    private void DebugSupport_PrepareJob(object sender, DebugWatchJobEventArgs e)
    {
        // The row count is read again on each pass. Rows that are not service providers, or that
        // lack the service, are skipped.
        for (int i = 0; i < m_ViewData.GetRowCount(); i++)
        {
            IServiceProvider rowAsServiceProvider = m_ViewData.RowFromIndex(i) as IServiceProvider;
            if (rowAsServiceProvider != null)
            {
                IPrepareJob prepareJob = rowAsServiceProvider.GetService<IPrepareJob>();
                if (prepareJob != null && prepareJob.PrepareJob(e.Job))
                {
                    e.IsJobFull = true;
                    break;
                }
            }
        }
    }
}
