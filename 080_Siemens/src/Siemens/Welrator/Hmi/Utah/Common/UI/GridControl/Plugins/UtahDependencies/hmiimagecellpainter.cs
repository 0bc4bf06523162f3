/*
 * Paints an icon over the base cell painting: it looks up an image for the cell and draws it at a
 * fixed 14x14 size, placed according to Alignment. GetKey takes the icon from the cell's content
 * when that content is an Icon; otherwise it takes the icon of the HMI object behind the row,
 * converting the row identifier through the grid's HmiObjectViewData when the identifier is not an
 * IHmiObject itself. The icon is turned into a bitmap on every paint, and nothing is drawn beyond
 * the base painting when no icon is found.
 */
using System.Collections;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies
{
    public class HmiImageCellPainter : CellPainter
    {
        /// <summary>
        /// Picks where the 14x14 image goes inside the usable area. An unset Alignment is
        /// DefaultAlign, which puts the image at the origin.
        /// </summary>
        public enum ImageAlignment
        {
            DefaultAlign,
            Justified,
            LeftAlign,
            RightAlign
        }

        private ImageAlignment alignment;

        public ImageAlignment Alignment
        {
            set { alignment = value; }
            get { return alignment; }
        }

        #region Operations

        public override Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            // The base paints the cell first and supplies the Graphics, so the image is drawn on
            // top of the base output.
            Graphics g = base.OnPaint(sender, e);
            Image key = null;

            if (AssociatedCell.CellData != null)
            {
                key = GetKey(AssociatedCell.CellData.ItemHash, AssociatedCell.CellData.Content.ReadAttribute());
            }

            if (key != null)
            {
                // Offsets are computed from the 14x14 size the image is drawn at, whatever its own
                // size. For a 20x16 area: left 3, top 1, right 6.
                int alignLeft = (UsableRectangle.Width - 14)/2;
                int alignTop = (UsableRectangle.Height - 14)/2;
                int alignRight = UsableRectangle.Width - 14;
                Point pImagePoint = new Point(0, 0);

                // Offsets use only the usable area's size, not its location. For a 20x16 area:
                // Justified gives (3,1), LeftAlign (0,1) and RightAlign (6,0); RightAlign is not
                // centred vertically.
                switch (Alignment)
                {
                    case ImageAlignment.DefaultAlign:
                        pImagePoint = new Point(0, 0);
                        break;
                    case ImageAlignment.Justified:
                        pImagePoint = new Point(alignLeft, alignTop);
                        break;
                    case ImageAlignment.LeftAlign:
                        pImagePoint = new Point(0, alignTop);
                        break;
                    case ImageAlignment.RightAlign:
                        pImagePoint = new Point(alignRight, 0);
                        break;
                }

                g.DrawImage(key, pImagePoint.X, pImagePoint.Y, 14, 14);
            }
            return g;
        }

        protected virtual Image GetKey(Hashtable myHash, object hashValue)
        {
            Image _img = null;
            Icon _icon = null;
            // A content attribute that is itself an Icon takes precedence over any icon of the
            // row's object.
            if (hashValue != null && (hashValue is Icon))
            {
                _icon = (hashValue as Icon);
            }
            else
            {
                IHmiObject hmiobject = (this.AssociatedCell.AssociatedRow.Identifier as IHmiObject);
                // Used when the row identifier is not an IHmiObject, so that rows keyed by other
                // identifiers can still show an icon.
                if (hmiobject == null)
                {
                    HmiObjectViewData hmiObjViewData = (this.AssociatedGrid.GridData as HmiObjectViewData);
                    if (hmiObjViewData != null)
                        hmiobject = hmiObjViewData.ConvertToIHmiObject(this.AssociatedCell.AssociatedRow.Identifier);
                }
                if (hmiobject != null)
                {
                    // The base object's own icon where it has one (IHmiBaseInfo).
                    _icon = ((hmiobject.BaseHmiObject ?? hmiobject) as IHmiBaseInfo)?.Icon;
                }
            }
            // A null result makes OnPaint skip drawing the image.
            if (_icon != null)
                _img = _icon.ToBitmap();
            return _img;
        }

        #endregion
    }
}
