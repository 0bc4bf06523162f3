/*
 * Paints row header cells without using their data: the DragRow image from the Grid resources is
 * drawn centered in the client rectangle.
 */
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies
{
    public class UtahRowHeaderPainter : CellPainter
    {
        private const int frameGap = 2;
        private const int rowGap = 1;

        private Image dragRow;

        public UtahRowHeaderPainter()
            : base()
        {
            System.Resources.ResourceManager restext = new System.Resources.ResourceManager(typeof(Grid));
            dragRow = (Image)restext.GetObject("Grid.DragRow");

        }

        protected override void DrawCenterArea()
        {
            // For a 20x18 client rectangle and a 10x8 image, the image is drawn at (5,5).
            graphics.DrawImage(dragRow, new Point((clientRectangle.Width - dragRow.Width) / 2, (clientRectangle.Height - dragRow.Height) / 2));
        }
    }
}
