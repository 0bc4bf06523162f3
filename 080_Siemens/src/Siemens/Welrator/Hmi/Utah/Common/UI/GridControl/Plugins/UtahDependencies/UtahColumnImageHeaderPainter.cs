/*
 * Draws a column header as an image instead of text when the cell's ItemHash contains an Image key
 * whose value equals the cell's current value. The Alignment setting picks the position, and
 * without a matching image the base header text is drawn.
 */
using System;
using System.Collections;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies
{
    public class UtahColumnImageHeaderPainter : UtahColumnHeaderPainter
    {
        public UtahColumnImageHeaderPainter()
            : base()
        {
        }

        /// <summary>
        /// DefaultAlign places the image at the top-left, Justified centers it both ways, LeftAlign
        /// centers it vertically at the left, and RightAlign puts it at the right with no vertical
        /// offset.
        /// </summary>
        public enum ImageAlignment
        {
            DefaultAlign = 0,
            Justified = 1,
            LeftAlign = 2,
            RightAlign = 3
        }

        private ImageAlignment alignment = ImageAlignment.DefaultAlign;

        public ImageAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        /// <summary>
        /// For a 100x20 usable area and a 16x16 image: Justified gives (42,2), LeftAlign (0,2),
        /// RightAlign (84,0).
        /// </summary>
        protected override void DrawCenterArea()
        {
            Image CellImage = GetKey(AssociatedCell.CellData.ItemHash, AssociatedCell.CellData.Content.ReadAttribute());

            if (CellImage != null)
            {
                // Set Drawing Points
                int XAlignJustAndCenter = (UsableRectangle.Width - CellImage.Width) / 2;
                int YAlignJustAndCenter = (UsableRectangle.Height - CellImage.Height) / 2;
                int XAlignRight = (UsableRectangle.Width - CellImage.Width);

                // Draw the Image
                Point Location = new Point(0, 0);
                switch (Alignment)
                {
                    case (ImageAlignment.DefaultAlign):
                        Location = new Point(0, 0);
                        break;
                    case (ImageAlignment.Justified):
                        Location = new Point(XAlignJustAndCenter, YAlignJustAndCenter);
                        break;
                    case (ImageAlignment.LeftAlign):
                        Location = new Point(0, YAlignJustAndCenter);
                        break;
                    case (ImageAlignment.RightAlign):
                        Location = new Point(XAlignRight, 0);
                        break;
                }
                graphics.DrawImage(CellImage, Location);
            }
            else
            {
                base.DrawCenterArea();
            }
        }

        /// <summary>
        /// Return Key (Image) for given Hashvalue (object).
        /// </summary>
        private Image GetKey(System.Collections.Hashtable myHash, object hashValue)
        {
            // Reverse lookup. ContainsValue first rules out a miss, then a linear scan returns the
            // key of the first entry whose value is equal. A key that is not an Image yields null,
            // so text is drawn. With duplicate values, the key found first depends on Hashtable
            // enumeration order.
            Image Result = null;
            IDictionaryEnumerator myEnumerator = myHash.GetEnumerator();
            if (myHash.ContainsValue(hashValue))
            {
                myEnumerator.Reset();
                while (myEnumerator.MoveNext())
                    if (hashValue.Equals(myEnumerator.Value))
                    {
                        Result = myEnumerator.Key as Image;
                        break;
                    }
            }
            return Result;
        }
    }
}
