using System;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
  /// <summary>
  /// Use DragDropScrollingActivator to link the activation state of the form containing the using
  /// drag scrolling instance to the enable state of the drag scrolling instance.
  /// </summary>
  /// <remarks>
  /// For convenience, the instance of DragDropScrolling is enabled on construction.
  /// </remarks>
  public sealed class DragDropScrollingActivator : IDisposable
  {
    private readonly Form              m_Form;
    private readonly DragDropScrolling m_DragDropScrolling;

    /// <summary>
    /// Instantiates a new object of type DragDropScrollingActivator.
    /// </summary>
    /// <param name="form">The Form whose activation state is observed.</param>
    /// <param name="dragDropScrolling">The instance of DragDropScrolling.</param>
    public DragDropScrollingActivator(Form              form,
                                      DragDropScrolling dragDropScrolling)
    {
      if (form == null)
      {
        throw new System.ArgumentNullException("form");
      }

      if (dragDropScrolling == null)
      {
        throw new System.ArgumentNullException("dragDropScrolling");
      }

      m_Form              = form;
      m_DragDropScrolling = dragDropScrolling;

      // Enabled at once because the form may already be active, in which case no Activated event
      // would arrive to turn scrolling on.
      m_DragDropScrolling.Enabled = true;

      AttachToActivationEvents();
    }

    /// <summary>
    /// Deactivate from form activation state.
    /// </summary>
    public void Dispose()
    {
      // Only the event handlers are detached; the Enabled state of the scrolling instance is left
      // as it was and the scrolling instance is not disposed.
      DetachFromActivationEvents();
    }

    private void AttachToActivationEvents()
    {
      // The handlers keep this object reachable from the form until Dispose is called.
      m_Form.Activated  += form_Activated;
      m_Form.Deactivate += form_Deactivate;
    }

    private void DetachFromActivationEvents()
    {
      m_Form.Activated  -= form_Activated;
      m_Form.Deactivate -= form_Deactivate;
    }

    private void form_Activated  (object sender,
                                  System.EventArgs e)
    {
      m_DragDropScrolling.Enabled = true;
    }

    private void form_Deactivate (object sender,
                                  System.EventArgs e)
    {
      // Scrolling is switched off while the form is inactive and comes back only through
      // form_Activated.
      m_DragDropScrolling.Enabled = false;
    }
  }
}
