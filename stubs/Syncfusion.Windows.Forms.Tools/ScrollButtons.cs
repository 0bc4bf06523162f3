// Stands in for the Syncfusion control library (no registry serves it): the two arrow buttons that
// scroll a row of tabs. Pressing an active button raises UpDown with its number (1 the left or
// upper one, 2 the right or lower one).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    [System.ComponentModel.ToolboxItem(false)]
    public class ScrollButtons : Control
    {
        bool m_MinActive, m_MaxActive, m_VSLike, m_Themes;
        int m_Pressed;
        ScrollButtonAppearance m_Appearance = ScrollButtonAppearance.Vertical;
        ButtonState m_ButtonState = ButtonState.Normal;

        public ScrollButtons()
        {
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        public event UpDownEventHandler UpDown;

        public bool MinButtonActive { get => m_MinActive; set => SetAndRepaint(ref m_MinActive, value); }

        public bool MaxButtonActive { get => m_MaxActive; set => SetAndRepaint(ref m_MaxActive, value); }

        /// <summary>Draws the buttons flat, as in the tabs of Visual Studio's documents.</summary>
        public bool VSLikeButton { get => m_VSLike; set => SetAndRepaint(ref m_VSLike, value); }

        /// <summary>
        /// ThemesEnabled is only stored and repainted here; the drawing never reads it, unlike
        /// Syncfusion, where it makes the control draw with the system's visual styles.
        /// </summary>
        public bool ThemesEnabled { get => m_Themes; set => SetAndRepaint(ref m_Themes, value); }

        public ScrollButtonAppearance ScrollButtonAppearance
        {
            get => m_Appearance;
            set
            {
                m_Appearance = value;
                Invalidate();
            }
        }

        /// <summary>The look of the buttons when not pressed (Normal or Flat).</summary>
        public ButtonState ButtonState
        {
            get => m_ButtonState;
            set
            {
                m_ButtonState = value;
                Invalidate();
            }
        }

        Rectangle ButtonBounds(int id)
        {
            bool sideBySide = m_Appearance == ScrollButtonAppearance.Vertical;
            Size half = sideBySide ? new Size(Width / 2, Height) : new Size(Width, Height / 2);
            Point at = id == 1 ? Point.Empty : sideBySide ? new Point(half.Width, 0) : new Point(0, half.Height);
            return new Rectangle(at, half);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            bool sideBySide = m_Appearance == ScrollButtonAppearance.Vertical;
            DrawButton(e.Graphics, 1, sideBySide ? ScrollButton.Left : ScrollButton.Up, m_MinActive);
            DrawButton(e.Graphics, 2, sideBySide ? ScrollButton.Right : ScrollButton.Down, m_MaxActive);
        }

        void DrawButton(Graphics g, int id, ScrollButton arrow, bool active)
        {
            ButtonState state = !active ? ButtonState.Inactive : m_Pressed == id ? ButtonState.Pushed : ButtonState.Normal;
            if (m_VSLike || m_ButtonState == ButtonState.Flat)
            {
                state |= ButtonState.Flat;
            }
            ControlPaint.DrawScrollButton(g, ButtonBounds(id), arrow, state);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            int id = ButtonBounds(1).Contains(e.Location) ? 1 : ButtonBounds(2).Contains(e.Location) ? 2 : 0;
            if ((id == 1 && m_MinActive) || (id == 2 && m_MaxActive))
            {
                m_Pressed = id;
                Invalidate();
                UpDown?.Invoke(this, new UpDownEventArgs(id));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_Pressed = 0;
            Invalidate();
        }

        void SetAndRepaint(ref bool field, bool value)
        {
            if (field != value)
            {
                field = value;
                Invalidate();
            }
        }
    }
}
