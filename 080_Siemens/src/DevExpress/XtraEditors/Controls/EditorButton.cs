/*
 * Models one button inside an editor: it stores its look (kind, caption, image, colours, font,
 * borders), computes a minimum size and an inner layout, and paints itself. Property setters that
 * affect appearance call LayoutChanged, which may resize the bounds, places the glyph and caption
 * rectangles, and raises Changed. BeginUpdates/EndUpdates bracket several edits so only one layout
 * runs at the end; the constructors rely on this. Drawing runs DoDraw → DrawSurface →
 * DrawImage/DrawArrow and uses the imageRect and textRect from the last layout. In XP mode the
 * native painter supplies sizes and the content area; otherwise the code uses realBorderStyle
 * widths and pixel-drawn glyphs.
 */
namespace DevExpress.XtraEditors.Controls {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.Utils.WXPaint;
    using System.ComponentModel;
    using DevExpress.Utils.Paint;

    /// <summary>
    /// The button keeps two border objects: borderStyle is what the user set, and realBorderStyle
    /// is the one actually used for layout and painting. realBorderStyle starts as Flat and follows
    /// borderStyle unless that is Default.
    /// </summary>
    [TypeConverter("DevExpress.XtraEditors.TypeConverters.EditorButtonTypeConverter, DevExpress.XtraEditors.Design")]
    public class EditorButton {
        /// <summary>
        /// Created in InitializeComponent and used both to measure the caption and to draw it, so
        /// the measured size and the drawn text agree.
        /// </summary>
        protected StringFormat stringFormat;
        private bool isExpanded = false;
        private Borders borderStyle;
        private Rectangle bounds;
        private Image image;
        private string caption;
        protected bool enabled;
        private ButtonPredefines kind;
        private bool isLeft;
        protected ButtonStates state;
        /// <summary>
        /// Internal so the owning editor can read the effective style; layout insets and minimum
        /// size are based on its Width.
        /// </summary>
        internal Borders realBorderStyle;
        private Keys shortcut;

        /// <summary>
        /// Raised at the end of every completed LayoutChanged, including layouts triggered by
        /// setters, but not by Offset or Assign.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Needs a non-empty caption and a Kind at or after Glyph in the enum order; the predefined
        /// arrow and symbol kinds before Glyph never show text, even when Caption is set.
        /// </summary>
        public bool UseCaption {
            get {
                return Caption != null &&
                    Caption.Length != 0 && 
                    Kind>=ButtonPredefines.Glyph;
            }
        }

        /// <summary>
        /// Copies state field by field without calling setters, so no layout runs and Changed is
        /// not raised. The copied textRect/imageRect and the cached text size make the copy ready
        /// to paint at once. Both Borders are rebuilt as new objects, so the two buttons do not
        /// share mutable border state; Image and Font are shared references. A null argument leaves
        /// this button as it is.
        /// </summary>
        public virtual void Assign(EditorButton b) {
            if(b == null) return;
            this.isExpanded = b.isExpanded;
            this.useXPPaint = b.useXPPaint;
            this.autoWidth = b.autoWidth;
            this.doubleSize = b.doubleSize;
            this.bounds = b.bounds;
            this.image = b.image;
            this.caption = b.caption;
            this.enabled = b.enabled;
            this.kind = b.kind;
            this.isLeft = b.isLeft;
            this.glyphAlignment = b.glyphAlignment;
            this.borderStyle = new Borders(b.borderStyle.Value);
            this.realBorderStyle = new Borders(b.realBorderStyle.Value);
            this.state = b.state;
            // Copies the raw stored shortcut, not the Enabled-filtered value the Shortcut getter
            // returns.
            this.Shortcut = b.shortcut;
            this.textRect = b.textRect;
            this.imageRect = b.imageRect;
            this.realId = b.realId;
            this.doubleSize = b.doubleSize;
            this.needTextRectRecalc = b.needTextRectRecalc;
            this.textSize = b.textSize;
            backColor = b.BackColor;
            foreColor = b.ForeColor;
            font = b.Font;
        }
        /// <summary>
        /// Designer serialization hook: BackColor is written only after it has been set away from
        /// Color.Empty, the default meaning the button has no colour of its own.
        /// </summary>
        internal bool ShouldSerializeBackColor() {
            return !backColor.IsEmpty;
        }
        Color backColor = Color.Empty;
        public Color BackColor {
            get {
                return backColor;
            }
            set {
                if(backColor != value) {
                    backColor = value;
                    LayoutChanged();
                }
            }
        }
        /// <summary>
        /// Serialized only when ForeColor differs from its default of SystemColors.WindowText.
        /// </summary>
        internal bool ShouldSerializeForeColor() {
            return foreColor != SystemColors.WindowText;
        }
        Color foreColor = SystemColors.WindowText;
        public Color ForeColor {
            get {
                return foreColor;
            }
            set {
                if(foreColor != value) {
                    foreColor = value;
                    LayoutChanged();
                }
            }
        }
        /// <summary>
        /// Serialized only when the font differs from Control.DefaultFont, which the constructor
        /// uses when it is given no font.
        /// </summary>
        internal bool ShouldSerializeFont() {
            return !font.Equals(Control.DefaultFont);
        }
        Font font;
        public Font Font {
            get {
                return font;
            }
            set {
                if(font != value) {
                    font = value;
                    // A new font changes the caption's measured size, so the cached text size must
                    // be measured again.
                    needTextRectRecalc = true;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// Selects the native themed painter for sizing, content area and surface drawing in place
        /// of the classic border and pixel-glyph path.
        /// </summary>
        bool useXPPaint = false;
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool UseXPPaint {
            get {
                return useXPPaint;
            }
            set {
                if(useXPPaint != value) {
                    useXPPaint = value;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// When true and not in XP mode, layout shrinks the work area by one extra pixel on each
        /// side.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool IsExpanded {
            get {return isExpanded;}
            set {
                if(isExpanded != value) {
                    isExpanded = value;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// When true, every layout replaces the bounds width with CalcMinSize's width. The Width
        /// property is the public way to change this flag together with the width.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool AutoWidth {
            get {return autoWidth;}
            set {
                if(autoWidth != value) {
                    autoWidth = value;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// Assigning new bounds triggers a layout. In auto-width mode that layout replaces the
        /// width again, but LayoutChanged's reentry guard stops it from recursing.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public Rectangle Bounds {
            get {
                return bounds;
            }
            set {
                if(bounds != value) {
                    bounds = value;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// State feeds layout as well as painting, because a pushed button shifts its content by
        /// one pixel.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public ButtonStates State {
            get {return state;}
            set {
                if(state != value) {
                    state = value;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// Stored and copied only. Setting it never triggers a layout.
        /// </summary>
        int realId = -1;
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public int RealId {
            get {return realId;}
            set {
                realId = value;
            }
        }

        HorizontalAlignment glyphAlignment = HorizontalAlignment.Center;
        [
        DefaultValue(HorizontalAlignment.Center),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public HorizontalAlignment GlyphAlignment {
            get {return glyphAlignment;}
            set {
                if(glyphAlignment != value) {
                    glyphAlignment = value;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// Reads as Keys.None while the button is disabled, so callers matching keystrokes skip
        /// disabled buttons without a separate check.
        /// </summary>
        [DefaultValue(Keys.None)]
        public Keys Shortcut {
            get { return Enabled ? shortcut : Keys.None; }
            set { shortcut = value; }
        }

        [DefaultValue(BorderStyles.Default)]
        public BorderStyles BorderStyle {
            get {return borderStyle.Value;}
            // A Default value leaves realBorderStyle as it is, so an owner can still supply the
            // effective style through SetRealBorderStyle. Any explicit style also becomes the
            // effective one.
            set {
                if( borderStyle.Value != value) {
                    borderStyle.Value = value;
                    if(borderStyle.Value != BorderStyles.Default) {
                        realBorderStyle.Value = borderStyle.Value;
                    }
                    LayoutChanged();
                }
            }
        }

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public int Left {
            // Left, Top and Height rebuild the whole Bounds rectangle so that the Bounds setter's
            // layout runs.
            get { return Bounds.Left;}
            set { 
                if(this.Left != value)
                    this.Bounds = new Rectangle(value, Bounds.Top, Bounds.Width, Bounds.Height);
            }
        }

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public int Top {
            get { return Bounds.Top;}
            set { 
                if(this.Top != value)
                    this.Bounds = new Rectangle(Bounds.Left, value, Bounds.Width, Bounds.Height);
            }
        }


        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public int Height {
            get {return Bounds.Height;}
            set {
                if(this.Height != value) 
                    Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, value);
            }
        }

        /// <summary>
        /// Width -1 stands for automatic width both in the getter and in the setter, and it is also
        /// the designer default.
        /// </summary>
        bool autoWidth = true;
        [DefaultValue(-1)]
        public int Width {
            // While auto-width is on, the getter reports -1 even though Bounds.Width holds the
            // computed width.
            get {
                if(autoWidth) return -1;
                return Bounds.Width;
            }
            set {
                // The check also passes in auto-width mode, so assigning the current Bounds.Width
                // still switches to a fixed width.
                if(Bounds.Width != value || autoWidth) {
                    // Without this bracket, the Bounds assignment below would lay out while
                    // autoWidth is still true, and the width would be overwritten by the minimum
                    // size. EndUpdates runs a single layout once the flag is final.
                    BeginUpdates();
                    if(value == -1) {
                        if(!autoWidth) autoWidth = true;
                    }
                    else {
                        // Negative values other than -1 give a fixed width of 0. For example,
                        // Width = -5 makes Bounds.Width 0 and turns AutoWidth off.
                        Bounds = new Rectangle(Bounds.Left, Bounds.Top, (value < 0 ? 0 : value), Bounds.Height);
                        autoWidth = false;
                    }
                    EndUpdates();
                }
            }
        }

        /// <summary>
        /// Cache for CalcTextSize. It stays valid until the Caption or Font setter sets
        /// needTextRectRecalc again.
        /// </summary>
        private Size textSize = Size.Empty;
        private bool needTextRectRecalc  = true;
        /// <summary>
        /// Measures the caption on a screen-compatible Graphics (Graphics.FromHwnd(IntPtr.Zero))
        /// with a 10000-pixel layout width, so in practice only explicit line breaks wrap the text.
        /// One pixel is added to the width. When UseCaption is false, or measuring throws anything
        /// other than stack overflow or out-of-memory, the result is Size.Empty. The flag is
        /// cleared in both cases, so no new measurement happens until Caption or Font changes.
        /// </summary>
        private Size CalcTextSize() {
            if(needTextRectRecalc) {
                textSize = Size.Empty;
                Graphics g = null;
                if(UseCaption) {
                    try {
                        g = Graphics.FromHwnd(IntPtr.Zero);
                        textSize = g.MeasureString(Caption, Font, 10000, stringFormat).ToSize();
                        textSize.Width ++;
                    }
                    catch(StackOverflowException) { throw; }
                    catch(OutOfMemoryException) { throw; }
                    catch { }
                    finally { 
                        if(g != null) g.Dispose();
                    }
                }
                needTextRectRecalc = false;
            }
            return textSize;
        }

        /// <summary>
        /// Gives a non-empty glyph at least 9 pixels of width, so small arrows still get a usable
        /// button. For example, SpinUp's 5x3 becomes 9x3, while Ellipsis keeps its 10x2.
        /// </summary>
        private Size CalcGlyphMinSize() {
            Size res = CalcGlyphSize();
            if(!res.IsEmpty && res.Width < 9) res.Width = 9; 
            return res;
        }

        /// <summary>
        /// Fixed pixel sizes of the built-in glyphs, matching what DrawImage and DrawArrow paint.
        /// Glyph uses the image's own size. Kinds not listed, and Glyph without an image, return
        /// Size.Empty.
        /// </summary>
        private Size CalcGlyphSize() {
            Size res = Size.Empty;
            switch(Kind) {
                case ButtonPredefines.Combo:
                    res = new Size(7, 4);
                    break;
                case ButtonPredefines.Up :
                case ButtonPredefines.Down:
                    res = new Size(7, 4);
                    break;
                case ButtonPredefines.SpinDown :
                case ButtonPredefines.SpinUp:
                    res = new Size(5, 3);
                    break;
                case ButtonPredefines.Right :
                case ButtonPredefines.Left:
                    res = new Size(4, 7);
                    break;
                case ButtonPredefines.SpinRight :
                case ButtonPredefines.SpinLeft :
                    res = new Size(3, 5);
                    break;
                case ButtonPredefines.Delete :
                    res = new Size(8, 7);
                    break;
                case ButtonPredefines.Ellipsis :
                    res = new Size(10, 2);
                    break;
                case ButtonPredefines.Minus :
                    res = new Size(7, 2);
                    break;
                case ButtonPredefines.OK :
                    res = new Size(7, 7);
                    break;
                case ButtonPredefines.Plus :
                    res = new Size(6, 6);
                    break;
                case ButtonPredefines.Redo :
                case ButtonPredefines.Undo :
                    res = new Size(8, 8);
                    break;
                case ButtonPredefines.Glyph :
                    if(image != null) res = image.Size;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Minimum button size. The text area is used alone when a caption is centred. Otherwise
        /// the glyph area goes beside the text, with its width doubled when DoubleSize is on and a
        /// 2-pixel gap added when there is text, and the height is the taller of the two. Classic
        /// mode then adds (border width + 1) * 2 in each direction. For example, an Ellipsis with
        /// no caption and a border width of 1 gives 10x2 → 14x6.
        /// </summary>
        public Size CalcMinSize() {
            Size textAreaSize = Size.Empty;
            if(this.UseCaption) textAreaSize = CalcTextSize();
            // In XP mode the measured text is padded by the native painter as a plain Glyph-kind
            // button, so themed margins are counted.
            if(!textAreaSize.IsEmpty && useXPPaint) {
                textAreaSize = Painter.CalcButtonBounds(
                    new NativeControlPaintArgs(null, new Rectangle(Point.Empty, textAreaSize), ButtonPredefines.Glyph, State, null, Enabled)).Size;
            }

            Size res = textAreaSize;
            if(glyphAlignment != HorizontalAlignment.Center || !this.UseCaption) {
                Size glyphAreaSize = CalcGlyphMinSize();
                if(!glyphAreaSize.IsEmpty) {
                    if(useXPPaint) {
                        NativeControlPaintArgs args1 = new NativeControlPaintArgs(null, new Rectangle(Point.Empty, glyphAreaSize), this.Kind, State, null, Enabled);
                        // Predefined kinds ask the native painter for its minimum button size.
                        // Glyph and later kinds take the bounds the painter builds around the
                        // glyph area.
                        if(this.Kind < ButtonPredefines.Glyph) {
                            glyphAreaSize = Painter.CalcButtonMinSize(args1);
                        } else {
                            glyphAreaSize = Painter.CalcButtonBounds(args1).Size;
                        }
                    } 
                    res = new Size(glyphAreaSize.Width * (DoubleSize ? 2 : 1) + textAreaSize.Width + (textAreaSize.IsEmpty ? 0 : 2), Math.Max(glyphAreaSize.Height, textAreaSize.Height));
                }
            }

            if(!useXPPaint) {
                res.Width += (realBorderStyle.Width + 1) * 2;
                res.Height += (realBorderStyle.Width + 1) * 2;
            }
            return res;
        }

        /// <summary>
        /// Lets an owner push an effective border style onto the button. A null argument, or the
        /// same style, changes nothing and runs no layout.
        /// </summary>
        public void SetRealBorderStyle(Borders style) {
            if(style != null && realBorderStyle.Value != style.Value) {
                realBorderStyle.Value = style.Value;
                LayoutChanged();
            }
        }

        /// <summary>
        /// Stores the image and tries MakeTransparent on it as a Bitmap. A null image or one that
        /// is not a Bitmap makes the cast or call throw, and that is swallowed, apart from stack
        /// overflow and out-of-memory. Layout runs only for a non-null image.
        /// </summary>
        private void SetImage(Image img) {
            image = img; 
            try { ((Bitmap)image).MakeTransparent(); }
            catch(StackOverflowException) { throw; }
            catch(OutOfMemoryException) { throw; }
            catch {}
            if(image != null) LayoutChanged();
        }

        /// <summary>
        /// Calls nest. Each BeginUpdates needs a matching EndUpdates before layouts run again.
        /// </summary>
        public void BeginUpdates() {
            blockChanges ++;
        }
        /// <summary>
        /// When the count reaches zero one deferred layout runs. Extra calls clamp the counter at 0
        /// and also run a layout.
        /// </summary>
        public void EndUpdates() {
            blockChanges --;
            if(blockChanges <= 0) {
                blockChanges = 0;
                LayoutChanged();
            }
        }

        int blockChanges = 0;
        /// <summary>
        /// Recomputes the whole layout. blockChanges works as a reentry guard, so nested setter
        /// calls such as the Bounds assignment below return at once. It is set back to 0 at the
        /// end, which is correct because the method only gets past the guard when the counter is
        /// already 0.
        /// </summary>
        private void LayoutChanged() {
            if(blockChanges > 0) return;

            blockChanges ++;
            // The classic inset is the border width plus one pixel of padding. XP mode does not
            // use this value, because the native painter supplies the content rectangle.
            int borderWidth = (UseXPPaint ? 0 : realBorderStyle.Width) + 1;

            int imageLeft = 0, textLeft = 0;
            // The local textSize hides the cached field. Clamping it below only changes this
            // layout's copy, not the measured size.
            Size glyphSize = Size.Empty, textSize = Size.Empty;
            
            if(autoWidth) {
                Size newSize = this.CalcMinSize();
                this.Bounds = new Rectangle(Bounds.Left, Bounds.Top, newSize.Width, Bounds.Height);
            }

            Rectangle workArea = Bounds;
            if(!useXPPaint) {
                workArea.Inflate(-borderWidth - (IsExpanded ? 1 : 0), -borderWidth - (IsExpanded ? 1 : 0));
            } else {
                workArea = Painter.CalcContentRect(new NativeControlPaintArgs(null, Bounds, Kind, State, null, Enabled));
            }

            // A pushed, enabled button moves its content down and right by one pixel to look
            // pressed. HotFlat and UltraFlat show the press with colour instead, so they skip this
            // offset.
            if(State == ButtonStates.Push && realBorderStyle.Value != BorderStyles.HotFlat && realBorderStyle.Value != BorderStyles.UltraFlat && Enabled) {
                workArea.Offset(1, 1);
            }

            glyphSize = CalcGlyphSize();
            textSize = CalcTextSize();
            // The glyph is clipped to the work area, so the image rectangle never spills over the
            // borders. DrawImage reads the same clipped size from imageRect.
            glyphSize = new Size(Math.Min(glyphSize.Width, workArea.Width), Math.Min(glyphSize.Height, workArea.Height));
            switch(glyphAlignment) {
                // For example, with a work area of (3,3,30,14) and a 16x16 image, the glyph is
                // clipped to 16x14, the image starts at 3, the text starts at 3+16+2 = 21 and is
                // 33-21 = 12 wide.
                case HorizontalAlignment.Left :
                    imageLeft = workArea.Left;
                    textLeft = imageLeft + glyphSize.Width + 2;
                    textSize.Width = workArea.Right - textLeft;
                    break;
                case HorizontalAlignment.Right :
                    imageLeft = workArea.Right - glyphSize.Width;
                    textLeft = workArea.Left;
                    // The caption starts at the left edge and stops 2 pixels before the
                    // right-aligned glyph.
                    textSize.Width = workArea.Width - glyphSize.Width - 2;
                    break;
                case HorizontalAlignment.Center :
                    if(this.UseCaption) {
                        // -1 means no glyph: with a centred caption only the text is placed. The
                        // text is clipped to the work area and centred horizontally.
                        imageLeft = -1;
                        if(textSize.Width > workArea.Width) textSize.Width = workArea.Width;
                        if(textSize.Height > workArea.Height) textSize.Height = workArea.Height;
                        textLeft = workArea.Left + (workArea.Width - textSize.Width) / 2;
                    } else {
                        imageLeft = workArea.Left + (workArea.Width - glyphSize.Width) / 2;
                    }
                    break;
            }
            if(!this.UseCaption) {
                // One pixel left of the work area fails the textRect test below, so a button
                // without a caption always gets an empty text rectangle.
                textLeft = workArea.Left - 1;
            }

            if(imageLeft  != -1 && glyphSize.Width > 0) {
                imageRect = new Rectangle(imageLeft, workArea.Top + (workArea.Height - glyphSize.Height ) / 2, glyphSize.Width, glyphSize.Height);
            }
            else {
                imageRect = Rectangle.Empty;
            }
            // The text is placed only when it starts inside the work area and has positive width.
            // Otherwise textRect is empty and DoDraw draws no caption.
            if(textLeft >= workArea.Left && textLeft < workArea.Right && textSize.Width > 0) {
                int textHeight = Math.Min(workArea.Height, textSize.Height);
                textRect = new Rectangle(textLeft, workArea.Top + (workArea.Height - textHeight) / 2, textSize.Width, textHeight );
            }
            else {
                textRect = Rectangle.Empty;
            }
            
            blockChanges = 0;
            if(Changed != null) Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Doubles the glyph width in CalcMinSize. The getter reports it as on only while
        /// auto-width is on, so a fixed-width button ignores it.
        /// </summary>
        bool doubleSize = false;
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool DoubleSize {
            get {
                return doubleSize && autoWidth;
            }
            set {
                if(doubleSize != value) {
                    doubleSize = value;
                    if(autoWidth)
                        LayoutChanged();
                }
            }
        }

        Rectangle textRect = Rectangle.Empty, imageRect = Rectangle.Empty;

        /// <summary>
        /// Assigning any image, even null, switches Kind to Glyph.
        /// </summary>
        public Image Image { 
            get { return image;}
            set {
                if(image != value) {
                    SetImage(value);
                    Kind = ButtonPredefines.Glyph;
                    LayoutChanged();
                }
            }
        }

        public string Caption { 
            get { return caption;} 
            set {
                if(caption != value) {
                    caption = value; 
                    needTextRectRecalc = true;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// A disabled button still lays out, but it draws in ControlDark, passes a neutral state to
        /// the border painter and reports no Shortcut.
        /// </summary>
        [DefaultValue(true)]
        public bool Enabled { 
            get {return enabled;}
            set {
                if(enabled != value) {
                    enabled = value;
                    LayoutChanged();
                }
            }
        }

        [DefaultValue(ButtonPredefines.Ellipsis)]
        public ButtonPredefines Kind { 
            get {return kind;}
            set {
                if(kind != value) {
                    kind = value;
                    LayoutChanged();
                }
            }
        }

        [DefaultValue(false)]
        public bool IsLeft { 
            get {return isLeft;}
            set {
                if(isLeft != value) {
                    isLeft = value;
                    LayoutChanged();
                }
            }
        }

        /// <summary>
        /// The convenience constructors all chain to the full one, filling in defaults: an empty
        /// caption, not left, Ellipsis, no image, automatic width (-1), centred glyph and no style.
        /// </summary>
        public EditorButton() : this("", false, ButtonPredefines.Ellipsis, null, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(string caption) : this(caption, false, ButtonPredefines.Ellipsis, null, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(string caption, bool isLeft) : this(caption, isLeft, ButtonPredefines.Ellipsis, null, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(string caption, bool isLeft, ButtonPredefines kind) : this(caption, isLeft, kind, null, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(string caption, bool isLeft, Image image) : this(caption, isLeft, ButtonPredefines.Ellipsis, image, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(string caption, ButtonPredefines kind) : this(caption, false, kind, null, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(string caption, ButtonPredefines kind, Image image) : this(caption, false, kind, image, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(string caption, Image image) : this(caption, false, ButtonPredefines.Ellipsis, image, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(bool isLeft) : this("", isLeft, ButtonPredefines.Ellipsis, null, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(bool isLeft, ButtonPredefines kind) : this("", isLeft, kind, null, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(bool isLeft, Image image) : this("", isLeft, ButtonPredefines.Ellipsis, image, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(ButtonPredefines kind) : this("", false, kind, null, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(ButtonPredefines kind, Image image) : this("", false, kind, image, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(Image image) : this("", false, ButtonPredefines.Ellipsis, image, -1, HorizontalAlignment.Center, null) {
        }

        public EditorButton(string caption, bool isLeft, ButtonPredefines kind, Image image, int width, HorizontalAlignment halign, ViewStyle newStyle) : this(caption, isLeft, kind, image, width, halign, newStyle, Keys.None) {
        }

        public EditorButton(string caption, bool isLeft, ButtonPredefines kind, Image image, int width, HorizontalAlignment halign, ViewStyle newStyle, Keys shortCut) : this(caption, isLeft, kind, image, width, halign, newStyle, shortCut, BorderStyles.Default) {
        }

        /// <summary>
        /// Takes font and fore colour from the style. A back colour equal to SystemColors.Control
        /// becomes Color.Empty, so the button keeps no colour of its own. A null style gives
        /// null/Empty values, and the constructor turns those into its defaults.
        /// </summary>
        public EditorButton(string caption, bool isLeft, ButtonPredefines kind, Image image, int width, HorizontalAlignment halign, ViewStyle newStyle, Keys shortCut, BorderStyles borderStyle) : 
            this(caption, isLeft, kind, image, width, halign, 
            newStyle == null ? null : newStyle.Font, newStyle == null ? Color.Empty : newStyle.ForeColor, 
            (newStyle == null || newStyle.BackColor == SystemColors.Control) ? Color.Empty : newStyle.BackColor, 
            shortCut, borderStyle) {
            }

        public EditorButton(string caption, bool isLeft, ButtonPredefines kind, Image image, int width, HorizontalAlignment halign, Font font, Color foreColor, Color backColor, Keys shortCut) : 
            this(caption, isLeft, kind, image, width, halign, font, foreColor, backColor, shortCut, BorderStyles.Default){} 

        /// <summary>
        /// Wraps all setup in one update bracket, so the nested BeginUpdates inside Width does not
        /// lay out early and the single layout happens at the final EndUpdates. InitializeComponent
        /// must run first, because BorderStyle writes into the Borders objects it creates. Caption
        /// and image go into their fields directly, so the image is not made transparent. Any
        /// non-null image forces the Glyph kind.
        /// </summary>
        public EditorButton(string caption, bool isLeft, ButtonPredefines kind, Image image, int width, HorizontalAlignment halign, Font font, Color foreColor, Color backColor, Keys shortCut, BorderStyles borderStyle) {

            BeginUpdates();
            InitializeComponent();

            if(!foreColor.IsEmpty) this.foreColor = foreColor;
            if(!backColor.IsEmpty) this.backColor = backColor;
            this.font = font != null ? font : Control.DefaultFont;
            Shortcut = shortCut;
            Width = width;
            glyphAlignment = halign;
            this.caption = caption;
            this.image = image;
            BorderStyle = borderStyle;
            if(image == null)
                this.Kind = kind;
            else
                this.Kind = ButtonPredefines.Glyph;
            this.isLeft = isLeft;
            EndUpdates();
        }

        /// <summary>
        /// The clone path takes defaults from InitializeComponent and then overwrites them with
        /// Assign. It runs no layout, because Assign copies the source's computed rectangles.
        /// </summary>
        private EditorButton(EditorButton b) {
            InitializeComponent();
            this.Assign(b);
        }

        public EditorButton Clone() {
            return new EditorButton(this);
        }

        /// <summary>
        /// Resets every default and creates the StringFormat and both Borders objects. The
        /// constructors call it, so overrides run before the derived class's constructor body. The
        /// format centres the text both ways and shows hotkey prefixes, so '&amp;' in a caption
        /// underlines the next character.
        /// </summary>
        protected virtual void InitializeComponent() {
            stringFormat = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.DisplayFormatControl);
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

            borderStyle = new Borders(BorderStyles.Default);
            realBorderStyle = new Borders(BorderStyles.Flat);

            bounds = new Rectangle(-1, -1, -1, -1);
            Shortcut = Keys.None;
            glyphAlignment = HorizontalAlignment.Center;
            autoWidth = true;
            enabled = true;
            state = ButtonStates.None;
            this.backColor = Color.Empty;
            this.foreColor = SystemColors.WindowText;
            needTextRectRecalc = true;
            isExpanded = false;
        }

        private const int glyphTextSpace = 2;
        /// <summary>
        /// Works out the centred triangle rectangle inside arrowRect. Spin and Combo icons use the
        /// fixed glyph size of this button's own Kind. Left/Right arrows take an odd height, at
        /// least 5 and at most min(width*2-1, height), and half that height plus one as width. For
        /// example, a 6x20 area gives height 11 and width 6. Up/Down swap the axes. Other icons
        /// give a zero-size rectangle at the centre.
        /// </summary>
        protected virtual Rectangle CalcArrowRect(Rectangle arrowRect, ButtonPredefines icon) {
            Size sz = Size.Empty;
            switch(icon) {
                case ButtonPredefines.SpinRight :
                case ButtonPredefines.SpinLeft :
                case ButtonPredefines.SpinDown :
                case ButtonPredefines.SpinUp :
                case ButtonPredefines.Combo :
                    sz = CalcGlyphSize();
                    break;
                case ButtonPredefines.Right :
                case ButtonPredefines.Left :
                    sz.Height = Math.Max(5, Math.Min(arrowRect.Width *2 - 1, arrowRect.Height));
                    if((sz.Height & 1) == 0) sz.Height --;
                    sz.Width = (sz.Height + 1) / 2;
                    break;
                case ButtonPredefines.Up :
                case ButtonPredefines.Down :
                    sz.Width = Math.Max(5, Math.Min(arrowRect.Height *2 - 1, arrowRect.Width));
                    if((sz.Width & 1) == 0) sz.Width --;
                    sz.Height = (sz.Width + 1) / 2;
                    break;
            }
            arrowRect = new Rectangle(new Point(arrowRect.X + (arrowRect.Width - sz.Width) / 2, arrowRect.Y + (arrowRect.Height - sz.Height) / 2), sz);
            return arrowRect;
        }

        /// <summary>
        /// Fills the triangle one pixel line at a time. Each line is 2 pixels shorter and shifted
        /// one pixel in. For example, a down arrow 7 wide draws rows of 7, 5, 3 and 1, which
        /// matches the height of (7+1)/2 = 4 from CalcArrowRect. The loops stop at the rectangle
        /// edge or when the length reaches zero.
        /// </summary>
        protected void DrawArrow(Graphics g, Brush fBrush, Rectangle rect, ButtonPredefines arrow) {
            rect = this.CalcArrowRect(rect, arrow);
            switch(arrow) {
                case ButtonPredefines.SpinDown:
                case ButtonPredefines.Combo :
                case ButtonPredefines.Down :
                    {
                        for(int y = rect.Top, w = rect.Width, x = rect.Left; y < rect.Bottom && w > 0; y ++, x ++, w -= 2) {
                            XPaint.Graphics.FillRectangle(g, fBrush, x, y, w, 1);
                        }
                        break;
                    }
                case ButtonPredefines.SpinUp:
                case ButtonPredefines.Up :
                    {
                        for(int y = rect.Bottom - 1, w = rect.Width, x = rect.Left; y >= rect.Top && w > 0; y --, x ++, w -= 2) {
                            XPaint.Graphics.FillRectangle(g, fBrush, x, y, w, 1);
                        }
                        break;
                    }
                case ButtonPredefines.SpinRight:
                case ButtonPredefines.Right :
                    {
                        for(int x = rect.Left, h = rect.Height, y = rect.Top; x < rect.Right && h > 0; x ++, y++, h -= 2) {
                            XPaint.Graphics.FillRectangle(g, fBrush, x, y, 1, h);
                        }
                        break;
                    }
                case ButtonPredefines.SpinLeft:
                case ButtonPredefines.Left :
                    {
                        for(int x = rect.Right - 1, h = rect.Height, y = rect.Top; x >= rect.Left && h > 0; x --, y++, h -= 2) {
                            XPaint.Graphics.FillRectangle(g, fBrush, x, y, 1, h);
                        }
                        break;
                    }
            }
        }

        protected virtual bool IsGlyph(ButtonPredefines icon) {
            return icon == ButtonPredefines.Glyph;
        }

        /// <summary>
        /// A Glyph button draws its image from the top-left source area that is the size of
        /// imageRect, so a clipped glyph shows a cropped image rather than a scaled one. The other
        /// kinds draw fixed pixel patterns from rect's top-left corner. These patterns fit the
        /// sizes in CalcGlyphSize; for example, the three 2x2 ellipsis dots placed 4 pixels apart
        /// span 10x2.
        /// </summary>
        protected virtual void DrawImage(Graphics g, Rectangle rect, ButtonStates bState, ButtonPredefines icon, Brush fillBrush) {
            if(IsGlyph(icon)) {
                if(Image != null) {
                    XPaint.Graphics.DrawImage(g, Image, rect, new Rectangle(0, 0, imageRect.Width, imageRect.Height), Enabled);
                }
                return;
            }
            Point p = rect.Location;

            switch(icon) {
                case ButtonPredefines.SpinDown:
                case ButtonPredefines.SpinUp:
                case ButtonPredefines.SpinLeft:
                case ButtonPredefines.SpinRight:
                case ButtonPredefines.Combo:
                case ButtonPredefines.Left:
                case ButtonPredefines.Right:
                case ButtonPredefines.Up:
                case ButtonPredefines.Down:
                    this.DrawArrow(g, fillBrush, rect, icon);
                    break;
                case ButtonPredefines.Ellipsis:
                    {
                        Rectangle r;
                        int border = 2;
                        for(int i = 0; i < 3; i ++) {
                            r = new Rectangle(p.X + i * border * 2, p.Y, border, border);
                            XPaint.Graphics.FillRectangle(g, fillBrush, r);
                        }
                    }
                    break;
                case ButtonPredefines.OK:
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X, p.Y + 2, 1, 3));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 1, p.Y + 3, 1, 3));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 2, p.Y + 4, 1, 3));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 3, p.Y + 3, 1, 3));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 4, p.Y + 2, 1, 3));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 5, p.Y + 1, 1, 3));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 6, p.Y, 1, 3));
                    break;
                case ButtonPredefines.Delete:
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X, p.Y, 2, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 6, p.Y, 2, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 1, p.Y + 1, 2, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 5, p.Y + 1, 2, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 2, p.Y + 2, 4, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 3, p.Y + 3, 2, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 2, p.Y + 4, 4, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 1, p.Y + 5, 2, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 5, p.Y + 5, 2, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X, p.Y + 6, 2, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 6, p.Y + 6, 2, 1));
                    break;
                case ButtonPredefines.Undo:
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X, p.Y + 2, 7, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 1, p.Y + 1, 1, 3));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 2, p.Y, 1, 5));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 7, p.Y + 3, 1, 4));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 3, p.Y + 7, 4, 1));
                    break;
                case ButtonPredefines.Redo:
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 1, p.Y + 2, 7, 1));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 6, p.Y + 1, 1, 3));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 5, p.Y, 1, 5));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 0, p.Y + 3, 1, 4));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(p.X + 1, p.Y + 7, 4, 1));
                    break;
                case ButtonPredefines.Minus:
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(rect.X, rect.Y, 6, 2));
                    break;
                case ButtonPredefines.Plus:
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(rect.X, rect.Y + 2, 6, 2));
                    XPaint.Graphics.FillRectangle(g, fillBrush, new Rectangle(rect.X + 2, rect.Y, 2, 6));
                    break;
            }
        }

        /// <summary>
        /// Moves the laid-out button without running a layout or raising Changed. All three
        /// rectangles move together, so the computed layout stays consistent.
        /// </summary>
        public void Offset(int x, int y) {
            bounds.Offset(x, y);
            textRect.Offset(x, y);
            imageRect.Offset(x, y);
        }

        /// <summary>
        /// Paints the background and border and reports whether the native painter already drew the
        /// glyph, in which case DoDraw skips DrawImage. Classic mode always returns false.
        /// layerColor is the colour the caller passes in, and UltraFlat uses it while the button is
        /// idle.
        /// </summary>
        protected virtual bool DrawSurface(Graphics g, Rectangle bounds, ButtonStates state, Color layerColor) {
            bool drawn = false;
            BrushSet brushSet = BrushSetCollection.GetItem(layerColor);
            if(useXPPaint) {
                ButtonPredefines buttonKind; 
                // A centred caption on a Glyph-or-later kind is painted as a plain Glyph button,
                // so the native painter draws no built-in symbol under the text.
                if(this.Kind >= ButtonPredefines.Glyph && this.UseCaption && 
                    GlyphAlignment == HorizontalAlignment.Center) 
                    buttonKind = ButtonPredefines.Glyph;
                else
                    buttonKind = kind;
                NativeControlPaintArgs paintArgs = new NativeControlPaintArgs(g, this.Bounds, buttonKind, state, brushSet.Normal.Brush, Enabled);
                XPaint.Graphics.FillRectangle(g, paintArgs.BackBrush, this.Bounds);
                bounds = NativeControlPaint.DrawControl(paintArgs);
                if(paintArgs.KindDrawn) drawn = true;
            } else {
                Color arrowColor;
                Brush layer = null;
                ButtonStates bState = State;
                // The field backColor is the button's own colour, not the layerColor parameter. It
                // decides both the border colour and the default fill.
                arrowColor = backColor;
                layer = BrushSetCollection.GetItem(BackColor).Normal.Brush;

                if(!UseXPPaint) {
                    if(realBorderStyle.Value == BorderStyles.UltraFlat || realBorderStyle.Value == BorderStyles.HotFlat) {
                        // The brush shades come from the original back colour, before the
                        // UltraFlat branch below may change arrowColor.
                        BrushSet bs = BrushSetCollection.GetItem(arrowColor);
                        if(realBorderStyle.Value == BorderStyles.UltraFlat) {
                            // UltraFlat: an idle button takes the caller's layer colour. An active
                            // one uses Highlight on a Control-coloured button, or else a darker
                            // shade of its own colour.
                            if(bState == ButtonStates.None) {
                                arrowColor = layerColor;
                            }
                            else {
                                if(arrowColor == SystemColors.Control) {
                                    arrowColor = SystemColors.Highlight;
                                }
                                else
                                    arrowColor = bs.Dark.Color;
                            }
                        }
                        switch(bState) {
                            case ButtonStates.Hottrack :
                                if(realBorderStyle.Value == BorderStyles.HotFlat) {
                                    arrowColor = bs.Normal.Color;
                                    layer = bs.Dark.Brush;
                                }
                                else {
                                    if(arrowColor == SystemColors.Highlight) {
                                        layer = BrushSetCollection.GetItem(ColorUtils.FlatBarItemHighLightBackColor).Normal.Brush;
                                    }
                                    else
                                        layer = bs.LightLight.Brush;
                                }
                                break;
                            case ButtonStates.Push :
                                if(realBorderStyle.Value == BorderStyles.HotFlat) {
                                    arrowColor = bs.Normal.Color;
                                    layer = bs.DarkDark.Brush;
                                }
                                else {
                                    if(arrowColor == SystemColors.Highlight) {
                                        layer = BrushSetCollection.GetItem(ColorUtils.FlatBarItemPressedBackColor).Normal.Brush;
                                    }
                                    else
                                        layer = bs.Light.Brush;
                                }
                                break;
                        }
                    }
                }

                // The border is drawn in arrowColor with the real state, or with ButtonStates.None
                // when disabled. The fill is then drawn inside the border width, so it does not
                // cover the border.
                Borders.DrawBorder3D(g, bounds, DevExpress.XtraPrinting.BorderSide.All, realBorderStyle.Value, 
                    Enabled ? state : ButtonStates.None , 
                    arrowColor);
                bounds.Inflate(-realBorderStyle.Width, -realBorderStyle.Width);

                XPaint.Graphics.FillRectangle(g, layer, bounds);
            }
            return drawn;
        }

        /// <summary>
        /// The parameter backColor hides the field and is passed through as DrawSurface's
        /// layerColor. A null Graphics draws nothing.
        /// </summary>
        public virtual void DoDraw(Graphics g, Color backColor) {
            if(g == null) return;

            BrushSet brushSet = BrushSetCollection.GetItem(ForeColor);
            Brush fillBrush = brushSet.Normal.Brush;
            // The glyph and text brush is inverted for a HotFlat classic button when it is hot or
            // pushed, and for a pushed UltraFlat or XP button, so it stays readable on the darker
            // fill. Disabled buttons always use ControlDark.
            if(State == ButtonStates.Push || State == ButtonStates.Hottrack) {
                if(realBorderStyle.Value == BorderStyles.HotFlat && !UseXPPaint) {
                    fillBrush = brushSet.Inverted.Brush;
                }
            }
            if(State == ButtonStates.Push ) { 
                if(realBorderStyle.Value == BorderStyles.UltraFlat || UseXPPaint) {
                    fillBrush = brushSet.Inverted.Brush;
                }
            }

            if(!Enabled) fillBrush = BrushSetCollection.GetItem(SystemColors.ControlDark).Normal.Brush;

            // The built-in glyph or image is drawn only when the native painter has not drawn it
            // and the last layout produced an image rectangle. The caption is drawn independently
            // whenever textRect is not empty.
            if(!DrawSurface(g, Bounds, state, backColor)) {
                if(imageRect.IsEmpty == false) DrawImage(g, imageRect, state, kind, fillBrush);
            }

            if(!textRect.IsEmpty) {
                XPaint.Graphics.DrawString(g, Caption, Font, fillBrush, textRect, stringFormat);
            }
        }
        /// <summary>
        /// Overridable factory that returns a plain button. Derived classes can override it to
        /// create their own type.
        /// </summary>
        protected virtual EditorButton createButton() {
            return new EditorButton();
        }
        /// <summary>
        /// Compares the visible properties one by one. Image, Shortcut, UseXPPaint, AutoWidth,
        /// DoubleSize, RealId and the computed rectangles are not compared. It returns false for
        /// null.
        /// </summary>
        public virtual bool CompareAppearance(EditorButton b) {
            if( b == null) return false;
            return Bounds == b.Bounds &&
                BorderStyle == b.BorderStyle &&
                realBorderStyle.Value == b.realBorderStyle.Value &&
                Caption == b.Caption &&
                Enabled == b.Enabled &&
                foreColor == b.ForeColor &&
                BackColor == b.BackColor &&
                Font.Equals(b.Font) && 
                GlyphAlignment == b.GlyphAlignment &&
                IsLeft == b.IsLeft &&
                Kind == b.Kind &&
                IsExpanded == b.IsExpanded &&
                State == b.State;

        }

    }
} 
