/*
 * Static drawing helpers built on GDI+. Thin wrappers cover text, fills and lines. The rectangle
 * helpers correct the pen's extra pixel. Four shared image attribute sets (gray, white, disabled,
 * lighter) are built together on first access to any of them.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;

namespace DevExpress.XtraBars.Painters {
    public class PaintHelper {
        /// <summary>
        /// Shared default used by DrawImageCore whenever a caller passes null attributes.
        /// </summary>
        static ImageAttributes imgAttr = new ImageAttributes();
        
        /// <summary>
        /// Solid brushes give their color, and linear gradients give their first color. Any other
        /// brush, and null (since "as" yields null), falls back to SystemColors.Control.
        /// </summary>
        public static Color GetBrushColor(Brush brush) {
            SolidBrush solidBrush = brush as SolidBrush;
            if(solidBrush != null)
                return solidBrush.Color;
            LinearGradientBrush linearBrush = brush as LinearGradientBrush;
            if(linearBrush != null)
                return linearBrush.LinearColors[0];
            return SystemColors.Control;
        }
        /// <summary>
        /// The text wraps at maxWidth, so the height grows with the number of wrapped lines.
        /// </summary>
        public static SizeF CalcTextSize(Graphics g, string s, Font font, int maxWidth, StringFormat strFormat) {
            return g.MeasureString(s, font, maxWidth, strFormat);
        }
        public static void DrawString(Graphics g, string s, Font font, Brush foreBrush,
            Rectangle r, StringFormat strFormat) {
            g.DrawString(s, font, foreBrush, r, strFormat);
        }
        public static void FillRectangle(Graphics g, Brush brush, Rectangle r) {
            g.FillRectangle(brush, r);
        }
        public static void DrawLine(Graphics g, Pen pen, Point p1, Point p2) {
            g.DrawLine(pen, p1, p2);
        }
        /// <summary>
        /// A pen outline covers X..X+Width, one pixel more than the fill. Shrinking by one keeps it
        /// inside r, so a 10x10 rectangle is outlined over pixels 0..9. The parameter is a copy, so
        /// the caller's rectangle is unchanged.
        /// </summary>
        public static void DrawRectangle(Graphics g, Pen pen, Rectangle r) {
            r.Width--;
            r.Height--;
            g.DrawRectangle(pen, r);
        }
        /// <summary>
        /// Draws two nested 1 px frames. The ref rectangle ends inset by 2 on each side, for
        /// example (0,0,20,20) becomes (2,2,16,16), which leaves the inner area for later drawing.
        /// </summary>
        public static void DrawSelectedFrame(Graphics g, ref Rectangle back) {
            for(int i = 0; i < 2; i++) {
                DrawRectangle(g, SystemPens.ControlText, back);
                back.Inflate(-1, -1);
            }
        }
        /// <summary>
        /// The three destination points are the upper-left, upper-right and lower-left corners.
        /// They have the same size as srcRect, so the image part is drawn unscaled at (x, y).
        /// </summary>
        public static void DrawImageCore(Graphics g, Image image, int x, int y, Rectangle srcRect, ImageAttributes attr) {
            if(attr == null) attr = imgAttr;
            g.DrawImage(image, new Point[] { new Point(x, y), new Point(x + srcRect.Width, y),
                    new Point(x, y + srcRect.Height) }, srcRect, GraphicsUnit.Pixel,
                    attr);
        }
        static ImageAttributes grayAttributes = null;
        public static ImageAttributes GrayAttributes {
            get {
                // Each of the four properties calls the same initializer, which fills all four
                // fields at once.
                if(grayAttributes == null)
                    InitGrayAttributes();
                return grayAttributes;
            }
        }
        static ImageAttributes whiteAttributes;
        public static ImageAttributes WhiteAttributes {
            get {
                if(whiteAttributes == null)
                    InitGrayAttributes();
                return whiteAttributes;
            }
        }
        static ImageAttributes disabledAttributes = null;
        public static ImageAttributes DisabledAttributes {
            get {
                if(disabledAttributes == null)
                    InitGrayAttributes();
                return disabledAttributes;
            }
        }
        static ImageAttributes lighterAttributes = null;
        public static ImageAttributes LighterAttributes {
            get {
                if(lighterAttributes == null)
                    InitGrayAttributes();
                return lighterAttributes;
            }
        }
        public static void InitGrayAttributes() {
            // The gray field acts as the flag that all four sets are already built.
            if(grayAttributes != null) return;
            float[][] values = new float[5][];
            values[0] = new float[] { 0, 0, 0, 0, 0 };
            values[1] = new float[] { 0, 0, 0, 0, 0 };
            values[2] = new float[] { 0, 0, 0, 0, 0 };
            values[3] = new float[] { 0, 0, 0, 1, 0 };
            values[4] = new float[] { 0.6f, 0.6f, 0.6f, 0, 1 };
            // The RGB rows are zeroed, so input color is ignored and each channel is set to the
            // 0.6 translation (about 153 of 255). Alpha stays as it is, giving a flat gray
            // silhouette.
            ColorMatrix grayMatrix = new ColorMatrix(values);
            grayAttributes = new ImageAttributes();
            grayAttributes.ClearColorKey();
            grayAttributes.SetColorMatrix(grayMatrix);

            values[0] = new float[] { 0, 0, 0, 0, 0 };
            values[1] = new float[] { 0, 0, 0, 0, 0 };
            values[2] = new float[] { 0, 0, 0, 0, 0 };
            values[3] = new float[] { 0, 0, 0, 1, 0 };
            // Same layout with translation 1, so every visible pixel becomes white with its own
            // alpha.
            values[4] = new float[] { 1, 1, 1, 0, 1 };
            grayMatrix = new ColorMatrix(values);
            whiteAttributes = new ImageAttributes();
            whiteAttributes.ClearColorKey();
            whiteAttributes.SetColorMatrix(grayMatrix);
            
            // Colors pass through unchanged and only alpha is scaled: 0.2 turns 255 into 51, and
            // the lighter set below uses 0.65, giving about 166.
            ColorMatrix matrix1 = new ColorMatrix();
            matrix1.Matrix00 = 1f;
            matrix1.Matrix11 = 1f;
            matrix1.Matrix22 = 1f;
            matrix1.Matrix33 = 0.2f;
            matrix1.Matrix44 = 1f;
            disabledAttributes = new ImageAttributes();
            disabledAttributes.SetColorMatrix(matrix1);

            matrix1 = new ColorMatrix();
            matrix1.Matrix00 = 1f;
            matrix1.Matrix11 = 1f;
            matrix1.Matrix22 = 1f;
            matrix1.Matrix33 = 0.65f;
            matrix1.Matrix44 = 1f;
            lighterAttributes = new ImageAttributes();
            lighterAttributes.SetColorMatrix(matrix1);
        }
    }
}
