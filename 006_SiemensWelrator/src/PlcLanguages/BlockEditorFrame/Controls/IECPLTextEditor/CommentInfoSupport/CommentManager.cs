/*
 * Hooks a comment overlay and its details overlay into a text editor, and removes them again. The
 * constructor subscribes to the editor's tree-changing event, so any change to the tree runs
 * Reset, which deletes all gaps through a "Gaps.DeleteAll" command. Init has to be called
 * separately: it creates the overlay and registers both overlays as post-draw layers. Until Init
 * has run, UpdateOverlayBounds does nothing and Dispose only unsubscribes.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.CommentInfoSupport
{
  public class CommentManager : IDisposable
  {
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "Reference to a disposable object which is not owned by the caller.")]
    private readonly IECPLTextEditor m_TextEditor;
    /// <summary>
    /// Stays null until Init runs, so the null checks in UpdateOverlayBounds and Dispose make both
    /// of them no-ops for the overlay before then.
    /// </summary>
    private CommentOverlay m_CommentOverlay = null;

    private void ViewLogic_TreeChanging(object sender, PLIChangingEventArgs e)
    {
      //we need to reset the overlay as the tree is changed
      Reset();
    }

    /// <summary>
    /// A null editor is accepted. If ViewLogic is null at this point, no subscription is made, and
    /// tree changes will never trigger Reset for this instance.
    /// </summary>
    public CommentManager(IECPLTextEditor textEditor)
    {
      m_TextEditor = textEditor;

      if (m_TextEditor != null && m_TextEditor.ViewLogic != null)
      {
        m_TextEditor.ViewLogic.TreeChanging += ViewLogic_TreeChanging;
      }
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public void Init()
    {
      if (m_TextEditor != null)
      {
        //comment overlay embodies also comment details overlay and 
        //handles initialization of text-editor logic
        m_CommentOverlay = new CommentOverlay(m_TextEditor);
        m_CommentOverlay.Init(1);

        //Add comment overlay and its comment details overlay
        m_TextEditor.OverlayManager.AddPostDraws(m_CommentOverlay);
        // The details overlay is registered after the main overlay, and Dispose removes the two in
        // the reverse order.
        m_TextEditor.OverlayManager.AddPostDraws(m_CommentOverlay.DetailsOverlay);
      }
    }

    public void Reset()
    {
      // Reset does nothing unless the editor, its view logic and its tree all exist. The command
      // is aimed at the dispatcher's current command target rather than at the editor itself.
      if (m_TextEditor != null && m_TextEditor.ViewLogic != null && m_TextEditor.ViewLogic.PLTree != null)
      {
        //gaps destroys details overlay if present
        ICommand cmd = m_TextEditor.CommandProcessor.CreateCommand("Application.TextEditor.Gaps");
        cmd.Arguments = new NameObjectCollection() { { "Application.TextEditor.Gaps", "Gaps.DeleteAll" } };
        cmd.CommandTarget = m_TextEditor.CmdDispatcher.CommandTarget;
        m_TextEditor.CommandProcessor.Execute(cmd);
      }
    }

    public void UpdateOverlayBounds()
    {
      // Before Init there is no overlay, so the editor's resize mode is also left untouched.
      if (m_CommentOverlay != null)
      {
        m_CommentOverlay.UpdateOverlayBounds();
        m_TextEditor.HandleResizeMode(false);
      }
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (m_TextEditor != null && m_TextEditor.ViewLogic != null)
        {
          // Unsubscribing stops the editor's tree changes from calling Reset on a disposed
          // manager.
          m_TextEditor.ViewLogic.TreeChanging -= ViewLogic_TreeChanging;
        }

        if (m_TextEditor != null && m_CommentOverlay != null)
        {
          m_TextEditor.OverlayManager.RemoveOverlay(m_CommentOverlay.DetailsOverlay);
          m_TextEditor.OverlayManager.RemoveOverlay(m_CommentOverlay);
        }

        if (m_CommentOverlay != null)
        {
          m_CommentOverlay.Dispose();
          m_CommentOverlay = null;
        }
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
