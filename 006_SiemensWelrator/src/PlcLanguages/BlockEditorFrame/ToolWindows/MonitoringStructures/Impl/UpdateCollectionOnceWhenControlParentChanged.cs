/*
 * Triggers a single collection update the first time the attached control's parent changes. The
 * handler detaches itself before anything else, then builds fresh selection info and passes it to
 * the view logic. Later parent changes cause no further updates unless Attach is called again.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;

using System;
using System.Windows.Forms;

/// <summary>
/// Update collection once when parent control changed.
/// </summary>
internal class UpdateCollectionOnceWhenControlParentChanged
{
    private readonly ISelectionInfoProvider m_SelectionInfoProvider;
    private readonly IMonitoringStructuresViewLogic m_ViewLogic;
    private Control m_Control;

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateCollectionOnceWhenControlParentChanged"/> class.
    /// </summary>
    public UpdateCollectionOnceWhenControlParentChanged(ISelectionInfoProvider selectionProvider, IMonitoringStructuresViewLogic viewLogic)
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
    /// Attaches control.
    /// </summary>
    public void Attach(Control grid)
    {
        // Detaching first leaves at most one subscription, on the current control, however often
        // Attach is called.
        Detach();
        m_Control = grid;
        if (m_Control != null)
        {
            m_Control.ParentChanged += Control_ParentChanged;
        }
    }

    /// <summary>
    /// Detaches control.
    /// </summary>
    public void Detach()
    {
        if (m_Control != null)
        {
            m_Control.ParentChanged -= Control_ParentChanged;
        }
    }

    private void Control_ParentChanged(object sender, EventArgs e)
    {
        // Unsubscribing before the update makes it run once, even if the update itself changes the
        // control's parent again.
        Detach();

        SelectionInfo selectionInfo = m_SelectionInfoProvider.BuildSelectionInfo();
        m_ViewLogic.Update(selectionInfo);
    }
}
