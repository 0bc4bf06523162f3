// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellPainter: paints one cell of a
// grid; a derived painter sets the cell's restrictions and draws its centre.
using System.Drawing;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellPainter
    {
        public Cell AssociatedCell { get; set; }
        public Grid AssociatedGrid { get; set; }
        public Editable Editable { get; set; } = Editable.Yes;
        public Alignment TextAlignment { get; set; } = Alignment.Left;
        public Color BackColor { get; set; } = SystemColors.Window;
        public Color ForeColor { get; set; } = SystemColors.WindowText;
        public bool CellTip { get; set; }

        /// <summary>Whether the painter shows an image at the cell's left side.</summary>
        public bool ShowLeftArea { get; set; }

        /// <summary>Whether the painter draws the cell's value (its centre area).</summary>
        public bool ShowCenterArea { get; set; } = true;

        public Icon LeftSideImage { get; set; }

        /// <summary>The font of the cell's text; null for the grid's.</summary>
        public Font Font { get; set; }

        public Siemens.Automation.UI.Theming.ThemeManager ThemeManager { get; set; } = Siemens.Automation.UI.Theming.ThemeManager.Instance;

        /// <summary>The format the cell's text is drawn in.</summary>
        public StringFormat StringFormat { get; } = new StringFormat();

        /// <summary>The cell's bounds inside its one-pixel border, where the painter draws.</summary>
        protected Rectangle UsableRectangle => Bounds.IsEmpty ? Bounds : Rectangle.Inflate(Bounds, -1, -1);

        /// <summary>The graphics of the paint in progress.</summary>
        protected Graphics Graphics { get; private set; }

        /// <summary>The bounds of the paint in progress.</summary>
        protected Rectangle Bounds { get; private set; }

        public virtual Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            Graphics = e?.Graphics;
            Bounds = e?.Bounds ?? Rectangle.Empty;
            HandleCellRestrictions();
            if (Graphics != null)
            {
                if (ShowCenterArea)
                    DrawCenterArea();
                if (ShowLeftArea && LeftSideImage != null)
                    Graphics.DrawIcon(LeftSideImage, Bounds.X + 1, Bounds.Y + (Bounds.Height - LeftSideImage.Height) / 2);
            }
            return Graphics;
        }

        /// <summary>Gives the cell's tip text when the painted text did not fit.</summary>
        public virtual bool CellTipText(ref string cellText) => CellTip;

        protected virtual void HandleCellRestrictions()
        {
        }

        protected void HandleBackColor()
        {
            if (AssociatedCell?.CellData?.CellRestriction == CellRestrictions.NotEditable || Editable == Editable.ReadOnly)
                BackColor = SystemColors.Control;
        }

        protected virtual void DrawCenterArea()
        {
            using (var brush = new SolidBrush(BackColor))
                Graphics.FillRectangle(brush, Bounds);
        }
    }
}
