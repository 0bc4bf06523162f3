using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Extenders;
using Siemens.Automation.UI.Controls.Utils;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.UI.Theming;

using PaletteElementPart = Siemens.Automation.UI.Controls.PaletteElement;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	public class PaletteHeaderElement : AbstractUIControlWindowless, IPaletteHeaderRendererInternal, IPaletteHeaderElement
	{
		private bool m_HeaderHotSpot;
		private bool m_ShowEllipsis;
		private bool m_CaptionFrame;
		private Color m_HoverColor;
		private MultiLanguageString m_Caption;
		private bool m_Selected;
		private Theme m_Theme;
		private LanguagePaletteRendererBase m_PaletteHeaderRendererBase;
		private UIElement m_FloatElement;
		private UIElement m_ExtraElement;
		private Rectangle[] m_ItemRectangles;
		private PaletteElement m_PaletteElement;
		private bool m_MouseInArrow;
		private int m_StringSize;
		private bool m_Selectable;
		private readonly Timer m_PaletteHeaderTimer;
		private DragImage m_DragImage;
		private PaletteHeaderElementAccessibleObject m_PalHeaderAccObj;
		private bool m_IsCellTipShown;

		private IPaletteHeaderElementLayouter m_Layouter;

		private HostElement m_HostElement;
		private bool m_IsInitialized;
		private Icon m_OriginalIcon;
		private AccessibleIcon m_OriginalAccessibleIcon;

		private readonly PalettePropertyHint m_PropertyHint = new PalettePropertyHint();

		public Int32 CaptionWidth => m_StringSize;

		public Icon StatusIcon
		{
			get => m_OriginalIcon;
			set
			{
				m_OriginalIcon = value;
				InitZoomSupport();

				SetElementsLocation();
				Invalidate();
			}
		}

		/// <summary>
		/// PaletteHeaderElement.StatusIcon actually returns an Icon even in the case of accessibility, with the same Icon duplicated in both the 'Icon'
		/// and the 'AccessibleIcon' field.
		/// This is so because VTB unit tests use this property to retrieve the Icon as an 'Icon'.
		/// Therefore, whenever a new non-null Icon is received in the accessibility use-case, the method is used twice: once to copy the user supplied
		/// accessible icon to the 'AccessibleIcon' field, and then again in the called method to duplicate it both to the Icon and AccessibleIcon fields,
		/// making sure that StatusIcon getter still returns a non-null value to not break the existing VTB logic.
		/// Anyway, to reduce ambiguity, we introduce a new internal property to be set and fetched by lang code to avoid such VTB test logic altering the actual
		/// states of the field replicas.
		/// A concern with the original field duplication was that icon error levels got overridden if the overlay (AccessibleIcon) replaced the original Icon.
		/// </summary>
		internal AccessibleIcon AccessibleStatusIcon
		{
			get => m_OriginalAccessibleIcon;
			set
			{
				m_OriginalAccessibleIcon = value;
				// The setter of StatusIcon stores the icon, hooks zoom support and relayouts, so
				// both fields end up in step through this assignment.
				StatusIcon = (Icon)value;
			}
		}

		private void InitZoomSupport()
		{
			// The host element may not exist yet when the icon is first set, so subscribing is
			// retried on each call until a host is found, and happens only once after that.
			if (!m_IsInitialized)
			{
				m_HostElement = FindHostElement();
				if (m_HostElement != null)
				{
					m_HostElement.ZoomChanged += HostElement_ZoomChanged;
					m_IsInitialized = true;
				}
			}
		}

		private Size StatusIconSize
		{
			get
			{
				if (HasStatusIcon)
				{
					// Icon size follows zoom; e.g. a 16x16 base icon at scale 1.25 becomes 20x20,
					// rounded to the nearest pixel.
					return new Size((int)Math.Round(PaletteDimensions.Instance.IconSize.Width * HostElementScaleFactor),
									(int)Math.Round(PaletteDimensions.Instance.IconSize.Height * HostElementScaleFactor));
				}
				return Size.Empty;
			}
		}

		private Boolean HasStatusIcon => m_OriginalIcon != null;

		public new bool ContainsFocus
		{
			get
			{
				bool result = base.ContainsFocus;

				// Focus held by the extra or float control does not count as focus of the header
				// itself, so header focus visuals stay off while a child control is focused.
				if (m_ExtraElement != null && m_ExtraElement.ContainsFocus)
					result = false;
				if (m_FloatElement != null && m_FloatElement.ContainsFocus)
					result = false;

				return result;
			}
		}

		Color IControlRenderer.ParentBackColor => Parent.BackColor;

		#region IPaletteHeaderRenderer Member
		public UIElement FloatElement
		{
			get => m_FloatElement;
			set
			{
				if (m_FloatElement != value)
				{
					if (m_FloatElement != null)
					{
						ChildUIElements.Remove(m_FloatElement);
					}

					m_FloatElement = value;
					if (value != null)
					{
						this.ChildUIElements.Add(value);
					}
					SetElementsLocation();
				}
			}
		}

		public UIElement ExtraElement
		{
			get => m_ExtraElement;
			set
			{
				if (m_ExtraElement != value)
				{
					if (m_ExtraElement != null)
					{
						ChildUIElements.Remove(m_ExtraElement);
					}

					m_ExtraElement = value;
					if (value != null)
					{
						this.ChildUIElements.Add(value);
					}
					SetElementsLocation();
				}
			}
		}

		public bool Selectable
		{
			get => m_Selectable;
			set
			{
				m_Selectable = value;
				if (!value)
				{
					// if this field is getting disabled, de-select it as well
					Selected = false;
					UpdateItem(PaletteElementPart.Caption);
					UpdateItem(PaletteElementPart.Icon);
				}
			}
		}

		public bool Selected
		{
			get => m_Selected;
			set
			{
				// Selecting is ignored while Selectable is false, but deselecting is always
				// allowed.
				if (!Selectable && value)
				{
					return;
				}
				if (value != m_Selected)
				{
					m_Selected = value;
					OnSelectedChanged(EventArgs.Empty);
				}
			}
		}

		public string CaptionAccessibleName
		{
			get;
			set;
		}

		public string CaptionAccessibleDescription
		{
			get;
			set;
		}

		public Boolean ShowEllipsis
		{
			get => m_ShowEllipsis;
			set
			{
				m_ShowEllipsis = value;
				if (!m_ShowEllipsis)
				{
					// Layout is redone only when turning ellipsis off on a caption that is already
					// clipped.
					if (IsTextEclipsed())
					{
						SuspendLayout();
						SetElementsLocation();
						ResumeLayout();
					}
				}
			}
		}

		internal RendererStyles RendererStyle
		{
			get => m_RendererStyle;
			set
			{
				m_RendererStyle = value;
				UpdateRenderer();
			}
		}

		/// <summary>
		/// Only a horizontal header honours RendererStyle; a vertical one always uses the vertical
		/// renderer.
		/// </summary>
		private void UpdateRenderer()
		{
			switch (Orientation)
			{
				case Orientation.Horizontal:

					switch (RendererStyle)
					{
						case RendererStyles.Classic:
							m_PaletteHeaderRendererBase = new ClassicPaletteRenderer(this, m_PaletteElement);
							break;
						case RendererStyles.Default:
							m_PaletteHeaderRendererBase = new NXPaletteRenderer(this, m_PaletteElement);
							break;
					}
					break;
				case Orientation.Vertical:
					m_PaletteHeaderRendererBase = new VerticalPaletteRenderer(this, m_PaletteElement);
					break;

			}
		}

		public Rectangle CaptionRect => m_ItemRectangles[(Int32)PaletteElementPart.Caption];

		/// <summary>
		/// Gets the native screen coordinates of the text bounds.
		/// The text can be scrolled out of the visible range using the keyboard or the mouse scroll wheel.
		/// When a cell tip is displayed on-screen, the native screen coordinates of the string are
		/// required to be able to display the tip from the correct location on the screen.
		/// </summary>
		internal Rectangle TextBounds
		{
			get
			{
				Rectangle rect = m_ItemRectangles[(Int32)PaletteElementPart.Caption];
				// Adds the host scroll offset so the caption rectangle matches what is shown after
				// scrolling.
				rect.X = rect.X + base.FindHostElement().AutoScrollPosition.X;
				rect.Y = rect.Y + base.FindHostElement().AutoScrollPosition.Y;
				return rect;
			}
		}

		private IPaletteHeaderElementLayouter PaletteHeaderLayouter
		{
			get
			{
				if (Orientation == Orientation.Vertical)
				{
					// A layouter supplied by the palette takes precedence over the built-in one
					// for the current orientation, and this is re-evaluated on every access.
					m_Layouter = m_PaletteElement.PaletteHeaderLayouter ?? VerticalPaletteHeaderLayouter.Instance();
				}
				else
				{
					m_Layouter = m_PaletteElement.PaletteHeaderLayouter ?? DefaultPaletteHeaderElementLayouter.Instance();
				}

				return m_Layouter;
			}
		}

		public Func<bool> ShouldBeSelectedMethod { get; set; }

		public Rectangle[] ItemRectangle => m_ItemRectangles;

		bool IPaletteHeaderRenderer.MouseInArrow => m_MouseInArrow;

		public Boolean HeaderHotSpot
		{
			get => m_HeaderHotSpot;
			set => m_HeaderHotSpot = value;
		}

		public bool CaptionFrame
		{
			get => m_CaptionFrame;
			set => m_CaptionFrame = value;
		}

		public Color HoverColor
		{
			get => m_HoverColor;
			set
			{
				m_HoverColor = value;
				// Color.Empty means follow the theme: the hint is recorded and the theme hover
				// color is stored in its place.
				m_PropertyHint.UseThemeHoverColor = Color.Empty == value;
				if (m_PropertyHint.UseThemeHoverColor)
				{
					m_HoverColor = Theme.Color.PaletteTitleOver;
				}
			}
		}

		public override Color BackColor
		{
			get => base.BackColor;
			set
			{
				base.BackColor = value;
				// Same rule as HoverColor: Color.Empty selects the theme header color and marks it
				// as theme-driven.
				m_PropertyHint.UseThemeHeaderColor = Color.Empty == value;
				if (m_PropertyHint.UseThemeHeaderColor)
				{
					base.BackColor = Theme.Color.PaletteHeader;
				}
			}
		}

		public string Caption
		{
			get => MultiLanguageCaption.ToString();
			set => MultiLanguageCaption = new MultiLanguageString(value);
		}

		public MultiLanguageString MultiLanguageCaption
		{
			get => m_Caption;
			set
			{
				m_Caption = value;
				SetElementsLocation();
				PerformLayout();
				Invalidate();
			}
		}

		public string StatusText
		{
			get => MultiLanguageStatusText.ToString();
			set => MultiLanguageStatusText = new MultiLanguageString(value);
		}

		public MultiLanguageString MultiLanguageStatusText { get; set; }

		protected PaletteElement PaletteElement => m_PaletteElement;

		private Single HostElementScaleFactor
		{
			get
			{
				HostElement hostElement = FindHostElement();
				if (hostElement != null)
				{
					return hostElement.ScaleTransform;
				}
				// Without a host element the header is laid out at scale 1.
				return 1.0F;
			}
		}

		public Theme Theme
		{
			get => m_Theme ?? (m_Theme = ThemeManager.Instance.GetTheme());
			set
			{
				if (m_Theme == value)
				{
					return;
				}
				m_Theme = value;
			}
		}

		public Point TextLocation => m_PaletteElement.TextLocation;

		public override AccessibleObject AccessibilityObject => m_PalHeaderAccObj ?? (m_PalHeaderAccObj = new PaletteHeaderElementAccessibleObject(this));
		
		private Orientation m_Orientation;
		private RendererStyles m_RendererStyle;
		#endregion

		internal event EventHandler ArrowSelected;
		internal event EventHandler SelectedChanged;

		public PaletteHeaderElement(PaletteElement parent, Orientation orientation = Orientation.Horizontal) : this(orientation)
		{
			SetPaletteHeaderParent(parent);
		}

		private readonly String[] DoubleAmpersand = { "&&" };

		public PaletteHeaderElement(Orientation orientation = Orientation.Horizontal)
		{
			m_Orientation = orientation;

			m_ShowEllipsis = true;
			m_HeaderHotSpot = true;
			m_PaletteHeaderTimer = new Timer();
			m_PaletteHeaderTimer.Tick += OnPaletteHeaderTimer_Tick;
			m_PaletteHeaderTimer.Interval = PaletteDimensions.Instance.PaletteHeaderInterval;

			AccessibleRole = AccessibleRole.TitleBar;
		}

		public void SetPaletteHeaderParent(PaletteElement parent)
		{
			if (parent == null)
			{
				// A header always needs a palette element, since layout, drag and key handling all
				// read it.
				throw new ArgumentNullException("parent");
			}

			if (m_PaletteElement != null)
			{
				// Unhooks the previous palette so an old parent no longer triggers layout of this
				// header.
				m_PaletteElement.CollapsibleChanged -= OnCollapsibleChanged;
			}
			m_PaletteElement = parent;
			// Any earlier RendererStyle choice is replaced here by the default renderer for the orientation.
			m_PaletteHeaderRendererBase = Orientation == Orientation.Vertical ? (LanguagePaletteRendererBase)new VerticalPaletteRenderer(this, m_PaletteElement) : new NXPaletteRenderer(this, m_PaletteElement);
			m_Caption = (MultiLanguageString)parent.Name;
			parent.CollapsibleChanged += OnCollapsibleChanged;
		}

		/// <summary>
		/// Returns true when the measured caption plus margins and the widths of the added controls
		/// does not fit within Width; a width exactly equal to Width counts as clipped.
		/// </summary>
		public bool IsTextEclipsed()
		{
			PaletteDimensionsScaled dimensions = new PaletteDimensionsScaled(HostElementScaleFactor);
			SizeF sizeStringFormatted;
			Int32 offset;

			using (Graphics g = CreateGraphics())
			{
				sizeStringFormatted = g.MeasureString(Caption, Font);

				if (m_PaletteElement.Collapsible)
				{
					offset = CheckAddedControls();
					if (ExtraElement != null || FloatElement != null)
					{
						offset += dimensions.SizeAfterText + dimensions.ArrowAlignmentToText + dimensions.CollapsiblePaletteHeaderTextMargin; // extra dimensions
					}
					int descriptionWidth = (int)sizeStringFormatted.Width
										 + dimensions.ExpandArrowLeftMargin    // left margin
										 + dimensions.ExtraControlMargin     // for space between extra element and text
										 + dimensions.FloatControlRightMargin    // right margin
										 + dimensions.StatusIconMargin
										 + offset;                     // extra dimensions
					if (descriptionWidth < Width)
					{
						return false;
					}
				}
				else
				{
					offset = CheckAddedControls();
					if (ExtraElement != null || FloatElement != null)
					{
						offset += dimensions.SizeAfterText + dimensions.ArrowAlignmentToText + dimensions.CollapsiblePaletteHeaderTextMargin;
					}
					if (StatusIcon != null)
					{
						// On a non-collapsible palette the status icon counts for less, because
						// its full width is already included by CheckAddedControls.
						offset -= dimensions.ControlWidthOffset;
					}

					int descriptionWidth = (int)sizeStringFormatted.Width
										 + dimensions.NonCollapsiblePaletteHeaderTextMargin      // left margin
										 - dimensions.ExtraControlMargin // for space between extra element and text
										 + dimensions.CollapsiblePaletteHeaderTextMargin    // right margin
										 + offset;                        // extra dimensions
					if (descriptionWidth < Width)
					{
						return false;
					}
				}
			}
			return true;
		}

		public void DrawHeaderToBitmap(Bitmap bitmap, Rectangle bounds)
		{
			// required for accessing a few protected resources in the rendering function.
			m_PaletteHeaderRendererBase.FlagDrawIntoBitmap = true;
			// The renderer flag must be set for the whole DrawToBitmap call and cleared
			// afterwards, so normal painting is not affected.
			DrawToBitmap(bitmap, bounds);

			// final cleaning up of hack
			m_PaletteHeaderRendererBase.FlagDrawIntoBitmap = false;
		}

		public UIElement GetUIElement()
		{
			return this;
		}

		public Boolean ShouldBeSelected
		{
			get
			{
				if (ShouldBeSelectedMethod == null)
				{
					return false;
				}

				return ShouldBeSelectedMethod();
			}
		}

		public Orientation Orientation => m_Orientation;

		//NX-037070
		protected override Rectangle PaintElement(Rectangle targetBounds, Graphics g, PaintEventArgs p)
		{
			// required for accessing a few protected resources in the rendering function.
			m_PaletteHeaderRendererBase.FlagDrawIntoBitmap = true;
			OnPaint(p);

			// final cleaning up of hack
			m_PaletteHeaderRendererBase.FlagDrawIntoBitmap = false;

			return targetBounds;
		}

		protected override void Dispose(Boolean disposing)
		{
			try
			{
				m_PaletteHeaderTimer?.Dispose();

				if (m_HostElement != null)
				{
					m_HostElement.ZoomChanged -= HostElement_ZoomChanged;
					m_HostElement = null;
					m_IsInitialized = false;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Layout is recomputed on every paint so the rectangles match the current size, zoom
			// and caption before drawing.
			SetElementsLocation();
			m_PaletteHeaderRendererBase.OnPaintControl(e, StatusIcon, CaptionFrame);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (MouseButtons.Left == e.Button)
			{
				// we know we're in the right client rectangle anyway due to outer mouse down processing logic
				//then check if we're inside the arrow or caption area
				Point clientPoint = new Point(e.X, e.Y);

				switch (HitTest(clientPoint))
				{
					case PaletteElementPart.Arrow:
						//don't select ARROW part because the caption one will follow.
						Focus();
						break;
					case PaletteElementPart.Caption:
						//now select the control
						Focus();
						break;
					case PaletteElementPart.NoHit:
						Focus();
						break;
					default:
						break;
				}
			}
		}

		//NX-031466
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				//The click event only fires, if the header receives Space. The key-up is never processed and the move-cursor appears.
				case Keys.Space:
					// Space toggles only when the whole header acts as a hot spot.
					if (ArrowSelected != null && HeaderHotSpot)
					{
						ArrowSelected(this, EventArgs.Empty);
					}
					break;
				case Keys.Right:
					// Arrow keys only ever open or close according to orientation: Right or Down
					// expands a collapsed palette, Left or Up collapses an open one.
					if ((ArrowSelected != null) && (Orientation == Orientation.Horizontal) && (m_PaletteElement.Collapsed))
					{
						ArrowSelected(this, EventArgs.Empty);
					}
					break;
				case Keys.Left:
					if ((ArrowSelected != null) && (Orientation == Orientation.Horizontal) && (!m_PaletteElement.Collapsed))
					{
						ArrowSelected(this, EventArgs.Empty);
					}
					break;
				case Keys.Down:
					if ((ArrowSelected != null) && (Orientation == Orientation.Vertical) && (m_PaletteElement.Collapsed))
					{
						ArrowSelected(this, EventArgs.Empty);
					}
					break;
				case Keys.Up:
					if ((ArrowSelected != null) && (Orientation == Orientation.Vertical) && (!m_PaletteElement.Collapsed))
					{
						ArrowSelected(this, EventArgs.Empty);
					}
					break;
			}
			base.OnKeyDown(e);
		}

		//NX-031466
		protected override Boolean IsInputKey(Keys keyData)
		{
			// Arrow keys are claimed as input keys; otherwise Windows Forms would use them for
			// focus navigation and OnKeyDown would never see them.
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// The toggle fires on mouse up over the arrow only, while a caption click only
			// focuses.
			if (MouseButtons.Left == e.Button && ArrowSelected != null && m_ItemRectangles[(Int32)PaletteElementPart.Arrow].Contains(e.X, e.Y))
			{
				ArrowSelected(this, EventArgs.Empty);
			}
		}

		protected virtual void OnSelectedChanged(EventArgs eventArgs)
		{
			SelectedChanged?.Invoke(this, eventArgs);
		}

		protected override void OnSizeChanged(EventArgs eventArgs)
		{
			base.OnSizeChanged(eventArgs);
			SetElementsLocation();
		}

		protected override void OnFontChanged(EventArgs eventArgs)
		{
			if (Font == null)
				Font = Theme.Font.PaletteTitle;

			base.OnFontChanged(eventArgs);
		}

		protected override void OnDragEnter(DragEventArgs dragEvent)
		{
			base.OnDragEnter(dragEvent);
			GetCreateDragImage().DragEnter(dragEvent.Data, dragEvent.X, dragEvent.Y);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			if (m_DragImage != null)
			{
				m_DragImage.DragLeave();
				m_DragImage = null;
			}
			// Leaving the header cancels a pending auto-expand and drops the drag image, so the
			// next DragEnter creates a fresh one.
			m_PaletteHeaderTimer.Stop();
		}

		protected override void OnDragOver(DragEventArgs dragEvent)
		{
			base.OnDragOver(dragEvent);
			m_DragImage?.DragOver(dragEvent.X, dragEvent.Y);
			if (m_PaletteElement.Collapsed)
			{
				// Restarting the timer on every drag-over while collapsed means a collapsed
				// palette opens only after the pointer rests over the header for the whole
				// interval.
				m_PaletteHeaderTimer.Start();
			}
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);
			// A drop before the interval elapses cancels the auto-expand.
			m_PaletteHeaderTimer.Stop();
		}

		public virtual void SetHeaderBounds(Rectangle bounds)
		{
			Bounds = bounds;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (m_MouseInArrow)
			{
				m_MouseInArrow = false;
				Invalidate(true);
			}
			HostElement hostElement = FindHostElement();
			hostElement?.HideCellTip();
			m_IsCellTipShown = false;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point point = new Point(e.X, e.Y);
			PaletteElementPart hitTest = HitTest(point);
			// The repaint region leaves out the child controls so hover changes do not make them
			// flicker.
			Region invalidateRegion = new Region(Bounds);
			if (ExtraElement != null)
				invalidateRegion.Exclude(ExtraElement.Bounds);
			if (FloatElement != null)
				invalidateRegion.Exclude(FloatElement.Bounds);
			// The hover highlight covers the arrow, empty header space, and the caption too when
			// HeaderHotSpot is set.
			if (hitTest == PaletteElementPart.Arrow || HeaderHotSpot && hitTest == PaletteElementPart.Caption || hitTest == PaletteElementPart.NoHit)
			{
				if (!m_MouseInArrow)
				{
					m_MouseInArrow = true;
					Invalidate(invalidateRegion);
				}
			}
			else if (m_MouseInArrow)
			{
				m_MouseInArrow = false;
				Invalidate(invalidateRegion);
			}
			invalidateRegion.Dispose();
			// The tip is evaluated once per hover; OnMouseLeave clears the flag so the next entry
			// checks again.
			if (!m_IsCellTipShown)
			{
				DisplayCellTip();
			}
		}

		protected void FireArrowSelectedEvent(object sender)
		{
			ArrowSelected?.Invoke(sender, EventArgs.Empty);
		}

		private void DisplayCellTip()
		{
			HostElement hostElement = FindHostElement();
			if (hostElement != null)
			{
				string cellTipText = RemoveAmpersandCharacters(Caption);
				// Width is bounded by the header and height by the working area; with SingleLine
				// only the width decides the comparison below.
				Size proposedSize = new Size(Size.Width, SystemInformation.WorkingArea.Height);
				Size textSize;
				using (Graphics g = CreateGraphics())
				{
					using (Font measureFont = new Font(Font, FontStyle.Bold))
					{
						// Get the length of the string using WFC TextRenderer.MeasureText() 
						textSize = TextRenderer.MeasureText(g,
															Caption,
															measureFont,
															proposedSize,
															TextFormatFlags.NoPrefix |
															TextFormatFlags.SingleLine |
															TextFormatFlags.NoPadding);
					}
				}

				// If the width of the string is greater than the caption text area, display a cell tip.
				if (textSize.Width > CaptionRect.Size.Width)
				{
					hostElement.ShowCellTip(cellTipText, PointToScreen(new Point(0, 0)));
					m_IsCellTipShown = true;
				}
				else
				{
					hostElement.HideCellTip();
					m_IsCellTipShown = false;
				}
			}
		}

		private void PositionElements()
		{
			using (LayouterProperties layoutProperties = new LayouterProperties(this))
			{
				PaletteHeaderLayouter.LayoutHeader(ref m_ItemRectangles, ref m_StringSize, layoutProperties);
			}
		}


		/// <summary>
		/// Aligns the float control, if there is one.
		/// </summary>
		internal void AlignFloatElement()
		{
			if (m_FloatElement != null && Parent.Parent != null)
			{
				PaletteDimensionsScaled dimensions = new PaletteDimensionsScaled(HostElementScaleFactor);
				m_FloatElement.Top = m_FloatElement.Height < Height ? (Height - m_FloatElement.Height) / 2 : 0;
				// The preferred position right-aligns the float control to the grandparent's
				// client area, in this header's coordinates.
				int floatElementLeft = Parent.Parent.ClientRectangle.Right - m_FloatElement.Width - Parent.Left;

				// Then it is kept inside this header's right margin, and finally never overlaps
				// the extra control or the caption; that last limit wins if they conflict.
				if (floatElementLeft + m_FloatElement.Width >= this.Right - dimensions.FloatControlRightMargin)
				{
					floatElementLeft = this.Right - dimensions.FloatControlRightMargin - m_FloatElement.Width;
				}

				int minLeftValue = m_ExtraElement != null ? m_ExtraElement.Right + dimensions.ExtraControlMargin : CaptionRect.Right + dimensions.ExtraControlMargin;
				if (floatElementLeft < minLeftValue)
				{
					floatElementLeft = minLeftValue;
				}

				Rectangle oldRectangle = m_FloatElement.Bounds;

				// Both the old and new bounds are repainted, so nothing is left behind at the
				// previous position.
				if (m_FloatElement.Left != floatElementLeft)
				{
					m_FloatElement.Left = floatElementLeft;
					Invalidate(oldRectangle);
					Invalidate(m_FloatElement.Bounds);
				}
			}
		}

		public void SetElementsLocation()
		{
			// Order matters: item rectangles must exist before the extra control is placed, and
			// the float control's minimum left edge depends on the extra control and the caption.
			PositionElements();
			PaletteHeaderLayouter.UpdateExtraElementBounds(m_ItemRectangles, m_ExtraElement, Height, Width, TextLocation, HostElementScaleFactor);
			AlignFloatElement();
		}

		internal void UpdateItem(PaletteElementPart element)
		{
			switch (element)
			{
				case PaletteElementPart.Arrow:
					Invalidate(m_ItemRectangles[(Int32)element]);
					break;
				case PaletteElementPart.Icon:
					Rectangle iconRect = m_ItemRectangles[(Int32)PaletteElementPart.Icon];
					Invalidate(iconRect);
					break;
				case PaletteElementPart.Caption:
					Rectangle captionRect = CaptionRect;
					Invalidate(captionRect);
					break;
			}
		}

		/// <summary>
		/// Calculates the offset that the extra and float elements will occupy
		/// </summary>
		private int CheckAddedControls()
		{
			PaletteDimensionsScaled dimensions = new PaletteDimensionsScaled(HostElementScaleFactor);
			int result = 0;
			if (StatusIcon != null)
			{
				result += StatusIcon.Width + dimensions.StatusIconMargin;
			}
			if (FloatElement != null)
			{
				result += FloatElement.Width + dimensions.FloatControlRightMargin;
			}
			if (ExtraElement != null)
			{
				result += ExtraElement.Width + dimensions.ExtraControlMargin;
			}
			return result;
		}

		private void OnCollapsibleChanged(object sender, EventArgs e)
		{
			SetElementsLocation();
		}

		internal PaletteElementPart HitTest(System.Drawing.Point point)
		{
			PaletteElementPart result = PaletteElementPart.NoHit;
			// The arrow is tested before the caption, so where they overlap the arrow wins.
			if (m_ItemRectangles[(int)PaletteElementPart.Arrow].Contains(point))
			{
				result = PaletteElementPart.Arrow;
			}
			else if (CaptionRect.Contains(point))
			{
				result = PaletteElementPart.Caption;
			}
			return result;
		}

		private DragImage GetCreateDragImage()
		{
			return m_DragImage ?? (m_DragImage = new DragImage());
		}

		private void OnPaletteHeaderTimer_Tick(object sender, EventArgs e)
		{
			// Stopping first makes this a one-shot delay: the palette is expanded only once per
			// hover, and only if it is still collapsed when the interval elapses.
			m_PaletteHeaderTimer.Stop();
			if (m_PaletteElement.Collapsed && !m_PaletteHeaderTimer.Enabled)
			{
				// Since the condition requires Collapsed, this always sets Collapsed to false.
				m_PaletteElement.Collapsed = !m_PaletteElement.Collapsed;
			}
		}

		#region Private methods

		/// <summary>
		/// Required to escape "&&" strings. If '&' is doubled, it must be displayed as a single '&'.
		/// Whereas if only one '&' is present, then cell tip must not display this character.
		/// Hence, to tackle both cases, '&' are removed first.
		/// Then doubled ones are appended after sanitization.
		/// </summary>
		private string RemoveAmpersandCharacters(string originalText)
		{
			if (originalText != null)
			{
				StringBuilder sb = new StringBuilder();
				string[] substrings = originalText.Split(DoubleAmpersand, StringSplitOptions.None);

				for (int cnt = 0; cnt < substrings.Length; cnt++)
				{
					string[] subSingleAmp = substrings[cnt].Split('&');

					foreach (string str in subSingleAmp)
					{
						sb.Append(str);
					}

					// Rejoins the pieces with "&&" between them but never after the last one, so a
					// caption ending in "&&" still gets it back through the trailing empty piece.
					if (cnt != substrings.Length - 1)
					{
						sb.Append("&&");
					}
				}

				return sb.ToString();
			}
			// A null caption yields null rather than an empty string.
			return null;
		}

		#endregion

		private void HostElement_ZoomChanged(object sender, EventArgs e)
		{
			// Rectangles are recomputed for the new scale before the icon is set again; the
			// StatusIcon setter then lays out and invalidates once more.
			PositionElements();

			// Icon must be refreshed to keep color for monochrome icons on palette headers
			StatusIcon = m_OriginalIcon;
		}

		bool IPaletteHeaderElement.Focus()
		{
			return base.Focus();
		}

		private class LayouterProperties : IPaletteHeaderLayoutProperties, IDisposable
		{
			PaletteHeaderElement m_Palette;
			public LayouterProperties(PaletteHeaderElement palette)
			{
				m_Palette = palette;
			}

			public int HeaderHeight => m_Palette.Height;

			public int HeaderWidth => m_Palette.Width;

			public bool Collapsible => m_Palette.m_PaletteElement.Collapsible;

			public Size IconSize => m_Palette.StatusIconSize;

			public Font CaptionFont => m_Palette.Font;

			public string Caption => m_Palette.Caption;

			public Graphics CreateGraphics()
			{
				return m_Palette.CreateGraphics();
			}

			public float ScaleFactor => m_Palette.HostElementScaleFactor;

			/// <summary>
			/// Dispose only drops the back reference; using it afterwards would throw.
			/// </summary>
			public void Dispose()
			{
				m_Palette = null;
			}
		}
	}
}
