namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

using System;
using System.ComponentModel;

/// <summary>
/// Cancel collection update when debug mode is inactive.
/// </summary>
internal class CancelCollectionUpdateWhenDebugModeIsInactive
{
    private readonly IDebugBlock m_DebugBlock;
    private IMonitoringStructuresViewLogic m_ViewLogic;

    /// <summary>
    /// Initializes a new instance of the <see cref="CancelCollectionUpdateWhenDebugModeIsInactive"/> class.
    /// </summary>
    public CancelCollectionUpdateWhenDebugModeIsInactive(IDebugBlock debugBlock)
    {
        if (debugBlock == null)
        {
            throw new ArgumentNullException(nameof(debugBlock));
        }

        m_DebugBlock = debugBlock;
    }

    /// <summary>
    /// Attaches view logic.
    /// </summary>
    public void Attach(IMonitoringStructuresViewLogic viewLogic)
    {
        // Detaching first keeps the handler from being added twice when Attach is called again.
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

    /// <summary>
    /// Every collection update is vetoed while the block is outside debug mode, so the list is not
    /// rebuilt with values that cannot be monitored.
    /// </summary>
    private void ViewLogic_Updating(object sender, CancelEventArgs e)
    {
        if (m_DebugBlock.DebugMode == false)
        {
            e.Cancel = true;
        }
    }
}
