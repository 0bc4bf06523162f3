/*
 * Turns mouse input on one UIElement into a BeginDrag notification and passes its down, up, click
 * and key events on to subscribers. A left press records its position and moves a three-state
 * machine from Normal to Pending. A left-button move more than 5 pixels away raises BeginDrag, as
 * does the timer's tick handler if the left button is still held, and the state then returns to
 * Normal. Release, leave or double click while Pending cancel back to Normal. The element's
 * handlers are removed when the element is disposed or when this object is disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
  public class DragDropHelperElement : IDisposable
  {
    /// <summary>
    /// Normal means no press is tracked, and Pending means a left press is waiting to become a
    /// drag; Dragging lasts only while BeginDrag subscribers run.
    /// </summary>
    private enum DragState
    {
      Normal,
      Pending,
      Dragging
    }

    private readonly UIElement m_Element;
    /// <summary>
    /// Client coordinates of the left press, compared with later mouse positions and passed to
    /// BeginDrag subscribers.
    /// </summary>
    private Point m_BeginDragPosition;
    /// <summary>
    /// Besides holding the 250 ms drag timer, this object is the lock for every state transition.
    /// </summary>
    private Timer m_BeginDragTimer;
    private DragState m_DragState;

    public event BeginDragEvent BeginDrag;
    public event MouseEventHandler MouseClick;
    public event MouseEventHandler MouseDown;
    public event MouseEventHandler MouseUp;
    public event KeyEventHandler KeyDown;

    public DragDropHelperElement(UIElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      m_Element = element;
      // Watching Disposed lets the handlers be removed when the element goes away, even if this
      // helper is never disposed.
      m_Element.Disposed += ElementOnDisposed;

      m_Element.MouseMove += Element_MouseMove;
      m_Element.MouseDown += Element_MouseDown;
      m_Element.MouseUp += Element_MouseUp;
      m_Element.MouseLeave += Element_MouseLeave;
      m_Element.MouseDoubleClick += Element_MouseDoubleClick;
      m_Element.MouseClick += Element_MouseClick;
      m_Element.KeyDown += Element_KeyDown;

      m_BeginDragTimer = new Timer();
      m_BeginDragTimer.Interval = 250;
      m_BeginDragTimer.Tick += BeginDragTimer_Tick;
    }

    private void ElementOnDisposed(object sender, EventArgs eventArgs)
    {
      UnregisterElementEvents();
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (m_Element != null)
        {
          UnregisterElementEvents();
        }
        if (m_BeginDragTimer != null)
        {
          m_BeginDragTimer.Dispose();
        }
      } 
    }

    private void UnregisterElementEvents()
    {
      m_Element.Disposed -= ElementOnDisposed;

      m_Element.MouseMove -= Element_MouseMove;
      m_Element.MouseDown -= Element_MouseDown;
      m_Element.MouseUp -= Element_MouseUp;
      m_Element.MouseLeave -= Element_MouseLeave;
      m_Element.MouseDoubleClick -= Element_MouseDoubleClick;
      m_Element.MouseClick -= Element_MouseClick;
      m_Element.KeyDown -= Element_KeyDown;
    }

    protected virtual void OnBeginDrag()
    {
      if (BeginDrag != null)
      {
        BeginDrag(m_Element, m_BeginDragPosition);
      }
    }

    /// <summary>
    /// Returns the screen point unchanged when the element is disposed or has no host element, so
    /// callers still get a point but not a client-relative one.
    /// </summary>
    protected Point PointToClient(UIElement element, Point point)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      if (element.IsDisposed)
      {
        return point;
      }

      HostElement hostElement = element.FindHostElement();
      if (hostElement == null)
      {
        return point;
      }
      return element.PointToClient(point);
    }

    private void DragNormalToPending(Point clientPosition)
    {
      lock (m_BeginDragTimer)
      {
        // Tracking starts only from Normal, so a second press while Pending keeps the first
        // position.
        if (m_DragState == DragState.Normal)
        {
          m_DragState = DragState.Pending;
          m_BeginDragPosition = clientPosition;
        }
      }
    }

    private void DragPendingToDragging()
    {
      lock (m_BeginDragTimer)
      {
        m_DragState = DragState.Dragging;
        // Subscribers run inside the lock while the state is Dragging, and the state is reset to
        // Normal right after, so one gesture raises BeginDrag once. The Monitor lock is reentrant,
        // so the nested call does not block.
        OnBeginDrag();
        DragDraggingToNormal();
      }
    }

    private void DragPendingToNormal()
    {
      lock (m_BeginDragTimer)
      {
        m_DragState = DragState.Normal;
      }
    }

    private void DragDraggingToNormal()
    {
      lock (m_BeginDragTimer)
      {
        m_DragState = DragState.Normal;
      }
    }

    private void Element_MouseMove(object sender, MouseEventArgs e)
    {
      // Control.MousePosition is in screen coordinates, so it is converted to match the MouseDown
      // position. Example: a press at (10,10) and a move to (16,10) give 6 > 5 and start the drag,
      // while a move to (15,15) does not.
      Point clientPosition = PointToClient(m_Element, Control.MousePosition);
      if (m_DragState == DragState.Pending && (Control.MouseButtons & MouseButtons.Left) != 0)
      {
        if (Math.Abs(m_BeginDragPosition.X - clientPosition.X) > 5 || Math.Abs(m_BeginDragPosition.Y - clientPosition.Y) > 5)
        {
          DragPendingToDragging();
        }
      }
    }

    private void Element_MouseDown(object sender, MouseEventArgs e)
    {
      if ((e.Button & MouseButtons.Left) != 0)
      {
        DragNormalToPending(new Point(e.X, e.Y));
      }

      if (MouseDown != null)
      {
        MouseDown(sender, e);
      }
    }

    private void Element_MouseUp(object sender, MouseEventArgs e)
    {
      if (m_DragState == DragState.Pending)
      {
        DragPendingToNormal();
      }

      if (MouseUp != null)
      {
        MouseUp(sender, e);
      }
    }

    private void Element_MouseLeave(object sender, EventArgs e)
    {
      if (m_DragState == DragState.Pending)
      {
        DragPendingToNormal();
      }
    }


    private void Element_MouseClick(object sender, MouseEventArgs e)
    {
      if (MouseClick != null)
      {
        MouseClick(sender, e);
      }
    }

    private void Element_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      lock (m_BeginDragTimer)
      {
        if (m_DragState == DragState.Pending)
        {
          DragPendingToNormal();
        }
      }
    }

    private void Element_KeyDown(object sender, KeyEventArgs e)
    {
      if (KeyDown != null)
      {
        KeyDown(sender, e);
      }
    }

    private void BeginDragTimer_Tick(object sender, EventArgs e)
    {
      // A held left button at a tick counts as a drag without any movement; otherwise the pending
      // press is dropped.
      if ((Control.MouseButtons & MouseButtons.Left) != 0)
      {
        DragPendingToDragging();
      }
      else
      {
        DragPendingToNormal();
      }
    }
  }
}
