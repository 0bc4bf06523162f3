// Stands in for the Syncfusion control library (no registry serves it): the range and position of
// one scroll bar of a ScrollControl, shown by a Windows Forms scroll bar inside the control.
using System;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class ScrollBarWrapper
    {
        int m_Minimum, m_Maximum = 100, m_Value, m_LargeChange = 10, m_SmallChange = 1, m_Updating;
        bool m_Enabled = true;

        public ScrollBarWrapper(bool vertical)
        {
            InnerScrollBar = vertical ? (ScrollBar)new InnerVScrollBar(this) : new InnerHScrollBar(this);
            InnerScrollBar.Visible = false;
            InnerScrollBar.TabStop = false;
            InnerScrollBar.Dock = vertical ? DockStyle.Right : DockStyle.Bottom;
            InnerScrollBar.Scroll += InnerScroll;
        }

        /// <summary>Raised when <see cref="Value"/> changes, by code or by the user.</summary>
        public event EventHandler ValueChanged;

        /// <summary>The Windows Forms scroll bar that shows this range.</summary>
        public ScrollBar InnerScrollBar { get; }

        /// <summary>Whether dragging the thumb moves the position at once (else when it is let go).</summary>
        public bool SupportsThumbTrack { get; set; }

        public int Minimum
        {
            get => m_Minimum;
            set { m_Minimum = value; Clamp(); }
        }

        public int Maximum
        {
            get => m_Maximum;
            set { m_Maximum = value; Clamp(); }
        }

        public int LargeChange
        {
            get => m_LargeChange;
            set { m_LargeChange = Math.Max(value, 1); Push(); }
        }

        public bool Enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; Push(); }
        }

        /// <summary>The position, kept between Minimum and Maximum.</summary>
        public int Value
        {
            get => m_Value;
            set
            {
                int v = Math.Max(m_Minimum, Math.Min(value, Math.Max(m_Minimum, m_Maximum)));
                if (v == m_Value)
                {
                    return;
                }
                m_Value = v;
                Push();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Holds back showing changes until EndUpdate.</summary>
        public void BeginUpdate()
        {
            m_Updating++;
        }

        public void EndUpdate()
        {
            if (m_Updating > 0 && --m_Updating == 0)
            {
                Push();
            }
        }

        /// <summary>Moves the position as the scroll bar's own arrows, page areas and keys do.</summary>
        public void SendScrollMessage(ScrollEventType type)
        {
            switch (type)
            {
                case ScrollEventType.SmallDecrement: Value -= m_SmallChange; break;
                case ScrollEventType.SmallIncrement: Value = Math.Min(Value + m_SmallChange, LastPage); break;
                case ScrollEventType.LargeDecrement: Value -= m_LargeChange; break;
                case ScrollEventType.LargeIncrement: Value = Math.Min(Value + m_LargeChange, LastPage); break;
                case ScrollEventType.First: Value = m_Minimum; break;
                case ScrollEventType.Last: Value = LastPage; break;
            }
        }

        /// <summary>The last position the user can reach: the last page starts there.</summary>
        int LastPage => Math.Max(m_Minimum, m_Maximum - m_LargeChange + 1);

        void Clamp()
        {
            int v = Math.Max(m_Minimum, Math.Min(m_Value, Math.Max(m_Minimum, m_Maximum)));
            if (v != m_Value)
            {
                Value = v;
            }
            else
            {
                Push();
            }
        }

        void Push()
        {
            if (m_Updating == 0)
            {
                ((IScrollBar)InnerScrollBar).UpdateScrollInfo();
            }
        }

        void InnerScroll(object sender, ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.ThumbTrack && !SupportsThumbTrack)
            {
                return;
            }
            Value = e.NewValue;
        }

        void Show(ScrollBar bar)
        {
            bar.Minimum = m_Minimum;
            bar.Maximum = Math.Max(m_Minimum, m_Maximum);
            bar.LargeChange = m_LargeChange;
            bar.SmallChange = m_SmallChange;
            bar.Value = m_Value;
            bar.Enabled = m_Enabled;
        }

        sealed class InnerVScrollBar : VScrollBar, IScrollBar
        {
            readonly ScrollBarWrapper m_Owner;

            public InnerVScrollBar(ScrollBarWrapper owner)
            {
                m_Owner = owner;
            }

            public void UpdateScrollInfo()
            {
                m_Owner.Show(this);
            }
        }

        sealed class InnerHScrollBar : HScrollBar, IScrollBar
        {
            readonly ScrollBarWrapper m_Owner;

            public InnerHScrollBar(ScrollBarWrapper owner)
            {
                m_Owner = owner;
            }

            public void UpdateScrollInfo()
            {
                m_Owner.Show(this);
            }
        }
    }
}
