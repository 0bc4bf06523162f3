using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.FrameApplication.Primitives;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.UI.Win32;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
  /// <summary>
  /// Handles drag and drop logic. It does specifically handle the view activation.
  /// </summary>
  internal class DragDropHandler : IDragDropHandler
  {
    private readonly IView m_View;

    /// <summary>
    /// Initializes a new instance of the <see cref="DragDropHandler"/> class.
    /// </summary>
    /// <param name="view"></param>
    public DragDropHandler(IView view)
    {
      if (view == null)
      {
        throw new ArgumentNullException("view");
      }

      //store the view
      this.m_View = view;
    }

    // we expose these methods on the interface in order to not cause problems with ambigious interface implementations
    // and not break source compatibility
    void IDragDropHandler.HandleDragDrop(Action<object, DragEventArgs> handler, object sender, DragEventArgs args, bool setFocus)
    {
      // The interface overload always focuses before the drop.
      this.HandleDragDrop(handler, sender, args, setFocus, false);
    }

    /// <summary>
    ///   setFocusAfter needs special treatment because we may initiate a dialog during the drop operation. The
    ///   internal focus call will actually fail at this moment if we do it before calling the drop handler, because our view
    ///   is not in the foreground, yet.
    /// </summary>
    /// <param name="handler"></param>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    /// <param name="setFocus"></param>
    /// <param name="setFocusAfter"></param>
    public void HandleDragDrop(Action<object, DragEventArgs> handler, object sender, DragEventArgs args,
                                      bool setFocus, bool setFocusAfter)
    {
      // Focus is handled either before or after the drop, never both; setFocusAfter only chooses
      // the moment.
      if (!setFocusAfter)
      {
        this.HandleFocus(sender, setFocus);
      }

      // we need to ensure that the current view is the active view. This is not the case in some situations such
      // a TIA Project view.
      this.HandleDrag(handler, sender, args);

      if (setFocusAfter)
      {
        this.HandleFocus(sender, setFocus);
      }
    }

    /// <summary>
    /// Drag enter and leave call the handler directly, without the active-view detour used for over
    /// and drop.
    /// </summary>
    void IDragDropHandler.HandleDragEnter(Action<object, DragEventArgs> handler, object sender, DragEventArgs args)
    {
      if (handler == null)
      {
        throw new ArgumentNullException("handler");
      }

      handler(sender, args);
    }

    void IDragDropHandler.HandleDragLeave(Action<object, EventArgs> handler, object sender, EventArgs args)
    {
      if (handler == null)
      {
        throw new ArgumentNullException("handler");
      }

      handler(sender, args);
    }

    void IDragDropHandler.HandleDragOver(Action<object, DragEventArgs> handler, object sender, DragEventArgs args)
    {
      this.HandleDrag(handler, sender, args);
    }

    /// <summary>
    /// Handle the drag event by the specific view.
    /// </summary>
    /// <param name="handler">The specific drag handler.</param>
    /// <param name="sender">The sender of the drag event.</param>
    /// <param name="args">The arguments of the specific drag event.</param>
    /// <typeparam name="TEventArgs">The type of the drag event arguments.</typeparam>
    /// <exception cref="ArgumentException">Thrown if the view does not provide an <see cref="IViewFrame"/>.</exception>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods.",
        Justification = "False rule detection.")]
    private void HandleDrag<TEventArgs>(Action<object, TEventArgs> handler, object sender, TEventArgs args)
      where TEventArgs : EventArgs
    {
      if (handler == null)
      {
        throw new ArgumentNullException("handler");
      }
      // Without a view frame no detour can be created, so the call fails before the handler runs.
      if (this.m_View.ViewFrame == null)
      {
        string message = String.Format("No view frame available for the view {0}", this.m_View);
        throw new ArgumentException(message);
      }

      // The detour is disposed when the handler returns or throws, which restores the previous
      // active view.
      using (ActiveViewDetourFactory.Create(this.m_View.ViewFrame))
      {
        handler(sender, args);
      }
    }

    /// <summary>
    /// Handles the focus for a specific sender.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="setFocus">Controls whether the focus should be set for the <see cref="IFrame"/> and the <paramref name="sender"/>.</param>
    private void HandleFocus(object sender, bool setFocus)
    {
      // The frame is activated even when setFocus is false; only control focus depends on the
      // flag.
      m_View.ViewFrame.Activate(setFocus);

      if (setFocus)
      {
        Control control = sender as Control;
        if (control != null)
        {
          // A WinForms Control takes priority; the UIElement branch is tried only for senders that
          // are not controls.
          control.Focus();

          return;
        }

        UIElement neslContentControl = sender as UIElement;
        if (neslContentControl != null)
        {
          neslContentControl.Focus();
        }
      }
    }
  }
}
