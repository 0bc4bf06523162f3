// Stands in for the DevExpress control library (no registry serves it): a graphics for measuring, made on
// first use and kept while anyone holds it.
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarGraphicsInfo
    {
        private Graphics graphics;
        private Bitmap bitmap;
        private int count;

        public Graphics Graphics
        {
            get { return graphics; }
        }

        // Takes the graphics (made on the first call); each call needs a ReleaseGraphics.
        public Graphics AddGraphics(Graphics g)
        {
            if (count++ == 0)
            {
                if (g != null)
                {
                    graphics = g;
                }
                else
                {
                    bitmap = new Bitmap(1, 1);
                    graphics = Graphics.FromImage(bitmap);
                }
            }
            return graphics;
        }

        public void ReleaseGraphics()
        {
            if (count == 0 || --count > 0)
            {
                return;
            }
            if (bitmap != null)
            {
                graphics.Dispose();
                bitmap.Dispose();
                bitmap = null;
            }
            graphics = null;
        }
    }
}
