// Stands in for the Syncfusion control library (no registry serves it): the base of the tab
// panel renderers. It measures the tabs of a TabPanelData (text, image, padding, ItemSize), leaves
// their placement in the strip to the single line or multiline renderer, and draws them in the
// panel's tab style; a press on a tab selects it, and with UserMoveTabs dragging it onto another
// tab moves it there.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public abstract class TabPanelRenderer : ITabPanelRenderer, ITabPanelDefaultProperties
    {
        TabPanelData m_Data;
        RectangleF m_Bounds = RectangleF.Empty;
        int m_HotIndex = -1, m_DragFrom = -1;

        /// <summary>The size of each tab: along the strip (Width) and across it (Height); empty when hidden.</summary>
        protected SizeF[] TabSizes = new SizeF[0];

        /// <summary>Where each tab lies in the control; empty when it is not shown.</summary>
        protected RectangleF[] TabRects = new RectangleF[0];

        protected TabPanelRenderer(ITabControl tabControl)
        {
            TabControl = tabControl;
        }

        protected ITabControl TabControl { get; }

        public bool NeedLayout { get; private set; } = true;

        public TabPanelData TabPanelData
        {
            get => m_Data;
            set
            {
                if (m_Data != null)
                {
                    m_Data.PropertyChanged -= DataChanged;
                }
                m_Data = value;
                if (m_Data != null)
                {
                    m_Data.PropertyChanged += DataChanged;
                }
                NeedLayout = true;
            }
        }

        public RectangleF Bounds
        {
            get => m_Bounds;
            set
            {
                m_Bounds = value;
                Arrange();
            }
        }

        public virtual bool CanScrollLeft => false;

        public virtual bool CanScrollRight => false;

        /// <summary>Whether the strip runs down a side of the page.</summary>
        protected bool Vertical => m_Data != null && (m_Data.Alignment == TabAlignment.Left || m_Data.Alignment == TabAlignment.Right);

        /// <summary>The room along the strip.</summary>
        protected float Available => Vertical ? m_Bounds.Height : m_Bounds.Width;

        /// <summary>The thickness of one row of tabs.</summary>
        protected float RowThickness
        {
            get
            {
                float thickness = 0;
                foreach (SizeF size in TabSizes)
                {
                    thickness = Math.Max(thickness, size.Height);
                }
                return thickness;
            }
        }

        public void Layout(Graphics g, bool fromPaint)
        {
            Measure(g);
            Arrange();
            NeedLayout = false;
        }

        public void GetPreferredSize(Graphics g, ref SizeF size)
        {
            if (m_Data == null)
            {
                size = SizeF.Empty;
                return;
            }
            if (TabSizes.Length != m_Data.TabsData.Count)
            {
                Measure(g);
            }
            float length = 0;
            foreach (SizeF tab in TabSizes)
            {
                length += tab.Width > 0 ? tab.Width + m_Data.TabGap : 0;
            }
            size = new SizeF(length, Rows(size.Width) * RowThickness);
        }

        /// <summary>How many rows the tabs take in a strip of the given length.</summary>
        protected virtual int Rows(float length)
        {
            return 1;
        }

        public virtual void ValidateScrollOffset(bool selectedTab, bool invalidate)
        {
        }

        public virtual void Scroll(ScrollIncrement increment, ScrollDirection direction)
        {
        }

        public Rectangle GetTabBounds(int index)
        {
            return index >= 0 && index < TabRects.Length ? Rectangle.Round(TabRects[index]) : Rectangle.Empty;
        }

        public int HitTestTabs(PointF point, bool inTransformedCoOrds)
        {
            for (int i = 0; i < TabRects.Length; i++)
            {
                if (!TabRects[i].IsEmpty && TabRects[i].Contains(point) && m_Bounds.Contains(point))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Places the measured tabs in <see cref="Bounds"/>.</summary>
        protected abstract void Arrange();

        /// <summary>The client rectangle of a tab at <paramref name="along"/> in row
        /// <paramref name="row"/> of <paramref name="rows"/> (row 0 farthest from the page).</summary>
        protected RectangleF Place(float along, float length, int row, int rows)
        {
            float thickness = RowThickness;
            float across = row * thickness;
            if (m_Data.Alignment == TabAlignment.Bottom || m_Data.Alignment == TabAlignment.Right)
            {
                across = (rows - 1 - row) * thickness;
            }
            return Vertical
                ? new RectangleF(m_Bounds.X + across, m_Bounds.Y + along, thickness, length)
                : new RectangleF(m_Bounds.X + along, m_Bounds.Y + across, length, thickness);
        }

        void Measure(Graphics g)
        {
            int count = m_Data == null ? 0 : m_Data.TabsData.Count;
            TabSizes = new SizeF[count];
            TabRects = new RectangleF[count];
            for (int i = 0; i < count; i++)
            {
                ITabData data = m_Data.TabsData[i];
                if (!data.Visible)
                {
                    continue;
                }
                Font font = m_Data.ActiveTabFont ?? DefaultActiveTabFont();
                SizeF text = g.MeasureString(data.Text, font);
                Point padding = Padding(data);
                Size image = Image(data) != null ? m_Data.ImageList.ImageSize : Size.Empty;
                bool sideBySide = m_Data.ImageAlignmentR == RelativeImageAlignment.LeftOfText || m_Data.ImageAlignmentR == RelativeImageAlignment.RightOfText;
                float width = sideBySide ? text.Width + image.Width + (image.IsEmpty ? 0 : 2) : Math.Max(text.Width, image.Width);
                float height = sideBySide ? Math.Max(text.Height, image.Height) : text.Height + image.Height;
                if (Vertical && m_Data.RotateTextWhenVertical)
                {
                    float w = width;
                    width = height;
                    height = w;
                }
                SizeF size = new SizeF(width + 2 * padding.X, height + 2 * padding.Y);
                if (m_Data.TabSize.Width > 0 && m_Data.SizeMode == TabSizeMode.Fixed)
                {
                    size.Width = m_Data.TabSize.Width;
                }
                if (m_Data.TabSize.Height > 0)
                {
                    size.Height = m_Data.TabSize.Height;
                }
                TabSizes[i] = size;
            }
        }

        Point Padding(ITabData data)
        {
            return data is TabGroupData group && group.Padding != Point.Empty ? group.Padding : m_Data.Padding;
        }

        Image Image(ITabData data)
        {
            ImageList images = m_Data.ImageList;
            return images != null && data.ImageIndex >= 0 && data.ImageIndex < images.Images.Count ? images.Images[data.ImageIndex] : null;
        }

        public void OnPaint(Graphics g, Rectangle clipRectangle)
        {
            if (m_Data == null || TabRects.Length != m_Data.TabsData.Count)
            {
                return;
            }
            TabRendererBase style = (TabRendererBase)Activator.CreateInstance(ReflectionHelper.GetTabTypeFromName(m_Data.TabStyle));
            Region clip = g.Clip;
            g.SetClip(m_Bounds, System.Drawing.Drawing2D.CombineMode.Intersect);
            for (int i = 0; i < TabRects.Length; i++)
            {
                if (i != m_Data.SelectedIndex)
                {
                    DrawTab(g, style, i, clipRectangle);
                }
            }
            if (m_Data.SelectedIndex >= 0)
            {
                DrawTab(g, style, m_Data.SelectedIndex, clipRectangle);
            }
            g.Clip = clip;
        }

        void DrawTab(Graphics g, TabRendererBase style, int index, Rectangle clip)
        {
            Rectangle bounds = Rectangle.Round(TabRects[index]);
            if (bounds.IsEmpty || !bounds.IntersectsWith(clip))
            {
                return;
            }
            ITabData data = m_Data.TabsData[index];
            bool selected = index == m_Data.SelectedIndex;
            Control control = TabControl.GetControl();
            DrawItemState state = (selected ? DrawItemState.Selected : DrawItemState.None)
                | (data.Enabled ? DrawItemState.None : DrawItemState.Disabled)
                | (selected && control.Focused ? DrawItemState.Focus : DrawItemState.None)
                | (index == m_HotIndex ? DrawItemState.HotLight : DrawItemState.None);
            if (TabControl.OnDrawItem(new DrawTabEventArgs(g, bounds, index, state)))
            {
                return;
            }
            Color back = selected ? Or(m_Data.ActiveTabColor, DefaultActiveTabColor()) : Or(m_Data.InactiveTabColor, DefaultInactiveTabColor());
            if (index == m_HotIndex && m_Data.HotTrack && !selected)
            {
                back = ControlPaint.Light(back);
            }
            style.DrawTab(g, bounds, m_Data.Alignment, selected, back);

            Point padding = Padding(data);
            Rectangle inner = Rectangle.Inflate(bounds, -padding.X, -padding.Y);
            Image image = Image(data);
            if (image != null)
            {
                Size size = m_Data.ImageList.ImageSize;
                Rectangle at;
                switch (m_Data.ImageAlignmentR)
                {
                    case RelativeImageAlignment.RightOfText:
                        at = new Rectangle(inner.Right - size.Width, inner.Y + (inner.Height - size.Height) / 2, size.Width, size.Height);
                        inner.Width -= size.Width + 2;
                        break;
                    case RelativeImageAlignment.AboveText:
                        at = new Rectangle(inner.X + (inner.Width - size.Width) / 2, inner.Y, size.Width, size.Height);
                        inner.Y += size.Height;
                        inner.Height -= size.Height;
                        break;
                    case RelativeImageAlignment.BelowText:
                        at = new Rectangle(inner.X + (inner.Width - size.Width) / 2, inner.Bottom - size.Height, size.Width, size.Height);
                        inner.Height -= size.Height;
                        break;
                    default:
                        at = new Rectangle(inner.X, inner.Y + (inner.Height - size.Height) / 2, size.Width, size.Height);
                        inner.X += size.Width + 2;
                        inner.Width -= size.Width + 2;
                        break;
                }
                g.DrawImage(image, at);
            }
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush fore = new SolidBrush(data.Enabled ? DefaultTabForeColor() : SystemColors.GrayText))
            {
                format.Alignment = m_Data.TextAlignment;
                format.LineAlignment = m_Data.TextLineAlignment;
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                if (Vertical && !m_Data.RotateTextWhenVertical)
                {
                    format.FormatFlags |= StringFormatFlags.DirectionVertical;
                }
                Font font = m_Data.ActiveTabFont ?? DefaultActiveTabFont();
                if (m_Data.Alignment == TabAlignment.Left && m_Data.RotateText180WhenLeftAligned && !m_Data.RotateTextWhenVertical)
                {
                    // Turned half round about the tab's centre, the text reads from bottom to top.
                    var state2 = g.Save();
                    g.TranslateTransform(inner.X + inner.Width / 2f, inner.Y + inner.Height / 2f);
                    g.RotateTransform(180);
                    g.DrawString(data.Text, font, fore, new RectangleF(-inner.Width / 2f, -inner.Height / 2f, inner.Width, inner.Height), format);
                    g.Restore(state2);
                }
                else
                {
                    g.DrawString(data.Text, font, fore, inner, format);
                }
            }
            if ((state & DrawItemState.Focus) != 0 && !TabControl.IsDesignMode())
            {
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(bounds, -2, -2));
            }
        }

        static Color Or(Color color, Color fallback)
        {
            return color.IsEmpty ? fallback : color;
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || m_Data == null)
            {
                return;
            }
            int index = HitTestTabs(e.Location, false);
            if (index != -1 && m_Data.IsTabSelectable(index, true))
            {
                m_Data.SelectedIndex = index;
                m_DragFrom = m_Data.UserMoveTabs && m_Data.SelectedIndex == index ? index : -1;
            }
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            int from = m_DragFrom;
            m_DragFrom = -1;
            if (from == -1 || m_Data == null || !m_Data.UserMoveTabs)
            {
                return;
            }
            int to = HitTestTabs(e.Location, false);
            if (to != -1 && to != from)
            {
                m_Data.TabsData.Move(from, to);
            }
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            SetHot(m_Data != null && m_Data.HotTrack ? HitTestTabs(e.Location, false) : -1);
        }

        public void OnMouseLeave(EventArgs e)
        {
            SetHot(-1);
        }

        public void OnGotFocus(EventArgs e)
        {
            RepaintTab(m_Data?.SelectedIndex ?? -1);
        }

        public void OnLostFocus(EventArgs e)
        {
            RepaintTab(m_Data?.SelectedIndex ?? -1);
        }

        /// <summary>The control handles the keys of tabs itself.</summary>
        public bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return false;
        }

        void SetHot(int index)
        {
            if (index != m_HotIndex)
            {
                RepaintTab(m_HotIndex);
                m_HotIndex = index;
                RepaintTab(m_HotIndex);
            }
        }

        void RepaintTab(int index)
        {
            if (index >= 0 && index < TabRects.Length && !TabRects[index].IsEmpty)
            {
                TabControl.OnRepaint(TabRects[index]);
            }
        }

        void DataChanged(ITabPanelData sender, TabPanelPropertyChangedEventArgs e)
        {
            NeedLayout = true;
            OnDataChanged(e.PropertyName);
            TabControl.OnTabPanelBoundsAffected();
        }

        /// <summary>A setting or the tabs of the panel changed.</summary>
        protected virtual void OnDataChanged(string propertyName)
        {
        }

        #region ITabPanelDefaultProperties

        public virtual Color DefaultActiveTabColor() => SystemColors.Control;

        public virtual Font DefaultActiveTabFont() => TabControl.GetControl().Font;

        public virtual Color DefaultInactiveTabColor() => SystemColors.Control;

        public virtual Color DefaultTabForeColor() => SystemColors.ControlText;

        public virtual Color DefaultFixedSingleBorderColor() => SystemColors.ControlDark;

        public virtual Font DefaultInactiveTabFont() => TabControl.GetControl().Font;

        public virtual Color DefaultTabPanelBackgroundColor() => SystemColors.Control;

        public virtual Font DefaultTabPanelFont() => TabControl.GetControl().Font;

        #endregion
    }
}
