/*
 * Scrolls a control automatically while a drag hovers near its edges. Callers pass mouse positions
 * to CheckDragScrolling or the IAutoScroll overloads. Entering the band SensitiveArea pixels
 * inside the client edge moves the mode from Normal to Pending and starts a timer at InitialDelay.
 * If the pointer is still in the band at the first tick, the mode becomes Repeating and each later
 * tick scrolls by ScrollDelta, with the interval shrinking as the pointer nears the edge. Ticks
 * run through the scrollable's Invoke, and two private adapters let a ScrollableControl or a
 * HostElement be the target.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
  public class DragDropScrolling : IDisposable, IAutoScroll
  {
    private enum Mode
    {
      Normal,
      Pending,
      Repeating,
    }

    private const int s_DefaultInitialDelay = 100;
    private const int s_DefaultScrollingInterval = 50;

    private bool m_IsDisposed;
    /// <summary>
    /// All geometry and scrolling go through this target; while it is null, CheckDragScrolling does
    /// nothing and returns false.
    /// </summary>
    private IDragDropScrollable m_Scrollable;
    private Timer m_Timer;
    private Mode m_Mode;
    /// <summary>
    /// Each CheckDragScrolling call stores this and later timer ticks read it again, so the last
    /// caller's choice governs how outside positions are clamped.
    /// </summary>
    private bool m_HandleOutside;
    /// <summary>
    /// Holds the visible control's rectangle in the scrolling control's coordinates. When it is
    /// non-empty, vertical scrolling proceeds only while the view edge in the scroll direction has
    /// not reached this rectangle's matching edge.
    /// </summary>
    private Rectangle m_VisibleRectangle;
    private bool m_Enabled;

    public static IDragDropScrollable CreateDragDropScrollableAdapter(
      ScrollableControl scrollableControl)
    {
      return new DragDropScrollableAdapterScrollableControl(scrollableControl);
    }

    public static IDragDropScrollable CreateDragDropScrollableAdapter(
      HostElement hostElement)
    {
      return new DragDropScrollableAdapterHostElement(hostElement);
    }

    private class DragDropScrollableAdapterScrollableControl : IDragDropScrollable
    {
      private ScrollableControl m_Control;

      public DragDropScrollableAdapterScrollableControl(ScrollableControl control)
      {
        if (control == null)
        {
          throw new ArgumentNullException("control");
        }
        m_Control = control;
      }

      public Rectangle RectangleToScreen(Rectangle clientRectangle)
      {
        return m_Control.RectangleToScreen(clientRectangle);
      }

      public Rectangle ClientRectangle
      {
        get { return m_Control.ClientRectangle; }
      }

      public Point PointToClient(Point p)
      {
        return m_Control.PointToClient(p);
      }

      public object Invoke(Delegate method, params object[] args)
      {
        return m_Control.Invoke(method, args);
      }

      public Point AutoScrollPosition
      {
        get
        {
          return m_Control.AutoScrollPosition;
        }
        set
        {
          m_Control.AutoScrollPosition = value;
        }
      }

      public bool IsDisposed
      {
        get { return m_Control.IsDisposed; }
      }

      public void Update()
      {
        m_Control.Update();
      }

      public Object ScrollingControl
      {
        get { return m_Control; }
      }
    }

    private class DragDropScrollableAdapterHostElement : IDragDropScrollable
    {
      private HostElement m_HostElement;

      public DragDropScrollableAdapterHostElement(HostElement hostElement)
      {
        if (hostElement == null)
        {
          throw new ArgumentNullException("hostElement");
        }
        m_HostElement = hostElement;
      }

      #region IDragDropScrollingScrollable Members

      public Rectangle RectangleToScreen(Rectangle clientRectangle)
      {
        // The HostElement adapter offsets by AutoScrollPosition in both conversions, subtracting
        // here and adding in PointToClient, so the two stay inverse of each other.
        Rectangle screen = m_HostElement.RectangleToScreen(clientRectangle);
        screen.Y -= m_HostElement.AutoScrollPosition.Y;
        screen.X -= m_HostElement.AutoScrollPosition.X;
        return screen;
      }

      public Rectangle ClientRectangle
      {
        get { return m_HostElement.ClientRectangle; }
      }

      public Point PointToClient(Point p)
      {
        Point point = m_HostElement.PointToClient(p);
        point.Y += m_HostElement.AutoScrollPosition.Y;
        point.X += m_HostElement.AutoScrollPosition.X;
        return point;
      }

      public object Invoke(Delegate method, params object[] args)
      {
        // With no parent container nothing is invoked and null is returned, so timer ticks then
        // have no effect for this adapter.
        var control = m_HostElement.ParentContainer;
        if (control == null)
        {
          return null;
        }
        return control.Invoke(method, args);
      }

      public Point AutoScrollPosition
      {
        get
        {
          return m_HostElement.AutoScrollPosition;
        }
        set
        {
          m_HostElement.AutoScrollPosition = value;
        }
      }

      public bool IsDisposed
      {
        get { return m_HostElement.IsDisposed; }
      }

      public void Update()
      {
        m_HostElement.Update();
      }

      public Object ScrollingControl
      {
        get { return m_HostElement; }
      }

      #endregion
    }

    /// <summary>
    /// Created lazily on first use, with its Tick handler attached once.
    /// </summary>
    private Timer Timer
    {
      get
      {
        if (m_Timer == null)
        {
          m_Timer = new Timer();
          m_Timer.Tick += TimerOnTick;
        }
        return m_Timer;
      }
    }

    private void TimerOnTick(object sender, EventArgs eventArgs)
    {
      if (m_IsDisposed)
      {
        return;
      }

      if (m_Timer.Enabled)
      {
        // Timer_Tick runs through the scrollable's Invoke with both arguments null, and its body
        // does not read them.
        m_Scrollable.Invoke(new EventHandler(Timer_Tick), new object[2]);
      }
    }

    /// <summary>
    /// A null control clears the rectangle and lifts the vertical limit. Otherwise Locations are
    /// summed up the parent chain until the parent whose Instance is the scrolling control.
    /// Example: a control at (5,5) in a panel at (10,20) that sits directly in the scrolling
    /// control gives (15,25). Scrollable must be set for a non-null control.
    /// </summary>
    public void SetVisibleControl(IUIControl visibleControl)
    {
      if (visibleControl == null)
      {
        m_VisibleRectangle = Rectangle.Empty;
        return;
      }

      Point point = visibleControl.Location;
      IUIControl parent = visibleControl.ParentUIControl;
      object control = m_Scrollable.ScrollingControl;
      while (parent != null && parent.Instance != control)
      {
        point.X += parent.Location.X;
        point.Y += parent.Location.Y;
        parent = parent.ParentUIControl;
      }

      m_VisibleRectangle = new Rectangle(point, visibleControl.Size);
    }

    public IDragDropScrollable Scrollable
    {
      get { return m_Scrollable; }
      set { m_Scrollable = value; }
    }

    private int m_InitialDelay = s_DefaultInitialDelay;
    private int m_ScrollingInterval = s_DefaultScrollingInterval;
    private int m_SensitiveArea = 40;
    private int m_ScrollDelta = 20;

    public int SensitiveArea
    {
      get { return m_SensitiveArea; }
      set { m_SensitiveArea = value; }
    }

    public int ScrollDelta
    {
      get { return m_ScrollDelta; }
      set { m_ScrollDelta = value; }
    }

    /// <summary>
    /// Gets or sets the interval between scroll steps used in Repeating mode, before it is scaled
    /// by how close the pointer is to the edge.
    /// </summary>
    public int IntervalDelay
    {
      get { return m_ScrollingInterval; }
      set { m_ScrollingInterval = value; }
    }

    public int InitialDelay
    {
      get { return m_InitialDelay; }
      set { m_InitialDelay = value; }
    }

    /// <summary>
    /// Must be true for the mode to leave Normal; clearing it sends the next check or tick back to
    /// Normal.
    /// </summary>
    public bool Enabled
    {
      get { return m_Enabled; }
      set { m_Enabled = value; }
    }
    
    public DragDropScrolling()
    {
    }

    public void SetInitialDelayToDefault()
    {
      m_InitialDelay = s_DefaultInitialDelay;
    }

    public void SetScrollingIntervalToDefault()
    {
      m_ScrollingInterval = s_DefaultScrollingInterval;
    }

    /// <summary>
    /// Only moves the state machine: Normal goes to Pending on entering the band while both enable
    /// and Enabled are true, and Pending or Repeating fall back to Normal when the band is left or
    /// either flag is false. Scrolling itself happens on timer ticks. The return value is whether
    /// the position is in the band, whatever the mode change.
    /// </summary>
    public bool CheckDragScrolling(Point mousePosition, bool enable, bool handleOutside)
    {
      if (m_Scrollable == null)
      {
        return false;
      }

      m_HandleOutside = handleOutside;
      bool inBorder = InBorderArea(mousePosition);
      switch (m_Mode)
      {
        case Mode.Normal:
          if (inBorder && enable && m_Enabled)
          {
            NormalToPending();
          }
          break;
        case Mode.Pending:
          if (!inBorder
               || !enable
               || !m_Enabled)
          {
            PendingToNormal();
          }
          break;
        case Mode.Repeating:
          if (!inBorder
               || !enable
               || !m_Enabled)
          {
            RepeatingToNormal();
          }
          break;
      }

      return inBorder;
    }

    public event EventHandler PreScroll;
    public event EventHandler PostScroll;

    #region IAutoScroll Member

    bool IAutoScroll.Process(Point mousePosition, bool enable, bool handleOutside,
                              IUIControl visibleControl)
    {
      // SetVisibleControl reads the scrollable for non-null controls, so the call is skipped while
      // none is set.
      if (m_Scrollable != null)
      {
        SetVisibleControl(visibleControl);
      }
      return CheckDragScrolling(mousePosition, enable, handleOutside);
    }

    bool IAutoScroll.Process(Point mousePosition, bool enable, bool handleOutside)
    {
      return CheckDragScrolling(mousePosition, enable, handleOutside);
    }

    bool IAutoScroll.Process(Point mousePosition, bool enable)
    {
      return CheckDragScrolling(mousePosition, enable, false);
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Set first, so ticks already queued return early in TimerOnTick.
      m_IsDisposed = true;

      if (disposing && m_Timer != null)
      {
        m_Timer.Stop();
        m_Timer.Tick -= TimerOnTick;
        m_Timer.Dispose();
      }
    }

    #endregion

    /// <summary>
    /// A position is in the band when it is inside the client rectangle but outside that rectangle
    /// shrunk by SensitiveArea on every side. Example: a 400x300 client at the origin with
    /// SensitiveArea 40 leaves an inner rectangle (40,40,320,220); (10,100) is in the band and
    /// (200,150) is not. A negative SensitiveArea grows the inner rectangle, so then no point
    /// qualifies.
    /// </summary>
    private bool InBorderArea(Point mousePosition)
    {
      if (m_HandleOutside)
      {
        mousePosition = AdaptMousePosition(mousePosition);
      }

      Rectangle borderArea = m_Scrollable.ClientRectangle;
      borderArea.Inflate(-m_SensitiveArea, -m_SensitiveArea);

      Point position = m_Scrollable.PointToClient(mousePosition);
      return m_Scrollable.ClientRectangle.Contains(position)
             && !borderArea.Contains(position);
    }

    /// <summary>
    /// A screen point beyond the scrollable is clamped 5 pixels inside the crossed edge, so a
    /// pointer dragged past the control still falls in the band whenever SensitiveArea exceeds 5.
    /// </summary>
    private Point AdaptMousePosition(Point mousePosition)
    {
      //avoid member in client rect at bounds
      const int indent = 5;
      var result = new Point(mousePosition.X, mousePosition.Y);
      Rectangle screenRect = m_Scrollable.RectangleToScreen(m_Scrollable.ClientRectangle);
      if (mousePosition.X > screenRect.Right)
      {
        result.X = screenRect.Right - indent;
      }
      else if (mousePosition.X < screenRect.X)
      {
        result.X = screenRect.X + indent;
      }
      if (mousePosition.Y > screenRect.Bottom)
      {
        result.Y = screenRect.Bottom - indent;
      }
      else if (mousePosition.Y < screenRect.Y)
      {
        result.Y = screenRect.Y + indent;
      }
      return result;
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      switch (m_Mode)
      {
        case Mode.Normal:
          Timer.Stop();
          break;
        case Mode.Pending:
          // When disabled, or the scrollable is missing or already disposed, the mode returns to
          // Normal without touching it.
          if (!m_Enabled || m_Scrollable == null || m_Scrollable.IsDisposed)
          {
            PendingToNormal();
          }
          else if (InBorderArea(Control.MousePosition))
          {
            // Still in the band after the initial delay, so repeating starts; otherwise the mode
            // stays Pending and the timer keeps ticking.
            PendingToRepeating();
          }
          break;
        case Mode.Repeating:
          if (!m_Enabled || m_Scrollable == null || m_Scrollable.IsDisposed)
          {
            RepeatingToNormal();
          }
          else if (InBorderArea(Control.MousePosition))
          {
            // Stopping around the step lets the interval set inside Scroll take effect on restart,
            // and Update repaints before the next step.
            Timer.Stop();
            Scroll(m_Scrollable.PointToClient(Control.MousePosition));
            m_Scrollable.Update();
            Timer.Start();
          }
          else
          {
            RepeatingToNormal();
          }
          break;
      }
    }

    private void SetTimerInterval(int interval)
    {
      // An interval of zero or less is ignored and the previous one kept, and an unchanged value
      // is not reassigned.
      if (Timer != null && interval > 0 && Timer.Interval != interval)
      {
        Timer.Interval = interval;
      }
    }

    private void SetPersentScrollingInterval(float persent)
    {
      // Fractions above 1 are capped, so the interval never exceeds the configured one. Example:
      // interval 50 and fraction 0.25 give Math.Round(12.5) = 12, because Math.Round rounds halves
      // to even.
      persent = Math.Min(persent, 1f);
      SetTimerInterval((int) Math.Round(m_ScrollingInterval*persent));
    }

    /// <summary>
    /// AutoScrollPosition reads as negative offsets and is set with positive ones, hence the
    /// negations. Vertical edges win over horizontal ones because the checks are chained, and the
    /// visible rectangle limits only vertical steps. PreScroll is raised on every call, PostScroll
    /// only when an edge was hit.
    /// </summary>
    private bool Scroll(Point localPosition)
    {
      if (PreScroll != null)
      {
        PreScroll(this, EventArgs.Empty);
      }

      Rectangle clientRectangle = m_Scrollable.ClientRectangle;
      bool handled = false;
      if (localPosition.Y < m_SensitiveArea)
      {
        handled = true;
        // The upward step is clamped at 0: an offset of 30 with delta 20 gives 10, and an offset
        // of 10 gives 0.
        var pt = new Point(-m_Scrollable.AutoScrollPosition.X,
                          Math.Max(0, -m_Scrollable.AutoScrollPosition.Y - m_ScrollDelta));

        //scroll only if available viewing is not in between area
        if (m_VisibleRectangle.IsEmpty
            || (!m_VisibleRectangle.IsEmpty && (-m_Scrollable.AutoScrollPosition.Y > m_VisibleRectangle.Y)))
        {
          m_Scrollable.AutoScrollPosition = pt;
        }

        // A pointer closer to the edge gives a shorter interval: Y 10 with SensitiveArea 40 scales
        // 50 ms to 12 ms. Y 0 yields 0, which SetTimerInterval ignores.
        SetPersentScrollingInterval((float)localPosition.Y/(float)m_SensitiveArea);
      }
      else if (localPosition.Y >= m_Scrollable.ClientRectangle.Height - m_SensitiveArea)
      {
        //scroll down
        handled = true;
        var pt = new Point(-m_Scrollable.AutoScrollPosition.X,
                          -m_Scrollable.AutoScrollPosition.Y + m_ScrollDelta);
        //scroll only if fully available viewing in between area
        if (m_VisibleRectangle.IsEmpty
            || (!m_VisibleRectangle.IsEmpty
                && ((-m_Scrollable.AutoScrollPosition.Y + clientRectangle.Height) < m_VisibleRectangle.Bottom)))
        {
          m_Scrollable.AutoScrollPosition = pt;
        }
        // Distance from the bottom edge drives the interval; for example, height 300 and Y 290
        // give 10/40 = 0.25.
        SetPersentScrollingInterval(Math.Min((float)(clientRectangle.Height - localPosition.Y) / (float)m_SensitiveArea, 1f));
      }
      else if (localPosition.X < m_SensitiveArea)
      {
        handled = true;
        m_Scrollable.AutoScrollPosition = new Point(Math.Max(0,-m_Scrollable.AutoScrollPosition.X - m_ScrollDelta),
                                                   -m_Scrollable.AutoScrollPosition.Y);
        SetPersentScrollingInterval(Math.Min((float)localPosition.X/(float)m_SensitiveArea, 1f));
      }
      else if (localPosition.X >= clientRectangle.Width - m_SensitiveArea)
      {
        handled = true;
        m_Scrollable.AutoScrollPosition = new Point(-m_Scrollable.AutoScrollPosition.X + m_ScrollDelta,
                                                   -m_Scrollable.AutoScrollPosition.Y);
        SetPersentScrollingInterval(Math.Min((float)(clientRectangle.Width - localPosition.X)/(float)m_SensitiveArea, 1f));
      }

      if (handled == false)
      {
        // Outside all bands the interval returns to the full configured value and PostScroll is
        // not raised.
        SetPersentScrollingInterval(1f);
        return false;
      }

      if (PostScroll != null)
      {
        PostScroll(this, EventArgs.Empty);
      }
      
      return true;
    }

    private void NormalToPending()
    {
      m_Mode = Mode.Pending;
      // The interval is set directly, so the first tick comes after InitialDelay.
      Timer.Interval = m_InitialDelay;
      Timer.Start();
    }

    private void PendingToNormal()
    {
      m_Mode = Mode.Normal;
      Timer.Stop();
    }

    private void PendingToRepeating()
    {
      m_Mode = Mode.Repeating;
      // Later ticks run at ScrollingInterval until Scroll scales it.
      Timer.Interval = m_ScrollingInterval;
      Timer.Start();
    }

    private void RepeatingToNormal()
    {
      m_Mode = Mode.Normal;
      Timer.Stop();
    }
  }
}
