// Stands in for the Syncfusion control library (no registry serves it): the base of controls that
// scroll their own content. It keeps a vertical and a horizontal scroll bar (shown by Windows Forms
// scroll bars along the right and bottom edges), repaints the content when it scrolls, and scrolls
// by itself while something is dragged near its edges.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class ScrollControl : Control
    {
        BorderStyle m_BorderStyle = BorderStyle.None;
        int m_Updating;
        bool m_VScroll, m_HScroll;

        public ScrollControl()
        {
            VScrollBar = new ScrollBarWrapper(true);
            HScrollBar = new ScrollBarWrapper(false);
            VScrollBar.ValueChanged += (s, e) => OnVScrollBarValueChanged(s, e);
            HScrollBar.ValueChanged += (s, e) => OnHScrollBarValueChanged(s, e);
            Controls.Add(VScrollBar.InnerScrollBar);
            Controls.Add(HScrollBar.InnerScrollBar);
        }

        /// <summary>Raised when the vertical or horizontal scroll bar is shown or hidden.</summary>
        public event EventHandler ScrollbarsVisibleChanged;

        public ScrollBarWrapper VScrollBar { get; }

        public ScrollBarWrapper HScrollBar { get; }

        /// <summary>Whether the vertical scroll bar is shown.</summary>
        public bool VScroll
        {
            get => m_VScroll;
            set => SetBarVisible(VScrollBar, ref m_VScroll, value);
        }

        /// <summary>Whether the horizontal scroll bar is shown.</summary>
        public bool HScroll
        {
            get => m_HScroll;
            set => SetBarVisible(HScrollBar, ref m_HScroll, value);
        }

        public BorderStyle BorderStyle
        {
            get => m_BorderStyle;
            set
            {
                if (m_BorderStyle != value)
                {
                    m_BorderStyle = value;
                    UpdateStyles();
                }
            }
        }

        /// <summary>Repaints the whole view instead of moving its pixels when the content scrolls.</summary>
        public bool DisableScrollWindow { get; set; }

        /// <summary>The scroll bars that scroll by themselves while something is dragged outside <see cref="AutoScrollBounds"/>.</summary>
        public ScrollBars AutoScrolling { get; set; }

        /// <summary>Where a drag does not scroll; beyond it, on the sides <see cref="AutoScrolling"/> names, it does.</summary>
        public Rectangle AutoScrollBounds { get; set; }

        /// <summary>The directions in which a drag outside the control scrolls a page at a time.</summary>
        public AccelerateScrollingBehavior AccelerateScrolling { get; set; }

        /// <summary>Whether a BeginUpdate is open.</summary>
        public bool Updating => m_Updating > 0;

        public void BeginUpdate()
        {
            if (m_Updating++ == 0)
            {
                OnUpdatingChanged(EventArgs.Empty);
            }
        }

        public void EndUpdate()
        {
            if (m_Updating > 0 && --m_Updating == 0)
            {
                OnUpdatingChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (m_BorderStyle == BorderStyle.Fixed3D)
                {
                    cp.ExStyle |= 0x00000200; // WS_EX_CLIENTEDGE
                }
                else if (m_BorderStyle == BorderStyle.FixedSingle)
                {
                    cp.Style |= 0x00800000; // WS_BORDER
                }
                return cp;
            }
        }

        /// <summary>
        /// The content moved by the given amounts: repaints <paramref name="clipRect"/> and tells
        /// <see cref="OnWindowScrolled"/>.
        /// </summary>
        public void ScrollWindow(int xAmount, int yAmount, Rectangle scrollRect, Rectangle clipRect, bool invalidate)
        {
            if (xAmount == 0 && yAmount == 0)
            {
                return;
            }
            if (invalidate || DisableScrollWindow)
            {
                Invalidate(clipRect);
            }
            OnWindowScrolled(new ScrollWindowEventArgs(xAmount, yAmount));
        }

        protected virtual void OnWindowScrolled(ScrollWindowEventArgs e)
        {
        }

        protected virtual void OnVScrollBarValueChanged(object sender, EventArgs e)
        {
        }

        protected virtual void OnHScrollBarValueChanged(object sender, EventArgs e)
        {
        }

        protected virtual void OnUpdatingChanged(EventArgs e)
        {
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            if (AutoScrolling == ScrollBars.None || AutoScrollBounds.IsEmpty)
            {
                return;
            }
            Point pt = PointToClient(new Point(drgevent.X, drgevent.Y));
            if (AutoScrolling == ScrollBars.Vertical || AutoScrolling == ScrollBars.Both)
            {
                bool fast = AccelerateScrolling == AccelerateScrollingBehavior.Vertical || AccelerateScrolling == AccelerateScrollingBehavior.Both;
                AutoScroll(VScrollBar, pt.Y, AutoScrollBounds.Top, AutoScrollBounds.Bottom, ClientSize.Height, fast);
            }
            if (AutoScrolling == ScrollBars.Horizontal || AutoScrolling == ScrollBars.Both)
            {
                bool fast = AccelerateScrolling == AccelerateScrollingBehavior.Horizontal || AccelerateScrolling == AccelerateScrollingBehavior.Both;
                AutoScroll(HScrollBar, pt.X, AutoScrollBounds.Left, AutoScrollBounds.Right, ClientSize.Width, fast);
            }
        }

        static void AutoScroll(ScrollBarWrapper bar, int at, int low, int high, int extent, bool fast)
        {
            // Outside the control itself an accelerated bar moves a page at a time.
            if (at < low)
            {
                bar.SendScrollMessage(fast && at < 0 ? ScrollEventType.LargeDecrement : ScrollEventType.SmallDecrement);
            }
            else if (at > high)
            {
                bar.SendScrollMessage(fast && at >= extent ? ScrollEventType.LargeIncrement : ScrollEventType.SmallIncrement);
            }
        }

        void SetBarVisible(ScrollBarWrapper bar, ref bool shown, bool visible)
        {
            if (shown == visible)
            {
                return;
            }
            shown = visible;
            bar.InnerScrollBar.Visible = visible;
            ScrollbarsVisibleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
