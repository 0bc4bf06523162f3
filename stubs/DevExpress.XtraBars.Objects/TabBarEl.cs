// Stands in for the DevExpress control library (no registry serves it): a tab of the tab strip of docked
// windows, or the strip itself: one tab for each inner window of a dock window, shown when it has two or more.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Painters;
namespace DevExpress.XtraBars.Objects
{
    public class TabBarEl : ObjectEl
    {
        private readonly List<Rectangle> tabRects = new List<Rectangle>();

        public TabBarEl(BarDockWindow dockWindow) : this(dockWindow == null ? null : dockWindow.Manager)
        {
            DockWindow = dockWindow;
        }

        public event EventHandler TabBarLayoutChanged;

        public BarDockWindow DockWindow { get; set; }

        // The strip measures itself.
        public ObjectEl ViewInfo
        {
            get { return this; }
        }

        private Font TabFont
        {
            get { return Control != null ? Control.Font : SystemFonts.DefaultFont; }
        }

        // No strip for a window without inner windows or with one.
        public override Size CalcSize(ObjectElCalcSizeArgs e)
        {
            if (DockWindow == null || DockWindow.InnerWindows.Count < 2) return Size.Empty;
            return new Size(ElementRectangle.Width, TabFont.Height + 6);
        }

        // Lays the tabs out side by side, each as wide as its caption.
        public void InitTabPages()
        {
            tabRects.Clear();
            if (DockWindow != null && DockWindow.InnerWindows.Count >= 2)
            {
                int x = ElementRectangle.X;
                foreach (BarDockWindow inner in DockWindow.InnerWindows)
                {
                    int width = TextRenderer.MeasureText(inner.DockCaption ?? "", TabFont).Width + 12;
                    tabRects.Add(new Rectangle(x, ElementRectangle.Y, width, ElementRectangle.Height));
                    x += width;
                }
            }
            TabBarLayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnChanged()
        {
            if (!IsLockUpdate && tabRects.Count > 0) InitTabPages();
            base.OnChanged();
        }

        // The tab under the point, or -1.
        public int GetHitIndex(Point p)
        {
            for (int i = 0; i < tabRects.Count; i++)
            {
                if (tabRects[i].Contains(p)) return i;
            }
            return -1;
        }

        public override void DoDraw(DrawArgs e)
        {
            if (DockWindow == null) return;
            for (int i = 0; i < tabRects.Count && i < DockWindow.InnerWindows.Count; i++)
            {
                BarDockWindow inner = (BarDockWindow)DockWindow.InnerWindows[i];
                bool selected = i == DockWindow.SelectedInnerWindowIndex;
                Rectangle r = tabRects[i];
                e.Graphics.FillRectangle(selected ? SystemBrushes.Window : SystemBrushes.Control, r);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                TextRenderer.DrawText(e.Graphics, inner.DockCaption ?? "", TabFont, r, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        public TabBarEl(BarManager manager)
        {
            Manager = manager;
        }

        public BarManager Manager { get; }

        public string Text { get; set; }

        public Rectangle Bounds { get; set; }

        public bool Selected { get; set; }
    }
}
