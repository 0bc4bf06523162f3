// Stands in for the Syncfusion control library (no registry serves it): lays the tabs out in one
// row. When they do not fit, the row scrolls (by a tab or a page) and keeps the selected tab in
// view; with ShrinkToFit the tabs shrink to fit instead.
using System;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class SingleLineTabPanelRenderer : TabPanelRenderer
    {
        int m_First;
        bool m_ShowSelected = true;

        public SingleLineTabPanelRenderer(ITabControl tabControl)
            : base(tabControl)
        {
        }

        public override bool CanScrollLeft => NextShown(m_First - 1, -1) != -1;

        public override bool CanScrollRight
        {
            get
            {
                for (int i = TabRects.Length - 1; i >= 0; i--)
                {
                    if (!TabRects[i].IsEmpty)
                    {
                        float end = Vertical ? TabRects[i].Bottom - Bounds.Top : TabRects[i].Right - Bounds.Left;
                        return end > Available;
                    }
                }
                return false;
            }
        }

        public override void Scroll(ScrollIncrement increment, ScrollDirection direction)
        {
            int step = increment == ScrollIncrement.Page ? Math.Max(1, FullyShown()) : 1;
            for (int i = 0; i < step; i++)
            {
                int next = direction == ScrollDirection.Left ? NextShown(m_First - 1, -1) : CanScrollRight ? NextShown(m_First + 1, 1) : -1;
                if (next == -1)
                {
                    break;
                }
                m_First = next;
            }
            m_ShowSelected = false;
            Arrange();
            TabControl.OnScrollPositionChanged();
            TabControl.OnRepaint(Bounds);
        }

        public override void ValidateScrollOffset(bool selectedTab, bool invalidate)
        {
            m_ShowSelected = selectedTab;
            Arrange();
            TabControl.OnScrollPositionChanged();
            if (invalidate)
            {
                TabControl.OnRepaint(Bounds);
            }
        }

        protected override void OnDataChanged(string propertyName)
        {
            if (propertyName == nameof(TabPanelData.SelectedIndex))
            {
                m_ShowSelected = true;
            }
        }

        protected override void Arrange()
        {
            if (TabPanelData == null || TabSizes.Length != TabPanelData.TabsData.Count)
            {
                return;
            }
            float gap = TabPanelData.TabGap, total = 0;
            foreach (SizeF size in TabSizes)
            {
                total += size.Width > 0 ? size.Width + gap : 0;
            }
            float scale = TabPanelData.SizeMode == TabSizeMode.ShrinkToFit && total > Available && Available > 0 ? Available / total : 1;
            if (scale < 1)
            {
                m_First = 0;
            }
            else if (m_ShowSelected && Available > 0)
            {
                ShowSelected(gap);
            }
            m_First = Math.Min(m_First, Math.Max(0, TabSizes.Length - 1));
            float along = 0;
            for (int i = 0; i < TabSizes.Length; i++)
            {
                if (i < m_First || TabSizes[i].Width <= 0)
                {
                    TabRects[i] = RectangleF.Empty;
                    continue;
                }
                float length = TabSizes[i].Width * scale;
                TabRects[i] = Place(along, length, 0, 1);
                along += length + gap * scale;
            }
        }

        /// <summary>Scrolls the least that brings the selected tab fully into view.</summary>
        void ShowSelected(float gap)
        {
            int selected = TabPanelData.SelectedIndex;
            if (selected < 0 || TabSizes[selected].Width <= 0)
            {
                return;
            }
            if (selected < m_First)
            {
                m_First = selected;
                return;
            }
            while (m_First < selected)
            {
                float end = 0;
                for (int i = m_First; i <= selected; i++)
                {
                    end += TabSizes[i].Width > 0 ? TabSizes[i].Width + gap : 0;
                }
                if (end - gap <= Available)
                {
                    break;
                }
                m_First = NextShown(m_First + 1, 1);
            }
        }

        int FullyShown()
        {
            int count = 0;
            for (int i = 0; i < TabRects.Length; i++)
            {
                RectangleF r = TabRects[i];
                if (!r.IsEmpty && (Vertical ? r.Bottom <= Bounds.Bottom : r.Right <= Bounds.Right))
                {
                    count++;
                }
            }
            return count;
        }

        int NextShown(int from, int step)
        {
            for (int i = from; i >= 0 && i < TabSizes.Length; i += step)
            {
                if (TabSizes[i].Width > 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
