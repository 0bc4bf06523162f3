// Stands in for the Syncfusion control library (no registry serves it): lays the tabs out in as
// many rows as they need; with KeepSelectedTabInFrontRow the row of the selected tab is the one
// next to the page.
using System;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Tools
{
    public class MultilineTabPanelRenderer : TabPanelRenderer
    {
        public MultilineTabPanelRenderer(ITabControl tabControl)
            : base(tabControl)
        {
        }

        protected override int Rows(float length)
        {
            return length > 0 ? Math.Max(1, Split(length).Count) : 1;
        }

        protected override void Arrange()
        {
            if (TabPanelData == null || TabSizes.Length != TabPanelData.TabsData.Count)
            {
                return;
            }
            List<List<int>> rows = Split(Available);
            int selected = TabPanelData.SelectedIndex;
            if (TabPanelData.KeepSelectedTabInFrontRow && selected >= 0)
            {
                List<int> front = rows.Find(row => row.Contains(selected));
                if (front != null)
                {
                    rows.Remove(front);
                    rows.Add(front);
                }
            }
            for (int i = 0; i < TabRects.Length; i++)
            {
                TabRects[i] = System.Drawing.RectangleF.Empty;
            }
            for (int r = 0; r < rows.Count; r++)
            {
                float along = 0;
                foreach (int i in rows[r])
                {
                    TabRects[i] = Place(along, TabSizes[i].Width, r, rows.Count);
                    along += TabSizes[i].Width + TabPanelData.TabGap;
                }
            }
        }

        /// <summary>The shown tabs, row by row, each row as full as the length allows.</summary>
        List<List<int>> Split(float length)
        {
            List<List<int>> rows = new List<List<int>>();
            List<int> row = null;
            float along = 0;
            for (int i = 0; i < TabSizes.Length; i++)
            {
                float width = TabSizes[i].Width;
                if (width <= 0)
                {
                    continue;
                }
                if (row == null || (row.Count > 0 && along + width > length))
                {
                    row = new List<int>();
                    rows.Add(row);
                    along = 0;
                }
                row.Add(i);
                along += width + TabPanelData.TabGap;
            }
            return rows;
        }
    }
}
