/*
 * Layout and state objects for a family of editors: check box, color, combo, image-picker, lookup,
 * memo, picture and popup editors. Each class extends a base view info with the rectangles and
 * flags its editor needs to paint. Update reads settings from the persistent editor object and
 * Calc lays out rectangles from bounds and mouse state, so Update must run before Calc when Calc
 * depends on it. Assign copies state from another view info of the same kind. Compare reports
 * whether two view infos differ and, when UpdateRegion is set, unions the changed rectangles into
 * it so only those areas are repainted.
 */
namespace DevExpress.XtraEditors.ViewInfo
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Persistent;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class CalcEditViewInfo : PopupViewInfo
    {
        /// <summary>
        /// Set from outside this class. While true, SetDisplayText shows the raw value instead of
        /// the base text, and Assign and Compare carry and check it.
        /// </summary>
        internal bool isPopupOpen;

        public CalcEditViewInfo(PersistentBaseEdit persist) : base(persist)
        {
            this.isPopupOpen = false;
        }

        /// <summary>
        /// Null and DBNull become an empty string; any other value is shown through its own
        /// ToString rather than through base.SetDisplayText.
        /// </summary>
        protected override void SetDisplayText()
        {
            if (this.isPopupOpen)
            {
                this.displayText = ((this.EditValue == null) || (this.EditValue == DBNull.Value)) ? string.Empty : this.EditValue.ToString();
            }
            else
            {
                base.SetDisplayText();
            }
        }

        public override void Assign(BaseEditViewInfo viewInfo)
        {
            base.Assign(viewInfo);
            if (viewInfo is CalcEditViewInfo)
            {
                this.isPopupOpen = (viewInfo as CalcEditViewInfo).isPopupOpen;
            }
        }

        /// <summary>
        /// The popup flag is compared only when the base comparison already found the two equal, so
        /// a differing flag alone makes the result false. It adds nothing to UpdateRegion.
        /// </summary>
        public override bool Compare(BaseEditViewInfo viewInfo)
        {
            bool equal = base.Compare(viewInfo);
            CalcEditViewInfo info = viewInfo as CalcEditViewInfo;
            if ((info != null) && equal)
            {
                equal = this.isPopupOpen == info.isPopupOpen;
            }
            return equal;
        }
    }

    public class CheckEditViewInfo : BaseEditViewInfo
    {
        /// <summary>
        /// Kept separately from EditValue; the EditValue setter refreshes it through GetCheckState.
        /// </summary>
        private CheckState checkState;
        public bool CheckPushed;
        public bool UseImage;
        public Rectangle CheckRect = Rectangle.Empty;
        public Rectangle CheckRectNoStretch = Rectangle.Empty;
        /// <summary>
        /// Fallback glyph size in pixels, used when no custom image size is set and for the centred
        /// CheckRectNoStretch.
        /// </summary>
        private int defaultSize = 13;
        public Rectangle TextRect = Rectangle.Empty;
        public ButtonState NullState;
        public DevExpress.XtraEditors.Controls.ButtonStates State;

        public CheckEditViewInfo(PersistentBaseEdit persist) : base(persist)
        {
        }

        /// <summary>
        /// Builds the ButtonState flags used to draw the glyph. A null or DBNull value is treated
        /// as indeterminate whatever CheckState holds. The indeterminate case is then mapped
        /// through NullStyle, so it can draw as inactive, plain or inactive-checked. The Pushed and
        /// Flat flags are then OR-ed on top of the chosen base state.
        /// </summary>
        private ButtonState CalcNullState()
        {
            ButtonState inactive = ButtonState.Normal;
            CheckState state = this.CheckState;
            if ((this.EditValue == null) || (this.EditValue == DBNull.Value))
            {
                state = CheckState.Indeterminate;
            }
            switch (state)
            {
                case CheckState.Checked:
                    inactive = ButtonState.Checked;
                    break;

                case CheckState.Unchecked:
                    inactive = ButtonState.Normal;
                    break;

                case CheckState.Indeterminate:
                    switch (((PersistentCheckEdit) this.Persistent).NullStyle)
                    {
                        case StyleIndeterminate.Inactive:
                            inactive = ButtonState.Inactive;
                            break;

                        case StyleIndeterminate.Unchecked:
                            inactive = ButtonState.Normal;
                            break;

                        case StyleIndeterminate.InactiveChecked:
                            inactive = ButtonState.Checked | ButtonState.Inactive;
                            break;
                    }
                    break;
            }
            if (this.CheckPushed)
            {
                // CheckPushed adds the pushed look on top of any check state, including the
                // indeterminate styles.
                inactive |= ButtonState.Pushed;
            }
            if (!((PersistentCheckEdit) this.Persistent).Border3D)
            {
                // Without a 3D border the glyph is drawn flat.
                inactive |= ButtonState.Flat;
            }
            return inactive;
        }

        public CheckState CheckState
        {
            get => 
                this.checkState;
            set
            {
                this.checkState = value;
            }
        }

        public override object EditValue
        {
            get => 
                base.EditValue;
            set
            {
                // This is reference inequality on object, so CheckState is recomputed only when a
                // different object is assigned.
                if (base.EditValue != value)
                {
                    base.EditValue = value;
                    this.CheckState = (this.Persistent as PersistentCheckEdit).GetCheckState(value);
                }
            }
        }

        /// <summary>
        /// Copies the base state first, then the check-specific fields when the source is also a
        /// CheckEditViewInfo; any other source type copies only the base part.
        /// </summary>
        public override void Assign(BaseEditViewInfo viewInfo)
        {
            CheckEditViewInfo info = viewInfo as CheckEditViewInfo;
            base.Assign(viewInfo);
            if (viewInfo is CheckEditViewInfo)
            {
                this.CheckState = info.CheckState;
                this.CheckPushed = info.CheckPushed;
                this.CheckRect = info.CheckRect;
                this.TextRect = info.TextRect;
                this.CheckRectNoStretch = info.CheckRectNoStretch;
                this.State = info.State;
                this.NullState = info.NullState;
            }
        }

        /// <summary>
        /// Lays out the check glyph, the text area and the focus rectangle inside the client
        /// rectangle, and sets the hover and press state from the mouse.
        /// </summary>
        public override void Calc(MouseButtons buttons, Point mousePosition, Rectangle bounds)
        {
            int checkX;
            int textX;
            int textWidth;
            int focusWidth;
            base.Calc(buttons, mousePosition, bounds);
            PersistentCheckEdit persistent = this.Persistent as PersistentCheckEdit;
            bool useImage = true;
            Rectangle rectangle = this.Persistent.BorderStyleTranslated.ClientRectangle(base.Bounds);
            int maxImageWidth = persistent.MaxImageWidth;
            int maxImageHeight = persistent.MaxImageHeight;
            // A value of -1 in either dimension means no custom image, so the 13-pixel glyph is
            // used and UseImage becomes false.
            if ((maxImageWidth == -1) || (maxImageHeight == -1))
            {
                maxImageWidth = this.defaultSize;
                maxImageHeight = this.defaultSize;
                useImage = false;
            }
            this.UseImage = useImage;
            switch (persistent.CheckAlign)
            {
                // Check glyph at the right, text at the left. With X=0, Width=100, RectIndent=2
                // and a 13-pixel glyph: checkX = 100-2-13 = 85, textX = 3, textWidth = 85-0-4-2 =
                // 79.
                case CheckAlignStyles.LeftText:
                    checkX = (rectangle.Right - this.Persistent.BorderStyleTranslated.RectIndent) - maxImageWidth;
                    textX = (rectangle.X + this.Persistent.BorderStyleTranslated.RectIndent) + 1;
                    textWidth = ((checkX - rectangle.X) - (this.Persistent.BorderStyleTranslated.RectIndent * 2)) - 2;
                    break;

                // Glyph centred with no text. Integer division rounds down, so for Width=100
                // checkX = (100-13)/2 = 43; textWidth 0 leaves an empty text rectangle.
                case CheckAlignStyles.NoText:
                    checkX = rectangle.X + ((rectangle.Width - maxImageWidth) / 2);
                    textX = -1;
                    textWidth = 0;
                    break;

                // Glyph at the left followed by the text. With X=0, Width=100 and RectIndent=2:
                // checkX = 2, textX = 2+13+2 = 17, textWidth = 100-17-2 = 81.
                default:
                    checkX = rectangle.X + this.Persistent.BorderStyleTranslated.RectIndent;
                    textX = (checkX + maxImageWidth) + this.Persistent.BorderStyleTranslated.RectIndent;
                    textWidth = (rectangle.Right - textX) - this.Persistent.BorderStyleTranslated.RectIndent;
                    break;
            }
            // Centres the glyph vertically and adds the odd remainder, so an odd gap puts the
            // extra pixel above it. For Height=20 and image 13: 7/2 = 3, plus 7%2 = 1, giving Y+4.
            this.CheckRect = new Rectangle(checkX, ((rectangle.Height - maxImageHeight) / 2) + rectangle.Y + ((rectangle.Height - maxImageHeight) % 2), maxImageWidth, maxImageHeight);
            if (this.CheckRect.Contains(mousePosition))
            {
                // Only a left button pressed on its own counts as a push; any other button mix
                // over the glyph gives hot-tracking.
                if (buttons == MouseButtons.Left)
                {
                    this.State = DevExpress.XtraEditors.Controls.ButtonStates.Push;
                }
                else
                {
                    this.State = DevExpress.XtraEditors.Controls.ButtonStates.Hottrack;
                }
            }
            else
            {
                this.State = DevExpress.XtraEditors.Controls.ButtonStates.None;
            }
            this.NullState = this.CalcNullState();
            // A focusable editor keeps its text inset by RectIndent on top and bottom so the focus
            // frame fits; otherwise the text uses the full height.
            if (this.Persistent.AllowFocused)
            {
                this.TextRect = new Rectangle(textX, rectangle.Y + this.Persistent.BorderStyleTranslated.RectIndent, textWidth, rectangle.Height - (this.Persistent.BorderStyleTranslated.RectIndent * 2));
            }
            else
            {
                this.TextRect = new Rectangle(textX, rectangle.Y, textWidth, rectangle.Height);
            }
            // The 13-pixel glyph centred horizontally within the image area. Vertically it is
            // centred without the remainder step used for CheckRect, so it can sit one pixel
            // higher than CheckRect.
            this.CheckRectNoStretch = new Rectangle(checkX + ((maxImageWidth - this.defaultSize) / 2), ((rectangle.Height - this.defaultSize) / 2) + rectangle.Y, this.defaultSize, this.defaultSize);
            focusWidth = this.TextRect.Width + 1;
            // The focus frame starts one pixel left of the text and is one pixel wider.
            this.focusRect = new Rectangle(this.TextRect.X - 1, this.TextRect.Y, focusWidth, this.TextRect.Height);
            if (!persistent.FullFocusRect)
            {
                // When the frame does not span the full text area, it is clipped to CaptionWidth.
                // Without word wrap it is also shrunk to one font line, centred in the text
                // rectangle.
                focusWidth = (focusWidth < persistent.CaptionWidth) ? focusWidth : persistent.CaptionWidth;
                if (!base.Style.WordWrap)
                {
                    this.focusRect.Y = ((this.TextRect.Height - base.Style.Font.Height) / 2) + this.TextRect.Y;
                    this.focusRect.Height = base.Style.Font.Height;
                }
                this.focusRect.Width = focusWidth;
            }
            else if (this.Persistent.BorderStyle == BorderStyles.UltraFlat)
            {
                this.focusRect.Inflate(-1, -1);
            }
            // Far alignment moves the frame right by the text width minus the frame width. For
            // text 81 wide and a caption 50 wide, the frame moves 31 pixels.
            if (base.Style.HAlignment == HorzAlignment.Far)
            {
                this.focusRect.X += this.TextRect.Width - focusWidth;
            }
        }

        /// <summary>
        /// Unlike the popup editors, these checks run even when the base comparison already failed,
        /// so every changed area is still added to UpdateRegion. A change in any glyph-related
        /// state repaints the check rectangle grown by one pixel on each side. A moved text or
        /// centred-glyph rectangle repaints both its old and new positions.
        /// </summary>
        public override bool Compare(BaseEditViewInfo viewInfo)
        {
            bool equal = base.Compare(viewInfo);
            CheckEditViewInfo info = viewInfo as CheckEditViewInfo;
            if (info != null)
            {
                if (((info.NullState != this.NullState) || (info.State != this.State)) || ((info.CheckState != this.CheckState) || (info.CheckPushed != this.CheckPushed)) || ((info.CheckRect != this.CheckRect) || (info.EditValue != this.EditValue)))
                {
                    if (this.UpdateRegion != null)
                    {
                        Rectangle rectangle = this.CheckRect;
                        rectangle.Inflate(1, 1);
                        this.UpdateRegion.Union(rectangle);
                    }
                    equal = false;
                }
                if (info.TextRect != this.TextRect)
                {
                    if (this.UpdateRegion != null)
                    {
                        this.UpdateRegion.Union(info.TextRect);
                        this.UpdateRegion.Union(this.TextRect);
                    }
                    equal = false;
                }
                if (info.CheckRectNoStretch != this.CheckRectNoStretch)
                {
                    if (this.UpdateRegion != null)
                    {
                        this.UpdateRegion.Union(info.CheckRectNoStretch);
                        this.UpdateRegion.Union(this.CheckRectNoStretch);
                    }
                    equal = false;
                }
            }
            return equal;
        }

        /// <summary>
        /// A user-defined check style gets two extra pixels of height. If MaxImageHeight is -1,
        /// Math.Max leaves any non-negative base height unchanged.
        /// </summary>
        protected override Size CalcBestFitCore(Graphics g)
        {
            Size size = base.CalcBestFitCore(g);
            int maxImageHeight = ((PersistentCheckEdit) this.Persistent).MaxImageHeight;
            if (((PersistentCheckEdit) this.Persistent).CheckStyle == DevExpress.XtraEditors.Controls.CheckStyles.UserDefined)
            {
                maxImageHeight += 2;
            }
            size.Height = Math.Max(size.Height, maxImageHeight);
            return size;
        }
    }

    public class ColorEditViewInfo : PopupViewInfo
    {
        /// <summary>
        /// Brush for the swatch: a colour brush from BrushSetCollection or the style background
        /// brush.
        /// </summary>
        public Brush ColorBoxBrush;
        public Rectangle ColorBoxBounds;
        /// <summary>
        /// Area around the swatch, with the swatch cut out. It is disposed and rebuilt on every
        /// Calc and is not copied by Assign.
        /// </summary>
        public Region ColorBoxFrame;

        public ColorEditViewInfo(PersistentBaseEdit pers) : base(pers)
        {
        }

        public override void Assign(BaseEditViewInfo viewInfo)
        {
            base.Assign(viewInfo);
            if (viewInfo is ColorEditViewInfo)
            {
                this.ColorBoxBounds = (viewInfo as ColorEditViewInfo).ColorBoxBounds;
                this.ColorBoxBrush = (viewInfo as ColorEditViewInfo).ColorBoxBrush;
            }
        }

        /// <summary>
        /// Handles two value modes. An integer value shows a swatch centred in the edit area and no
        /// text at all. A Color value shows a 20-pixel swatch at the left with the text pushed
        /// right. The frame region is released at the start, so a Calc that returns early leaves it
        /// null and the swatch bounds empty.
        /// </summary>
        public override void Calc(MouseButtons pressedButtons, Point mousePosition, Rectangle bounds)
        {
            base.Calc(pressedButtons, mousePosition, bounds);
            PersistentColorEdit persist = this.Persistent as PersistentColorEdit;
            if (persist != null)
            {
                Rectangle clientRect = this.EditRect;
                this.ColorBoxBounds = Rectangle.Empty;
                if (this.ColorBoxFrame != null)
                {
                    this.ColorBoxFrame.Dispose();
                }
                this.ColorBoxFrame = null;
                if (persist.IsIntValue)
                {
                    Color color = Color.Transparent;
                    if (!persist.ShowColorBox)
                    {
                        // With the swatch hidden, EditRect stays as the base calculation left it
                        // and nothing else is laid out.
                        return;
                    }
                    // The swatch takes the middle half of the width with 3 pixels above and below.
                    // For client (10,2,80,20) this gives (30,5,40,14).
                    this.ColorBoxBounds = new Rectangle(clientRect.X + (clientRect.Width / 4), clientRect.Y + 3, clientRect.Width / 2, clientRect.Height - 6);
                    if ((this.EditValue != null) && (this.EditValue != DBNull.Value))
                    {
                        try
                        {
                            // The unboxing cast throws unless the value is a boxed int. Any such
                            // error is swallowed and color stays Transparent; stack-overflow and
                            // out-of-memory errors are rethrown.
                            color = Color.FromArgb((int) this.EditValue);
                        }
                        catch (StackOverflowException)
                        {
                            throw;
                        }
                        catch (OutOfMemoryException)
                        {
                            throw;
                        }
                        catch
                        {
                        }
                    }
                    if (color != Color.Empty)
                    {
                        this.ColorBoxBrush = BrushSetCollection.GetItem(color).Normal.Brush;
                    }
                    else
                    {
                        this.ColorBoxBrush = base.Style.BackBrush;
                    }
                    // Integer mode shows no text, so the edit area is emptied. The frame is one
                    // pixel wider than the client area on the right.
                    this.EditRect = Rectangle.Empty;
                    this.ColorBoxFrame = new Region(Rectangle.FromLTRB(clientRect.X, clientRect.Y, clientRect.Right + 1, clientRect.Bottom));
                    this.ColorBoxFrame.Exclude(this.ColorBoxBounds);
                }
                else if (persist.ShowColorBox)
                {
                    // The swatch sits 3 pixels in from the left and is 20 wide. The 24-pixel shift
                    // of EditRect below covers those 3 pixels, the swatch and one pixel of gap.
                    this.ColorBoxBounds = new Rectangle(clientRect.X + 3, clientRect.Y + 3, 20, clientRect.Height - 6);
                    // Any value that is not a non-empty Color falls back to the style background
                    // brush.
                    if ((this.EditValue is Color) && (((Color) this.EditValue) != Color.Empty))
                    {
                        this.ColorBoxBrush = BrushSetCollection.GetItem((Color) this.EditValue).Normal.Brush;
                    }
                    else
                    {
                        this.ColorBoxBrush = base.Style.BackBrush;
                    }
                    this.EditRect.Width -= 24;
                    this.EditRect.X += 24;
                    // The frame covers only the strip from the client left edge to the shifted
                    // text start, minus the swatch.
                    this.ColorBoxFrame = new Region(Rectangle.FromLTRB(clientRect.X, clientRect.Y, this.EditRect.X, clientRect.Bottom));
                    this.ColorBoxFrame.Exclude(this.ColorBoxBounds);
                }
            }
        }

        public override bool Compare(BaseEditViewInfo viewInfo)
        {
            bool equal = base.Compare(viewInfo);
            ColorEditViewInfo info = viewInfo as ColorEditViewInfo;
            // A changed value or swatch position repaints the old and new swatch bounds.
            if ((info != null) && ((this.EditValue != info.EditValue) || (this.ColorBoxBounds != info.ColorBoxBounds)))
            {
                if (this.UpdateRegion != null)
                {
                    this.UpdateRegion.Union(info.ColorBoxBounds);
                    this.UpdateRegion.Union(this.ColorBoxBounds);
                }
                equal = false;
            }
            return equal;
        }
    }

    public class ComboBoxViewInfo : PopupViewInfo
    {
        /// <summary>
        /// Compare watches this string; a change repaints the whole edit area.
        /// </summary>
        public string FindString;

        public ComboBoxViewInfo(PersistentBaseEdit persist) : base(persist)
        {
        }

        public override void Assign(BaseEditViewInfo viewInfo)
        {
            base.Assign(viewInfo);
            if (viewInfo is ComboBoxViewInfo)
            {
                this.FindString = (viewInfo as ComboBoxViewInfo).FindString;
            }
        }

        public override bool Compare(BaseEditViewInfo viewInfo)
        {
            bool equal = base.Compare(viewInfo);
            ComboBoxViewInfo info = viewInfo as ComboBoxViewInfo;
            if ((info != null) && (this.FindString != info.FindString))
            {
                if (this.UpdateRegion != null)
                {
                    this.UpdateRegion.Union(this.EditRect);
                }
                equal = false;
            }
            return equal;
        }

        /// <summary>
        /// Public entry point to the protected SetDisplayText, so the shown text can be refreshed
        /// without a full Calc.
        /// </summary>
        public void UpdateDisplayText()
        {
            this.SetDisplayText();
        }
    }

    public class ImageEditViewInfo : PopupViewInfo
    {
        public ImageEditViewInfo(PersistentBaseEdit persistent) : base(persistent)
        {
        }

        /// <summary>
        /// The width is replaced, not widened, by the image width of mainImages, and the height is
        /// raised to at least the image height.
        /// </summary>
        protected override Size CalcBestFitCore(Graphics g)
        {
            Size size = base.CalcBestFitCore(g);
            size.Width = ((PersistentImageEdit) this.Persistent).mainImages.ImageSize.Width;
            size.Height = Math.Max(size.Height, ((PersistentImageEdit) this.Persistent).mainImages.ImageSize.Height);
            return size;
        }

        /// <summary>
        /// Ignores the measured height and returns one font line.
        /// </summary>
        protected override int TextHeightByFont(int calculatedHeight) => 
            base.Style.Font.Height;
    }

    public class LookUpEditViewInfo : PopupViewInfo
    {
        /// <summary>
        /// While true, HitTestInfo reports Popup for every point.
        /// </summary>
        internal bool PopupSizing;
        internal string lookUpBoxText;

        public LookUpEditViewInfo(PersistentBaseEdit persist) : base(persist)
        {
            this.PopupSizing = false;
            this.lookUpBoxText = string.Empty;
        }

        public override void Assign(BaseEditViewInfo viewInfo)
        {
            base.Assign(viewInfo);
            if (viewInfo is LookUpEditViewInfo)
            {
                LookUpEditViewInfo info = viewInfo as LookUpEditViewInfo;
                this.PopupSizing = info.PopupSizing;
                this.lookUpBoxText = info.lookUpBoxText;
            }
        }

        /// <summary>
        /// Sizing state and the lookup text are checked only when the base comparison found
        /// equality; neither adds to UpdateRegion.
        /// </summary>
        public override bool Compare(BaseEditViewInfo viewInfo)
        {
            bool equal = base.Compare(viewInfo);
            LookUpEditViewInfo info = viewInfo as LookUpEditViewInfo;
            if ((info != null) && equal)
            {
                equal = (this.PopupSizing == info.PopupSizing) && (this.lookUpBoxText == info.lookUpBoxText);
            }
            return equal;
        }

        public override ObjectType HitTestInfo(int x, int y) => 
            this.PopupSizing ? ObjectType.Popup : base.HitTestInfo(x, y);
    }

    internal class MemoEditViewInfo : TextEditViewInfo, IHeightAdaptable
    {
        public MemoEditViewInfo(PersistentBaseEdit persistent) : base(persistent)
        {
        }

        /// <summary>
        /// Returns -1 when there is no Graphics to measure with. Otherwise the width is reduced by
        /// the border indent through TransformSize with a negative amount, and the text is measured
        /// at that inner width to give the needed height.
        /// </summary>
        int IHeightAdaptable.CalcHeight(Graphics g, int width)
        {
            if (g == null)
            {
                return -1;
            }
            Size size = new Size(width, 0);
            size = this.Persistent.BorderStyleTranslated.TransformSize(size, -base.BorderIndent);
            width = size.Width;
            size = base.CalcTextSize(g, width);
            return size.Height;
        }

        /// <summary>
        /// A positive LinesCount fixes the height to that many font lines, for example 4 lines of a
        /// 13-pixel font give 52. Zero or less keeps the measured height.
        /// </summary>
        protected override int TextHeightByFont(int calculatedHeight) => 
            ((((PersistentMemoEdit) this.Persistent).LinesCount <= 0) ? calculatedHeight : (base.Style.Font.Height * ((PersistentMemoEdit) this.Persistent).LinesCount));
    }

    public class MemoExEditViewInfo : PopupViewInfo
    {
        public MemoExEditViewInfo(PersistentBaseEdit persistent) : base(persistent)
        {
        }

        /// <summary>
        /// Same sizing rule as the image editor: width taken from the mainImages image size, height
        /// at least the image height.
        /// </summary>
        protected override Size CalcBestFitCore(Graphics g)
        {
            Size size = base.CalcBestFitCore(g);
            size.Width = ((PersistentMemoExEdit) this.Persistent).mainImages.ImageSize.Width;
            size.Height = Math.Max(size.Height, ((PersistentMemoExEdit) this.Persistent).mainImages.ImageSize.Height);
            return size;
        }

        protected override void SetDisplayText()
        {
            base.SetDisplayText();
            // Line breaks become spaces so the value shows on one line; a CRLF pair turns into two
            // spaces.
            this.displayText = this.displayText.Replace('\r', ' ').Replace('\n', ' ');
        }

        protected override int TextHeightByFont(int calculatedHeight) => 
            base.Style.Font.Height;
    }

    public class PickImageViewInfo : ComboBoxViewInfo
    {
        public Rectangle ImageRect;
        /// <summary>
        /// Chosen in Update: SmallImages when set, else LargeImages, or null when the persistent
        /// object is not a PersistentPickImage.
        /// </summary>
        public ImageList UsedImages;

        public PickImageViewInfo(PersistentBaseEdit persist) : base(persist)
        {
            this.ImageRect = Rectangle.Empty;
            this.UsedImages = null;
        }

        public override void Assign(BaseEditViewInfo viewInfo)
        {
            base.Assign(viewInfo);
            if (viewInfo is PickImageViewInfo)
            {
                this.ImageRect = (viewInfo as PickImageViewInfo).ImageRect;
                this.UsedImages = (viewInfo as PickImageViewInfo).UsedImages;
            }
        }

        /// <summary>
        /// When images are present, an image column is cut from the left of EditRect. With EditRect
        /// (2,2,100,16) and 16-pixel images: ImageRect = (2,2,21,16), EditRect = (23,2,79,16), and
        /// the focus frame starts 5 pixels back at 18 and is 84 wide. Without images ImageRect
        /// keeps its previous value.
        /// </summary>
        public override void Calc(MouseButtons buttons, Point mousePosition, Rectangle bounds)
        {
            base.Calc(buttons, mousePosition, bounds);
            if (this.UsedImages != null)
            {
                this.ImageRect.X = this.EditRect.X;
                this.ImageRect.Y = this.EditRect.Y;
                this.ImageRect.Width = this.UsedImages.ImageSize.Width + 5;
                this.ImageRect.Height = this.EditRect.Height;
                this.EditRect = new Rectangle(this.EditRect.Left + this.ImageRect.Width, this.EditRect.Top, this.EditRect.Width - this.ImageRect.Width, this.EditRect.Height);
                this.CalcFocusRect(new Rectangle(this.ImageRect.Right - 5, this.EditRect.Y, this.EditRect.Width + 5, this.EditRect.Height));
            }
        }

        public override bool Compare(BaseEditViewInfo viewInfo)
        {
            bool equal = base.Compare(viewInfo);
            PickImageViewInfo info = viewInfo as PickImageViewInfo;
            if (info != null)
            {
                // A changed value, image column or image list repaints the old and new image
                // columns.
                if (((this.EditValue != info.EditValue) || !this.ImageRect.Equals(info.ImageRect)) || (this.UsedImages != info.UsedImages))
                {
                    if (this.UpdateRegion != null)
                    {
                        this.UpdateRegion.Union(info.ImageRect);
                        this.UpdateRegion.Union(this.ImageRect);
                    }
                    equal = false;
                }
            }
            return equal;
        }

        public override void Update(PersistentBaseEdit p)
        {
            base.Update(p);
            PersistentPickImage image = p as PersistentPickImage;
            if (image == null)
            {
                this.UsedImages = null;
            }
            else if (image.SmallImages == null)
            {
                this.UsedImages = image.LargeImages;
            }
            else
            {
                this.UsedImages = image.SmallImages;
            }
        }

        /// <summary>
        /// Widens by the same image width plus 5 used in Calc, so the best fit matches the laid-out
        /// image column.
        /// </summary>
        protected override Size CalcBestFitCore(Graphics g)
        {
            Size size = base.CalcBestFitCore(g);
            if (this.UsedImages != null)
            {
                size.Height = Math.Max(this.UsedImages.ImageSize.Height, size.Height);
                size.Width += this.UsedImages.ImageSize.Width + 5;
            }
            return size;
        }
    }

    public class PictureEditViewInfo : BaseEditViewInfo, IHeightAdaptable
    {
        private Image image;
        /// <summary>
        /// Float top-left of the drawn image, exposed truncated through X and Y.
        /// </summary>
        private float x;
        private float y;
        /// <summary>
        /// Client area of the editor; it is also the focus rectangle.
        /// </summary>
        public Rectangle picRect;
        /// <summary>
        /// Drawn image bounds; RecalcRects assigns it only in Zoom mode with an image present.
        /// </summary>
        public Rectangle imgRect;

        public PictureEditViewInfo(PersistentBaseEdit persist) : base(persist)
        {
        }

        public override void Assign(BaseEditViewInfo viewInfo)
        {
            PictureEditViewInfo info = viewInfo as PictureEditViewInfo;
            base.Assign(viewInfo);
            if (info != null)
            {
                this.picRect = info.picRect;
                this.imgRect = info.imgRect;
                this.image = info.image;
                this.x = info.x;
                this.y = info.y;
            }
        }

        public override void Calc(MouseButtons buttons, Point mousePosition, Rectangle bounds)
        {
            base.Calc(buttons, mousePosition, bounds);
            this.RecalcRects();
            this.focusRect = new Rectangle(this.picRect.Left, this.picRect.Top, this.picRect.Width, this.picRect.Height);
        }

        /// <summary>
        /// The width argument is ignored; the height is always the base minimum height.
        /// </summary>
        int IHeightAdaptable.CalcHeight(Graphics g, int width) => 
            base.CalcMinHeight(g);

        public override bool Compare(BaseEditViewInfo viewInfo)
        {
            bool equal = base.Compare(viewInfo);
            PictureEditViewInfo info = viewInfo as PictureEditViewInfo;
            if (info != null)
            {
                if (this.imgRect != info.imgRect)
                {
                    if (this.UpdateRegion != null)
                    {
                        this.UpdateRegion.Union(info.imgRect);
                        this.UpdateRegion.Union(this.imgRect);
                    }
                    equal = false;
                }
                if (this.picRect != info.picRect)
                {
                    if (this.UpdateRegion != null)
                    {
                        this.UpdateRegion.Union(info.picRect);
                        this.UpdateRegion.Union(this.picRect);
                    }
                    equal = false;
                }
                // An offset change alone makes the result false but adds no area to UpdateRegion.
                if ((this.x != info.x) || (this.y != info.y))
                {
                    equal = false;
                }
            }
            return equal;
        }

        /// <summary>
        /// Free space along the axis after scaling, divided by m: m=2 centres the image and m=1
        /// pushes it to the far edge. For width 200 and an image 100 at scale 1, m=2 gives 50.
        /// </summary>
        private float dX(float w, float c, int m) => 
            (this.picRect.Width - (w * c)) / m;

        private float dY(float h, float c, int m) => 
            (this.picRect.Height - (h * c)) / m;

        /// <summary>
        /// Places the image inside the client area. Zoom picks the smaller of the two fit ratios so
        /// the whole image fits. The alignment then moves the offset, and alignments not listed,
        /// such as TopLeft, keep it at the top-left corner. Example: area 200x100, image 100x100
        /// gives scaleX 2 and scaleY 1, so scale 1. MiddleCenter then gives x offset 50 and y
        /// offset 0, and imgRect (50, top, 100, 100).
        /// </summary>
        public virtual void RecalcRects()
        {
            PersistentPictureEdit persistent = this.Persistent as PersistentPictureEdit;
            float scale = 1f;
            float scaleX = 0f;
            float scaleY = 0f;
            Rectangle rectangle = this.Persistent.BorderStyleTranslated.ClientRectangle(base.Bounds);
            this.picRect = rectangle;
            this.x = this.picRect.Left;
            this.y = this.picRect.Top;
            if (this.Image != null)
            {
                // Outside Zoom the scale stays 1 and scaleX and scaleY stay 0, so the offsets use
                // the image's natural size.
                if (persistent.SizeMode == DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom)
                {
                    scaleX = ((float) this.picRect.Width) / ((float) this.Image.Width);
                    scaleY = ((float) this.picRect.Height) / ((float) this.Image.Height);
                    scale = (scaleX < scaleY) ? scaleX : scaleY;
                }
                switch (persistent.PictureAlignment)
                {
                    case ContentAlignment.TopCenter:
                        this.x += this.dX(this.Image.Width, scale, 2);
                        break;

                    case ContentAlignment.TopRight:
                        this.x += this.dX(this.Image.Width, scale, 1);
                        break;

                    case ContentAlignment.MiddleLeft:
                        this.y += this.dY(this.Image.Height, scale, 2);
                        break;

                    case ContentAlignment.MiddleCenter:
                        this.x += this.dX(this.Image.Width, scale, 2);
                        this.y += this.dY(this.Image.Height, scale, 2);
                        break;

                    case ContentAlignment.MiddleRight:
                        this.x += this.dX(this.Image.Width, scale, 1);
                        this.y += this.dY(this.Image.Height, scale, 2);
                        break;

                    case ContentAlignment.BottomLeft:
                        this.y += this.dY(this.Image.Height, scale, 1);
                        break;

                    case ContentAlignment.BottomCenter:
                        this.x += this.dX(this.Image.Width, scale, 2);
                        this.y += this.dY(this.Image.Height, scale, 1);
                        break;

                    case ContentAlignment.BottomRight:
                        this.x += this.dX(this.Image.Width, scale, 1);
                        this.y += this.dY(this.Image.Height, scale, 1);
                        break;
                }
                if (persistent.SizeMode == DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom)
                {
                    // When the width ratio is the limit, the scaled image fills the width, so only
                    // the vertical offset is used; otherwise it fills the height and only the
                    // horizontal offset is used.
                    if (scaleX < scaleY)
                    {
                        this.imgRect = new Rectangle(this.picRect.Left, this.Y, Convert.ToInt32(this.Image.Width * scale), Convert.ToInt32(this.Image.Height * scale));
                    }
                    else
                    {
                        this.imgRect = new Rectangle(this.X, this.picRect.Top, Convert.ToInt32(this.Image.Width * scale), Convert.ToInt32(this.Image.Height * scale));
                    }
                }
            }
        }

        protected override Size CalcBestFitCore(Graphics g)
        {
            // A missing or empty image best-fits as 16x16, and a positive CustomHeight overrides
            // the height.
            Size size = ((this.Image == null) || this.Image.Size.IsEmpty) ? new Size(16, 16) : this.Image.Size;
            PersistentPictureEdit persistent = this.Persistent as PersistentPictureEdit;
            if (persistent.CustomHeight > 0)
            {
                size.Height = persistent.CustomHeight;
            }
            return size;
        }

        public int X =>
            ((int) this.x);

        public int Y =>
            ((int) this.y);

        public Image Image =>
            this.image;

        public override object EditValue
        {
            get => 
                base.EditValue;
            set
            {
                base.EditValue = value;
                // Values that are not an Image go through a byte-array round trip to build one; an
                // Image value is used as is.
                if (!(this.EditValue is Image))
                {
                    this.image = DevExpress.XtraEditors.ImageConverter.FromByteArray(DevExpress.XtraEditors.ImageConverter.ToByteArray(this.EditValue));
                }
                else
                {
                    this.image = this.EditValue as Image;
                }
            }
        }
    }

    public class PopupViewInfo : ButtonEditViewInfo
    {
        public PopupViewInfo(PersistentBaseEdit persist) : base(persist)
        {
        }

        /// <summary>
        /// The base hit test wins. Only a point the base reports as None and that lies in PopupRect
        /// counts as Popup.
        /// </summary>
        public override ObjectType HitTestInfo(int x, int y)
        {
            ObjectType hit = base.HitTestInfo(x, y);
            if ((hit == ObjectType.None) && this.PopupRect.Contains(x, y))
            {
                hit = ObjectType.Popup;
            }
            return hit;
        }

        public Rectangle PopupRect;
    }
}
