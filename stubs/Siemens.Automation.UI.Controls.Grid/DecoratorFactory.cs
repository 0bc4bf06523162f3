// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.DecoratorFactory: makes the decorators a cell painter draws with.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class DecoratorFactory
    {
        public static DecoratorFactory Instance { get; } = new DecoratorFactory();

        /// <summary>The browse button ("...") of a combo box cell, in the painter's colours.</summary>
        public Decorator CreateButtonDecoratorForComboBox(CellPainter painter) => new BrowseButtonDecorator(painter?.ForeColor ?? SystemColors.ControlText);

        private sealed class BrowseButtonDecorator : Decorator
        {
            private readonly Color m_ForeColor;

            public BrowseButtonDecorator(Color foreColor)
            {
                m_ForeColor = foreColor;
            }

            public override void DrawOperation()
            {
                if (Graphics != null && !Bounds.IsEmpty)
                {
                    ControlPaint.DrawButton(Graphics, Bounds, System.Windows.Forms.ButtonState.Normal);
                    TextRenderer.DrawText(Graphics, "...", SystemFonts.DefaultFont, Bounds, m_ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
                base.DrawOperation();
            }
        }
    }
}
