/*
 * Paints a grid cell whose value is shown and edited through a type adapter built around a
 * UITypeEditor. OnPaint records the cell and calls InitializeOnPaint, which points the adapter at
 * the cell content's referring object and member name, before the base painter runs. The left,
 * center and right area overrides then draw a paint-value preview, either an in-place control
 * bitmap or GDI-rendered text, and an edit button for modal or drop-down editors. Rendered bitmaps
 * are kept in a static table that holds one LimitedCache per grid; images are cloned both when
 * stored and when fetched, and a grid's cache is dropped when its control is disposed. The
 * painter's own in-place image is cleared on color changes and rebuilt lazily.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GridDataBindingNS = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies
{
    public class UITypeCellPainter : CellPainter
    {
        #region Private Member

        /// <summary>
        /// current typeAdapter Object
        /// </summary>
        protected IUITypeAdapter uiTypeAdapter;

        /// <summary>
        /// current CellContent Object
        /// </summary>
        protected GridDataBindingNS.ObjectAttribute cellContent;

        /// <summary>
        /// When true, an in-place editor that asks for its control bitmap always is drawn as text
        /// instead, unless the cell style shows the edit button.
        /// </summary>
        private bool                    suppressControlBitmap = false;

        /// <summary>
        /// Rendered bitmap of the in-place control, owned by this painter: the previous one is
        /// disposed when a new one replaces it, and it is disposed in Dispose. Setting it to null
        /// makes the InPlaceEditorImage getter rebuild it.
        /// </summary>
        protected Image inPlaceEditorImage;

        /// <summary>
        /// Width in pixels of the right-side button bitmap; it is also part of that bitmap's cache
        /// key.
        /// </summary>
        protected const int editButtonWidth = 15;

        #endregion

        /// <summary>
        /// Copies the painter's font and colors onto the editor's control, so the bitmap it renders
        /// matches the cell. A null editor or control leaves everything unchanged.
        /// </summary>
        private void InitHmiUITypeEditor(IHmiUITypeEditor editor)
        {
            if(editor != null)
            {
                IHmiUITypeEditorControl editorControl = editor.EditorControl;
                if(editorControl != null)
                {
                    editorControl.BaseControl.Font       = this.Font;
                    editorControl.BaseControl.BackColor  = this.BackColor;
                    editorControl.BaseControl.ForeColor  = this.ForeColor;
                }
            }
        }

        /// <summary>
        /// Out-of-memory and stack-overflow exceptions propagate. Every other exception is written
        /// to the log and swallowed, so the caller goes on to its fallback output.
        /// </summary>
        internal static void CheckRethrowGlobalExceptions(object sender, Exception ex)
        {
            if (ex is OutOfMemoryException || ex is StackOverflowException)
                throw ex;

            ErrorService.AddMessageToLogFile(sender, ex);
        }

        /// <summary>
        /// Clears the clone's image reference so that the copy and the original never hold the same
        /// image object, which Dispose on either one would release. The copy builds its own image
        /// lazily.
        /// </summary>
        public override object Clone()
        {
            UITypeCellPainter clone = base.Clone() as UITypeCellPainter;
            clone.inPlaceEditorImage = null;
            return clone;
        }

        /// <summary>
        /// Starts with no prototype object and an empty member name. The adapter gets its real
        /// object and property later, from InitializeOnPaint.
        /// </summary>
        public UITypeCellPainter(IContext context)
            : this(context, null, String.Empty)
        {
            //this is default constructor
        }

        /// <summary>
        /// Space needed to paint image for paint value supporting
        /// </summary>
        protected static readonly Size    paintValueSupportSize = new Size(22, 14);

        /// <summary>
        /// Color.Empty means the base read-only styling is used; any other color replaces the back
        /// color in PepareReadOnlyDraw.
        /// </summary>
        protected Color readOnlyColorBackColor = Color.Empty;
        /// <summary>
        /// Default for the per-instance switch that turns both cache lookups and cache stores on or
        /// off.
        /// </summary>
        protected bool useImageCache = true;

        /// <summary>
        /// Creates one adapter that this painter reuses for every cell it paints; only its
        /// SelectedObject and PropertyName change per cell. showLeftArea is enabled so paint-value
        /// previews can appear.
        /// </summary>
        public UITypeCellPainter(IContext context, object prototypeObject, string memberName)
        {
            uiTypeAdapter = new Common.UI.UITypeAdapter.UITypeAdapter(null, context, prototypeObject, memberName);
            cellContent = null;
            IndentLineColor = Colors.GridIndentLineColor;
            IndentRectColor = Colors.GridIndentRectColor;
            ExpandCollapseImageColor = Color.Blue;
            showLeftArea = true;
        }

        /// <summary>
        /// Draws a 22x14 value preview when the editor supports PaintValue. The preview sits 1
        /// pixel in from the left and is vertically centered: for a usable height of 20, Y is
        /// offset by (20-14)/2 = 3. It is outlined in the foreground color. Without a preview, the
        /// base left area is drawn.
        /// </summary>
        protected override void DrawLeftSideArea()
        {
            if (uiTypeAdapter != null
                && uiTypeAdapter.TypeEditor != null
                && uiTypeAdapter.TypeEditor.GetPaintValueSupported()
                && cellContent != null
                && showLeftArea)
            {
                // Do not use helper class ControlPaint because it is restricted to Verdana 8.25pt only
                Rectangle targetRect = new Rectangle(usableRectangle.X + 1, usableRectangle.Y + (usableRectangle.Height - paintValueSupportSize.Height) / 2, paintValueSupportSize.Width, paintValueSupportSize.Height);
                // For a usable width under 23, the preview is narrowed to the usable width, so it
                // does not spill past the cell.
                if (targetRect.Width + 1 > usableRectangle.Width)
                {
                    targetRect.Width = usableRectangle.Width;
                }

                uiTypeAdapter.TypeEditor.PaintValue(cellContent.ReadAttribute(), this.graphics, targetRect);
                StockPen.Color = ForeColor;
                StockPen.Width = 1;
                this.graphics.DrawRectangle(StockPen, targetRect);
                // Shrinks the usable area by 24 pixels (the 22-pixel preview plus a 2-pixel gap),
                // so the center area starts to the right of the preview.
                usableRectangle.Width -= (paintValueSupportSize.Width + 2);
                usableRectangle.X += (paintValueSupportSize.Width + 2);
            }
            else
                base.DrawLeftSideArea();
        }

        /// <summary>
        /// The right area is drawn only for Modal or DropDown editors, or for in-place controls
        /// that support an additional editor. Otherwise neither the button nor the base right area
        /// is drawn. The button bitmap is built once and then reused.
        /// </summary>
        protected override void DrawRightSideArea()
        {
            if (uiTypeAdapter.TypeEditor != null)
            {
                if (uiTypeAdapter.EditStyle == UITypeEditorEditStyle.Modal ||
                       uiTypeAdapter.EditStyle == UITypeEditorEditStyle.DropDown ||
                       ShowRightAreaForInPlaceEditor)
                {
                    if (rightSideImage == null)
                    {
                        CreateButtonBitmap();
                    }
                    base.DrawRightSideArea();
                }
            }
        }

        public override Color ForeColor
        {
            set
            {
                // The cached in-place image is cleared only on a real change, so assigning the
                // same color again keeps the cached image.
                if (base.ForeColor != value)
                {
                    inPlaceEditorImage = null;
                    base.ForeColor = value;
                }
            }
        }

        public override Color BackColor
        {
            set
            {
                // As with ForeColor, only an actual change clears the in-place image that was
                // rendered with the old background.
                if (base.BackColor != value)
                {
                    inPlaceEditorImage = null;
                    base.BackColor = value;
                }
            }
        }

        public Color ReadOnlyBackColor
        {
            get { return readOnlyColorBackColor; }
            set { readOnlyColorBackColor = value; }
        }

        public bool SuppressControlBitmap
        {
            get { return suppressControlBitmap; }
            set { suppressControlBitmap = value; }
        }

        /// <summary>
        /// True only when the current editor is an IInplaceControl that reports support for an
        /// additional type editor; false when there is no adapter.
        /// </summary>
        protected bool ShowRightAreaForInPlaceEditor
        {
            get
            {
                bool retVal = false;

                if (uiTypeAdapter != null)
                {
                    IInplaceControl ic = uiTypeAdapter.TypeEditor as IInplaceControl;
                    if (ic != null)
                        retVal = ic.IsAdditionalTypeEditorSupported;
                }

                return retVal;
            }
        }

        /// <summary>
        /// For an IInplaceControl with edit style None, the control bitmap is drawn when it should
        /// always be shown and is not suppressed, or whenever the cell style has EditButtonVisible.
        /// Because &amp;&amp; binds tighter than ||, EditButtonVisible alone is enough even when
        /// suppressed. Every other case draws text. Any exception is logged and a red cross is
        /// drawn over the usable area.
        /// </summary>
        protected override void DrawCenterArea()
        {
            if (showCenterArea)
            {
                // I do not know why but exceptions thrown here are swallowed if not caught at this place
                try
                {
                    bool innerTypeEditor = false;
                    if (uiTypeAdapter.TypeEditor is IInplaceControl
                     && uiTypeAdapter.EditStyle == UITypeEditorEditStyle.None)
                    {
                        if (((IInplaceControl)uiTypeAdapter.TypeEditor).ShowControlBitmapAlways
                           && !suppressControlBitmap 
                           || (AssociatedCell.CellStyle & Cell.CellStyles.EditButtonVisible) != 0)

                        {
                            innerTypeEditor = true;

                            // Rebuilds the bitmap when it is smaller than the usable area in
                            // either dimension; a larger bitmap is drawn unscaled and reused.
                            if (InPlaceEditorImage.Width < usableRectangle.Width || InPlaceEditorImage.Height < usableRectangle.Height)
                            {
                                CreateInPlaceEditorBitmap();
                            }
                            graphics.DrawImageUnscaled(InPlaceEditorImage, usableRectangle.Location);
                        }
                    }

                    if (!innerTypeEditor)
                        DrawCellText();
                }
                catch (Exception ex)
                {
                    CheckRethrowGlobalExceptions(this, ex);
                    DrawCrossOfDeath(usableRectangle);
                }
            }
        }

        /// <summary>
        /// Renders the text with GDI into an off-screen bitmap the size of the usable area, filled
        /// with the back color. The text is single-line and vertically centered, inset 2 pixels on
        /// each side, ends with an ellipsis when too long, and shows '&amp;' literally (no prefix
        /// processing). The result is converted to an Image and drawn unscaled at the usable
        /// location.
        /// </summary>
        private void DrawCellText()
        {
            string strText = ReadCellDataToString() ?? "";

            // this call is needed for correctly handle of e.g. DPI
            var hdc = User32.GetDC(IntPtr.Zero);
            var memDC = Gdi32.CreateCompatibleDC(hdc);
            var bitmap = Gdi32.CreateCompatibleBitmap(hdc, usableRectangle.Width, usableRectangle.Height);

            // The screen DC serves only as a template for the compatible DC and bitmap, so it is
            // released as soon as both exist.
            User32.ReleaseDC(IntPtr.Zero, hdc);
            var oldBitmap = Gdi32.SelectObject(memDC, bitmap);

            var textFont = Font.ToHfont();
            var oldFont = Gdi32.SelectObject(memDC, textFont);
            
            Gdi32.SetBkColor(memDC, Gdi32.ToColorRef(this.BackColor));
            Gdi32.SetTextColor(memDC, Gdi32.ToColorRef(this.ForeColor));

            var rect = new User32.RECT(0, 0, usableRectangle.Width, usableRectangle.Height);
            var brush = Gdi32.CreateSolidBrush(Gdi32.ToColorRef(this.BackColor));
            User32.FillRect(memDC, ref rect, brush);
            Gdi32.DeleteObject(brush);

            rect.Left = 2;
            rect.Top = 0;
            rect.Right = rect.Right - 2;
            User32.DrawText(memDC, strText, strText.Length, ref rect, 
                User32.DrawTextFormatFlags.DT_NOPREFIX 
                | User32.DrawTextFormatFlags.DT_NOCLIP 
                | User32.DrawTextFormatFlags.DT_WORD_ELLIPSIS 
                | User32.DrawTextFormatFlags.DT_VCENTER
                | User32.DrawTextFormatFlags.DT_SINGLELINE
            );

            Image cellImage;
            try
            {
                cellImage = Image.FromHbitmap(bitmap);
            }
            finally
            {
                // The original font and bitmap are selected back into the memory DC before the
                // created ones are deleted, because GDI objects should not be deleted while still
                // selected into a DC.
                oldFont = Gdi32.SelectObject(memDC, oldFont);
                Gdi32.DeleteObject(textFont);

                oldBitmap = Gdi32.SelectObject(memDC, oldBitmap);
                Gdi32.DeleteObject(bitmap);

                Gdi32.DeleteDC(memDC);
            }

            // This exception reaches the catch in DrawCenterArea, which logs it and draws the red
            // cross.
            if (cellImage == null)
                throw new InvalidProgramException("unable to create cell image");

            graphics.DrawImageUnscaled(cellImage, usableRectangle.Location);
            cellImage.Dispose();
        }

        /// <summary>
        /// Binds the adapter to the current cell's object and member. Without cell data,
        /// cellContent keeps its previous value. With cell data but null content, cellContent
        /// becomes null and the adapter keeps its previous binding.
        /// </summary>
        protected virtual void InitializeOnPaint()
        {
            if (AssociatedCell.CellData != null)
            {
                cellContent = AssociatedCell.CellData.Content;
                if (cellContent != null)
                {
                    uiTypeAdapter.SelectedObject = cellContent.ReferringObject;
                    uiTypeAdapter.PropertyName = cellContent.MemberName;
                }
            }
        }

        /// <summary>
        /// With ReadOnlyBackColor left at Color.Empty, read-only styling comes from the base
        /// painter; otherwise only the back color is replaced.
        /// </summary>
        protected override void PepareReadOnlyDraw()
        {
            if (ReadOnlyBackColor == Color.Empty)
            {
                base.PepareReadOnlyDraw();
            }
            else
            {
                backColor = ReadOnlyBackColor;
            }
        }

        /// <summary>
        /// The cell must be assigned and the adapter rebound before base.OnPaint, because the area
        /// overrides read cellContent and the adapter.
        /// </summary>
        public override Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            AssociatedCell = sender as Cell;
            InitializeOnPaint();
            return base.OnPaint (sender, e);
        }

        /// <summary>
        /// Applies the cell restrictions first, then re-renders the in-place bitmap so the new
        /// value appears on the next paint.
        /// </summary>
        protected internal override void OnCellDataChanged(Common.UI.GridControl.DataBinding.AttributeChangeEventArgs args)
        {
            HandleCellRestrictions();
            CreateInPlaceEditorBitmap();
        }

        /// <summary>
        /// Draws a red frame with both diagonals as an error marker. It draws nothing without
        /// graphics or for an empty or non-positive rectangle.
        /// </summary>
        protected void DrawCrossOfDeath(Rectangle rect)
        {
            if (graphics != null && !rect.IsEmpty && rect.Width > 0 && rect.Height > 0)
            {
                using (Pen p = new Pen(Color.Red))
                {
                    graphics.DrawRectangle(p, rect);
                    graphics.DrawLine(p, rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                    graphics.DrawLine(p, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                }
            }
        }

        /// <summary>
        /// Builds the image on first access. It can still return null when
        /// CreateInPlaceEditorBitmap's conditions are not met.
        /// </summary>
        protected Image InPlaceEditorImage
        {
            get
            {
                if (inPlaceEditorImage == null)
                {
                    CreateInPlaceEditorBitmap();
                }
                return inPlaceEditorImage;
            }
        }

        /// <summary>
        /// Falls back to the associated cell's content and rebinds the adapter. Only an
        /// edit-style-None editor that is both IHmiUITypeEditor and IInplaceControl produces an
        /// image. That image comes from the cache, keyed by value, usable size, font, colors and
        /// editor, or else from ControlBitmap, and is then cached.
        /// </summary>
        protected void CreateInPlaceEditorBitmap()
        {
            if (cellContent == null)
            {
                if (cellContent == null)
                {
                    if (AssociatedCell!=null && AssociatedCell.CellData != null)
                        cellContent = AssociatedCell.CellData.Content;
                }
            }

            if (cellContent != null)
            {
                uiTypeAdapter.SelectedObject = cellContent.ReferringObject;
                uiTypeAdapter.PropertyName = cellContent.MemberName;
            }

            if (cellContent != null &&
                AssociatedCell != null &&
                uiTypeAdapter != null &&
                uiTypeAdapter.TypeEditor != null &&
                uiTypeAdapter.EditStyle == UITypeEditorEditStyle.None
                )
                {
                IHmiUITypeEditor hmiUITypeEditor = uiTypeAdapter.TypeEditor as IHmiUITypeEditor;
                if (hmiUITypeEditor != null)
                {
                    InitHmiUITypeEditor(hmiUITypeEditor);

                    IInplaceControl ic = uiTypeAdapter.TypeEditor as IInplaceControl;
                    if (ic != null)
                    {
                        int width = UsableRectangle.Width;
                        int height = UsableRectangle.Height;
                        Image cellImage = GetImageFromCache(cellContent.ReadAttribute(), width, height, Font, BackColor, ForeColor, uiTypeAdapter.TypeEditor);
                        if (cellImage == null)
                        {
                            // Marks the control as grid-hosted before it renders its bitmap.
                            ic.IsInGrid = true;
                            cellImage = ic.ControlBitmap(associatedGrid, new Size(width, height), uiTypeAdapter);
                            AddImageToCache(cellImage, cellContent.ReadAttribute(), width, height, Font, BackColor, ForeColor, uiTypeAdapter.TypeEditor);
                        }

                        if (cellImage != null)
                        {
                            // The old image is released only when a new one is available, so a
                            // failed render keeps the previous image.
                            if (inPlaceEditorImage != null)
                            {
                                inPlaceEditorImage.Dispose();
                            }
                            inPlaceEditorImage = cellImage;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works out the button style. An in-place control that supports an additional editor takes
        /// that editor's style, and None (or no additional editor) becomes DropDown. Modal gets the
        /// dots bitmap, DropDown gets the arrow icon, and None leaves rightSideImage null. The
        /// button is 15 pixels wide and as tall as the usable area, and it is cached by style and
        /// size.
        /// </summary>
        private void CreateButtonBitmap()
        {
            UITypeEditorEditStyle editStyle = uiTypeAdapter.EditStyle;

            if (editStyle == UITypeEditorEditStyle.None && ShowRightAreaForInPlaceEditor)
            {
                IInplaceControl ic = uiTypeAdapter.TypeEditor as IInplaceControl;
                if (ic != null)
                {
                    UITypeEditor editor = ic.AdditionalTypeEditor;
                    if (editor != null)
                    {
                        editStyle = editor.GetEditStyle();
                    }
                    editStyle = editStyle == UITypeEditorEditStyle.None ? UITypeEditorEditStyle.DropDown : editStyle;
                }
            }

            rightSideImage = GetImageFromCache(editStyle, editButtonWidth, usableRectangle.Height);
            if (rightSideImage == null)
            {
                Bitmap rightSideEditableImage = null;
                switch (editStyle)
                {
                    case UITypeEditorEditStyle.Modal :
                        rightSideEditableImage = UITypeControl.UITypeControl.GetDotDotDotBitmap();
                        break;
                    case UITypeEditorEditStyle.DropDown :
                        // The icon is disposed once converted; ToBitmap returns a separate bitmap.
                        using (Icon icon = UITypeControl.UITypeControl.GetArrowIcon())
                        {
                            rightSideEditableImage = icon.ToBitmap();
                        }
                        break;
                    case UITypeEditorEditStyle.None :
                        break;
                }
                if (rightSideEditableImage != null)
                {
                    rightSideImage = new Bitmap(editButtonWidth, usableRectangle.Height);
                    using (Graphics graphic = Graphics.FromImage(rightSideImage))
                    {
                        // Fills with the control color, centers the glyph, then draws a dark
                        // outline with light top and left edges, giving a raised button look.
                        StockSolidBrush.Color = SystemColors.Control;
                        graphic.FillRectangle(StockSolidBrush, 0, 0, rightSideImage.Width - 1, rightSideImage.Height - 1);

                        graphic.DrawImage(rightSideEditableImage, (rightSideImage.Width - rightSideEditableImage.Width) / 2, (rightSideImage.Height - rightSideEditableImage.Height) / 2);
                        StockPen.Color = Color.FromArgb(99, 101, 99);
                        StockPen.Width = 1;
                        graphic.DrawRectangle(StockPen, 0, 0, rightSideImage.Width - 1, rightSideImage.Height - 1);
                        StockPen.Color = Color.FromArgb(239, 239, 239);
                        graphic.DrawLine(StockPen, 0, 0, rightSideImage.Width - 1, 0);
                        graphic.DrawLine(StockPen, 0, 0, 0, rightSideImage.Height - 1);
                    }
                    AddImageToCache(rightSideImage, editStyle, editButtonWidth, usableRectangle.Height);
                }
            }

        }

        #region Image Cache

        public bool UseImageCache
        {
            get { return useImageCache; }
            set { useImageCache = value; }
        }

        // we can possibly have multiple machines of different size, which is not supported by the cache.
        // we reset the cache at the time we detect a new machine size. this is triggered by the process page filling the grid again.
        public static void SetImageCacheSize(IGrid grid, int size)
        {
            // A different size clears the existing cache and replaces it with a fresh one of that
            // size; the same size keeps the current entries. On first use for a grid, it creates
            // the cache and hooks the control's Disposed event.
            LimitedCache cache = ImageCache[grid] as LimitedCache;
            if (cache != null)
            {
                if (cache.MaxSize != size)
                {
                    cache.Clear();
                    ImageCache[grid] = new LimitedCache(size);
                }
            }
            else
            {
                ImageCache[grid] = new LimitedCache(size);
                grid.BaseControl.Disposed += OnDisposed;
            }
        }

        /// <summary>
        /// Unstyled variant: the key holds only content and size; it is used for the button bitmaps
        /// keyed by edit style.
        /// </summary>
        protected Image GetImageFromCache(object content, int width, int height)
        {
            return GetImageFromCache(content, width, height, null, Color.Empty, Color.Empty, null);
        }

        /// <summary>
        /// Cache key. Being a struct, it uses field-by-field value equality and hashing, so two
        /// keys match only when content, size, font, both colors and editor are all equal.
        /// </summary>
        struct ImageDiscriminant
        {
            private object Content;
            private int Width;
            private int Height;
            private Font Font;
            private Color BackColor;
            private Color ForeColor;
            private UITypeEditor TypeEditor;

            public ImageDiscriminant(object content, int width, int height)
                : this(content, width, height, null, Color.Empty, Color.Empty, null)
            { }

            public ImageDiscriminant(object content, int width, int height, Font font, Color backColor, Color foreColor, UITypeEditor typeEditor)
            {
                Content = content;
                Width = width;
                Height = height;
                Font = font;
                BackColor = backColor;
                ForeColor = foreColor;
                TypeEditor = typeEditor;
            }
        }


        /// <summary>
        /// Returns a clone, so the caller may dispose it without affecting the cache. It returns
        /// null when caching is off, when there is no grid, or on a miss.
        /// </summary>
        protected Image GetImageFromCache(object content, int width, int height, Font font, Color backColor, Color foreColor, UITypeEditor typeEditor)
        {
            Image cellImage = null;
            if (UseImageCache)
            {
                ImageDiscriminant discriminant = new ImageDiscriminant(content, width, height, font, backColor, foreColor, typeEditor);

                IDictionary cache = this.GetImageCache();
                if (cache != null)
                {
                    cellImage = cache[discriminant] as Image;
                    if (cellImage != null)
                    {
                        cellImage = cellImage.Clone() as Image;
                    }
                }
            }
            return cellImage;
        }

        /// <summary>
        /// Only null, primitive, enum and string values are cached. For example, an int 5 or an
        /// edit-style enum is stored, while any other object is rendered anew each time.
        /// </summary>
        protected bool IsTypeSuitableForCache(object content)
        {
            return content == null || content.GetType().IsPrimitive || content.GetType().IsEnum || content.GetType() == typeof(string);
        }

        protected void AddImageToCache(Image image, object content, int width, int height)
        {
            AddImageToCache(image, content, width, height, null, Color.Empty, Color.Empty, null);
        }

        /// <summary>
        /// Stores a clone, so the caller keeps and may dispose its own image.
        /// </summary>
        protected void AddImageToCache(Image image, object content, int width, int height, Font font, Color backColor, Color foreColor, UITypeEditor typeEditor)
        {
            if (UseImageCache && image != null && IsTypeSuitableForCache(content))
            {
                ImageDiscriminant discriminant = new ImageDiscriminant(content, width, height, font, backColor, foreColor, typeEditor);

                IDictionary cache = GetImageCache();
                if (cache != null)
                {
                    cache[discriminant] = image.Clone();
                }
            }

        }

        /// <summary>
        /// Shared by all painter instances: maps each grid to its own LimitedCache.
        /// </summary>
        protected static Hashtable ImageCache = new Hashtable();

        /// <summary>
        /// Creates a default-sized LimitedCache on a grid's first use and hooks its control's
        /// Disposed event. It returns null when no grid is associated.
        /// </summary>
        protected IDictionary GetImageCache()
        {
            IDictionary result = null;

            if (AssociatedGrid != null)
            {
                if (!ImageCache.Contains(AssociatedGrid))
                {
                    ImageCache[AssociatedGrid] = new LimitedCache();

                    AssociatedGrid.BaseControl.Disposed += OnDisposed;
                }
                result = ImageCache[AssociatedGrid] as IDictionary;
            }

            return result;
        }

        /// <summary>
        /// Unhooks the handler, then clears and removes the cache entry when the sender is a grid
        /// that has one.
        /// </summary>
        protected static void OnDisposed(object sender, EventArgs args)
        {
            IGrid grid = sender as IGrid;

            if (grid != null)
            {
                grid.BaseControl.Disposed -= OnDisposed;

                if (ImageCache.Contains(grid))
                {
                    ((LimitedCache)ImageCache[grid]).Clear();
                    ImageCache.Remove(grid);
                }
            }
        }

        #endregion

        /// <summary>
        /// Converts the value through the adapter's TypeConverter, passing the adapter as the
        /// context. It returns an empty string when content, adapter or converter is missing, or
        /// when conversion throws a SystemException, which is logged.
        /// </summary>
        public override string ReadCellDataToString()
        {
            string cellText = "";

            if (cellContent != null && uiTypeAdapter != null && uiTypeAdapter.TypeConverter != null)
            {
                try
                {
                    cellText = uiTypeAdapter.TypeConverter.ConvertToString(uiTypeAdapter, cellContent.ReadAttribute());
                }
                catch (SystemException e)
                {
                    CheckRethrowGlobalExceptions(this, e);
                    cellText = "";
                }
            }
            return cellText;
        }

        /// <summary>
        /// Releases the in-place image after base disposal and nulls it, so a second call does
        /// nothing more.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (inPlaceEditorImage != null)
            {
                inPlaceEditorImage.Dispose();
                inPlaceEditorImage = null;
            }
        }
    }
}
