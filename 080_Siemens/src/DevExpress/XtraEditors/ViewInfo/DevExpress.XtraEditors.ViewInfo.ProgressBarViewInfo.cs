/*
 * Computes the geometry, brush and title that a painter needs to draw a progress bar from the
 * editor's settings and its current value. Calc sets the filled scale rectangle to the fraction of
 * the client area that the position covers; the fill grows rightward, or upward from the bottom.
 * For the broken style, Calc also excludes a series of blocks from a region that covers the client
 * area. It then builds a gradient brush, a string format and the title text. Assign copies these
 * results from another view info. Compare reports a change, and adds the whole bounds to the
 * update region, when any of them or the position differs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Persistent;

namespace DevExpress.XtraEditors.ViewInfo {
    /// <summary>
    /// ProgressBarViewInfo
    /// </summary>
    public class ProgressBarViewInfo : BaseEditViewInfo {
        internal Rectangle ScaleRect;
        internal Brush ScaleBrush;
        internal Region BrokenScaleRgn;
        internal string ProgressText;
        internal StringFormat ProgressStrFormat;
        internal bool VertKind;
        internal bool SolidViewStyle;
        /// <summary>
        /// Reads EditValue as an int. A value that Convert cannot turn into an int yields 0 instead
        /// of throwing, and Convert rounds fractional values, to even on a half.
        /// </summary>
        public int Position {
            get {
                int ret = 0;
                try {
                    ret = Convert.ToInt32(this.EditValue);
                }
                catch {
                    ret = 0;
                }
                return ret;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressBarViewInfo"/> class.
        /// </summary>
        /// <param name="persist">The persist.</param>
        public ProgressBarViewInfo(PersistentBaseEdit persist) : base(persist) {
            // Starts at value 0 with an empty scale, the solid horizontal style and an empty
            // title; the region and the format start as new default objects.
            EditValue = 0;
            ScaleRect = Rectangle.Empty;
            ScaleBrush = null;
            BrokenScaleRgn = new Region();
            ProgressText = string.Empty;
            ProgressStrFormat = new StringFormat();
            VertKind = false;
            SolidViewStyle = true;
        }

        protected override Size CalcBestFitCore(Graphics g) {
            // Without a title the bar asks for only 1 by 1 pixels; with a title, the base measures
            // the best size.
            Size sz = new Size(1, 1);
            if(((PersistentProgressBar)Persistent).ShowTitle) {
                return base.CalcBestFitCore(g);
            }
            else return sz;
        }
        /// <summary>
        /// The brush, region and format are copied as references, so both view infos share those
        /// objects afterwards.
        /// </summary>
        public override void Assign(BaseEditViewInfo viewInfo) {
            base.Assign(viewInfo);
            if(viewInfo is ProgressBarViewInfo) {
                ProgressBarViewInfo vi = viewInfo as ProgressBarViewInfo;
                this.ScaleRect = vi.ScaleRect;
                this.ScaleBrush = vi.ScaleBrush;
                this.BrokenScaleRgn = vi.BrokenScaleRgn;
                this.ProgressText = vi.ProgressText;
                this.ProgressStrFormat = vi.ProgressStrFormat;
                this.VertKind = vi.VertKind;
                this.SolidViewStyle = vi.SolidViewStyle;
            }
        }

        /// <summary>
        /// Any difference in the fill, style, text, format or position marks the whole bounds for
        /// repaint, not just the scale. The brush, region and format are compared with Equals.
        /// </summary>
        public override bool Compare(BaseEditViewInfo viewInfo) {
            bool retValue = base.Compare(viewInfo);
            ProgressBarViewInfo vinfo = viewInfo as ProgressBarViewInfo;
            if(vinfo != null) {
                if(vinfo.Position != Position ||
                    vinfo.ScaleRect != ScaleRect ||
                    !vinfo.ScaleBrush.Equals(ScaleBrush) ||
                    !vinfo.BrokenScaleRgn.Equals(BrokenScaleRgn) ||
                    vinfo.ProgressText != ProgressText ||
                    vinfo.VertKind != VertKind ||
                    vinfo.SolidViewStyle != SolidViewStyle ||
                    !vinfo.ProgressStrFormat.Equals(ProgressStrFormat)) {
                    if(this.UpdateRegion != null) this.UpdateRegion.Union(this.Bounds);
                    retValue = false;
                }
            }
            return retValue;
        }

        public override void Calc(MouseButtons buttons, Point mousePosition, Rectangle bounds) {
            base.Calc(buttons, mousePosition, bounds);

            // Everything below is measured against the area inside the border, not against the raw
            // bounds.
            Rectangle clientRect = Persistent.BorderStyleTranslated.ClientRectangle(this.Bounds);

            PersistentProgressBar eb = Persistent as PersistentProgressBar;
            ScaleRect = clientRect;
            VertKind = eb.ProgressKind == ProgressKind.Vertical;
            SolidViewStyle = (eb.ProgressViewStyle == ProgressViewStyle.Solid);
            // An empty range, or a position equal to Minimum, gives an empty scale. In that case
            // the broken region covers the whole client area with no blocks cut out.
            if(eb.Maximum != eb.Minimum && Position != eb.Minimum) {
                // The fraction divides the offset of the position from Minimum by the range,
                // so with Minimum 0 and Maximum 200 a position of 50 gives 0.25.
                float progressValue = (float)(Position - eb.Minimum) / (float)(eb.Maximum - eb.Minimum);
                // A horizontal fill keeps the left edge and shrinks the width. A vertical fill
                // shrinks the height and moves Y down so the bar grows up from the bottom. With a
                // client height of 100 and a fraction of 0.25, the scale is 25 high and starts 75
                // below the top.
                if(!VertKind) {
                    ScaleRect.Width = Convert.ToInt32(progressValue * clientRect.Width);
                }
                else {
                    ScaleRect.Height = Convert.ToInt32(progressValue * clientRect.Height);
                    ScaleRect.Y = ScaleRect.Y + (clientRect.Height - ScaleRect.Height);
                }
                // Blocks are cut only for the broken style; with any other style, BrokenScaleRgn
                // keeps its previous region.
                if(eb.ProgressViewStyle == ProgressViewStyle.Broken) {
                    CalcRegion(clientRect, eb.ProgressKind);
                }
            }
            else {
                if(!VertKind)
                    ScaleRect.Width = 0;
                else
                    ScaleRect.Height = 0;
                BrokenScaleRgn = new Region(clientRect);
            }
            // The gradient runs left to right, or at 270 degrees for vertical bars, over the
            // client area grown by one pixel on each side. A gradient brush needs a non-empty
            // rectangle, so a degenerate area falls back to a cached solid brush of StartColor.
            float angle = VertKind ? 270f : 0;
            clientRect.Inflate(1, 1);
            if(clientRect.Width > 0 && clientRect.Height > 0)
                ScaleBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                    clientRect, eb.StartColor, eb.EndColor, angle);
            else ScaleBrush = BrushSetCollection.GetItem(eb.StartColor).Normal.Brush;

            // The format is cloned from the style so that changing alignment and direction here
            // does not alter the style's own format.
            this.ProgressStrFormat = this.Style.StrFormat.Clone() as StringFormat;

            // A Default horizontal alignment centres the title, while an explicit alignment is
            // kept.
            if(this.Style.HAlignment == HorzAlignment.Default) {
                this.ProgressStrFormat.Alignment = StringAlignment.Center;
            }
            // The vertical-direction flag is set or cleared explicitly, so a vertical flag from
            // the style's format never carries over onto a horizontal bar.
            if(VertKind) {
                this.ProgressStrFormat.FormatFlags = this.ProgressStrFormat.FormatFlags | StringFormatFlags.DirectionVertical;
            }
            else {
                this.ProgressStrFormat.FormatFlags = this.ProgressStrFormat.FormatFlags & (~StringFormatFlags.DirectionVertical);
            }

            this.ProgressText = string.Empty;
            if(eb.ShowTitle) {
                if(eb.PercentView) {
                    // This percentage uses the same division as the fill, so it reaches 100 when
                    // the position equals Maximum; an empty range, like the fill, reads as 0.
                    int progressValue = eb.Maximum != eb.Minimum ? Convert.ToInt32((float)(Position - eb.Minimum) / (float)(eb.Maximum - eb.Minimum) * 100) : 0;
                    this.ProgressText = progressValue.ToString() + "%";
                }
                else {
                    // Without percent view the raw position is shown, for example 50 rather than
                    // 25%.
                    this.ProgressText = Position.ToString();
                }
            }
        }

        /// <summary>
        /// Resets the region to the whole client area and sizes each block from the thickness left
        /// inside a 2-pixel indent, with a length of 0.62 of that thickness. A horizontal bar 20
        /// pixels high gives blocks 16 high and 9 wide.
        /// </summary>
        private void CalcRegion(Rectangle clientRect, ProgressKind kind) {
            int indent = 2;

            BrokenScaleRgn = new Region(clientRect);

            Size sz;
            if(kind == ProgressKind.Horizontal) {
                sz = new Size(0, Math.Max(0, clientRect.Height - 2 * indent));
                sz.Width = (int)(sz.Height * 0.62f);
                CalcHorzRegion(clientRect, sz, indent);
            }
            else {
                sz = new Size(Math.Max(0, clientRect.Width - 2 * indent), 0);
                sz.Height = (int)(sz.Width * 0.62f);
                CalcVertRegion(clientRect, sz, indent);
            }
        }

        /// <summary>
        /// Steps blocks rightward from the scale's left edge with a 2-pixel gap, excluding each
        /// one, while a block's start is at or before the scale's right edge minus the indent. With
        /// a scale from 0 to 30 and 9-wide blocks, the blocks start at 2, 13 and 24, and the last
        /// one reaches 33.
        /// </summary>
        private void CalcHorzRegion(Rectangle clientRect, Size szSquare, int indent) {
            int startOffset = ScaleRect.Left + indent, verticalOffset = ScaleRect.Top + indent;
            Rectangle sqRect = new Rectangle(new Point(startOffset, verticalOffset), szSquare);

            while(startOffset <= ScaleRect.Right - indent) {
                BrokenScaleRgn.Exclude(sqRect);
                startOffset = startOffset + szSquare.Width + indent;
                sqRect.Location = new Point(startOffset, verticalOffset);
            }
            // Steps back to the last block placed. If that block runs past the client area's inner
            // right edge, it is excluded again, clipped to that edge; in the example above, with a
            // client right edge of 30, it becomes 4 wide.
            startOffset = startOffset - (szSquare.Width + indent);
            sqRect.Location = new Point(startOffset, verticalOffset);
            if(sqRect.Right > clientRect.Right - indent) {
                sqRect.Size = new Size(clientRect.Right - indent - sqRect.Left, szSquare.Height);
                BrokenScaleRgn.Exclude(sqRect);
            }
        }

        /// <summary>
        /// Mirrors the horizontal case from the bottom up. The first block sits just above the
        /// bottom indent, and each next block is a block height plus 2 higher; placement continues
        /// while a block's bottom is not above the scale's top.
        /// </summary>
        private void CalcVertRegion(Rectangle clientRect, Size szSquare, int indent) {
            int horizintalOffset = ScaleRect.Left + indent, verticalOffset = ScaleRect.Bottom - indent - szSquare.Height;
            Rectangle sqRect = new Rectangle(new Point(horizintalOffset, verticalOffset), szSquare);

            while(verticalOffset + szSquare.Height + indent >= ScaleRect.Top + indent) {
                BrokenScaleRgn.Exclude(sqRect);
                verticalOffset -= (szSquare.Height + indent);
                sqRect.Location = new Point(horizintalOffset, verticalOffset);
            }
            // Steps back to the topmost block placed. If it starts above the client's inner top
            // edge, it is excluded again, trimmed to that edge, with its bottom kept in place.
            verticalOffset += (szSquare.Height + indent);
            sqRect.Location = new Point(horizintalOffset, verticalOffset);
            if(sqRect.Top < clientRect.Top + indent) {
                sqRect.Size = new Size(szSquare.Width, sqRect.Bottom - clientRect.Top - indent);
                sqRect.Y = sqRect.Y + (szSquare.Height - sqRect.Size.Height);
                BrokenScaleRgn.Exclude(sqRect);
            }
        }
    } // class
} // namespace
