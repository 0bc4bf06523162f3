/*
 * Paints editor controls in a fixed order, driven by a view-info object that already holds the
 * computed bounds, state, brushes and settings. Paint wraps the work in XPaint begin and end calls
 * and in resource creation and release, calls PaintBackground and then PaintForeground, and draws
 * a focus rectangle last. Subclasses override PaintForeground and chain to the base, so their
 * content is drawn before the border. The button painter draws its buttons in two passes, and the
 * check painter chooses between a custom picture, a native themed glyph and a plain drawn box. The
 * popup-based painters override PaintEditorForeground to draw a colour swatch, a state icon, a
 * highlighted lookup match or memo text, either before the base text or in its place.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Persistent;

namespace DevExpress.XtraEditors.Painters {
    /// <summary>
    /// Summary description for PainterBaseEdit.
    /// </summary>
    public class PainterBaseEdit {
        #region Static
        static PainterBaseEdit() {
        }
        #endregion


        /// <summary>
        /// Draws nothing at this level and returns the whole bounds, so a derived painter that
        /// calls it gets the full rectangle.
        /// </summary>
        public virtual Rectangle PaintBackground(Graphics g, BaseEditViewInfo vi) {
            return vi.Bounds;
        }

        public virtual Rectangle PaintForeground(Graphics g, BaseEditViewInfo vi) {
            // Uses the border style's own edge drawing unless XP theming is on and the border
            // style is left at Default. Only that combination goes to the native themed edges,
            // which also honour the configured border sides. Both branches return the rectangle
            // left inside the edges, which the check painter then fills as its client area.
            if(!vi.UseXPPaint || vi.Persistent.BorderStyle != DevExpress.XtraEditors.Controls.BorderStyles.Default) {
                return vi.Persistent.BorderStyleTranslated.DrawEdges(g, vi.Bounds, vi.State, vi.LayerColor);
            }
            else return Controls.NativeControlPaint.DrawControlEdges(new DevExpress.XtraEditors.Controls.NativeControlPaintArgs(g, vi.Bounds, DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, vi.State, vi.LayerBrush, vi.Enabled) { BorderSides = vi.Persistent.BorderSides });
        }

        public virtual void Paint(Graphics g, BaseEditViewInfo vi) {
            // Returns without drawing when the view info is not valid or there is no Graphics, so
            // nothing below runs in that case.
            if(!vi.IsValid || g == null) return;
            DevExpress.Utils.Paint.XPaint.Graphics.BeginPaint(g);
            // Resources are created just before the try, so the finally releases them even if a
            // paint step throws. EndPaint is paired with BeginPaint on that same path.
            vi.CreateResources();
            try {
                // The background is drawn first so that the foreground and border land on top of
                // it. The rectangles both calls return are discarded here.
                PaintBackground(g, vi);
                PaintForeground(g, vi);
                // The focus rectangle goes on top of everything else. It is drawn only when the
                // editor is focused, focus drawing is enabled and the rectangle has a non-empty
                // area.
                if(vi.Focused && vi.DrawFocusRect) {
                    if(!vi.FocusRect.IsEmpty) {
                            ControlPaint.DrawFocusRectangle(g, vi.FocusRect);
                    }
                }
            } finally {
                vi.ReleaseResources();
                DevExpress.Utils.Paint.XPaint.Graphics.EndPaint(g);
            }
        }
    }
    /// <summary>
    /// Summary description for PainterButtonEdit.
    /// </summary>
    public class PainterButtonEdit : PainterTextEdit {
        /// <summary>
        /// Paints the button.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="viButtons">The vi buttons.</param>
        /// <param name="buttonIndex">Index of the button.</param>
        protected virtual void PaintButton(Graphics g, ButtonEditViewInfo viButtons, int buttonIndex) {
            // A missing buttons array or an index outside it is ignored, so callers may pass any
            // index.
            if(viButtons.Buttons == null || buttonIndex < 0 || buttonIndex >= viButtons.Buttons.Length) return;
            DevExpress.XtraEditors.Controls.EditorButton eb = viButtons.Buttons[buttonIndex];
            if(eb != null) {
                Color targetBackColor;
                // If either the editor or this button is UltraFlat, the button uses the editor's
                // back colour; otherwise it uses the layer colour.
                if(viButtons.Persistent.BorderStyleTranslated.Value == DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat ||
                    eb.realBorderStyle.Value == DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat) {
                    targetBackColor = viButtons.BackColor;
                }
                else {
                    targetBackColor = viButtons.LayerColor;
                }
                eb.DoDraw(g, targetBackColor);
            }
        }
        /// <summary>
        /// Draws the additional rectangles.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="bvi">The bvi.</param>
        protected virtual Brush DrawAdditionalRectangles(Graphics g, ButtonEditViewInfo bvi) {
            // Fills the left and right indent strips with the editor back brush, skips any empty
            // strip, and returns the brush.
            Brush backBrush = bvi.BackBrush;
            if(!bvi.LeftIndent.IsEmpty)
                DevExpress.Utils.Paint.XPaint.Graphics.FillRectangle(g, backBrush, bvi.LeftIndent);
            if(!bvi.RightIndent.IsEmpty)
                DevExpress.Utils.Paint.XPaint.Graphics.FillRectangle(g, backBrush, bvi.RightIndent);
            return backBrush;
        }
        /// <summary>
        /// Paints the foreground.
        /// </summary>
        public override Rectangle PaintForeground(Graphics g, BaseEditViewInfo vi) {
            // The view info passed here must be a ButtonEditViewInfo, because the cast result is
            // used directly.
            ButtonEditViewInfo bvi = vi as ButtonEditViewInfo;
            DrawAdditionalRectangles(g, bvi);

            // Buttons are drawn in two passes: first those in state None, then those in any other
            // state, so a button in a non-None state is painted over any neighbour it overlaps.
            // With three buttons where only the second is not None, the drawing order is 0, 2, 1.
            if(bvi.ShowButtons && bvi.Buttons != null) {
                for(int i = 0; i < bvi.Buttons.Length; i++) {
                    if(bvi.Buttons[i] != null && bvi.Buttons[i].State == DevExpress.XtraEditors.Controls.ButtonStates.None)
                        this.PaintButton(g, bvi, i);
                }
                for(int i = 0; i < bvi.Buttons.Length; i++) {
                    if(bvi.Buttons[i] != null && bvi.Buttons[i].State != DevExpress.XtraEditors.Controls.ButtonStates.None)
                        this.PaintButton(g, bvi, i);
                }
            }
            // The border is drawn last, after the indents and buttons, and its inner rectangle is
            // returned.
            return base.PaintForeground(g, vi);
        }
    }
    /// <summary>
    /// Summary description for PainterCheckEdit.
    /// </summary>
    public class PainterCheckEdit : PainterBaseEdit {

        /// <summary>
        /// Picks the picture for the current check state. An Indeterminate state with no grayed
        /// picture falls back to the checked picture, drawn at its natural size. Returns false when
        /// no picture applies, so that the caller draws a glyph instead.
        /// </summary>
        private bool DrawImage(Graphics g, CheckEditViewInfo vi, Rectangle rect) {
            Image im = null;
            PersistentCheckEdit cb = vi.Persistent as PersistentCheckEdit;
            bool isGrayed = false ;
            switch(vi.CheckState) {
                case CheckState.Checked:
                    im = cb.PictureChecked;
                    break;
                case CheckState.Unchecked:
                    im = cb.PictureUnchecked;
                    break;

                case CheckState.Indeterminate:
                    if(cb.PictureGrayed == null) {
                        im = cb.PictureChecked;
                        isGrayed = true ;
                    }
                    else {
                        im = cb.PictureGrayed;
                    }
                    break;
            }
            if(im != null) {
                // When the check is pushed, the image is first drawn centred at its natural size.
                // The rectangle is then shifted one pixel up and left, so the draw below lands
                // offset from this one.
                if(vi.CheckPushed) {
                    DevExpress.Utils.Paint.XPaint.Graphics.DrawImage(g, im,
                        new Rectangle(rect.X + (rect.Width - im.Width) / 2, rect.Y + (rect.Height - im.Height) / 2, im.Width, im.Height),
                        new Rectangle(0, 0, im.Width, im.Height), false);
                    rect.X--; rect.Y--;
                }
                // The grayed fallback is always drawn centred at natural size and ignores
                // StretchImage. Centring uses integer halves: a 20-pixel cell with a 13-pixel
                // image starts at X + 3.
                if(isGrayed) {
                    DevExpress.Utils.Paint.XPaint.Graphics.DrawImage(g, im,
                        new Rectangle(rect.X + (rect.Width - im.Width) / 2, rect.Y + (rect.Height - im.Height) / 2, im.Width, im.Height),
                        new Rectangle(0, 0, im.Width, im.Height), false);
                }
                else {
                    // With StretchImage the image fills the whole rectangle. Otherwise it is
                    // centred unscaled and extends past the rectangle when it is larger.
                    if(cb.StretchImage) DevExpress.Utils.Paint.XPaint.Graphics.DrawImage(g, im, rect);
                    else
                        DevExpress.Utils.Paint.XPaint.Graphics.DrawImage(g, im, new Rectangle(rect.X + (rect.Width - im.Width) / 2,
                            rect.Y + (rect.Height - im.Height) / 2, im.Width, im.Height));
                }
                return true;
            }
            return false;
        }
        private void DrawCheckBox(Graphics g, Rectangle bounds, CheckEditViewInfo viewInfo) {
            // The native paint arguments are built only under XP theming. A null arg selects the
            // plain drawing routines in each case below.
            DevExpress.XtraEditors.Controls.NativeControlPaintArgs arg = null;
            if(viewInfo.UseXPPaint) {
                arg = new DevExpress.XtraEditors.Controls.NativeCheckControlPaintArgs(g, bounds,
                    DevExpress.XtraEditors.Controls.ButtonPredefines.Check, viewInfo.State, viewInfo.BackBrush, viewInfo.Enabled, viewInfo.CheckState);
            }
            // Only the Standard and Radio styles draw a glyph; any other check style draws nothing
            // here.
            switch(((PersistentCheckEdit)viewInfo.Persistent).CheckStyle) {
                case DevExpress.XtraEditors.Controls.CheckStyles.Standard:
                    if(arg != null) {
                        arg.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Check;
                        DevExpress.XtraEditors.Controls.NativeControlPaint.DrawControl(arg);
                    }
                    else {
                        DevExpress.Utils.Paint.XPaint.Graphics.DrawCheckBox(g, bounds, viewInfo.NullState);
                    }
                    break;
                case DevExpress.XtraEditors.Controls.CheckStyles.Radio:
                    if(arg != null) {
                        arg.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Radio;
                        DevExpress.XtraEditors.Controls.NativeControlPaint.DrawControl(arg);
                    }
                    else {
                        DevExpress.Utils.Paint.XPaint.Graphics.DrawRadioButton(g, bounds, viewInfo.NullState);
                    }
                    break;
            }
        }
        public override Rectangle PaintForeground(Graphics g, BaseEditViewInfo vi) {
            CheckEditViewInfo viewInfo = vi as CheckEditViewInfo;
            // The base draws the border first and returns the inner area. That area is filled with
            // the back brush before the glyph and caption are drawn.
            Rectangle retRect = base.PaintForeground(g, vi);

            DevExpress.Utils.Paint.XPaint.Graphics.FillRectangle(g, viewInfo.BackBrush, retRect);
            if(viewInfo.UseImage) {
                // With UseImage set, a missing picture falls back to the glyph. The glyph goes in
                // the unstretched check rectangle unless StretchImage is set.
                if(!DrawImage(g, viewInfo, viewInfo.CheckRect)) {
                    if(!((PersistentCheckEdit)viewInfo.Persistent).StretchImage)
                        DrawCheckBox(g, viewInfo.CheckRectNoStretch, viewInfo);
                    else
                        DrawCheckBox(g, viewInfo.CheckRect, viewInfo);
                }
            }
            else {
                DrawCheckBox(g, viewInfo.CheckRect, viewInfo);
            }
            // The caption is drawn only when the text rectangle starts right of zero on the X
            // axis.
            if(viewInfo.TextRect.X > 0) {
                vi.Style.DrawString(g, ((PersistentCheckEdit)viewInfo.Persistent).Caption, viewInfo.TextRect, viewInfo.ForeBrush);
            }
            return retRect;
        }
    }
    /// <summary>
    /// Summary description for PainterColorEdit.
    /// </summary>
    public class PainterColorEdit : PainterPopup {

        public override void PaintEditorForeground(Graphics g, TextEditViewInfo vi) {
            DevExpress.XtraEditors.ViewInfo.ColorEditViewInfo cvi = vi as DevExpress.XtraEditors.ViewInfo.ColorEditViewInfo;
            // The swatch is drawn only for a colour view info that has a brush and non-empty
            // bounds. It is filled, outlined with the window text pen, and then the optional frame
            // region is filled with the back brush. The base text is drawn afterwards in every
            // case.
            if(cvi != null && cvi.ColorBoxBrush != null && !cvi.ColorBoxBounds.IsEmpty) {
                DevExpress.Utils.Paint.XPaint.Graphics.FillRectangle(g, cvi.ColorBoxBrush, cvi.ColorBoxBounds);
                DevExpress.Utils.Paint.XPaint.Graphics.DrawRectangle(g, SystemPens.WindowText, cvi.ColorBoxBounds);
                if(cvi.ColorBoxFrame != null) {
                    DevExpress.Utils.Paint.XPaint.Graphics.FillRegion(g, cvi.BackBrush, cvi.ColorBoxFrame);
                }
            }
            base.PaintEditorForeground(g, vi);
        }
    }
    /// <summary>
    /// Summary description for PainterImageEdit.
    /// </summary>
    public class PainterImageEdit : PainterPopup {
        public override void PaintEditorForeground(Graphics g, TextEditViewInfo vi) {
            DevExpress.XtraEditors.Persistent.PersistentImageEdit p = vi.Persistent as PersistentImageEdit;
            if(vi != null && p.ShowIcon && p.mainImages != null) {
                // Image index 1 stands for a null or DBNull value and index 0 for any other value.
                int imageIndex = vi.EditValue == null || vi.EditValue.Equals(DBNull.Value) ? 1 : 0;
                // Centres the image in the edit rectangle and rounds the half offset up by adding
                // 1: a 21-wide rectangle with a 16-wide image gives X + 3.
                Point pt = new Point(vi.EditRect.X + (vi.EditRect.Width - p.mainImages.ImageSize.Width + 1) / 2,
                    vi.EditRect.Y + (vi.EditRect.Height - p.mainImages.ImageSize.Height + 1) / 2);
                // The icon is skipped when the edit rectangle is not wider than the image width
                // minus 2. When ShowIcon is off or there is no image list, the base text is drawn
                // instead.
                if(vi.EditRect.Width > p.mainImages.ImageSize.Width - 2) {
                    DevExpress.Utils.Paint.XPaint.Graphics.DrawImage(g, p.mainImages.Images[imageIndex], pt);
                }
            }
            else base.PaintEditorForeground(g, vi);
        }
    }
    /// <summary>
    /// Summary description for PainterLookUpEdit.
    /// </summary>
    public class PainterLookUpEdit : PainterPopup {
        public override void PaintEditorForeground(Graphics g, TextEditViewInfo vi) {
            LookUpEditViewInfo lvi = vi as LookUpEditViewInfo;
            if(lvi != null || !vi.Enabled) {
                string match = lvi.lookUpBoxText;
                // When the match text is non-empty and differs from the display text, the text is
                // drawn in two ranges. The first match.Length characters use the normal colours
                // and the rest use the system highlight colours. For the display text "London"
                // with the match "Lon", the part "don" is highlighted. In every other case the
                // base painter draws the text.
                if(match != null && match.Length > 0 && lvi.DisplayText != match) {
                    DevExpress.Utils.Paint.MultiColorDrawStringParams p = new DevExpress.Utils.Paint.MultiColorDrawStringParams();
                    p.Text = lvi.DisplayText;
                    p.Bounds = lvi.EditRect;
                    p.Bounds.Offset(2, 0);
                    p.BackBrush = lvi.Style.BackBrush;
                    p.Format = lvi.Style.StrFormat;
                    p.Ranges = new DevExpress.Utils.Paint.CharacterRangeWithFormat[] {
                        new DevExpress.Utils.Paint.CharacterRangeWithFormat(0, match.Length,
                        lvi.Style.ForeBrush, lvi.Style.BackBrush),
                        new DevExpress.Utils.Paint.CharacterRangeWithFormat(match.Length,
                            lvi.DisplayText.Length - match.Length, SystemBrushes.HighlightText, SystemBrushes.Highlight)
                    };
                    DevExpress.Utils.Paint.XPaint.Graphics.MultiColorDrawString(g, p);
                }
                else
                    base.PaintEditorForeground(g, vi);
            }
        }
    }
    /// <summary>
    /// Summary description for PainterMemoEdit.
    /// </summary>
    public class PainterMemoEdit : PainterTextEdit {
        /// <summary>
        /// A single format is shared by all memo painters. Text starts at the top left, overflowing
        /// text is trimmed with an ellipsis, and the ampersand is drawn literally rather than as a
        /// hotkey prefix.
        /// </summary>
        static StringFormat MemoStringFormat;
        static PainterMemoEdit() {
            MemoStringFormat = new StringFormat();
            MemoStringFormat.Trimming = StringTrimming.EllipsisCharacter;
            MemoStringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            MemoStringFormat.Alignment = StringAlignment.Near;
            MemoStringFormat.LineAlignment = StringAlignment.Near;
        }

        public override void PaintEditorForeground(Graphics g, TextEditViewInfo vi) {
            // A null display text is drawn as an empty string, using the memo format rather than
            // the base text drawing.
            vi.Style.DrawString(g, vi.DisplayText != null ? vi.DisplayText : "", vi.EditRect, vi.Style.Font, vi.ForeBrush, MemoStringFormat);
        }
    }
    /// <summary>
    /// Summary description for PainterMemoExEdit.
    /// </summary>
    public class PainterMemoExEdit : PainterPopup {
        public override void PaintEditorForeground(Graphics g, TextEditViewInfo vi) {
            DevExpress.XtraEditors.Persistent.PersistentMemoExEdit p = vi.Persistent as PersistentMemoExEdit;
            if(vi != null && p.ShowIcon && p.mainImages != null) {
                // Image index 1 marks an empty display text and index 0 any other text. The
                // centring and width check match those of the image editor.
                int imageIndex = vi.DisplayText == "" ? 1 : 0;
                Point pt = new Point(vi.EditRect.X + (vi.EditRect.Width - p.mainImages.ImageSize.Width + 1) / 2,
                    vi.EditRect.Y + (vi.EditRect.Height - p.mainImages.ImageSize.Height + 1) / 2);
                if(vi.EditRect.Width > p.mainImages.ImageSize.Width - 2) {
                    DevExpress.Utils.Paint.XPaint.Graphics.DrawImage(g, p.mainImages.Images[imageIndex], pt);
                }
            }
            else base.PaintEditorForeground(g, vi);
        }
    }
    /// <summary>
    /// Summary description for PainterPopup.
    /// </summary>
    public class PainterPopup : PainterButtonEdit {
    }
}
