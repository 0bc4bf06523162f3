using System;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Automation.UI.Dpi;

using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Resources;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    /// <summary>
    /// Representing an overlay in the editor under the statements or comment (blank overlay)
    /// </summary>
    ///
    internal abstract class InfoDetailsOverlayBase : OverlayBase
    {
        private InfoOverlayBase m_InfoOverlay;
        private Font m_Font;
        private int[] m_SplitterPX = null;
        private int[] m_MinSplitterPX = null;

        private bool[] m_FlagResizeSplitter = null;

        readonly ImageResource m_IconForceFully;
        readonly ImageResource m_IconForcePartly;
        readonly ImageResource m_IconForceSelf;
        readonly ImageResource m_IconForceFailed;

        private Color m_BorderColor = Color.Black;

        #region constructor/destructor

        /// <summary>
        /// Create a OverlayInfo fixed in the editor window
        /// (Multi-Overlay not possible) from type ...
        /// </summary>
        /// <param name="textEditor">the parent-texteditor, which manages the
        /// overlaymanager </param>
        protected InfoDetailsOverlayBase(IPLITextView textEditor) : base(textEditor)
        {
            Type resourcesType = typeof(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Resources.IECPLTextEditorResources);
            m_IconForceFully = new ImageResource(resourcesType, "ICO_IECPL_Forced");
            m_IconForcePartly = new ImageResource(resourcesType, "ICO_IECPL_ForcedPartly");
            m_IconForceSelf = new ImageResource(resourcesType, "ICO_IECPL_Forced");
            m_IconForceFailed = new ImageResource(typeof(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "value_forced_not_ok");
            // The handler is removed in Dispose; the overlay stays referenced by the caret handler
            // until then.
            textEditor.CaretHandler.CaretMoved += new EventHandler<PLICaretEventArgs>(OnCaretMoved);
        }

        /// <summary>
        /// Releases the resources used by the <see cref="InfoDetailsOverlayBase"/>.
        /// </summary>
        /// <param name="disposing">Flag, if the dispose call comes from Dispose and not from the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (TextViewCtrl?.CaretHandler != null)
                {
                    // A new delegate over the same method and target compares equal, so this
                    // removes the one added in the constructor.
                    TextViewCtrl.CaretHandler.CaretMoved -=
                        new EventHandler<PLICaretEventArgs>(OnCaretMoved);
                }

                if (m_Font != null)
                {
                    m_Font.Dispose();
                    m_Font = null;
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// Get parent texteditorcontrol.
        /// </summary>
        public IECPLTextEditor IECPLTextViewCtrl
        {
            get
            {
                return (IECPLTextEditor)TextViewCtrl;
            }
        }
        /// <summary>
        /// Set the overlay with a number of texts.
        /// </summary>
        public InfoOverlayBase InfoOverlay
        {
            get
            {
                return m_InfoOverlay;
            }
            protected set
            {
                m_InfoOverlay = value;
            }
        }
        /// <summary>
        /// Get to the modified font
        /// </summary>
        protected Font Font
        {
            get
            {
                return m_Font;
            }
        }
        /// <summary>
        /// Get coordinate for index-position
        /// (x: Column 0, y: Column1, 2, 3)
        /// </summary>
        /// <param name="index">index of array</param>
        public virtual int GetSplitterPX(int index)
        {
            return m_SplitterPX[index];
        }
        /// <summary>
        /// Set coordinate for index-position
        /// </summary>
        /// <param name="index">index of array 0/1/2/3</param>
        /// <param name="value">splitter position relative to overlay-top</param>
        /// <remarks>illegal index throws a exception</remarks>
        public virtual void SetSplitterPX(int index, int value)
        {
            // The stored value is the position minus the line height and 2 pixels, so
            // GetSplitterPX does not return what was set: with LineHeightPX 16, setting 50 stores
            // 32.
            m_SplitterPX[index] = (value - TextViewCtrl.LineHeightPX - 2);
        }

        /// <summary>
        /// Get min coordinate for index-position
        /// (x: Column 0, y: Column1, 2, 3)
        /// </summary>
        /// <param name="index">index of array</param>
        public virtual int GetMinSplitterPX(int index)
        {
            return m_MinSplitterPX[index];
        }

        /// <summary>
        /// Set min coordinate for index-position
        /// </summary>
        /// <param name="index">index of array 0/1/2/3</param>
        /// <param name="value">splitter position relative to overlay-top</param>
        /// <remarks>illegal index throws a exception</remarks>
        public virtual void SetMinSplitterPX(int index, int value)
        {
            // Unlike SetSplitterPX, the value is stored unchanged.
            m_MinSplitterPX[index] = value;
        }

        /// <summary>
        /// Get the flag bool, if is any splitter resized
        /// </summary>
        /// <returns>flag if any splitter is resized</returns>
        public virtual bool IsAnyFlagResizeSplitter()
        {
            bool retState = false;
            // Throws if Init has not run, since the array is still null.
            foreach (bool value in m_FlagResizeSplitter)
            {
                retState = retState || value;
            }

            return retState;
        }

        /// <summary>
        /// Init for all Splitter (count will be known by child-implementation)
        /// </summary>
        /// <param name="splitterCount">count of Splitter</param>
        /// <remarks>0, -1 are initial-value and deactivate Splitter</remarks>
        public void Init(int splitterCount)
        {
            // Calling Init again discards all splitter positions, minimums and resize flags.
            m_SplitterPX = new int[splitterCount];
            m_MinSplitterPX = new int[splitterCount];
            m_FlagResizeSplitter = new bool[splitterCount];

            for (int i = 0; i < splitterCount; i++)
            {
                m_SplitterPX[i] = 0;
                // A minimum of -1 together with a position of 0 marks the splitter as inactive.
                m_MinSplitterPX[i] = -1;
                m_FlagResizeSplitter[i] = false;
            }

            // Runs before the borders are built so they pick up the border colour from the draw
            // settings.
            InitDrawSettings();

            // Each border takes the colour value at this moment; later colour changes reach only
            // borders created afterwards.
            BorderRight = new Borderline(Borderline.Linestyles.Solid, m_BorderColor, 1);
            BorderLeft = new Borderline(Borderline.Linestyles.Solid, m_BorderColor, 1);
            BorderTop = new Borderline(Borderline.Linestyles.Solid, m_BorderColor, 1);
            BorderBottom = new Borderline(Borderline.Linestyles.Solid, m_BorderColor, 1);

            PaddingLeftPX = 2;
            PaddingRightPX = 2;


        }
        /// <summary>
        /// Property to access the TopPX of the Overlay
        /// (Main-Overlay start at character-position)
        /// </summary>
        /// <remarks>
        /// Setting the value invalidates the overlay area in the editor,
        /// if the overlay is visible.
        /// </remarks>
        public override int TopPX
        {
            get
            {
                return base.TopPX;
            }
            set
            {
                // The base value is set first so the invalidated area uses the new top.
                base.TopPX = value;

                if (IsVisible)
                {
                    // invalidate in editor
                    Rectangle rectToInvalidate = Rectangle.Empty;
                    // The left edge is the first visible column times the character width; the
                    // width adds the left border area to the visible text width.
                    rectToInvalidate.X = TextViewCtrl.VisibleLocationRC.X * TextViewCtrl.CharSizePX.Width;
                    rectToInvalidate.Y = TopPX;
                    rectToInvalidate.Width = TextViewCtrl.OverlayManager.BorderLeftPX +
                        (TextViewCtrl.VisibleSizeRC.Width * TextViewCtrl.CharSizePX.Width);
                    rectToInvalidate.Height = HeightPX;

                    TextViewCtrl.Invalidate(rectToInvalidate);
                }
            }
        }
        /// <summary>
        /// Reset the splitter pixel and minimum-splitter pixel for the given splitter
        /// </summary>
        internal void ResetSplitter(int index)
        {
            m_MinSplitterPX[index] = -1;
            m_SplitterPX[index] = 0;
        }

        /// <summary>
        /// Rereads settings from editor's draw settings.
        /// </summary>
        /// <remarks>
        /// Normally no decendant must be implemented in sub-classes.
        /// </remarks>
        public override void InitDrawSettings()
        {
            base.InitDrawSettings();

            // clean up
            if (m_Font != null)
            {
                // The old font is disposed before a new one is made, so settings can be reread
                // repeatedly without leaking.
                m_Font.Dispose();
                m_Font = null;
            }
            // With other draw settings, the font stays null and the back and border colours keep
            // their earlier values.
            if (TextViewCtrl.DrawSettings as IECPLTextEditorDrawSettings is IECPLTextEditorDrawSettings drawSettings)
            {
                BackColor = TextViewCtrl.DrawSettings.BackColor;
                m_BorderColor = drawSettings.InfoDetailsBorderColor;
                m_Font = new Font(TextViewCtrl.DrawSettings.FontFamily, (float)TextViewCtrl.DrawSettings.FontSize, FontStyle.Regular, GraphicsUnit.Point);
            }
        }

        /// <summary>
        /// Draws a background behind the text of the overlay.
        /// (Do not set background color to older Blockeditor-Style)
        /// </summary>
        /// <param name="grfx">graphics object to be drawn with</param>
        public override void DrawBackground(Graphics grfx)
        {
            if (grfx == null)
            {
                throw new ArgumentNullException(nameof(grfx));
            }

            // Fills the whole clip area, not only the overlay bounds, before the base draws.
            Renderer.FillRectangle(grfx, BackColor,
                                   new Rectangle((int)grfx.ClipBounds.X,
                                                 (int)grfx.ClipBounds.Y,
                                                 (int)grfx.ClipBounds.Width,
                                                 (int)grfx.ClipBounds.Height));
            base.DrawBackground(grfx);
        }

        public override bool OnDoubleClickHandled(MouseEventArgs e)
        {
            // Mouse and focus events go straight to the inner overlay, which must be set by then.
            return InfoOverlay.OnDoubleClickHandled(e);
        }

        public override bool OnMouseDownHandled(MouseEventArgs e)
        {
            return InfoOverlay.OnMouseDownHandled(e);
        }

        public override bool OnMouseMoveHandled(MouseEventArgs e)
        {
            // Moves outside this overlay fall back to the base handling rather than the inner
            // overlay.
            if (IsOverlayUnderMouse(e))
            {
                return InfoOverlay.OnMouseMoveHandled(e);
            }
            else
            {
                return base.OnMouseMoveHandled(e);
            }
        }

        public override bool OnLostFocusHandled(EventArgs e)
        {
            return InfoOverlay.OnLostFocusHandled(e);
        }

        internal Icon OverlayIcon(OverlayIcons overlayIcon)
        {
            // 16 by 16 logical pixels are scaled to the device DPI so icons match the display.
            Size size = new Size(16, 16);
            size = DpiAwarenessHelper.LogicalToDeviceSize(size);

            switch (overlayIcon)
            {
                case OverlayIcons.IconForceFully:
                    return m_IconForceFully.Icon(size);
                case OverlayIcons.IconForcePartly:
                    return m_IconForcePartly.Icon(size);
                case OverlayIcons.IconForceSelf:
                    return m_IconForceSelf.Icon(size);
                case OverlayIcons.IconForceFailed:
                    return m_IconForceFailed.Icon(size);
            }

            // Reached only for a value outside the enum members.
            return null;
        }

        /// <summary>
        /// Repaints the overlay strip whenever the caret moves, using the same area as the TopPX
        /// setter.
        /// </summary>
        private void OnCaretMoved(object sender, PLICaretEventArgs e)
        {
            if (IsVisible)
            {
                // invalidate in editor
                Rectangle rectToInvalidate = Rectangle.Empty;
                rectToInvalidate.X = TextViewCtrl.VisibleLocationRC.X * TextViewCtrl.CharSizePX.Width;
                rectToInvalidate.Y = TopPX;
                rectToInvalidate.Width = TextViewCtrl.OverlayManager.BorderLeftPX +
                    (TextViewCtrl.VisibleSizeRC.Width * TextViewCtrl.CharSizePX.Width);
                rectToInvalidate.Height = HeightPX;

                TextViewCtrl.Invalidate(rectToInvalidate);
            }
        }
    }
}
