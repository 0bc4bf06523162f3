using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Security.Permissions;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Runtime.InteropServices;
using Syncfusion.Drawing;
using Syncfusion;
using Syncfusion.Styles;
using Syncfusion.Diagnostics;
using Syncfusion.Documentation;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	///  TreeViewAdv fires this event to populate a node before it is displayed.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A TreeViewAdvCancelableNodeEventArgs that contains the event data.</param>
	public delegate void TreeViewAdvCancelableNodeEventHandler(
		object sender, 
		TreeViewAdvCancelableNodeEventArgs e);

	/// <summary>
	/// TreeViewAdv notifies this event to provide its listeners with ability to draw appropriately
	/// whenever a tree node is drawn.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A TreeNodeAdvPaintEventArgs that contains the event data.</param>
	public delegate void TreeNodeAdvPaintEventHandler(
		object sender, 
		TreeNodeAdvPaintEventArgs e);

	/// <summary>
	/// TreeViewAdv notifies this event to provide listeners with the ability to paint the background of a node.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A TreeNodeAdvPaintEventArgs that contains the event data.</param>
	public delegate void TreeNodeAdvPaintBackgroundEventHandler(object sender, TreeNodeAdvPaintBackgroundEventArgs e);

	/// <summary>
	/// TreeViewAdv notifies this event to provide listeners with ability to block a check operation. 
	/// The event can also be used to obtain the node on which check is taking place or past selection 
	/// data.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A TreeViewAdvBeforeCheckEventArgs that contains the event data.</param>
	public delegate void TreeViewAdvBeforeCheckEventHandler(
		object sender, 
		TreeNodeAdvBeforeCheckEventArgs e);

	/// <summary>
	/// TreeViewAdv notifies this event to provide listeners with the ability to cancel a node label edit operation. 
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A TreeViewAdvBeforeEditEventArgs that contains the event data.</param>
	public delegate void TreeViewAdvBeforeEditEventHandler(
		object sender, 
		TreeNodeAdvBeforeEditEventArgs e);

	/// <summary>
	/// Represents a multilevel tree displaying hierarchical data, such as a company's organization chart or components.
	/// </summary>  
	[ToolboxBitmap(typeof(Syncfusion.Windows.Forms.Tools.TreeViewAdv), 
		 "ToolboxIcons.TreeViewAdv.bmp"), 
	 Designer(typeof(System.Windows.Forms.Design.ControlDesigner)), 
	 ToolboxItem(true), 
	 DefaultProperty("Nodes"),
	 LicenseProvider("Syncfusion.Licensing.FusionLicenseProvider, _FusionLic, Version=1.0.0.0, Culture=neutral, PublicKeyToken=632609b4d040f6b4")]       
	public class TreeViewAdv : Syncfusion.Windows.Forms.ScrollControl, System.ComponentModel.ISupportInitialize, IThemedControl, INonClientPaintingSupport, IProvideCustomContextMenuPositionalInformation
	{
		/// <summary>
		/// Key string for base style that gets applied to all node levels, unless specified.
		/// </summary>
		internal static string NodeLevelStyleBaseName = "NodeLevel";
		/// <summary>
		/// Base style name key.
		/// </summary>
		internal static string BaseStyleBaseName = "BaseStyle";
		/// <summary>
		/// Key string for default base style.
		/// </summary>
		internal static string DefaultBaseStyleName = "Standard";

		private Border3DSide borderSides = Border3DSide.All;
		private Border3DStyle border3DStyle = Border3DStyle.Sunken;
		private BorderStyle borderStyle = BorderStyle.Fixed3D;
		private ButtonBorderStyle borderSingle = ButtonBorderStyle.Solid;
		private Color borderColor = Color.Black;
		private bool themedBorder = true;
		private bool ignoreThemeBackground = false;
		private bool ignoreNextMouseMove = false;

		Brush backBrush;
		ControlDrawing cd;
		ThemedControlDrawing tcd;
		ThemedControlDrawing buttonTD;
		ThemedControlDrawing treeTD;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer keyInputTimer;
		private System.Windows.Forms.TextBox labelEditor;
		private Pen linePen;
		private BrushInfo bgBrush;
		internal ITreeNodeAdvPaintFilter paintFilter = null;
		private IntPtr cachedRgn = IntPtr.Zero;

		private ToolTipAdv helpText;
		private ToolTipAdv toolTip;
        
		private EventHandler cw;
		private EventHandler cz;
		private EventHandler da;
		private EventHandler dd;
		private EventHandler df;
		private EventHandler dg;
		private EventHandler dj;
		private EventHandler dk;
		private EventHandler dl;

		/// <summary>
		/// Fires when the BorderStyle has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler BorderStyleChanged 
		{
			add 
			{
				cw += value;
			}
			remove 
			{
				cw -= value;
			}
		}

		/// <summary>
		/// Fires when the Border3DStyle has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler Border3DStyleChanged 
		{
			add 
			{
				cz += value;
			}
			remove 
			{
				cz -= value;
			}
		}
        
		/// <summary>
		/// Fires when the BorderSingleChanged has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler BorderSingleChanged 
		{
			add 
			{
				da += value;
			}
			remove 
			{
				da -= value;
			}
		}

		/// <summary>
		/// Fires when the BorderColor has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler BorderColorChanged 
		{
			add 
			{
				dd += value;
			}
			remove 
			{
				dd -= value;
			}
		}

		/// <summary>
		/// Fires when the GradientBackgroundChanged has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler GradientBackgroundChanged 
		{
			add 
			{
				df += value;
			}
			remove 
			{
				df -= value;
			}
		}

		/// <summary>
		/// Fires when the GradientVerticalChanged has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler VerticalGradientChanged 
		{
			add 
			{
				dg += value;
			}
			remove 
			{
				dg -= value;
			}
		}

		/// <summary>
		/// Fires when the GradientColorsChanged has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler GradientColorsChanged 
		{
			add 
			{
				dj += value;
			}
			remove 
			{
				dj -= value;
			}
		}

		/// <summary>
		/// Fires when the BorderSidesChanged has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler BorderSidesChanged 
		{
			add 
			{
				dk += value;
			}
			remove 
			{
				dk -= value;
			}
		}

		/// <summary>
		/// Fires when the ThemeChanged has been modified.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler ThemeChanged 
		{
			add 
			{
				dl += value;
			}
			remove 
			{
				dl -= value;
			}
		}

		IntPtr INonClientPaintingSupport.NonClientPaint(PaintEventArgs e, Rectangle displayRect, Rectangle windowRectInScreen) 
		{
			Graphics g = e.Graphics;
			Rectangle rctBorderInsideDP = displayRect;

			// Fixed3D draws a two pixel edge and other styles one; a themed border is always one
			// pixel, and None gives zero, so the returned region then covers the whole window.
			int borderStylePenWidth = (this.borderStyle == BorderStyle.Fixed3D ? 2 : 1);
			if (ThemesEnabled && XPThemes.IsThemedOS && XPThemes.IsThemeActive && XPThemes.IsAppThemed && ThemedBorder)
			{
				borderStylePenWidth = 1;
			}

			if (this.borderStyle == BorderStyle.None)
				borderStylePenWidth = 0;
 
			// The four strips are left, top, right and bottom edges of the border band, each
			// borderStylePenWidth thick. The right and bottom strips use Width and Height as
			// coordinates, so they assume displayRect starts at the origin.
			Rectangle[] rects = 
				   new Rectangle[]{new Rectangle(rctBorderInsideDP.Location, new Size(borderStylePenWidth, rctBorderInsideDP.Height)),
									  new Rectangle(rctBorderInsideDP.Location, new Size(rctBorderInsideDP.Width, borderStylePenWidth)),
									  new Rectangle(rctBorderInsideDP.Width-borderStylePenWidth, rctBorderInsideDP.Y, borderStylePenWidth, rctBorderInsideDP.Height),
									  new Rectangle(rctBorderInsideDP.X, rctBorderInsideDP.Height-borderStylePenWidth, rctBorderInsideDP.Width, borderStylePenWidth)};

			if (ThemesEnabled && XPThemes.IsThemedOS && XPThemes.IsThemeActive && XPThemes.IsAppThemed && ThemedBorder)
			{
				//Paint border on top and bottom margin.
				for (int iIndex = 0; iIndex < 4; iIndex++)
					tcd.DrawThemeBackground(g, 1, 1, rctBorderInsideDP, rects[iIndex]);
			}
			else
			{
				for (int iIndex = 0; iIndex < 4; iIndex++)
				{
					g.FillRectangle(backBrush, rects[iIndex]);
				}			
 
				//Following code drawn borders in their respective positions.
				if (this.BorderSides != (Border3DSide.Left|Border3DSide.Top|Border3DSide.Right|Border3DSide.Bottom|Border3DSide.Middle))
				{
					if (this.BorderSides !=  Border3DSide.Middle)
					{
						this.cd.DrawBorder(g, rctBorderInsideDP, borderStyle, this.border3DStyle, this.borderSingle, this.borderColor, this.BorderSides);
					}
				}
				else
				{ 
					this.cd.DrawBorder(g, rctBorderInsideDP, borderStyle, this.border3DStyle, this.borderSingle, this.borderColor);
				}
			}
			// The returned region is the window rectangle shrunk by the border width on every
			// side; for example a 100x50 window at (10,10) with a 2 pixel border yields
			// (12,12)-(108,58).
			return NativeMethods.CreateRectRgn(windowRectInScreen.Left + borderStylePenWidth,
				windowRectInScreen.Top + borderStylePenWidth,
				windowRectInScreen.Right - borderStylePenWidth,
				windowRectInScreen.Bottom - borderStylePenWidth);
		}

		/// <summary>
		/// Overridden to support NC painting.
		/// </summary>
		/// <param name="m"><see cref="Message"/> to be processed.</param>
		protected override void WndProc(ref Message m) 
		{
			// The region from the previous WM_NCPAINT is freed at the start of every message, so
			// it lives only until the next message arrives.
			if (this.cachedRgn != IntPtr.Zero)
			{
				NativeMethods.DeleteObject(this.cachedRgn);
				this.cachedRgn = IntPtr.Zero;
			}
 
			if (m.Msg == (int)Syncfusion.Runtime.InteropServices.Msg.WM_NCPAINT_INVALIDATE)
				InvalidateWindow();
            
			if (m.Msg == (int)Syncfusion.Runtime.InteropServices.Msg.WM_NCPAINT) 
			{ 
				// The region is kept so it can be freed on the next message; overwriting it
				// without the deletion above would leak a GDI region.
				this.cachedRgn = DrawingUtils.NCPaintHelper(this, this, ref m);
			}

			if (m.Msg == (int)Syncfusion.Runtime.InteropServices.Msg.WM_CONTEXTMENU) 
			{
				int lParam = (int)m.LParam;
				// An lParam of -1 means the menu was requested from the keyboard, not by a mouse
				// click.
				if (lParam == -1)
				{
					//This takes care of the scenario where a context menu is invoked from the keyboard.
					//The menu is then displayed at the position given by the
					//GetMenuPositionForKeyboardInvoke() method
					if (WmContextMenuByKey(ref m))
						return;
				}
				else
                    if (IsDraggedPastMouseDownPoint(PointToClient(Control.MousePosition)))
						return;
			}
			base.WndProc(ref m);
		}
        
		Point IProvideCustomContextMenuPositionalInformation.GetMenuPositionForKeyboardInvoke()
		{
			if (this.SelectedNode != null)
			{
				Rectangle textBounds = SelectedNode.TextBounds;
				return new Point(textBounds.X, textBounds.Y + textBounds.Height / 2);
			}
			return new Point(0, 0);
		}

		private bool WmContextMenuByKey(ref Message m)
		{
			if (this.ContextMenu != null && SelectedNode != null)
			{
				Point location = ((IProvideCustomContextMenuPositionalInformation)this).GetMenuPositionForKeyboardInvoke();
				// RMouseDownNode is set only while the menu is shown so menu handlers can read the
				// target node, then cleared.
				RMouseDownNode = SelectedNode;
				this.ContextMenu.Show(this, location);
				RMouseDownNode = null;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Overridden by derived classes to raise a ThemeChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnThemeChanged( EventArgs e ) 
		{
			// Fire Event
			if ( dl != null )
				dl( this, e );
		}

		/// <summary>
		/// Overridden by derived classes to when the control's BorderStyle property changes.
		/// </summary>
		protected virtual void OnBorderStyleChanged() 
		{
			// Fire Event
			if ( cw != null )
				cw( this, EventArgs.Empty );
		}

		/// <summary>
		/// Overridden by derived classes to raise a Border3DStyleChanged event.
		/// </summary>
		protected virtual void OnBorder3DStyleChanged() 
		{
			// Fire Event
			if ( cz != null )
				cz( this, EventArgs.Empty );
		}

		/// <summary>
		/// Overridden by derived classes to raise a BorderSingleChanged event.
		/// </summary>
		protected virtual void OnBorderSingleChanged() 
		{
			// Fire Event
			if ( da != null )
				da( this, EventArgs.Empty );
		}

		/// <summary>
		/// Overridden by derived classes to raise a BorderColorChanged event.
		/// </summary>
		protected virtual void OnBorderColorChanged() 
		{
			// Fire Event
			if ( dd != null )
				dd( this, EventArgs.Empty );
		}

		/// <summary>
		/// Overridden by derived classes to raise a GradientBackgroundChanged event.
		/// </summary>
		protected virtual void OnGradientBackgroundChanged() 
		{
			// Fire Event
			if ( df != null )
				df( this, EventArgs.Empty );
		}

		/// <summary>
		/// Overridden by derived classes to raise a VerticalGradientChanged event.
		/// </summary>
		protected virtual void OnVerticalGradientChanged() 
		{
			// Fire Event
			if ( dg != null )
				dg( this, EventArgs.Empty );
		}

		/// <summary>
		/// Overridden by derived classes to raise a GradientColorChanged event.
		/// </summary>
		protected virtual void OnGradientColorsChanged() 
		{
			// Fire Event
			if ( dj != null )
				dj( this, EventArgs.Empty );
		}

		/// <summary>
		/// Overridden by derived classes to raise a BorderSidesChanged event.
		/// </summary>
		protected virtual void OnBorderSidesChanged() 
		{
			// Fire Event
			if ( dk != null )
				dk( this, EventArgs.Empty );
		}

		/// <summary>
		/// Indicates if the theme's background is ignored and the BackgroundColor is drawn
		/// even when themes are enabled.
		/// </summary>
		[
		DefaultValue( false ),
		Category( "Appearance" ),
		Description( "This will ignore the theme's background color and draw the BackgroundColor when ThemesEnabled is true.")
		] 
		public bool IgnoreThemeBackground
		{
			get
			{
				return this.ignoreThemeBackground;
			}
			set
			{
				if ( this.ignoreThemeBackground != value ) 
				{
					this.ignoreThemeBackground = value;
					this.Invalidate();
				}
			}
		}
        
		internal bool ThemedBorder
		{
			get
			{
				return this.themedBorder;
			}
			set
			{
				this.themedBorder = value;
			}
		}

		/// <summary>
		/// Overridden. See <see cref="ScrollControl"/>.
		/// </summary>
		protected override CreateParams CreateParams 
		{
			get 
			{
				CreateParams cp = base.CreateParams;
				// Sets a window extended style and clears the client-edge and border bits before
				// choosing exactly one of them below.
				cp.ExStyle |= 0x00010000;
				cp.ExStyle &= ~0x200;
				cp.Style &= ~0x00800000;

				BorderStyle bsStyle = this.borderStyle;
				// With an active theme and a themed border, a 3D border is requested from the
				// window as a single-line border so the non-client area stays one pixel wide,
				// matching NonClientPaint. Mono's Control constructor asks for CreateParams before
				// this constructor has made the styles, so the theme tests come first.
				if (bsStyle == BorderStyle.Fixed3D && XPThemes.IsThemedOS && XPThemes.IsThemeActive && XPThemes.IsAppThemed && this.ThemesEnabled && this.themedBorder)
				{
					bsStyle = BorderStyle.FixedSingle;
				}

				switch (bsStyle)
				{
						case BorderStyle.Fixed3D:
						cp.ExStyle |= 0x00000200;
						break;
						case BorderStyle.FixedSingle:
						cp.Style |= 0x00800000;
						break;
				}

				// These style bits are added on every handle creation regardless of border style.
				cp.Style |= 0x00002000 | 0x00000002 | 0x00010000;

			return cp;    
			}
		}

		/// <summary>
		/// Indicates if the control is drawn in themes-mode.
		/// </summary>
		[
		Category( "Appearance" ),
		Description( "Indicates if the control is drawn themed." )		
		]
		public bool ThemesEnabled 
		{
			get
			{
				return this.StandardStyle.ThemesEnabled;
			}
			set
			{ 
				this.StandardStyle.ThemesEnabled = value;
				// The handle is recreated because CreateParams reads ThemesEnabled to pick the
				// window border style.
				RecreateHandle();
				Root.RecalculateAllDimensions();
				this.Invalidate();
			}
		}

		private void ResetThemesEnabled() 
		{
			this.StandardStyle.ResetThemesEnabled();
		}

		private bool ShouldSerializeThemesEnabled() 
		{
			return this.StandardStyle.ShouldSerializeThemesEnabled();
		}

		/// <summary>
		/// Indicates the border sides of the control.
		/// </summary>
		[
		DefaultValue( Border3DSide.All ),
		Category( "Appearance" ),
		Description( "Indicates the border sides of the control." )
		]
		public Border3DSide BorderSides 
		{
			get 
			{
				return this.borderSides;
			}
			set 
			{
				if ( this.borderSides != value ) 
				{
					this.borderSides = value;
					this.OnBorderSidesChanged();
					this.InvalidateWindow();
				}
			}
		}

		/// <summary>
		/// Indicates the background color of the control. Can also set the BackgroundColor. 
		/// Setting both the 
		/// properties in succession might override one with the previous. Hence, set it as part of the BackgroundColor.
		/// </summary>
		[
		Category( "Appearance" ),
		Description( "Lets you set the background color, gradient, etc." ),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )
		]
		public BrushInfo BackgroundColor 
		{
			get
			{
				return this.bgBrush;
			}
			set
			{
				if ( this.bgBrush != value ) 
				{
					this.bgBrush = value;
					
					// A vertical gradient spans the whole client area, so scrolling by copying
					// pixels would shift the gradient; window scrolling is disabled for it.
					if ( IsVerticalGradient )
						DisableScrollWindow = true;
					else
						DisableScrollWindow = false;

					Invalidate();
				}
			}
		}

		private void ResetBackgroundColor() 
		{
			this.BackgroundColor = BrushInfo.Empty;
		}
        
		private bool ShouldSerializeBackgroundColor() 
		{
			// An empty brush is the default and is not written to the designer file.
			if (this.bgBrush == BrushInfo.Empty)
				return false;
			return true;
		}

		/// <summary>
		/// Indicates the color of the 2D border.
		/// </summary>
		[
		Category( "Appearance" ),
		Description( "Indicates the color of the 2D border." )
		]
		public Color BorderColor 
		{
			get 
			{
				return this.borderColor;
			}
			set 
			{
				if ( this.borderColor != value ) 
				{
					this.borderColor = value;
					this.OnBorderColorChanged();
					this.InvalidateWindow();
				}
			}
		}

		/// <summary>
		/// Indicates the 2D border style.
		/// </summary>
		[
		DefaultValue( ButtonBorderStyle.Solid ),
		Category( "Appearance" ),
		Description( "Indicates the 2D border style." )
		]
		public ButtonBorderStyle BorderSingle
		{
			get 
			{
				return this.borderSingle;
			}
			set 
			{
				if ( this.borderSingle != value ) 
				{
					this.borderSingle = value;
					this.OnBorderSingleChanged();
					this.InvalidateWindow();
				}
			}
		}

		/// <summary>
		/// Indicates the border style of the control.
		/// </summary>
		[Description("Indicates the border style of the control.")]
		[DefaultValue( BorderStyle.Fixed3D )]
		public new BorderStyle BorderStyle 
		{
			get 
			{
				return this.borderStyle;
			}
			set 
			{
				// The base border is reset first so the change below is always applied to the base
				// control.
				base.BorderStyle = BorderStyle.None;
                
				if ( this.borderStyle != value ) 
				{
					BorderStyle bsStyle = value;
					// FixedSingle is stored as given but passed to the base as Fixed3D;
					// CreateParams decides the real window style from the stored value.
					if (value == BorderStyle.FixedSingle)
						bsStyle = BorderStyle.Fixed3D;
					base.BorderStyle = bsStyle;
					this.borderStyle = value;
					this.UpdateStyles();
					this.InvalidateWindow();
					OnBorderStyleChanged();
				}
			}
		}

		/// <summary>
		/// Indicates the style of the 3D border.
		/// </summary>
		[
		DefaultValue( Border3DStyle.Sunken ),
		Category( "Appearance" ),
		Description( "Indicates the style of the 3D border." )
		]
		public Border3DStyle Border3DStyle 
		{
			get 
			{
				return this.border3DStyle;
			}
			set 
			{
				if ( this.border3DStyle != value ) 
				{
					this.border3DStyle = value;
					this.OnBorder3DStyleChanged();
					this.InvalidateWindow();
				}
			}
		}

		/// <summary>
		/// Overridden. See <see cref="Control"/>.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent) 
		{
			// For some reason Windows XP does not seem do take the 
			// application visual manager into consideration, there for we have
			// to use the traditional method of drawing the background if user's
			// enabled our visual manager and disabled XP theming using the 
			// XPThemes API.
			bool paintedBackground = false;
			if (this.ThemesEnabled && XPThemes.IsThemedOS && XPThemes.IsThemeActive && !this.ignoreThemeBackground) 
			{
				int left = pevent.ClipRectangle.Left;
				int top = pevent.ClipRectangle.Top;
				int width = pevent.ClipRectangle.Width;
				int height = pevent.ClipRectangle.Height;
				// Children are only searched when the clip is a partial area of the client; a full
				// repaint skips that search.
				if (left != 0 || top != 0 || width != this.ClientRectangle.Width || height != this.ClientRectangle.Height) {
					paintedBackground = this.PaintChildrenBackground(pevent.Graphics, this, pevent.ClipRectangle);
				}
				// The background counts as painted whenever themes are on, whatever
				// PaintChildrenBackground returned, so the base background is never drawn in
				// themed mode.
				paintedBackground = true;
			}
			if (!paintedBackground) 
			{
				base.OnPaintBackground(pevent);
			}                      
		}

		/// <summary>
		/// Draws the background according to current theme.
		/// </summary>
		/// <param name="graphics">The graphics surface</param>
		/// <param name="rect">The rectangle to draw into</param>
		/// <param name="clip">The clip region</param>
		[DocumentationExcludeAttribute]
		protected virtual void ThemedPaintBackground(Graphics graphics, Rectangle rect, Rectangle clip) {
			this.tcd.DrawThemeBackground(graphics, 1, this.Enabled ? 1 : 4, rect, clip);           
		}

		/// <summary>
		/// Finds the deepest child whose bounds, in this control's client coordinates, contain the
		/// whole clip and paints the theme background in that child's coordinates; returns false if
		/// no child contains the clip.
		/// </summary>
		private bool PaintChildrenBackground(Graphics graphics, Control control, Rectangle clipRect) 
		{
			foreach (Control c in control.Controls) 
			{
				Rectangle controlBounds = new Rectangle(c.Location, c.Size);
				// Bounds are taken through screen coordinates because children of children are
				// positioned relative to their own parent.
				controlBounds = c.Parent.RectangleToScreen(controlBounds);
				controlBounds = this.RectangleToClient(controlBounds);

				if (controlBounds.Contains(clipRect)) 
				{
					if (this.PaintChildrenBackground(graphics, c, clipRect))
						return true;
					/* need to create bounds relative to the child's coordinates */
					Rectangle rect = this.ClientRectangle;
					rect = this.RectangleToScreen(rect);
					rect = c.RectangleToClient(rect);
					clipRect = this.RectangleToScreen(clipRect);
					clipRect = c.RectangleToClient(clipRect);
					this.ThemedPaintBackground(graphics, rect, clipRect);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Indicates if the gradient style is vertical on the control's background.
		/// </summary>
		private bool IsVerticalGradient
		{
			get
			{
				if ( this.bgBrush != null &&
					this.bgBrush.Style == BrushStyle.Gradient &&
					this.bgBrush.GradientStyle == GradientStyle.Vertical )
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Indicates if the gradient style is horizontal on the control's background.
		/// </summary>
		private bool IsHorizontalGradient
		{
			get
			{
				if ( this.bgBrush != null &&
					this.bgBrush.Style == BrushStyle.Gradient &&
					this.bgBrush.GradientStyle == GradientStyle.Horizontal )
					return true;
				else
					return false;
			}
		}

		/// <summary>
		///This is where the background is drawn
		/// </summary>
		/// <param name="e"></param>
		[DocumentationExcludeAttribute]
		protected virtual void DrawBackground( PaintEventArgs e ) 
		{
			if (this.ClientRectangle.Height <= 0 ||
				this.ClientRectangle.Width <= 0)
			{
				return;
			}

			Rectangle clientRect = this.ClientRectangle;
			
			if (this.ThemesEnabled && XPThemes.IsThemedOS && XPThemes.IsThemeActive 
				&& XPThemes.IsAppThemed && !this.IgnoreThemeBackground) 
			{
				this.tcd.DrawThemeBackground(e.Graphics, 1, this.Enabled ? 1 : 4, 
					new Rectangle(-2, -2, (this.ClientRectangle.Width + 4), this.Height + 4));
			}
			else if (this.BackgroundColor != BrushInfo.Empty) 
			{
				if ( this.IsHorizontalGradient ) 
				{
						// A horizontal gradient is laid over the full scrollable width and shifted
						// by the scroll position, so the gradient moves with the content instead
						// of staying fixed to the view.
						int startXPos = this.HScroll ? -this.HScrollPos : 0;
						int startYPos = 0;
						int width = this.HScroll ? 
							(this.HScrollBar.Maximum + SystemInformation.VerticalScrollBarWidth) : this.ClientRectangle.Width;
						int height = clientRect.Height;
						clientRect = new Rectangle(startXPos, startYPos, width, height);
				}
				BrushPaint.FillRectangle(e.Graphics, clientRect, this.BackgroundColor);
                        
			}                      
		}

		private void GradientPanel_BackColorChanged(object sender, EventArgs e) 
		{
			// The border fill brush must follow BackColor because NonClientPaint fills the border
			// strips with it.
			if(backBrush != null)
				backBrush.Dispose();
			backBrush = new SolidBrush(this.BackColor);
			InvalidateWindow();    
		}

		/// <summary>
		/// Sends messages to paint the control (on WM_NCPAINT)
		/// </summary>
		private void InvalidateWindow() 
		{
			// The Frame flag makes Windows send WM_NCPAINT too, so border changes are repainted
			// along with the client area.
			NativeMethods.RedrawWindow(this.Handle, IntPtr.Zero, IntPtr.Zero, 
				(uint)(Syncfusion.Runtime.InteropServices.RedrawWindowFlags.Invalidate | Syncfusion.Runtime.InteropServices.RedrawWindowFlags.UpdateNow | Syncfusion.Runtime.InteropServices.RedrawWindowFlags.Frame));
		}

		#region Fields
		


		ItemDragEventHandler dm;
		TreeNodeAdvCancelableEditEventHandler dn;
		TreeNodeAdvCancelableEditEventHandler dq;
		TreeNodeAdvEditEventHandler dr;
		TreeViewAdvBeforeEditEventHandler dt;
		TreeNodeAdvPaintEventHandler du;
		TreeNodeAdvPaintEventHandler dv;
		TreeNodeAdvPaintBackgroundEventHandler dw;
		TreeNodeAdvBeforeSelectEventHandler dz;
		TreeViewAdvBeforeCheckEventHandler ea;
		EventHandler eb;
		TreeNodeAdvEventHandler ec;
		TreeNodeAdvEventHandler ed;
		TreeViewAdvCancelableNodeEventHandler ee;
		TreeViewAdvCancelableNodeEventHandler ef;
		TreeViewAdvNodeEventHandler eg;
		TreeViewAdvNodeEventHandler eh;

		/// <summary>
		/// Occurs when the user begins dragging an item.
		/// </summary>
		[Category("Action"), 
		Description("Occurs when the user begins dragging an item.")]
		public event ItemDragEventHandler ItemDrag
		{
			add
			{
				dm = (ItemDragEventHandler) Delegate.Combine(dm, value);
			}
			remove
			{
				dm = (ItemDragEventHandler) Delegate.Remove(dm, value);
			}	
		}
		
		/// <summary>
		/// A notification to the TreeView that the selected text is to be edited.
		/// </summary>
		/// <param name="node">The node that the user is editing.</param>
		public void BeginEdit( TreeNodeAdv node )
		{
			if(node != null && node.TreeView == this)
			{
				// The node becomes active only if selection was not cancelled by BeforeSelect;
				// editing starts only if it ended up active.
				if(SetSelectedNode(node, selectedNodes, TreeViewAdvAction.Unknown))
				{
					this.ActiveNode = node;
					this.selectionBaseNode = node;
				}
				if(ActiveNode == node)
					BeginEdit();
			}
		}

		/// <summary>
		/// Notification to the underlying object to handle a label edit.
		/// </summary>
		public virtual void BeginEdit()
		{
			if(ActiveNode == null)
				return;

			// Pending paints are flushed first so TextBounds used for the editor position are
			// current.
			Update();

			SetSelectedNode(ActiveNode, selectedNodes, TreeViewAdvAction.Unknown);
			// BeforeSelect can cancel the selection; editing then does not start.
			if(SelectedNode != ActiveNode)
				return;

			TreeNodeAdvBeforeEditEventArgs e = new TreeNodeAdvBeforeEditEventArgs(activeNode, labelEditor);
			OnBeforeEdit(e);
			if(e.Cancel)
				return;

			Rectangle r = activeNode.TextBounds;
			// Editor width is kept at least 50 pixels so empty or short labels can still be typed
			// into.
			if(r.Width < 50)					//Maintain a min width for editing
				r.Width = 50;
			labelEditor.Bounds = r;
			ShowEditor();

		}

		private void ShowEditor()
		{
			// The old text is stored in Tag so a cancelled edit can restore it.
			labelEditor.Tag = activeNode.Text;
			labelEditor.Font = activeNode.Font;
			labelEditor.Text = activeNode.Text;
			labelEditor.Visible = true;
			labelEditor.Focus();
			labelEditor.SelectAll();
		}


		/// <summary>
		/// Notification to the underlying object to handle a cancel or accomplish it by 
		/// adopting the new label to the earlier one, into effect.
		/// </summary>
		/// <param name="cancel">
		/// <list type="table|bullet|ordered|definition">
		/// <item>
		///0 Indicates that the label was edited by the user else, if the new string is empty
		/// </item>
		/// <item>
		///1 Old label will be retained and no change will take place to the underlying layer
		/// </item>
		/// </list>
		/// </param>
		public virtual void EndEdit( bool cancel )
		{
			if(!IsEditing)
				return;
			
			bool continueEditing = false;
			if(!cancel)
			{
                TreeNodeAdvCancelableEditEventArgs e = 
					new TreeNodeAdvCancelableEditEventArgs(activeNode, labelEditor.Text);
				OnNodeEditorValidating(e);
				// A validating handler may cancel; ContinueEditing is only honoured when
				// cancelling, and then the editor is shown again with the old text.
				cancel = e.Cancel;
				if(cancel)
					continueEditing = e.ContinueEditing;
			}
			if(cancel)
				activeNode.Text = (string)labelEditor.Tag;			//Set it back to the old one
			else
				activeNode.Text = labelEditor.Text;

			if(!continueEditing)
			{
				HideEditor();
				Focus();
			}
			else
				ShowEditor();

			// NodeEditorValidated fires only for an accepted edit, after the editor has been
			// hidden or reshown.
			if(!cancel)
				OnNodeEditorValidated(new TreeNodeAdvEditEventArgs(activeNode, activeNode.Text));
		}

		/// <summary>
		/// Ends the label edit, applying the new label.
		/// </summary>
		public void EndEdit()
		{
			EndEdit(false);
		}

		private bool ignoreLeave = false;

		private void labelEditor_Leave(object sender, EventArgs e)
		{
			if(!ignoreLeave)
				EndEdit();
		}

		private void HideEditor()
		{
			// Hiding the focused editor raises Leave, which would call EndEdit again; the flag
			// blocks that re-entry.
			ignoreLeave = true;
			labelEditor.Hide(); 
			ignoreLeave = false;
		}

        /// <summary>
/// This event is fired by TreeViewAdv on the TextChanged event of the text editor associated with it.
/// </summary>
        [Category("Editor Action"), 
		Description("Occurs for each TextChanged event in the node editor control.")]
		public event TreeNodeAdvCancelableEditEventHandler NodeEditorValidateString
		{
			add
			{
				dn = (TreeNodeAdvCancelableEditEventHandler) Delegate.Combine(dn, value);
			}
			remove
			{
				dn = (TreeNodeAdvCancelableEditEventHandler) Delegate.Remove(dn, value);
			}	
		}
		
		/// <summary>
        /// This event is fired by TreeViewAdv after the user has edited the node's text in the edit-box.
		/// </summary>
        [Category("Editor Action"), 
		Description("Lets you validate the new node label entered by the user.")]
		public event TreeNodeAdvCancelableEditEventHandler NodeEditorValidating
		{
			add
			{
				dq = (TreeNodeAdvCancelableEditEventHandler) Delegate.Combine(dq, value);
			}
			remove
			{
				dq = (TreeNodeAdvCancelableEditEventHandler) Delegate.Remove(dq, value);
			}	
		}
		
		/// <summary>
        /// This event is fired by TreeViewAdv after the user has edited the node's text in the edit-box.
		/// </summary>
        [Category("Editor Action"), 
		Description("Notifies that a new label has been provided for a node by the user.")]
		public event TreeNodeAdvEditEventHandler NodeEditorValidated
		{
			add
			{
				dr = (TreeNodeAdvEditEventHandler) Delegate.Combine(dr, value);
			}
			remove
			{
				dr = (TreeNodeAdvEditEventHandler) Delegate.Remove(dr, value);
			}	
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnNodeEditorValidateString(TreeNodeAdvCancelableEditEventArgs e)
		{
			if(dn != null)
				dn(this, e);	
		}
		
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnNodeEditorValidating(TreeNodeAdvCancelableEditEventArgs e)
		{
			if(dq != null)
				dq(this, e);	

		}
		
		/// <summary>
		/// This will be called internally when the NodeValidated event is fired
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnNodeEditorValidated(TreeNodeAdvEditEventArgs e)
		{
			if(dr != null)
				dr(this, e);	

		}

		/// <summary>
		/// This event is fired by TreeViewAdv when a node is entering into edit mode.
		/// </summary>
		[Category("Editor Action"), 
		Description("Occurs before a node gets into edit mode.")]
		public event TreeViewAdvBeforeEditEventHandler BeforeEdit
		{
			add
			{
				dt = (TreeViewAdvBeforeEditEventHandler) Delegate.Combine(dt, value);
			}
			remove
			{
				dt = (TreeViewAdvBeforeEditEventHandler) Delegate.Remove(dt, value);
			}	
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeEdit(TreeNodeAdvBeforeEditEventArgs e)
		{
			if(dt != null)
				dt(this, e);	
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e">A ItemDragEventArgs that contains the event data.</param>
		protected virtual void OnItemDrag(ItemDragEventArgs e)
		{
			if(dm != null)
				dm(this, e);	
		}

		/// <summary>
		/// This is where you let the Control's visual elements to be modified by users. This event 
		/// is fired before the BackGround is painted
		/// </summary>
		[Category("Appearance")]
		public event TreeNodeAdvPaintEventHandler BeforeNodePaint
		{
			add
			{
				du = (TreeNodeAdvPaintEventHandler) Delegate.Combine(du, value);
			}
			remove
			{
				du = (TreeNodeAdvPaintEventHandler) Delegate.Remove(du, value);
			}	
		}
		
		/// <summary>
		/// This is where you let the Control's visual elements to be modified by users. This event 
		/// is fired after the BackGround is painted
		/// </summary>
		[Category("Appearance")]
		public event TreeNodeAdvPaintEventHandler AfterNodePaint
		{
			add
			{
				dv = (TreeNodeAdvPaintEventHandler) Delegate.Combine(dv, value);
			}
			remove
			{
				dv = (TreeNodeAdvPaintEventHandler) Delegate.Remove(dv, value);
			}	
		}

		/// <summary>
		/// This event is fired before any node background painting takes place. This can be used for additional 
		/// functions or for painting background using users own methods.
		/// Make appropriate OwnerDrawNodesBackground selections before using this.
		/// </summary>
		[Category("Appearance")]
		public event TreeNodeAdvPaintBackgroundEventHandler NodeBackgroundPaint
		{
			add
			{
				dw = (TreeNodeAdvPaintBackgroundEventHandler) Delegate.Combine(dw, value);
			}
			remove
			{
				dw = (TreeNodeAdvPaintBackgroundEventHandler) Delegate.Remove(dw, value);
			}	

		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnNodeBackgroundPaint(TreeNodeAdvPaintBackgroundEventArgs e)
		{
			if(dw != null)
				dw(this, e);	
		}
		
		/// <summary>
		/// Occurs when the tree selection is changing.
		/// </summary>
		[Category("Action")]
		public event TreeNodeAdvBeforeSelectEventHandler BeforeSelect
		{
			add
			{
				dz = (TreeNodeAdvBeforeSelectEventHandler) Delegate.Combine(dz, value);
			}
			remove
			{
				dz = (TreeNodeAdvBeforeSelectEventHandler) Delegate.Remove(dz, value);
			}	
		}

		/// <summary>
		/// Occurs when the node about to be checked.
		/// </summary>
		[Category("Action")]
		public event TreeViewAdvBeforeCheckEventHandler BeforeCheck
		{
			add
			{
				ea = (TreeViewAdvBeforeCheckEventHandler) Delegate.Combine(ea, value);
			}
			remove
			{
				ea = (TreeViewAdvBeforeCheckEventHandler) Delegate.Remove(ea, value);
			}	
		}
		/// <summary>
		/// Occurs after the selection of the node by the user.
		/// </summary>
		[Category("Action")]
		public event EventHandler AfterSelect
		{
			add
			{
				eb = (EventHandler) Delegate.Combine(eb, value);
			}
			remove
			{
				eb = (EventHandler) Delegate.Remove(eb, value);
			}	
		}

		/// <summary>
		/// Occurs after the checking of the node by the user.
		/// </summary>
		[Category("Action")]
		public event TreeNodeAdvEventHandler AfterCheck
		{
			add
			{
				ec = (TreeNodeAdvEventHandler) Delegate.Combine(ec, value);
			}
			remove
			{
				ec = (TreeNodeAdvEventHandler) Delegate.Remove(ec, value);
			}	
		}

		/// <summary>
		/// Occurs after the check state changed after checking and unchecking(optional) interactively of the node by the user.
		/// </summary>
		[Category("Action")]
		public event TreeNodeAdvEventHandler AfterInteractiveChecks
		{
			add
			{
				ed = (TreeNodeAdvEventHandler) Delegate.Combine(ed, value);
			}
			remove
			{
				ed = (TreeNodeAdvEventHandler) Delegate.Remove(ed, value);
			}	
		}

		/// <summary>
		/// Occurs before a node is expanded. The expansion can be cancelled and
		/// child nodes can be added prior to its expansion.
		/// </summary>
		[Category("Action")]
		public event TreeViewAdvCancelableNodeEventHandler BeforeExpand
		{
			add
			{
				ee = (TreeViewAdvCancelableNodeEventHandler) Delegate.Combine(ee, value);
			}
			remove
			{
				ee = (TreeViewAdvCancelableNodeEventHandler) Delegate.Remove(ee, value);
			}	
		}

		/// <summary>
		/// Occurs before a node is collapsed. The collapse can be cancelled.
		/// </summary>
		[Category("Action")]
		public event TreeViewAdvCancelableNodeEventHandler BeforeCollapse
		{
			add
			{
				ef = (TreeViewAdvCancelableNodeEventHandler) Delegate.Combine(ef, value);
			}
			remove
			{
				ef = (TreeViewAdvCancelableNodeEventHandler) Delegate.Remove(ef, value);
			}	
		}

		/// <summary>
		/// Occurs after a node is expanded.
		/// </summary>
		[Category("Action")]
		public event TreeViewAdvNodeEventHandler AfterExpand
		{
			add
			{
				eg = (TreeViewAdvNodeEventHandler) Delegate.Combine(eg, value);
			}
			remove
			{
				eg = (TreeViewAdvNodeEventHandler) Delegate.Remove(eg, value);
			}	
		}

		/// <summary>
		/// Occurs after a node is collapsed.
		/// </summary>
		[Category("Action")]
		public event TreeViewAdvNodeEventHandler AfterCollapse
		{
			add
			{
				eh = (TreeViewAdvNodeEventHandler) Delegate.Combine(eh, value);
			}
			remove
			{
				eh = (TreeViewAdvNodeEventHandler) Delegate.Remove(eh, value);
			}	
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e">A TreeNodeAdvPaintEventArgs that contains the event data.</param>
		protected virtual void OnBeforeNodePaint(TreeNodeAdvPaintEventArgs e)
		{
			if(du != null)
				du(this, e);	
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e">A TreeNodeAdvPaintEventArgs that contains the event data.</param>
		protected virtual void OnAfterNodePaint(TreeNodeAdvPaintEventArgs e)
		{
			if(dv != null)
				dv(this, e);	
		}
		
		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e">A TreeViewAdvCancelableNodeEventArgs that contains the event data.</param>
		protected virtual void OnBeforeExpand(TreeViewAdvCancelableNodeEventArgs e)
		{
			if(ee != null)
				ee(this, e);
		}

		/// <summary>
		/// For internal use. This fires the BeforeCollapse event.
		/// </summary>
		/// <param name="e">A TreeViewAdvCancelableNodeEventArgs that contains the event data.</param>
		protected virtual void OnBeforeCollapse(TreeViewAdvCancelableNodeEventArgs e)
		{
			if(ef != null)
				ef(this, e);
		}

		/// <summary>
		/// For internal use. This fires the AfterExpand event.
		/// </summary>
		/// <param name="e">A TreeViewAdvNodeEventArgs that contains the event data.</param>
		protected virtual void OnAfterExpand(TreeViewAdvNodeEventArgs e)
		{
			// Scroll position is checked before listeners run so they see a view with no empty
			// space below the last node.
			ValidateScrollPosition();
			if(eg != null)
				eg(this, e);
		}

		/// <summary>
		/// For internal use. This fires the AfterCollapse event.
		/// </summary>
		/// <param name="e">A TreeViewAdvNodeEventArgs that contains the event data.</param>
		protected virtual void OnAfterCollapse(TreeViewAdvNodeEventArgs e)
		{
			ValidateScrollPosition();
			if(eh != null)
				eh(this, e);
		}

		/// <summary>
		/// For internal use only. 
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnAfterSelect(EventArgs e)
		{
			if(eb != null)
				eb(this, e);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnAfterCheck(TreeNodeAdvEventArgs e)
		{
			if(ec != null)
				ec(this, e);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnAfterInteractiveChecks(TreeNodeAdvEventArgs e)
		{
			if(ed != null)
				ed(this, e);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeSelect(TreeViewAdvCancelableSelectionEventArgs e)
		{
			if(dz != null)
				dz(this, e);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnBeforeCheck(TreeNodeAdvBeforeCheckEventArgs e)
		{
			if(ea != null)
				ea(this, e);
		}

		/// <summary>
		/// Specifies if a semi-transaprent image of the selected nodes should be drawn beside the cursor
		/// during drag and drop.
		/// </summary>
		[
		DefaultValue(true),
		Category("Appearance"),
		Description("Specifies whether a semi-transaprent image of the selected nodes should be drawn beside the cursor during drag and drop.")
		]
		public virtual bool ShowDragNodeCue
		{
			get
			{
				return showDragNodeCue;
			}
			set
			{
				showDragNodeCue = value;
			}
		}

		private TreeNodeAdv activeNode = null;
		/// <summary>
		/// Used by the designers. CurrentNode contains the actual active node. ActiveNode Contains the 
		/// node that becomes active when the control looses or gains focus or when the user chooses a new 
		/// Active node.  
		/// </summary>
		internal TreeNodeAdv ActiveNode
		{
			get { return this.activeNode; }
			set 
			{ 
				if(this.activeNode != value)
				{
					activeNode = value;
					Invalidate();
				}
			}
		}

		/// <summary>
        /// The helptext control of the TreeViewAdv.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance"), Description("The helptext control of the TreeViewAdv.")]
		public virtual ToolTipAdv HelpTextControl
		{
			get
			{
				return helpText;
			}
		}

		/// <summary>
        /// The tooltip control of the TreeViewAdv.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance"), Description("The tooltip control of the TreeViewAdv.")]
		public virtual ToolTipAdv ToolTipControl
		{
			get
			{
				return toolTip;
			}
		}

		private Color selectedNodeForeColor = SystemColors.HighlightText;
		/// <summary>
		/// Indicates the  text color of the selected node.
		/// </summary>
		[Category("Appearance"), Description("Indicates the  text color of the selected node.")]
		public virtual System.Drawing.Color SelectedNodeForeColor
		{
			get
			{
				return this.selectedNodeForeColor;
			}
			set
			{
				this.selectedNodeForeColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates if the SelectedNodeForeColor has to be serialized.
		/// </summary>
		/// <returns>True if the SelectedNodeForeColor has to be serialized.</returns>
		[DocumentationExcludeAttribute]
		protected bool ShouldSerializeSelectedNodeForeColor()
		{
			return this.selectedNodeForeColor != SystemColors.HighlightText;
		}
        
		/// <summary>
		/// Resets the SelectedNodeForeColor to the default value.
		/// </summary>
		[DocumentationExcludeAttribute]
		protected void ResetSelectedNodeForeColor()
		{
			SelectedNodeForeColor = SystemColors.HighlightText;
		}

		private Color inactiveSelectedNodeForeColor = SystemColors.ControlText;
		/// <summary>
		/// Indicates the  text color of the selected node when not focused.
		/// </summary>
		[Category("Appearance"), Description("Indicates the  text color of the selected node when not focused.")]
		public virtual System.Drawing.Color InactiveSelectedNodeForeColor
		{
			get
			{
				return this.inactiveSelectedNodeForeColor;
			}
			set
			{
				this.inactiveSelectedNodeForeColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates if the InactiveSelectedNodeForeColor has to be serialized.
		/// </summary>
		/// <returns>True if the InactiveSelectedNodeForeColor has to be serialized.</returns>
		[DocumentationExcludeAttribute]
		protected bool ShouldSerializeInactiveSelectedNodeForeColor()
		{
			return this.inactiveSelectedNodeForeColor != SystemColors.ControlText;
		}
        
		/// <summary>
		/// Resets the InactiveSelectedNodeForeColor to the default value.
		/// </summary>
		[DocumentationExcludeAttribute]
		protected void ResetInactiveSelectedNodeForeColor()
		{
			InactiveSelectedNodeForeColor = SystemColors.ControlText;
		}

		BrushInfo selectedNodeBackground = new BrushInfo(SystemColors.Highlight);
		/// <summary>
		/// Indicates the background of the selected node.
		/// </summary>
		[Category("Appearance"), Description("Indicates the background of the selected node.")]
		public virtual BrushInfo SelectedNodeBackground
		{
			get
			{
				return this.selectedNodeBackground;
			}
			set
			{
				this.selectedNodeBackground = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates if the SelectedNodeBackground has to be serialized.
		/// </summary>
		/// <returns>True if the SelectedNodeBackground has to be serialized.</returns>
		[DocumentationExcludeAttribute]
		protected bool ShouldSerializeSelectedNodeBackground()
		{
			return !selectedNodeBackground.Equals(
				new BrushInfo(SystemColors.Highlight));
		}

		/// <summary>
		/// Resets the SelectedNodeBackground to the default value.
		/// </summary>
		[DocumentationExcludeAttribute]
		protected void ResetSelectedNodeBackground()
		{
			SelectedNodeBackground = 
				new BrushInfo(SystemColors.Highlight);
		}

		BrushInfo inactiveSelectedNodeBackground = new BrushInfo(SystemColors.Control);
		/// <summary>
		/// Indicates the background of the selected node when the control is not focused.
		/// </summary>
		[Category("Appearance"), Description("Indicates the background of the selected node when the control is not focused.")]
		public virtual BrushInfo InactiveSelectedNodeBackground
		{
			get
			{
				return this.inactiveSelectedNodeBackground;
			}
			set
			{
				this.inactiveSelectedNodeBackground = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates if the InactiveSelectedNodeBackground has to be serialized.
		/// </summary>
		/// <returns>True if the InactiveSelectedNodeBackground has to be serialized.</returns>
		[DocumentationExcludeAttribute]
		protected bool ShouldSerializeInactiveSelectedNodeBackground()
		{
			return !inactiveSelectedNodeBackground.Equals(
				new BrushInfo(SystemColors.Control));
		}

		/// <summary>
		/// Resets the InactiveSelectedNodeBackground to the default value.
		/// </summary>
		[DocumentationExcludeAttribute]
		protected void ResetInactiveSelectedNodeBackground()
		{
			InactiveSelectedNodeBackground = 
				new BrushInfo(SystemColors.Control);
		}

		private bool dragOnText = true;
		/// <summary>
		/// Indicates if the drag-drop operation will occur only if the node is dragged on the text area.
		/// </summary>
		[Category("Behavior"), DefaultValue(true), Description("Indicates if the drag-drop operation will occur only if the node is dragged on the text area.")]
		public virtual bool DragOnText
		{
			get
			{
				return this.dragOnText;
			}
			set
			{
				this.dragOnText = value;
			}
		}

		/// <summary>
		/// Indicates the index of the image in the ImageList with which to show a node's state.
		/// </summary>
		[Category("Appearance - Images"), 
		Description("Specifies the StateImageList index value of the image that is displayed when a tree node has no children."), 
		Localizable(true)]
		public virtual int NoChildrenImgIndex
		{
			get
			{
				return this.StandardStyle.NoChildrenImgIndex;
			}
			set
			{
				if( NoChildrenImgIndex != value)
				{
					this.StandardStyle.NoChildrenImgIndex = value;
					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Resets the NoChildrenImgIndex to the default value.
		/// </summary>
		public void ResetNoChildrenImgIndex()
		{
			this.StandardStyle.ResetNoChildrenImgIndex();
			Root.RecalculateAllDimensions();
			Invalidate();	
		}
		
		private bool ShouldSerializeNoChildrenImgIndex()
		{
			return this.StandardStyle.ShouldSerializeNoChildrenImgIndex();
		}

		/// <summary>
		/// Indicates the index of the image in the ImageList with which to show a node's state.
		/// </summary>
		[Category("Appearance - Images"), 
		Description("Specifies the StateImageList index value of the image that is displayed when a tree node is collapsed."), 
		Localizable(true)]
		public virtual int ClosedImgIndex
		{
			get
			{
				return this.StandardStyle.ClosedImgIndex;
			}
			set
			{
				if( ClosedImgIndex != value)
				{
					this.StandardStyle.ClosedImgIndex = value;
					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Resets the ClosedImgIndex to the default value.
		/// </summary>
		public void ResetClosedImgIndex()
		{
			this.StandardStyle.ResetClosedImgIndex();
			Root.RecalculateAllDimensions();
			Invalidate();	
		}
		
		private bool ShouldSerializeClosedImgIndex()
		{
			return this.StandardStyle.ShouldSerializeClosedImgIndex();
		}


		/// <summary>
		/// Indicates the index of the image in the ImageList with which to show a node's state.
		/// </summary>
		[Category("Appearance - Images"), 
		Description("Specifies the StateImageList index value of the image that is displayed when a tree node is expanded."), 
		Localizable(true)]
		public virtual int OpenImgIndex
		{
			get
			{
				return this.StandardStyle.OpenImgIndex;
			}
			set
			{
				if( this.OpenImgIndex != value)
				{
					this.StandardStyle.OpenImgIndex = value;
					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Resets the OpenImgIndex to the default value.
		/// </summary>
		public void ResetOpenImgIndex()
		{
			this.StandardStyle.ResetOpenImgIndex();
			Root.RecalculateAllDimensions();
			Invalidate();	
		}
		
		private bool ShouldSerializeOpenImgIndex()
		{
			return this.StandardStyle.ShouldSerializeOpenImgIndex();
		}

		private ImageList stateImageList = null;
		/// <summary>
		/// Indicates the imagelist that holds images to be drawn based the state of the node.
		/// </summary>
		[DefaultValue(null)]
		[Category("Appearance - Images"), Description("Indicates the imagelist that holds images to be drawn based the state of the node.")]
		public virtual ImageList StateImageList
		{
			get { return stateImageList; }
			set
			{
				if(stateImageList != value)
				{
					if(stateImageList != null)
						stateImageList.RecreateHandle -= new EventHandler(this.ImageList_HandleRecreated);
					
					stateImageList = value;
					
					if(stateImageList != null)
						stateImageList.RecreateHandle += new EventHandler(this.ImageList_HandleRecreated);
					
					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}
		private void ImageList_HandleRecreated(object sender, EventArgs e)
		{
			Root.RecalculateAllDimensions();
			this.Invalidate();
		}

		private ImageList rightImageList = null;
		/// <summary>
		/// Indicates the imagelist that holds images to be drawn on the right of the node.
		/// </summary>
		[DefaultValue(null)]
		[Category("Appearance - Images"), Description("Indicates the imagelist that holds images to be drawn on the right of the node.")]
		public virtual ImageList RightImageList
		{
			get { return rightImageList; }
			set
			{
				if(rightImageList != value)
				{
					if(rightImageList != null)
						rightImageList.RecreateHandle -= new EventHandler(this.ImageList_HandleRecreated);
					
					rightImageList = value;

					if(rightImageList != null)
						rightImageList.RecreateHandle += new EventHandler(this.ImageList_HandleRecreated);

					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}

		private ImageList leftImageList = null;
		/// <summary>
		/// Indicates the imagelist that holds images to be drawn on the left of the node.
		/// </summary>
		[DefaultValue(null)]
		[Category("Appearance - Images"), Description("Indicates the imagelist that holds images to be drawn on the left of the node.")]
		public virtual ImageList LeftImageList
		{
			get { return leftImageList; }
			set
			{
				if(leftImageList != value)
				{
					if(leftImageList != null)
						leftImageList.RecreateHandle -= new EventHandler(this.ImageList_HandleRecreated);
					
					leftImageList = value;

					if(leftImageList != null)
						leftImageList.RecreateHandle += new EventHandler(this.ImageList_HandleRecreated);

					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}

		private bool transparentControls = false;
		/// <summary>
		/// Indicates if the controls (eg PlusMinus) will have a transparent background.
		/// </summary>
		[Category("Appearance"), 
		Description("Indicates if the controls (eg PlusMinus) will have a transparent background."), 
		DefaultValue(false)]
		public virtual bool TransparentControls
		{
			get { return transparentControls; }
			set 
			{
				if(transparentControls != value)
				{
					transparentControls = value;
					Invalidate();
				}
			}
		}


		private bool ensureVisibleSelectedNode = true;
		/// <summary>
		/// Indicates if the selected node will be brought to view by scrolling, if necessary.
		/// </summary>
		[DefaultValue(true), Category("Behavior"), Description("Indicates if the selected node will be brought to view by scrolling, if necessary.")]
		public virtual bool EnsureVisibleSelectedNode
		{
			get
			{
				return this.ensureVisibleSelectedNode;
			}
			set
			{
				this.ensureVisibleSelectedNode = value;
			}
		}

		private int nodeCount = 0;

		internal int NodeCount
		{
			get { return nodeCount; }
			set { nodeCount = value; }
		}

		private TreeSelectionMode selectionMode = TreeSelectionMode.Single;
		/// <summary>
		/// Indicates the selection mode for the tree.
		/// </summary>
		[DefaultValue(TreeSelectionMode.Single), Category("Behavior"), Description("Indicates the selection mode for the tree.")]
		public virtual TreeSelectionMode SelectionMode
		{
			get
			{
				return this.selectionMode;
			}
			set
			{
				if(this.selectionMode != value)
				{
					this.selectionMode = value;
				}
			}
		}

		TreeNodeAdvStyleInfo boundStyle = null;
		/// <summary>
		/// The style bound to this tree.
		/// </summary>
		internal TreeNodeAdvStyleInfo BoundStyle
		{
			get
			{
				return this.boundStyle;
			}
		}

		Hashtable baseStyles = new Hashtable();
		/// <summary>
		/// Indicates the base style table with which this TreeViewAdv will look to determine appearance related 
		/// properties, other wise using the level style. If a style is not applied at both these levels, the standard style 
		/// will be applied.
		/// </summary>
		[Category("Appearance"),
		Editor(typeof(TreeNodeAdvBaseStylesEditor), typeof(System.Drawing.Design.UITypeEditor)),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public virtual Hashtable BaseStyles
		{
			get
			{
				return this.baseStyles;
			}
		}

		internal bool IsBaseStyleRemoveable(string styleName)
		{
			if(styleName == DefaultBaseStyleName)
				return false;
			else
				return true;
		}

		internal string GetHintTextForStyle(string styleName)
		{
			string hintText = string.Empty;
			if(styleName == DefaultBaseStyleName)
				hintText = "Standard Style applied for all nodes. Not deletable.";
			else 
			{
				int level = IsNodeLevelStyle(styleName);
				if(level != -1)
					hintText = "Style will be used for nodes in Level " + level.ToString();
			}
			
			return hintText;
		}
		
		private int IsNodeLevelStyle(string styleName)
		{
			// Level styles are named NodeLevel followed by an integer, e.g. NodeLevel3 gives 3; a
			// name that does not parse gives -1.
			string levelBaseName = NodeLevelStyleBaseName;

			//Node level style must be preceded with the name NodeLevel eg: NodeLevel0, NodeLevel3,
			//followed by an integer. If the rest is not an integer, it won't be accepted.
			if(styleName.IndexOf(levelBaseName) == 0)	
			{
				styleName = styleName.Substring(levelBaseName.Length);
				int i = -1;
				try
				{
					i = int.Parse(styleName);
				}
				catch
				{ 
					//do nothing - already initialized to -1
				}
				
				// Negative levels such as NodeLevel-5 are clamped to -1, the same as not being a
				// level style.
				if(i < -1)
					i = -1;
				return i;
			}
			else
				return -1;
		}

		/// <summary>
		/// Indicates the visual style of the tree view. Individually used for all node levels.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		Browsable(false),
		DocumentationExcludeAttribute(),
		EditorBrowsable(EditorBrowsableState.Never)]
		public StyleNamePairsList BaseStylePairs
		{
			get
			{ 
				// The same list instance is cleared and refilled on every read, so a previously
				// returned list changes with each access.
				stylePairs.Clear();
			
				foreach(string styleName in baseStyles.Keys)
					stylePairs.Add(new StyleNamePair(styleName, baseStyles[styleName] as TreeNodeAdvStyleInfo));
				
				return stylePairs;
			}
		}

		private StyleNamePairsList stylePairs = null;


		/// <summary>
		/// Indicates the Standard style that applies to all nodes of the TreeViewAdv. 
		/// You can also use the BaseStyles property to get this.
		/// </summary>
		[Description("Can also be edited via the BaseStyles property editor. It is the style that all the nodes inherit from, by default."),
 		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeNodeAdvStyleInfo StandardStyle
		{
			get
			{
				if(this.baseStyles.Contains(DefaultBaseStyleName))
					return this.baseStyles[DefaultBaseStyleName] as TreeNodeAdvStyleInfo;
				else
					return null;
			}
		}

		private bool addSeparatorAtEnd = false;
		/// <summary>
		/// Indicates if the TreeNodeAdv.GetPath method adds a separator at the end of the path string returned.
		/// </summary>
		[DefaultValue(false), Category("Behavior"), Description("Indicates if the TreeNodeAdv.GetPath method adds a separator at the end of the path string returned.")]
		public virtual bool AddSeparatorAtEnd
		{
			get { return addSeparatorAtEnd; }
			set { addSeparatorAtEnd = value; }
		}

		private int gutterSpace = 3;
		/// <summary>
		/// Indicates the space left on the left side of the control.
		/// </summary>
		[Category("Appearance"), DefaultValue(3), Description("Indicates the space left on the left side of the control.")]
		public virtual int GutterSpace
		{
			get { return gutterSpace; }
			set 
			{ 
				if(gutterSpace != value)
				{
					gutterSpace = value;
					Invalidate();
				}
			}
		}

		bool labelEdit = false;
		/// <summary>
		/// Gets or sets a value indicating whether the label text of the tree nodes can be edited.
		/// </summary>
		[Category("Behavior"), DefaultValue(false), Description("Gets or sets a value indicating whether the label text of the tree nodes can be edited.")]
		public virtual bool LabelEdit
		{
			get{ return labelEdit; }
			set{ labelEdit = value; }
		}

		Graphics measuringGraphics = null;

		bool ownerDrawNodes = false;
		/// <summary>
		/// Indicates if the BeforeNodePaint event will be fired before drawing a node.
		/// </summary>
		[Category("Behavior"), DefaultValue(false), Description("Indicates if the BeforeNodePaint event will be fired before drawing a node.")]
		public virtual bool OwnerDrawNodes
		{
			get{ return ownerDrawNodes; }
			set{ ownerDrawNodes = value; }
		}

		bool ownerDrawNodesBackground = false;
		/// <summary>
		/// Indicates if the NodeBackgroundPaint event will be fired before drawing a node's background.
		/// </summary>
		[Category("Behavior"), DefaultValue(false), Description("Indicates if the NodeBackgroundPaint event will be fired before drawing a node's background.")]
		public virtual bool OwnerDrawNodesBackground
		{
			get{ return ownerDrawNodesBackground; }
			set{ ownerDrawNodesBackground = value; }
		}

		private bool loadOnDemand = false;
		/// <summary>
		/// Specifies if the tree should follow the load-on-demand paradigm.
		/// </summary>
		[Category("Behavior"), DefaultValue(false), Description("Specifies if the tree should follow the load-on-demand paradigm.")]
		public virtual bool LoadOnDemand
		{
			get{ return loadOnDemand; }
			set{ loadOnDemand = value; }
		}

		bool printing = false;
		/// <summary>
		/// Indicates if the TreeViewAdv is printing.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("Indicates if the TreeViewAdv is printing.")]
		public bool Printing
		{
			get { return printing; }
		}

		PrintDocument printDocument;
		/// <summary>
		/// Specifies a PrintDocument instance with which printing operations can be performed.
		/// </summary>
		public PrintDocument PrintDocument
		{
			get { return printDocument; }
		}

		/// <summary>
		/// Indicates if the nodes will have an option button.
		/// </summary>
		[Category("Appearance"), DefaultValue(false), Description("Indicates if the nodes will have an option button.")]
		public virtual bool ShowOptionButtons
		{
			get { return this.StandardStyle.ShowOptionButton; }
			set 
			{
				this.StandardStyle.ShowOptionButton = value;
				Root.RecalculateAllDimensions();
				Invalidate();
			}
		}

		/// <summary>
		/// Resets the ShowOptionButtons to the default value.
		/// </summary>
		public void ResetShowOptionButtons()
		{			
			this.StandardStyle.ResetShowOptionButton();
			Root.RecalculateAllDimensions();
			Invalidate();
		}

		private bool ShouldSerializeShowOptionButtons()
		{
			return this.StandardStyle.ShouldSerializeShowOptionButton();
		}

		/// <summary>
		/// Indicates if the selected node is in editing mode.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always), Category("Appearance"), Description("Indicates if the selected node is in editing mode.")]
		public bool IsEditing
		{
			get { return labelEditor.Visible; }
		}

		string pathSeparator = "\\";
		/// <summary>
		/// Indicates the separator string that splits the path of a node.
		/// </summary>
		[Category("Appearance"), DefaultValue("\\"), Localizable(true), Description("Indicates the separator string that splits the path of a node.")]
		public virtual string PathSeparator
		{
			get
			{
				return this.pathSeparator;
			}
			set
			{
				this.pathSeparator = value;
			}
		}

		/// <summary>
		/// Indicates if the plus minus controls are visible.
		/// </summary>
		[Category("Appearance"), DefaultValue(true), Description("Indicates if the plus minus controls are visible.")]
		public virtual bool ShowPlusMinus
		{
			get { return this.StandardStyle.ShowPlusMinus; }
			set 
			{ 
				this.StandardStyle.ShowPlusMinus = value;
				Root.UpdateAllPlusMinusVisibility();
				Root.RecalculateAllDimensions();
				Invalidate();
			}
		}

		/// <summary>
		/// Resets the ShowPlusMinus to the default value.
		/// </summary>
		public void ResetShowPlusMinus()
		{			
			this.StandardStyle.ResetShowPlusMinus();
			Root.RecalculateAllDimensions();
			Invalidate();
		}

		private bool ShouldSerializeShowPlusMinus()
		{
			return this.StandardStyle.ShouldSerializeShowPlusMinus();
		}

		private bool showLines = true;
		/// <summary>
		/// Indicates if the tree lines are visible.
		/// </summary>
		[DefaultValue(true), Category("Appearance"), Description("Indicates if the tree lines are visible.")]
		public virtual bool ShowLines
		{
			get { return showLines; }
			set 
			{
				if(showLines != value)
				{
					showLines = value;
					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}

		private bool showRootLines = true;
		/// <summary>
		/// Indicates whether lines are displayed between root nodes. 
		/// </summary>
		[Category("Appearance"), DefaultValue(true), Description("Indicates whether lines are displayed between root nodes.")]
		public virtual bool ShowRootLines
		{
			get { return showRootLines; }
			set 
			{
				if(showRootLines != value)
				{
					showRootLines = value;
					UpdateRootPlusMinusVisibility();
					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}

		private void UpdateRootPlusMinusVisibility()
		{
			foreach(TreeNodeAdv node in Root.Nodes)
				node.UpdatePlusMinusVisibility();
		}

		internal bool NeedRootLinesSpace
		{
			get
			{
				if(ShowLines == false && ShowPlusMinus == false)
					return false;
				else
					return ShowRootLines;
			}
		}

		private int parentIndent = 19;
		/// <summary>
		/// Indicates the indent of the child nodes from the parent node.
		/// </summary>
		[DefaultValue(19), Category("Appearance"), Description("Indicates the indent of the child nodes from the parent node.")]
		public virtual int Indent
		{
			get
			{
				return this.parentIndent;
			}
			set
			{
				if(parentIndent != value)
				{
					parentIndent = value;
					Root.RecalculateAllDimensions();
					Invalidate();
				}
			}
		}

		bool hotTracking = false;
		/// <summary>
		/// Indicates if the nodes will have a hot tracked appearance when the mouse cursor is hovering over them.
		/// </summary>
		[Category("Appearance"), DefaultValue(false), Description("Indicates if the nodes will have a hot tracked appearance when the mouse cursor is hovering over them.")]
		public virtual bool HotTracking
		{
			get
			{
				return this.hotTracking;
			}
			set
			{
				this.hotTracking = value;
			}
		}

		bool allowMouseBasedSelection = false;
		/// <summary>
		/// Indicates if nodes can be selected with mouse down and drag.
		/// </summary>
		[Category("Behavior"), DefaultValue( false ), Description( "Indicates nodes can be selected with mouse down and drag." )]
		public virtual bool AllowMouseBasedSelection
		{
			get
			{
				return this.allowMouseBasedSelection;
			}
			set
			{
				this.allowMouseBasedSelection = value;
			}
		}

		private bool mouseBasedSelectionOn = false;
		private ArrayList latestMouseBasedSelectionCollection = null;

		private bool MouseBasedSelectionOn
		{
			get
			{
				return this.mouseBasedSelectionOn;
			}
			set
			{
				if(mouseBasedSelectionOn != value)
				{
					mouseBasedSelectionOn = value;
					latestMouseBasedSelectionCollection = null;
				}
			}
		}

		private SelectedNodesCollection selectedNodes;
		internal int curSelectedNodeIndex = -1;
		/// <summary>
		/// A list of the selected collection of nodes.
		/// </summary>
		[Category("Behavior"), Description("Indicates the selected nodes of the TreeViewAdv."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public SelectedNodesCollection SelectedNodes
		{
			get
			{
				return this.selectedNodes;
			}
		}

		internal Rectangle SelectedNodesBounds
		{
			get
			{
				Rectangle rct = Rectangle.Empty;
				foreach(TreeNodeAdv curNode in this.selectedNodes)
				{
					Rectangle r = curNode.Bounds;
					rct = Rectangle.Union(rct, r);
				}

				return rct;
			}
		}

		private bool hideSelection = true;
		/// <summary>
		/// Indicates if selected nodes are to be hidden when the control loses focus.
		/// </summary>
		[DefaultValue(true), Category("Appearance"), Description("Indicates if the TreeViewAdv will hide it's selected nodes when not focused.")]
		public virtual bool HideSelection
		{
			get { return hideSelection; }
			set 
			{ 
				if(hideSelection != value)
				{
					hideSelection = value;
					if(!Focused)
						Invalidate();
				}
			}
		}
		
		private bool fullRowSelect = false;
		/// <summary>
		/// Indicates if the full row selection is set.
		/// </summary>
		[DefaultValue(false), Category("Appearance"), Description("Indicates if the complete row will be highlighted when a node is selected." )]
		public virtual bool FullRowSelect
		{
			get { return fullRowSelect; }
			set 
			{
				if(fullRowSelect != value)
				{
					fullRowSelect = value;
					if(selectedNodes.Count > 0) 
						Invalidate();
				}
			}
		}

		private Color lineColor = Color.Gray;
		/// <summary>
		/// Indicates the color of the tree lines.
		/// </summary>
		[Category("Appearance"), Description("Indicates the color of the tree lines." )]
		public virtual System.Drawing.Color LineColor
		{
			get
			{
				return this.lineColor;
			}
			set
			{
				if(lineColor != value)
				{
					lineColor = value;
					// A new pen is built so the current dash style carries over to the new colour.
					this.linePen = new Pen(value);
					this.linePen.DashStyle = lineStyle;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates if the LineColor has to be serialized.
		/// </summary>
		/// <returns>True if the LineColor has to be serialized.</returns>
		private bool ShouldSerializeLineColor()
		{
			return lineColor != Color.Gray;
		}
        
		/// <summary>
		/// Resets the LineColor to the default value.
		/// </summary>
		private void ResetLineColor()
		{
			LineColor = Color.Gray;
		}

		private DashStyle lineStyle = DashStyle.Dot;
		/// <summary>
		/// Indicates the line style of the tree lines.
		/// </summary>
		[Category("Appearance"), DefaultValue( DashStyle.Dot ), Description("Indicates the line style of the tree lines.")]
		public virtual DashStyle LineStyle
		{
			get
			{
				return this.lineStyle;
			}
			set
			{
				// Custom needs a dash pattern this property cannot supply, so it is rejected; the
				// designer shows a message and runtime ignores it silently.
				if(value == DashStyle.Custom)
				{
					if(DesignMode)
						MessageBox.Show("You can't set the LineStyle to Custom");
					return;
				}
				if(lineStyle != value)
				{
					this.lineStyle = value;
					this.linePen.DashStyle = value;
					Invalidate();
				}
			}
		}

		bool keySearching = true;
		string keySearch = "";
		/// <summary>
		/// Gets/sets a value to indicate if keyboard based searching should be allowed.
		/// </summary>
		[Category("Behavior"), DefaultValue( true ), Description( "Gets/sets a value to indicate if keyboard based searching should be allowed." )]
		public virtual bool AllowKeyboardSearch
		{
			get
			{
				return this.keySearching;
			}
			set
			{
				this.keySearching = value;
			}
		}

		/// <summary>
		/// Indicates if the state of the a node's checkbox indicates the checkstate of the child nodes checkboxes.
		/// </summary>
		[Category("Behavior"), DefaultValue( false ), Description("Indicates if the state of the a node's checkbox indicates the checkstate of the child nodes checkboxes.")]
		public virtual bool InteractiveCheckBoxes
		{
			get { return this.StandardStyle.InteractiveCheckBox; }
			set { this.StandardStyle.InteractiveCheckBox = value; }
		}

		/// <summary>
		/// Resets the InteractiveCheckBoxes to the default value.
		/// </summary>
		public void ResetInteractiveCheckBoxes()
		{			
			this.StandardStyle.ResetInteractiveCheckBox();
			Root.RecalculateAllDimensions();
			Invalidate();
		}

		private bool ShouldSerializeInteractiveCheckBoxes()
		{
			return this.StandardStyle.ShouldSerializeInteractiveCheckBox();
		}

		/// <summary>
		/// Indicates if check boxes will be shown for the nodes.
		/// </summary>
		[Category("Appearance"), Description("Indicates if check boxes will be shown for the nodes.")]
		public virtual bool ShowCheckBoxes
		{
			get { return this.StandardStyle.ShowCheckBox; }
			set 
			{ 
				this.StandardStyle.ShowCheckBox = value;
				Root.RecalculateAllDimensions();
				Invalidate();
			}
		}

		/// <summary>
		/// Resets the ShowCheckBoxes to the default value.
		/// </summary>
		public void ResetShowCheckBoxes()
		{			
			this.StandardStyle.ResetShowCheckBox();
			Root.RecalculateAllDimensions();
			Invalidate();
		}

		private bool ShouldSerializeShowCheckBoxes()
		{
			return this.StandardStyle.ShouldSerializeShowCheckBox();
		}

		/// <summary>
		/// Adds a node to the selected nodes collection.
		/// </summary>
		/// <param name="nodeToAdd">The node to be added.</param>
		/// <param name="removedNodes">An array of nodes that will be removed from the collection in context.</param>
		/// <param name="action">The action to be associated with the new selection taking place.</param>
		internal bool SetSelectedNode(TreeNodeAdv nodeToAdd, ArrayList removedNodes, TreeViewAdvAction action)
		{
			ArrayList nodesToAdd = new ArrayList();
			if(nodeToAdd != null)
				nodesToAdd.Add(nodeToAdd);
			return SetSelectedNode(nodesToAdd, removedNodes, action);
		}
		
		/// <summary>
		/// Adds a node to the selected nodes collection.
		/// </summary>
		/// <param name="nodeToAdd">The node to be added.</param>
		/// <param name="nodeToRemove">A single node that will be removed from the collection in context.</param>
		/// <param name="action">The action to be associated with the new selection taking place.</param>
		internal bool SetSelectedNode(TreeNodeAdv nodeToAdd, TreeNodeAdv nodeToRemove, TreeViewAdvAction action)
		{
			ArrayList nodesToAdd = new ArrayList();
			ArrayList nodesToRemove = new ArrayList();
			if(nodeToAdd != null)
				nodesToAdd.Add(nodeToAdd);
			if(nodeToRemove != null)
				nodesToRemove.Add(nodeToRemove);
			return SetSelectedNode(nodesToAdd, nodesToRemove, action);
		}


		/// <summary>
		/// Adds a collection of nodes to the selected nodes in the tree. Only a user 
		/// with known knowledge of the selection process, if set, will be able to and should be able 
		/// to access this method
		/// </summary>
		/// <param name="nodesToAdd">A list of nodes to add.</param>
		/// <param name="nodesToRemove">A list of nodes to remove.</param>
		/// <param name="action">The action to be associated to the new selection taking place.</param>
		internal bool SetSelectedNode(ArrayList nodesToAdd, ArrayList nodesToRemove, TreeViewAdvAction action)
		{
			return SetSelectedNode(nodesToAdd, nodesToRemove, action, true, false);
		}

		/// <summary>
		/// Builds the selection that would result, lets BeforeSelect veto it, and only then
		/// replaces selectedNodes. Returns false only when the change was cancelled.
		/// </summary>
		internal bool SetSelectedNode(ArrayList nodesToAdd, ArrayList nodesToRemove, TreeViewAdvAction action, bool fireEvent, bool forceRemove)
		{
			if(nodesToRemove == null && nodesToAdd == null)
				return true;

			if(nodesToRemove == null)
				nodesToRemove = new ArrayList();
			// With nothing to add, the call is a no-op unless at least one node to remove is
			// actually selected.
			if(nodesToAdd == null)
			{
				bool exists = false;
				foreach(TreeNodeAdv nodeToRemove in nodesToRemove)
				{
					if(selectedNodes.Contains(nodeToRemove))
					{
						exists = true;
						break;
					}				
				}
				if(!exists)
					return true;
				
				nodesToAdd = new ArrayList();
			}

			//If just one node has to be removed and one added and they are the same just return;
			if(nodesToRemove.Count == nodesToAdd.Count)
			{
				bool isDifferent = false;
				for(int index = 0; index < nodesToRemove.Count; index++)
				{
					if(nodesToRemove[index] != nodesToAdd[index])
					{
						isDifferent = true;
						break;
					}
				}
				if(!isDifferent)
					return true;
			}

			// When the caller passes selectedNodes itself, a copy is iterated because the live
			// collection is cleared below.
			if(nodesToRemove == selectedNodes)
				nodesToRemove = selectedNodes.Clone() as ArrayList; //To iterate through while updating the selectedNodes collection.

			if(nodesToAdd.Count == 0 && nodesToRemove.Count == 0)
				return true;

			//Collection that holds the nodes after the selection has been made.
			SelectedNodesCollection nodesAfterSelection 
				= selectedNodes.Clone() as SelectedNodesCollection;

			//Remove the specified nodes from the new collection.
			foreach(TreeNodeAdv node in nodesToRemove)
			{
				nodesAfterSelection.Remove(node);
			}

			//Add the nodes to be selected to the new collection.
			foreach(TreeNodeAdv node in nodesToAdd)
			{
				if(!nodesAfterSelection.Contains(node))
					nodesAfterSelection.Add(node);
			}

			// The new selection is sorted by row so SelectedNodes[0] is always the topmost
			// selected row.
			OrderNodesByRowIndex(nodesAfterSelection);

			TreeViewAdvCancelableSelectionEventArgs e
				= new TreeViewAdvCancelableSelectionEventArgs(nodesAfterSelection, action, false);
			
			if(fireEvent)
			{
				// The list passed to BeforeSelect is fixed size during the event so handlers
				// cannot add or remove entries.
				e.SelectedNodes.SetFixedSize(true);
				OnBeforeSelect(e);
				e.SelectedNodes.SetFixedSize(false);
			}

			if(!e.Cancel)
			{
				//Update the current selectedNodes collection.
				selectedNodes.Clear();
				TreeNodeAdv selNode = null;
				foreach(TreeNodeAdv node in nodesAfterSelection)
				{
					selNode = node;
					selectedNodes.Add(node);
					if(ensureVisibleSelectedNode)
						EnsureVisible(node);
				}
				if(nodesAfterSelection.Count > 0)	//If there's something in the selected nodes; trigger a repaint.
					// May be just root is selected, which is to be hidden.
					Invalidate();

				// curSelectedNodeIndex is the index within its parent of the lowest selected row,
				// or -1 when nothing or the root is selected.
				if(selNode != null && selNode != Root)
					curSelectedNodeIndex = selNode.Parent.Nodes.IndexOf(selNode);
				else
					curSelectedNodeIndex = - 1;
				
				if(fireEvent)
					OnAfterSelect(EventArgs.Empty);
			}
			else
			{
				// forceRemove drops the requested nodes even when the new selection was vetoed,
				// used when nodes leave the tree.
				if(forceRemove)
				{
					foreach(TreeNodeAdv node in nodesToRemove)
						selectedNodes.Remove(node);
					if(nodesToRemove.Count > 0)	//If there's something removed from the selected nodes; trigger a repaint.
						Invalidate();
				}
			}
			return !e.Cancel;
		}

		/// <summary>
		/// Insertion sort by row index, placing each node before the first node with a larger row;
		/// equal rows keep insertion order.
		/// </summary>
		private void OrderNodesByRowIndex(ArrayList nodes)
		{
			ArrayList newNodes = new ArrayList();

			foreach(TreeNodeAdv node in nodes)
			{
				if(newNodes.Count == 0)
					newNodes.Add(node);
				else
				{
					int rowIndex = NodeToRowIndex(node);
					int index = -1;
					bool found = false;
					foreach(TreeNodeAdv nn in newNodes)
					{
						index++;
						if(NodeToRowIndex(nn) > rowIndex)
						{
							newNodes.Insert(index, node);
							found = true;
							break;
						}
					}
					if(!found)
						newNodes.Add(node);
				}
			}

			nodes.Clear();
			nodes.AddRange(newNodes);
		}

		internal void ChangeSelectionOnCollapse(TreeNodeAdv node, TreeViewAdvAction action)
		{
			if(SetSelectedNode(node, selectedNodes, action))
			{
				this.ActiveNode = node;
				this.selectionBaseNode = node;
			}
			else
			{
				this.ActiveNode = null;
				this.selectionBaseNode = null;
			}
		}

		/// <summary>
		/// Indicates the selected node of the TreeViewAdv.
		/// </summary>
		[DefaultValue( null ), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("Behavior"), Description("Indicates the selected node of the TreeViewAdv.")]
		public virtual TreeNodeAdv SelectedNode
		{
			get
			{
				if(SelectedNodes.Count > 0)
					return SelectedNodes[0];
				else
					return null;
			}
			set
			{
				//if the user tries to select the root of the tree; do not consider
				if(value == Root)
					value = null;
				if(this.selectedNodes.Count == 1 && this.selectedNodes[0] == value)
					return;
				
				if(SetSelectedNode(value, selectedNodes, TreeViewAdvAction.Unknown))
				{
					this.ActiveNode = value;
					this.selectionBaseNode = value;
				}                
			}
		}

		TreeNodeAdv selectionBaseNode = null;
		/// <summary>
		/// The base node based on which multiple selection begins.
		/// </summary>
		[Description("The base node, based on which multiple selection will be performed."), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Always)]
		public virtual TreeNodeAdv SelectionBaseNode
		{
			get
			{
				return this.selectionBaseNode;
			}
		}

		private int itemHeight = -1;
		/// <summary>
		/// Indicates the default height of the nodes.
		/// </summary>
		[Category("Appearance"), Description("Indicates the default height of the nodes.")]
		public virtual int ItemHeight
		{
			get
			{
				if(itemHeight != -1)
					return itemHeight;

				// With no explicit height, rows are the font height plus three pixels.
				return FontHeight + 3;
			}
			set
			{
				if(itemHeight != value)
				{
					itemHeight = value;
					Invalidate();
				}
			}			
		}

		/// <summary>
		/// Resets the ItemHeight to the default value.
		/// </summary>
		public void ResetItemHeight()
		{	
			// Invalidate is not called here, unlike the setter; only dimensions are recalculated.
			itemHeight = -1;
			Root.RecalculateAllDimensions();
		}

		private bool ShouldSerializeItemHeight()
		{
			if(itemHeight != -1)
				return true;

			return false;
		}

		TreeNodeAdv root;
		/// <summary>
		/// Indicates the root node. Useful for specialized cases where users want 
		/// to build TreeNodeAdv's on their own and use it with TreeViewAdv. 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), DocumentationExcludeAttribute]
		public virtual TreeNodeAdv Root
		{
			get
			{
				return root;
			}
			set
			{
				root = value;
				root.TreeView = this;
				root.Visible = true;
				UpdateRootPlusMinusVisibility();
				root.RecalculateAllDimensions();
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates the top level node collection for the tree.
		/// </summary>
		[Category("Appearance"), Description("Indicates the top-level nodes of the TreeViewAdv." ), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual TreeNodeAdvCollection Nodes
		{
			get
			{
				return root.Nodes;
			}
		}

		TreeNodeAdv rmousedownnode = null;
		/// <summary>
		/// Indicates the node on which the user did a right-mouse down.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Always), Description("Indicates the node on which the user did a right-mouse down.")]
		public virtual TreeNodeAdv RMouseDownNode
		{
			get
			{
				return rmousedownnode;
			}
			set
			{
				if(rmousedownnode != value)
				{
					rmousedownnode = value;
					Invalidate();
				}
			}
		}

		#endregion

		/// <summary>
		/// Overridden. See <see cref="ScrollControl"/>.
		/// </summary>
		/// <returns>TreeViewAdvAcessibleObject.</returns>
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new TreeViewAdvAcessibleObject(this);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="arg"></param>
		protected override void OnEnter(EventArgs arg)
		{
			if(SelectedNode == null)
				SetDefaultSelectionOnEnter();
			base.OnEnter (arg);
		}

		/// <summary>
		/// Sets the default selection of the tree.
		/// </summary>
		protected virtual void SetDefaultSelectionOnEnter()
		{
			if(Nodes.Count > 0)
			{
				//If activated with the mouse, select the node under the mouse pointer
				if(MouseButtons != MouseButtons.None)
				{
					Point ptToClient = PointToClient(Control.MousePosition);
					TreeNodeAdv node = GetNodeAtPoint(ptToClient);
					SelectedNode = node;
				}
				if(SelectedNode == null)
				{
					TreeNodeAdv newSelNode = Root.NextSelectableNode;
					if(SetSelectedNode(newSelNode, selectedNodes, TreeViewAdvAction.Unknown))
					{
						this.ActiveNode = newSelNode;
						this.selectionBaseNode = newSelNode;
					}
				}
			}
		}

		/// <summary>
		/// for internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			foreach(TreeNodeAdv node in selectedNodes)
				Invalidate(node.Bounds);

			base.OnGotFocus (e);
		}

		/// <summary>
		/// for internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostFocus(EventArgs e)
		{
			UpdateTips(false);
			
			base.OnLostFocus (e);

			foreach(TreeNodeAdv node in selectedNodes)
				Invalidate(node.Bounds);
		}

		/// <summary>
		/// Initializes a new instance of the TreeViewAdv class.
		/// </summary>
		public TreeViewAdv()
		{
			// The license is checked only in the designer.
			if(LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				LicenseManager.Validate(typeof(ToolsComp));

			bgBrush = BrushInfo.Empty;
			stylePairs = new StyleNamePairsList(this);
			cd = new ControlDrawing();
			backBrush = new SolidBrush(this.BackColor);
			if(XPThemes.IsThemedOS)
			{
				tcd = new ThemedControlDrawing("EDIT");
				buttonTD = new ThemedControlDrawing("BUTTON");
				treeTD = new ThemedControlDrawing("TREEVIEW");
			}

			boundStyle = new TreeNodeAdvStyleInfo(new TreeBoundStyleInfoStore(this));
			TreeNodeAdvStyleInfo standardStyle = new TreeNodeAdvStyleInfo(new TreeViewAdvStyleInfoIdentity(this));
			baseStyles[DefaultBaseStyleName] = standardStyle;

			InitializeComponent();

			this.BackColorChanged += new EventHandler(GradientPanel_BackColorChanged);
			SetStyle(ControlStyles.Selectable, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			// Root is assigned after the styles exist because the setter recalculates dimensions,
			// which read StandardStyle.
			Root = new TreeNodeAdv("root");
			root.Expand();

			linePen = new Pen(Color.Gray);
			linePen.DashStyle = DashStyle.Dot;

			printDocument = new PrintDocument();
			printDocument.PrintPage += new PrintPageEventHandler(TreeViewAdv_Print);

			selectedNodes = new SelectedNodesCollection();
			selectedNodes.CollectionChanged += new CollectionChangeEventHandler(selectedNodes_Changed);

			VScrollBar.SupportsThumbTrack = true;
			HScrollBar.SupportsThumbTrack = true;

			dragHelper = new Syncfusion.Windows.Forms.DragHelper();
		}

		/// <summary>
		/// Prints the tree using the PrintDocument.
		/// </summary>
		public void Print()
		{
			printDocument.Print();
		}

		/// <summary>
		/// Printing paints through the normal OnPaint into the printer graphics, limited to the
		/// page margins; the flag lets drawing code know it targets a printer.
		/// </summary>
		private void TreeViewAdv_Print(object sender, PrintPageEventArgs e)
		{
			printing = true;
			Invalidate(true);
			OnPaint(new PaintEventArgs(e.Graphics, e.MarginBounds));
			printing = false;
		}

		/// <summary>
		/// Gets an image of the selected nodes.
		/// </summary>
		/// <returns>A bitmap of the selected nodes; null if no node is selected.</returns>
		public Bitmap GetSelectedNodesBitmap()
		{
			if(SelectedNode == null && SelectedNodes.Count == 0)
				return null;

			Rectangle bounds = ClientRectangle;
			if(HScrollBar.Enabled)
			{
				bounds.X = -HScrollBar.Value;
				// When scrolled horizontally, the bitmap covers the full content width and is
				// drawn shifted so nodes outside the view are captured.
				bounds.Width = ClientRectangle.Width + HScrollBar.Maximum;
			}

			Bitmap bmp = new Bitmap(bounds.Width, bounds.Height);
			Graphics g = Graphics.FromImage(bmp);
			if(bounds.X < 0)
				g.TranslateTransform(-bounds.X, 0, MatrixOrder.Append);

			PaintEventArgs e = new PaintEventArgs(g, bounds);
			preparingDragCueBitmap = true;

			string oldBaseStyle = string.Empty;
			// An optional base style named DragNodeCueStyle is swapped in for the drag image and
			// restored afterwards.
			if(BaseStyles.Contains("DragNodeCueStyle"))
			{
				oldBaseStyle = StandardStyle.BaseStyle;
				StandardStyle.BaseStyle = "DragNodeCueStyle";
			}

			InvokePaintBackground(this, e);
			OnPaint(e);

			if(BaseStyles.Contains("DragNodeCueStyle"))
				StandardStyle.BaseStyle = oldBaseStyle;

			preparingDragCueBitmap = false;
			g.Dispose();

			Bitmap selectedBmp = ExtractSelectedBoundsFromBmp(bmp);
			bmp.Dispose();
			return selectedBmp;
		}

		private Bitmap ExtractSelectedBoundsFromBmp(Bitmap bmp)
		{
			// Each selected node's drag cue area is copied into a tight bitmap on white,
			// positioned relative to the union of those areas.
			Rectangle[] srcRects = new Rectangle[SelectedNodes.Count];
			Rectangle bounds = GetSelectedNodeRectangle(srcRects);
			if(HScrollBar.Enabled)
				bounds.X += HScrollBar.Value;

			Rectangle[] destRects = new Rectangle[SelectedNodes.Count];
			for(int index = 0; index < srcRects.Length; index++)
			{
				if(HScrollBar.Enabled)
					srcRects[index].X += HScrollBar.Value;
				Rectangle r = srcRects[index];
				r.Offset(-bounds.X, -bounds.Y);
				destRects[index] = r;
			}

			Bitmap result = new Bitmap(bounds.Width, bounds.Height);
			Graphics g = Graphics.FromImage(result);
			g.FillRectangle(new SolidBrush(Color.White), 0, 0, bounds.Width, bounds.Height);
			for(int index = 0; index < srcRects.Length; index++)
			{
				Rectangle src = srcRects[index];
				g.DrawImage(bmp, destRects[index], src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel);
			}
			g.Dispose();
			return result;
		}

		/// <summary>
		/// Gets the drag cue bounds of the selected nodes.
		/// </summary>
		/// <param name="rects">An array that receives the drag cue bounds of each selected node.</param>
		/// <returns>The union of the drag cue bounds of the selected nodes.</returns>
		protected Rectangle GetSelectedNodeRectangle(Rectangle[] rects)
		{
			Rectangle bounds = Rectangle.Empty;
			int index = -1;
			foreach(TreeNodeAdv node in SelectedNodes)
			{
				index++;
				rects[index] = node.DragCueBounds;
				// Rectangle.Union with an empty rectangle would include the origin, so the first
				// rectangle is taken as it is.
				if(bounds == Rectangle.Empty)
					bounds = rects[index];
				else
					bounds = Rectangle.Union(bounds, rects[index]);
			}
			return bounds;
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			root.RecalculateAllDimensions();
			root.Expand();
		}

		/// <summary>
		/// Overridden. See <see cref="Control"/>.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(stateImageList != null)
				{
					stateImageList.RecreateHandle -= new EventHandler(this.ImageList_HandleRecreated);
					stateImageList = null;
				}
				if(rightImageList != null)
				{
					rightImageList.RecreateHandle -= new EventHandler(this.ImageList_HandleRecreated);
					rightImageList = null;
				}
				if(leftImageList != null)
				{
					leftImageList.RecreateHandle -= new EventHandler(this.ImageList_HandleRecreated);
					leftImageList = null;
				}
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.keyInputTimer = new System.Windows.Forms.Timer(this.components);
			this.labelEditor = new System.Windows.Forms.TextBox();
			this.toolTip = new Syncfusion.Windows.Forms.ToolTipAdv(this);
			this.helpText = new Syncfusion.Windows.Forms.ToolTipAdv(this);
			this.SuspendLayout();
			// 
			// keyInputTimer
			// 
			this.keyInputTimer.Interval = 500;
			this.keyInputTimer.Tick += new System.EventHandler(this.keyInputTimer_Tick);
			// 
			// labelEditor
			// 
			this.labelEditor.AcceptsReturn = true;
			this.labelEditor.AcceptsTab = true;
			this.labelEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelEditor.Location = new System.Drawing.Point(530, 0);
			this.labelEditor.Name = "labelEditor";
			this.labelEditor.TabIndex = 0;
			this.labelEditor.Text = "";
			this.labelEditor.Visible = false;
			this.labelEditor.TextChanged += new System.EventHandler(this.labelEditor_TextChanged);
			this.labelEditor.Leave += new System.EventHandler(this.labelEditor_Leave);
			// 
			// toolTip
			// 
			this.toolTip.BackColor = System.Drawing.SystemColors.Info;
			this.toolTip.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.toolTip.BorderSingle = System.Windows.Forms.ButtonBorderStyle.Solid;
			this.toolTip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.toolTip.Location = new System.Drawing.Point(642, 0);
			this.toolTip.Name = "toolTip";
			this.toolTip.RestrictWidth = 0;
			this.toolTip.Size = new System.Drawing.Size(41, 17);
			this.toolTip.TabIndex = 1;
			this.toolTip.Text = "toolTip";
			this.toolTip.Visible = false;
			// 
			// helpText
			// 
			this.helpText.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.helpText.BorderSingle = System.Windows.Forms.ButtonBorderStyle.Solid;
			this.helpText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpText.Location = new System.Drawing.Point(732, 0);
			this.helpText.Name = "helpText";
			this.helpText.RestrictWidth = 0;
			this.helpText.Size = new System.Drawing.Size(50, 17);
			this.helpText.TabIndex = 0;
			this.helpText.Text = "help text";
			this.helpText.Visible = false;
			// 
			// TreeViewAdv
			// 
			this.AllowDrop = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelEditor});
			this.Size = new System.Drawing.Size(312, 368);
			this.SizeChanged += new System.EventHandler(this.TreeViewAdv_SizeChanged);
			this.ScrollbarsVisibleChanged += new System.EventHandler(this.TreeViewAdv_ScrollbarsVisibleChanged);
			this.Leave += new System.EventHandler(this.TreeViewAdv_Leave);
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Sets up horizontal scrolling when content width maxX exceeds the client width without
		/// the vertical bar; the range is not changed while the user is scrolling horizontally.
		/// </summary>
		internal void rootMaxXChanged(int maxX)
		{
			int clientWidth = ClientSize.Width - (VScroll ? SystemInformation.VerticalScrollBarWidth : 0);
			if(clientWidth < 0)
				clientWidth = 0;

			if(!inHScroll && maxX > clientWidth) //have to set up scrolling
			{
				HScrollBar.Minimum = 0;
				HScrollBar.Maximum = maxX;
				HScrollBar.LargeChange = clientWidth;
				mx = maxX;
			}
			// If the content fits, the view snaps back to the left edge.
			if(maxX <= clientWidth)
				HScrollBar.Value = 0;

			HScrollBar.Enabled = maxX > clientWidth;
			
			HScroll = HScrollBar.Enabled;
		}

		int DrawNode(Graphics g, Rectangle clip, TreeNodeAdv node, int y, int level, 
			Point mousePos, bool mouseDown, bool background)
		{
			// Fixed three pixel indent used only in the clipping test below.
			int indent = 3;

			int ny = y;
			node.iBounds = new Rectangle(gutterSpace - HScrollBar.Value,
				y,
				ClientRectangle.Width + HScrollBar.Value - gutterSpace,
				node.Height
				);

			// Selection is shown only while focused unless HideSelection is off.
			bool selected = selectedNodes.Contains(node) && (!hideSelection || Focused);
			bool currentNode = node == activeNode;
			bool hot = hotTracking ? node.TextBounds.Contains(PointToClient(Control.MousePosition)) && !dragging : false;

			// The drag image is drawn without selection, focus or hot states.
			if(preparingDragCueBitmap)
			{
				hot = currentNode = selected = false;
			}

			int leftBound = node.Bounds.X;
			int rightBound = node.Bounds.X + indent + (node.Level * Indent) + node.Width;
			if(!background)
			{
				// A node is drawn if it is active, owner drawn, or its horizontal range may reach
				// into the clip.
				if(currentNode || ownerDrawNodes  || ((leftBound <= clip.Left || leftBound <= clip.Right) && (rightBound >= clip.Left || rightBound >= clip.Right)))
				{
					if(selected)
					{
						// During a right click on an unselected node, the real selection is drawn
						// unselected and the right-clicked node is drawn selected instead.
						if(RMouseDownNode != null && !selectedNodes.Contains(RMouseDownNode))
							selected = false;
					}
					if(node == RMouseDownNode)
						selected = true;
					
					TreeNodeAdvPaintEventArgs paintEventArgs = 
						new TreeNodeAdvPaintEventArgs(node, 
						g, node.Bounds, new Point(node.TextBounds.Left, node.TextBounds.Y), level,
						parentIndent, selected, currentNode, fullRowSelect, hot, 
						node.GetForeColor(selected, hot));

					// A paint filter that handles the event suppresses the BeforeNodePaint event,
					// but AfterNodePaint still fires.
					if(paintFilter == null || !paintFilter.OnBeforeNodePaint(paintEventArgs))
					{
						if(ownerDrawNodes)
							OnBeforeNodePaint(paintEventArgs);
					}
				
					if(!paintEventArgs.Handled)
						node.Draw(treeTD, buttonTD, linePen, mousePos, mouseDown, paintEventArgs);
					
					if(ownerDrawNodes)
						OnAfterNodePaint(paintEventArgs);			

					if(paintFilter != null)
						paintFilter.OnAfterNodePaint(paintEventArgs);
				}
			}
			else
			{
				BrushInfo brushInfo = BrushInfo.Empty;
				if(selected)
				{
					if(RMouseDownNode == null || this.selectedNodes.Contains(RMouseDownNode))
					{
						if(Focused)
							brushInfo = this.SelectedNodeBackground.Clone();
						else if(HideSelection == false)
							brushInfo = this.InactiveSelectedNodeBackground.Clone();
					}
					else
						selected = false;
				}
				if(node == RMouseDownNode)
				{
					selected = true;
					brushInfo = this.SelectedNodeBackground.Clone();
				}

				TreeNodeAdvPaintBackgroundEventArgs paintBgEventArgs = 
					new TreeNodeAdvPaintBackgroundEventArgs(node, 
					g, selected, currentNode, fullRowSelect, hot, brushInfo);

				if(paintFilter == null || !paintFilter.OnNodeBackgroundPaint(paintBgEventArgs))
				{
					if(ownerDrawNodesBackground)
						OnNodeBackgroundPaint(paintBgEventArgs);
				}

				if(!paintBgEventArgs.Handled)
					BrushPaint.FillRectangle(g, node.Bounds, node.Background);

                // The highlight covers the full row with FullRowSelect, otherwise only the text.
                if(!paintBgEventArgs.BrushInfo.IsEmpty && !paintBgEventArgs.Handled)
					BrushPaint.FillRectangle(g, fullRowSelect  ? node.Bounds : node.TextBounds, 
						paintBgEventArgs.BrushInfo);

			}
			ny += node.Height;
			return ny;
		}
		/// <summary>
		/// Draws the vertical connector lines for node's children and recurses, skipping subtrees
		/// that lie above or below the visible rows.
		/// </summary>
		private void DrawVerticalLines(Graphics g, TreeNodeAdv topCRNode, TreeNodeAdv node, int rowIndex, int lastNode)
		{
			//Here are the cases at which there won't be any line:
			//1. All siblings after selected node are invisible
			//2. All siblings after selected node are collapsed && have no children
			int r = node.VisibleNodeCount;
			if((VScroll && rowIndex + r <= VScrollBar.Value) ||
				(VScroll && rowIndex > lastNode) ||
				(!node.HasChildren || !node.Expanded)
				)
				return;

			if(node.Nodes.Count > 0)
			{
				TreeNodeAdv n = node.Nodes[node.Nodes.Count - 1];
				// The last child's descendants are subtracted so the line stops at the last child
				// row, not below its subtree.
				r -= (n.VisibleNodeCount - (n.Visible ? 1 : 0));
			}
			
			TreeNodeAdv nCRNode = topCRNode;
			if(nCRNode.Level > node.Level)
			{
				while(nCRNode != null && nCRNode.Parent != node)
					nCRNode = nCRNode.Parent;
				if(nCRNode == null)
					nCRNode = node.Nodes[0];
			}
			else
				nCRNode = node.Nodes[0];

			if(!VScroll ||
				rowIndex + r > VScrollBar.Value)
			{
				int level = node.Level;
				
				if(level != 0 || ShowRootLines)
				{
					// The line runs through the middle of the plus/minus box at this level;
					// without root line space everything shifts left by one indent.
					int offset = (HScrollBar.Enabled ? -HScrollBar.Value : 0) + gutterSpace + level*Indent + node.PlusMinus.Width/2;
					if(level != 0 && !NeedRootLinesSpace)
					{
						offset -= Indent;
						offset += node.PlusMinus.Width/2;
					}

					TreeNodeAdv lastChild = node.Nodes[node.Nodes.Count - 1];
					
					for(int nodeIndex = node.Nodes.Count, nn = node.Nodes.IndexOf(nCRNode); nn < nodeIndex; nn++)
					{
						TreeNodeAdv n = node.Nodes[nn];
						int nIndex = NodeToRowIndex(n);
						if(VScroll && nIndex > lastNode)
						{
							lastChild = n;
							break;
						}
						if(transparentControls && n.ShouldDrawPlusMinus())
						{
							Point np = NodeToPoint(n);
							// With transparent controls, the strip behind each plus/minus is
							// excluded so the line does not show through it.
							g.SetClip(new Rectangle(offset - 2, np.Y + (n.Height - n.PlusMinus.Height)/2, 4, n.PlusMinus.Height), CombineMode.Exclude);
						}
					}

					int top = 0;
					// The line starts below the parent row when it is visible, otherwise at the
					// top of the view.
					if((level == 0 && VScrollPos == 1) || NodeToRowIndex(node) >= VScrollPos)
						top = NodeToPoint(node).Y + node.Height;
					int bottom = NodeToPoint(lastChild).Y + lastChild.Height/2;

					g.DrawLine(this.linePen, new Point(offset, top), new Point(offset, bottom));
					if(transparentControls)
						g.ResetClip();
				}
			}
			for(int nodeIndex = node.Nodes.Count, nn = node.Nodes.IndexOf(nCRNode); nn < nodeIndex; nn++)
			{
				int index = NodeToRowIndex(node.Nodes[nn]);
				if(VScroll && index > lastNode)
					return;
				
				DrawVerticalLines(g, topCRNode, node.Nodes[nn], index, lastNode);

			}
		}

		/// <summary>
		/// Draws the nodes and updates the vertical scrollbar.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains the event data.</param>
		[DocumentationExcludeAttribute]
		public void Draw(PaintEventArgs e)
		{
			if(Nodes.Count == 0)
			{
				VScroll = false;
				HScroll = false;
				return;
			}

			Point mousePos = PointToClient(Control.MousePosition);
			bool mouseDown = (Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left;

			// Rows start two pixels down; VScrollBar.Value is overwritten below when a first node
			// is found.
			int y = VScrollBar.Value + 2;
			int bottomBound = e.ClipRectangle.Bottom;
			
			TreeNodeAdv node = PointToNode(e.ClipRectangle.Location);
			
			int rowIndex = 0;

			// Backgrounds for all rows in the clip are painted before lines and foregrounds, so
			// lines and text stay on top.
			DrawSelectionRectangles(e.Graphics, e.ClipRectangle);

			if(showLines && node != null)
			{
				TreeNodeAdv lastVisibleNode = LastVisibleNode;
				if(lastVisibleNode != null)
					DrawVerticalLines(e.Graphics, node, Root, 0, NodeToRowIndex(lastVisibleNode));
			}

			if(node != null)
			{
				y = NodeToPoint(node).Y;
				rowIndex = node.TreeRowIndex;

				while(y < bottomBound && node != null)
				{
					int level = node.Level - 1;

					y = DrawNode(e.Graphics, e.ClipRectangle, node, y, level, mousePos, mouseDown, false);
					rowIndex++;
					node = RowIndexToNode(rowIndex);
					if(node != null)
						if(node.TreeRowIndex != (rowIndex)) node = RowIndexToNode(rowIndex);
				}
			}

			if(!inVScroll)
			{			
				// Rows are numbered from 1, row 0 being the root, so the scroll range is 1 through
				// the visible row count minus one.
				VScrollBar.Minimum = 1;
				VScrollBar.Maximum = Root.VisibleNodeCount - 1;
				VScrollBar.Value = VScrollPos;
				// LargeChange is the number of root-height rows that fit in the client;
				// Root.Height must not be zero.
				VScrollBar.LargeChange = ClientRectangle.Height/Root.Height;
				// At the top, the remaining rows are measured to decide whether they overflow the
				// client and need a scroll bar.
				if(node != null && VScrollPos == 1)
				{
					bottomBound = ClientRectangle.Height;
					while(y < bottomBound && node != null)
					{
						y += node.Height;
						rowIndex++;
						node = RowIndexToNode(rowIndex);
					}
				}
				VScroll = (y > bottomBound) || (node != null) || VScrollPos > 1;
				VScrollBar.Enabled = node != null || VScrollPos > 1;
				if(VScrollBar.InnerScrollBar != null)
					((IScrollBar)VScrollBar.InnerScrollBar).UpdateScrollInfo();
			}
		}
		
		private void DrawSelectionRectangles(Graphics g, Rectangle clipRectangle)
		{
			TreeNodeAdv node = PointToNode(new Point(clipRectangle.X, clipRectangle.Y));		
			
			if(node == null || node == root)
				return;

			int y = NodeToPoint(node).Y;
			int bottomBound = clipRectangle.Bottom;

			int curRowIndex = node.TreeRowIndex;
			while(y < bottomBound && node != null)
			{
				int level = node.Level - 1;

				y = DrawNode(g, 
					clipRectangle, 
					node, 
					y, 
					level, 
					new Point(0, 0), 
					false, 
					true);
				curRowIndex++;
				node = RowIndexToNode(curRowIndex);
				if(node != null)
					if(node.TreeRowIndex != (curRowIndex)) node = RowIndexToNode(curRowIndex);
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawBackground(e);
			Draw(e);
		}

		private void DrawDragInsert(Graphics g, int x, int y, int width)
		{
			Pen editPen = new Pen(Color.Black, 2);
			g.DrawLines(editPen,
				new Point[]{new Point(x,y),
							   new Point(width+x, y),
							   new Point(width+x+2, y-2),
							   new Point(width+x+2, y+2),
							   new Point(width+x, y),
							   new Point(x, y),
							   new Point(x-2, y+2),
							   new Point(x-2, y-2),
							   new Point(x, y)});

		}
		
		
#region Scroll Position
		private int mx = 0;
		private int _hScrollPos = 1;
		private int _vScrollPos = 1;
		private bool inVScroll = false;
		private bool inHScroll = false;

		/// <summary>
		/// Indicates the Horizontal scrollbar position
		/// </summary>
		[Category("Scrolling"),
		Description("The position of the Horizontal scrollbar"), 
		Browsable(false), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int HScrollPos
		{
			get
			{
				if(HScrollBar.Enabled)
					return _hScrollPos;
				else
					return 0;
			}
			set
			{
				if(_hScrollPos != value)
				{
					// A positive amount scrolls content right, as the view moves left.
					int yAmount = _hScrollPos - value; 
					_hScrollPos = value;
					ScrollWindow(yAmount, 0, this.ClientRectangle, this.ClientRectangle, true);
				}
			}
		}

		/// <summary>
		/// Indicates the Vertical scrollbar position
		/// </summary>
		[Category("Scrolling"), Description("The position of the Vertical scrollbar."), Browsable(false)]
		public int VScrollPos
		{
			get
			{
				return _vScrollPos;
			}
			set
			{
				int yAmount = 0;
				if(_vScrollPos != value)
				{
					// Scroll distance is the summed height of the rows crossed, since rows can
					// differ in height; the sign gives direction.
					yAmount = _vScrollPos > value ? 1 : -1;
					int height;
					if(yAmount > 0)
						height = GetHeightOfRows(value, _vScrollPos - 1);
					else
						height = GetHeightOfRows(_vScrollPos, value - 1);
					
					_vScrollPos = value;
					ScrollWindow(0, height*yAmount, this.ClientRectangle, this.ClientRectangle, true);
				}
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		public TreeNodeAdv TopVisibleNode
		{
			get { return RowIndexToNode(VScrollPos); }
		}
		
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
		public TreeNodeAdv PointToNode(Point pt)
		{
			// Walks rows from the top visible row summing heights until passing pt.Y; returns null
			// below the last row.
			int y = 0;
			int visRowIndex = VScrollPos;
			TreeNodeAdv node = RowIndexToNode(visRowIndex);

			while(node != null)
			{
				y += node.Height;
				if(y > pt.Y)
					return node;
				visRowIndex++;
				node = RowIndexToNode(visRowIndex);
			}
			
			return null;
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public Point NodeToPoint(TreeNodeAdv node)
		{
			int rowIndex = NodeToRowIndex(node);
			if(node == Root)
			{
				// The root has no row of its own; it is placed half a row above the first row so
				// lines from it start above the view.
				if(!VScroll || !Root.HasChildren)
					return new Point(0, -Root.Height / 2);
				else if(Root.HasChildren)
					return new Point(0, NodeToPoint(RowIndexToNode(1)).Y - (Root.Height / 2));
			}
			
			// Rows above the view get negative y, the sum of the heights of rows between them and
			// the top.
			if(rowIndex < VScrollPos)
			{
				int y = 0;
				for(int index = VScrollPos - 1; index >= rowIndex; index--)
				{
					node = RowIndexToNode(index);
					y -= node.Height;
				}
				return new Point(0, y);
			}
			else
			{
				int y = 0;
				for(int index = VScrollPos; index < rowIndex; index++)
				{
					node = RowIndexToNode(index);
					if(node != null)
						y += node.Height;
				}
				return new Point(0, y);
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		public int GetHeightOfRows(int start, int end)
		{
			int height = 0;
			for(int index = start; index <= end; index++)
			{
				TreeNodeAdv node = RowIndexToNode(index);
				if(node == null)
					break;
				height += node.Height;
			}
			return height;
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public Rectangle NodeToRectangle(TreeNodeAdv node)
		{
			Point location = NodeToPoint(node);
			return new Rectangle(location, new Size(ClientRectangle.Width, node.Height));
		}
		
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <returns></returns>
		public TreeNodeAdv RowIndexToNode(int rowIndex)
		{
			return Root.GetNodeAtAbsoluteRowIndex(rowIndex);	
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public int NodeToRowIndex(TreeNodeAdv node)
		{
			return (node.TreeRowIndex);
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnVScrollBarValueChanged(object sender, EventArgs e)
		{
			if(VScrollPos != VScrollBar.Value)
			{
				this.inVScroll = true;
				VScrollPos = VScrollBar.Value;
				this.inVScroll = false;
			}

			base.OnVScrollBarValueChanged (sender, e);
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnHScrollBarValueChanged(object sender, EventArgs e)
		{
			if(HScrollPos != HScrollBar.Value)
			{
				this.inHScroll = true;
				HScrollPos = HScrollBar.Value;
				this.inHScroll = false;
			}
			base.OnHScrollBarValueChanged (sender, e);
		}
		
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnWindowScrolled(ScrollWindowEventArgs e)
		{
			base.OnWindowScrolled (e);

			// After a scroll only the newly uncovered band needs new bounds: the bottom band when
			// scrolling up, the top band when scrolling down.
			int yamount = Math.Sign(e.YAmount) == -1 ? -e.YAmount : e.YAmount;
			if(yamount < ClientHeight)
			{
				int y1 = 0, y2 = 0;
				if(e.YAmount < 0)
				{
					y1 = 0;
					y2 = ClientHeight - yamount;
				}
				else
				{
					y1 = yamount;
					y2 = ClientHeight;
				}
				
				int y = y1;
				TreeNodeAdv node = PointToNode(new Point(0, y));
				if(node == null)
					return;
				int rowIndex = NodeToRowIndex(node);
				while(node != null && node != Root && y < y2)
				{
					Point pt = NodeToPoint(node);
					node.iBounds = new Rectangle(gutterSpace - HScrollBar.Value, pt.Y, ClientRectangle.Width + HScrollBar.Value - gutterSpace, node.Height);
					y += node.Height;
					rowIndex++;
					node = RowIndexToNode(rowIndex);
				}
			}
		}
		
		/// <summary>
		/// When scrolled down and the last row ends above the bottom of the view, scrolls back so
		/// the freed space is filled with earlier rows.
		/// </summary>
		private void ValidateScrollPosition()
		{
			if(ClientRectangle.IsEmpty || Root == null)
				return;
			if(VScrollPos == 1)
				return;

			TreeNodeAdv topNode = TopVisibleNode;
			TreeNodeAdv lastNode = LastVisibleNode;
			if(topNode != null)
			{
				int lastNodeBottom = lastNode.Bounds.Bottom;
				// Three pixels below the last row still hitting a row means the view is full, so
				// nothing moves.
				lastNodeBottom += 3; //Check if it is the last node in the view.

				if(PointToNode(new Point(1, lastNodeBottom)) == null)
				{
					int space = ClientHeight - lastNode.Bounds.Bottom;
					int rowIndex = NodeToRowIndex(topNode);
					int visibleCount = rowIndex;
					while(space > 0 && visibleCount > 1)
					{
						visibleCount --;
						TreeNodeAdv node = RowIndexToNode(visibleCount);
						space -= node.Bounds.Height;
					}
					if(space <= 0)
						visibleCount ++;

					if(rowIndex > visibleCount)
						VScrollPos -= (rowIndex - visibleCount);
				}
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			ValidateScrollPosition();
			base.OnSizeChanged (e);
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
		}

#endregion
#region GetPath
		/// <summary>
		/// Matches one path segment per level by exact node text, depth first; the first match
		/// found down the whole path wins, so duplicate texts resolve to the earliest.
		/// </summary>
		private TreeNodeAdv GetNode(TreeNodeAdv node, string path)
		{
			string curPath;
			int index = path.IndexOf(this.PathSeparator);
			if( index == -1)
				curPath = path;
			else
				curPath = path.Substring(0, index);
			       
			for (int i = 0; i < node.Nodes.Count; i++)
			{
				if (node.Nodes[i].Text == curPath)
				{
					if (path == curPath)
						return node.Nodes[i];
					else
					{
						TreeNodeAdv res = GetNode(node.Nodes[i],
							path.Substring(index+1, path.Length-index-1)
							);
						if (res != null)
							return res;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public TreeNodeAdv GetNodeFromPath(string path)
		{
			return GetNode(this.root, path);
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public string GetPathFromNode(TreeNodeAdv node)
		{
			if(node == null)
				return "";
			else
				return node.GetPath(pathSeparator);
		}
#endregion


		private void TreeViewAdv_SizeChanged(object sender, EventArgs e)
		{
			rootMaxXChanged(Root.MaxX);
			Invalidate();
		}

        private void selectedNodes_Changed(object sender, CollectionChangeEventArgs e)
		{
	  		
			if(e.Action == CollectionChangeAction.Add)
			{
				if(e.Element != null)
				{
					TreeNodeAdv tnd = e.Element as TreeNodeAdv;
					// Only nodes of this tree may be selected; adding a foreign node throws.
					if(tnd.TreeView != this)
						throw new ArgumentException("A TreeNodeAdv that was not a child of the TreeViewAdv was added to the TreeViewAdv's SelectedNodes collection. This is not allowed.");
				}

			}
			Invalidate();                                
		}


		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.MouseBasedSelectionOn = false;
			base.OnMouseUp (e);

			if((e.Button & MouseButtons.Right) > 0)
				RMouseDownNode = null;
			
			if(e.Button != MouseButtons.Left)
			{
				dragging = false;
				Invalidate();
				mouseDownPoint = Point.Empty;
				return;
			}

			Point pt = new Point(e.X, e.Y);
			//Nothing has been dragged.
			if(clickedOnSelection && mouseDownPoint == pt)
			{
				TreeNodeAdv node = GetNodeAtPoint(pt);

				if(node != null)
				{
					ArrayList nodes = new ArrayList(new TreeNodeAdv[]{node});
					if(SetSelectedNode(nodes, selectedNodes, TreeViewAdvAction.ByMouse, true, true))
					{
						this.ActiveNode = node;
						this.selectionBaseNode = node;
						LabelEditStartTimer = new Timer();
					}
				}

			}
			
			mouseDownPoint = Point.Empty;
			Invalidate();
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDoubleClick(EventArgs e)
		{
			ClearSelectionClickMonitors();
			base.OnDoubleClick(e);
		}

		private void ClearSelectionClickMonitors()
		{
			LabelEditStartTimer = null;
			clickedOnSelection  = false;
			mouseDownPoint = Point.Empty;
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if((e.Button & MouseButtons.Right) > 0)
				RMouseDownNode = this.PointToNode(new Point(e.X, e.Y));

			base.OnMouseDown (e);

			dragging = false;
			clickedOnSelection = false;
			canDrag = false;
			Point pt = new Point(e.X, e.Y);
			
			mouseDownPoint = pt;
			// The name is inverted: it is true when the control did not hold focus before this
			// click.
			bool wasFocused = !ContainsFocus;
			Focus();
			if(! this.Focused)
				return;
			bool leftButton = e.Button == MouseButtons.Left;
			bool rightButton = e.Button == MouseButtons.Right;
			
			// GetNodeAtPoint returns the root, never null, so this call is safe even on empty
			// space; a node that handles the click ends processing.
			if(leftButton && GetNodeAtPoint(pt).ProcessMouseDown(pt))
				return;
				
			bool ctrl = (ModifierKeys & Keys.Control) == Keys.Control;
			bool shift = (ModifierKeys & Keys.Shift) == Keys.Shift;
			bool proceedWithSelection = true;

			if(leftButton && activeNode != null)
			{
				// A double click on the active node toggles expansion and skips selection.
				if(activeNode.Bounds.Contains(pt))
					if(e.Clicks == 2)
					{
						proceedWithSelection = false;
						ClearSelectionClickMonitors();

						activeNode.Expanded = !activeNode.Expanded;
					}
			}

			if(proceedWithSelection)
			{
				if(leftButton && AllowMouseBasedSelection)
				{
					TreeNodeAdv nd = GetNodeAtPoint(pt, fullRowSelect ? false : true);
					if(nd != activeNode && !this.SelectedNodes.Contains(nd))
						this.MouseBasedSelectionOn = true;
				}

				if(!ctrl && !shift)
					if(leftButton)
					{
						if(activeNode != null)
							if(activeNode.Bounds.Contains(pt))
							{
								if(activeNode.TextBounds.Contains(pt))
								{
									// A click that gives focus to the control does not arm label
									// editing; only a click on an already focused tree does.
									if(!wasFocused)		//Else clickedOnSelection will already be true.
										clickedOnSelection = true;
									canDrag = true;
								}
								else if(!dragOnText)
									canDrag = true;
							}
					}
					else if(rightButton && RMouseDownNode != null)
					{
						if(RMouseDownNode.Bounds.Contains(pt))
							if(!dragOnText || RMouseDownNode.TextBounds.Contains(pt))
								canDrag = true;
					}

				if(!leftButton)
					return;

				if(proceedWithSelection)
				{
					//Set anyways for a drag operation in the last clicked node.
					if(selectedNodes.Contains(GetNodeAtPoint(pt)) && !ctrl && !shift)
					{
						bool textBounds =  GetNodeAtPoint(pt).TextBounds.Contains(pt);
						if(!wasFocused)						//To avoid select control not containing label edit.
							clickedOnSelection = textBounds;
						if(!dragOnText || (dragOnText && textBounds != false))
							this.canDrag = true;
					}
					else
					{
						TreeNodeAdv n = GetNodeAtPoint(pt, !fullRowSelect);

						if(n != root && n.Enabled)
						{
							if(!dragOnText || (dragOnText && n.TextBounds.Contains(pt)))
								canDrag = true;

							//Change focus if SelectionMode == TreeSelectionMode.Single
							if(!ctrl && !shift || SelectionMode == TreeSelectionMode.Single)
							{
								if(SetSelectedNode(n, selectedNodes, TreeViewAdvAction.ByMouse))
								{
									ActiveNode = n;
									selectionBaseNode = n;
								}
							}
							else if(!shift)
							{
								if(selectedNodes.Contains(n))
								{
									if(SetSelectedNode(null, n, TreeViewAdvAction.ByMouse))
										ActiveNode = n;
								}
								else
								{
									bool all = 
										SelectionMode == TreeSelectionMode.MultiSelectAll;
									TreeNodeAdv lastSelParent = null;
									if(SelectedNodes.Count > 0)
										lastSelParent = SelectedNodes[0];
									// Outside MultiSelectAll, Ctrl-adding is allowed only among
									// siblings of the first selected node.
									if(lastSelParent == null || all || lastSelParent.Parent == n.Parent)
									{									
										if(SetSelectedNode(n, new ArrayList(), TreeViewAdvAction.ByMouse))
											ActiveNode = n;
									}
								}
								if(activeNode == n)
									selectionBaseNode = n;
							}
							else
							{
								bool preActiveNodes = !ctrl;
								this.ExtendSelectionTo(n, preActiveNodes);
							}
						}
					}
				}
				Invalidate();		
			}
		}
		private System.Windows.Forms.Timer LabelEditStartTimer
		{
			get
			{
				return labelEditStartTimer;
			}
			set
			{
				// The old timer is stopped and unhooked before replacing it, so only one pending
				// edit start exists.
				if(labelEditStartTimer != null)
				{
					labelEditStartTimer.Tick -= new EventHandler(LabelEditStartTimer_Tick);
					labelEditStartTimer.Enabled = false;
				}

				// No timer is kept when nothing is active or label editing is off.
				if(ActiveNode == null || LabelEdit == false)
					value = null;

				labelEditStartTimer = value;

				if(labelEditStartTimer != null)
				{
					labelEditStartTimer.Tick += new EventHandler(this.LabelEditStartTimer_Tick);
					// Waiting one double-click time lets a double click cancel the edit start
					// through ClearSelectionClickMonitors.
					labelEditStartTimer.Interval = SystemInformation.DoubleClickTime;
					labelEditStartTimer.Enabled = true;
					
					activeNodeForLabelEdit = ActiveNode;
				}
			}
		}

		Timer labelEditStartTimer;
		TreeNodeAdv activeNodeForLabelEdit = null;
		private bool dragging = false;
		private bool clickedOnSelection = false;
		private Point mouseDownPoint = Point.Empty;
		private bool canDrag = false;
		private bool preparingDragCueBitmap = false;
		private TreeNodeAdv lastNodeOver = null;

		void LabelEditStartTimer_Tick(object sender, EventArgs e)
		{
			// Editing starts only if the active node did not change while waiting.
			if(ActiveNode == activeNodeForLabelEdit)
			{
				LabelEditStartTimer = null;
				BeginEdit(ActiveNode);
			}
		}

		/// <summary>
		/// Extends the selection from the selection base node to another node in the current nodes collection, 
		/// marking all the nodes in between as selected.
		/// </summary>
		/// <param name="selNode">The node to which the selection has to be extended.</param>
		public void ExtendSelectionTo(TreeNodeAdv selNode)
		{
			ExtendSelectionTo(selNode, true);
		}
        /// <summary>
		/// Extends the selection from the selection base node to another node in the current nodes collection, 
		/// marking all the nodes in between as selected.
		/// </summary>
		/// <param name="selNode">The node to which the selection has to be extended.</param>
		/// <param name="removeCurrentMultipleSelection">Indicates if the current multiple selection is removed.</param>
        public void ExtendSelectionTo(TreeNodeAdv selNode, bool removeCurrentMultipleSelection)
        {
			if(selectionMode == TreeSelectionMode.Single)
				return;

			if(selectionBaseNode != null && selNode != null)
			{
				bool all = SelectionMode == TreeSelectionMode.MultiSelectAll;
				if(all || selNode.Parent == selectionBaseNode.Parent)
				{
					// Walks visible rows from the base node toward the target in whichever
					// direction it lies, collecting enabled nodes.
					bool greater = selectionBaseNode.Bounds.Y > selNode.Bounds.Y;
					ArrayList nodes = new ArrayList();
					for(TreeNodeAdv node = selectionBaseNode; node != null && node != selNode; )
					{
						if(node.Enabled)
						{
							if(all || node.Parent == selNode.Parent)
								nodes.Add(node);
						}
						node = greater ? node.PrevVisibleNode : node.NextVisibleNode;
					}
					nodes.Add(selNode);
					
					ArrayList selNodes = null;
					if(removeCurrentMultipleSelection)
					{
						// During mouse drag selection, only the range added by the previous drag
						// step is removed, keeping earlier selection made before the drag.
						if(MouseBasedSelectionOn)
							selNodes = latestMouseBasedSelectionCollection;
						else
							selNodes = SelectedNodes;
					}

					if(this.MouseBasedSelectionOn)
						latestMouseBasedSelectionCollection = new ArrayList(nodes);

					if(SetSelectedNode(nodes, selNodes, TreeViewAdvAction.ByMouse))
						ActiveNode = selNode;
				}
			}
		}

		private bool IsDraggedPastMouseDownPoint(Point pt)
		{
			// No recorded mouse-down counts as moved; otherwise the pointer must move more than
			// two pixels on either axis.
			if(this.mouseDownPoint == Point.Empty)
				return true;
			if(Math.Abs(mouseDownPoint.X - pt.X) > 2 || Math.Abs(mouseDownPoint.Y - pt.Y) > 2)
				return true;
			return false;
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			// Showing the help tip can raise a synthetic mouse move, which would otherwise hide it
			// at once.
			if(this.ignoreNextMouseMove)
			{
				this.ignoreNextMouseMove = false;
				return ;
			}

			if(helpText != null && helpText.IsShowing())
				helpText.HidePopup();

			if(e.Button == MouseButtons.Left)
			{
				if(selectedNodes.Count > 0 && 
					activeNode != root && 
					!dragging && 
					this.canDrag)
				{
					if(IsDraggedPastMouseDownPoint(new Point(e.X, e.Y)))
					{
						// Left drag carries all selected nodes.
						TreeNodeAdv[] selNodesList = selectedNodes.ToArray(typeof(TreeNodeAdv)) as TreeNodeAdv[];
						OnItemDrag(new ItemDragEventArgs(e.Button, selNodesList));
						canDrag = false;
					}
				}

				if(MouseBasedSelectionOn)
					ProcessMouseBasedSelection(e);
			}
			else if(e.Button == MouseButtons.Right)
			{
				if(this.IsDraggedPastMouseDownPoint(new Point(e.X, e.Y)))
				{
					if(!dragging && canDrag && RMouseDownNode != null)
					{
						TreeNodeAdv[] itemsToDrag;
						// A right drag on an unselected node drags only that node.
						if(selectedNodes.Contains(RMouseDownNode))
							itemsToDrag = selectedNodes.ToArray(typeof(TreeNodeAdv)) as TreeNodeAdv[];
						else
							itemsToDrag = new TreeNodeAdv[]{RMouseDownNode};
                        
						OnItemDrag(new ItemDragEventArgs(e.Button, itemsToDrag));
						canDrag = false;
					}
					RMouseDownNode = null;
				}
			}

			if(this.HotTracking)
			{
				//Repaint on last visible but not complete tree node
				TreeNodeAdv lastNode = this.LastVisibleNode;
				int lastNodeBottom = 0;
				if(lastNode != null)
					lastNodeBottom = lastNode.Bounds.Y;

				Point pt = new Point(e.X, e.Y);
				TreeNodeAdv hittedNode = null;
				// Hot tracking only considers points above the top of the last visible row, so a
				// partly shown last row is not hit.
				if(pt.Y <= lastNodeBottom)
					hittedNode = GetNodeAtPoint(pt);

				if(hittedNode != lastNodeOver)
				{
					if(lastNodeOver != null)
						Invalidate(lastNodeOver.Bounds);
					lastNodeOver = hittedNode;
				}
				if(hittedNode != null)
					Invalidate(hittedNode.Bounds);
			}
		}
		
		/// <summary>
		/// Processes mouse based node selection.
		/// </summary>
		/// <param name="e">A MouseEventArgs that contains the event data.</param>
		protected virtual void ProcessMouseBasedSelection(MouseEventArgs e)
		{
			TreeNodeAdv node = GetNodeAtPoint(new Point(e.X, e.Y), false);
			if(node == null || node == Root)
				return;

			if(selectionMode == TreeSelectionMode.Single)
			{
				SetSelectedNode(node, SelectedNode, TreeViewAdvAction.ByMouse);
				return ;
			}

			ExtendSelectionTo(node, true);
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="mouseHover"></param>
		protected virtual void UpdateTips(bool mouseHover)
		{
			TreeNodeAdv node = null;
			bool ctrlDown = false;
			// Tips are hidden when focus is in a child control, such as the label editor, or when
			// the form is inactive outside a hover.
			if(ContainsFocus && !this.Focused)
				ctrlDown = true;

			Form parentForm = this.FindForm();
			if(!mouseHover && parentForm != null && !parentForm.ContainsFocus)
				ctrlDown = true;
			
			if(!ctrlDown)
			{
				Point pt = PointToClient(Control.MousePosition);
				node = GetNodeAtPoint(pt, true);
				if(node == null || node == root)
					ctrlDown = true;
			}
			
			if(ctrlDown)
			{
				helpText.HidePopup();
				toolTip.HidePopup();
				return;
			}

			Rectangle r = 
				new Rectangle(node.TextBounds.Location, node.TextBounds.Size);
			r.Intersect(this.ClientRectangle);

			// The tooltip shows the full text only when the label is clipped by the client area.
			if(node.TextBounds != r)
			{
				if(!toolTip.IsShowing())
				{
					toolTip.Font = node.Font;
					toolTip.Text = node.Text;
					toolTip.ShowPopup(this.PointToScreen(node.TextBounds.Location));
				}
				toolTip.CurrentPopupChild = helpText;
				helpText.PopupParent = toolTip;
			}
			else
			{
				toolTip.HidePopup();
			}

			if(node.HelpText != string.Empty)
			{
				if(!toolTip.IsShowing())
					helpText.PopupParent = null;
				if(!helpText.IsShowing())
				{
					helpText.Text = node.HelpText;
					Point pt = Control.MousePosition;
					// The help tip is placed 30 pixels below the pointer so it does not cover the
					// node.
					pt.Y += 30;
					ignoreNextMouseMove = true;
					helpText.ShowPopup(pt);
				}
			}
		}
		
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);
			try
			{
				UpdateTips(true);				
			}
			finally
			{
				base.ResetMouseEventArgs();
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="drgevent"></param>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			dragging = true;

            base.OnDragEnter (drgevent);
			

			helpText.HidePopup();
			toolTip.HidePopup();
			
			Invalidate();

			Rectangle scrollRectangle = this.ClientRectangle;
			// Auto-scroll triggers within 10 pixels of the top or bottom edge during a drag.
			scrollRectangle.Inflate(0, -10);
			this.AccelerateScrolling = AccelerateScrollingBehavior.Both;
			this.AutoScrollBounds = scrollRectangle;
			this.AutoScrolling = ScrollBars.Vertical;
		}
		
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave (e);
			dragging = false;
			Invalidate();

			this.AutoScrollBounds = Rectangle.Empty;
			this.AutoScrolling = ScrollBars.None;
		}
		
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="drgevent"></param>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			this.MouseBasedSelectionOn = false;
			base.OnDragOver(drgevent);
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="drgevent"></param>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			dragging = false;
			Invalidate();
			base.OnDragDrop (drgevent);
		}

		private bool DragCueOn
		{
			get
			{
				return dragCueOn;
			}
			set
			{
				if(dragCueOn != value)
				{
					dragCueOn = value;
					if(value)
					{
						Bitmap bmp = GetSelectedNodesBitmap();
						if(bmp != null)
						{
							Point pt = Control.MousePosition;
							// The drag image is drawn below the pointer, its centre 20 pixels
							// below half its height.
							pt.Y += bmp.Height / 2 + 20;
							dragHelper.StartDrag(bmp, pt, DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move);
						}
					}
				}
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="args"></param>
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs args)
		{
			switch(args.Action)
			{
				case DragAction.Drop:
					dragHelper.EndDrag();
					this.DragCueOn = false;
					break;
				case DragAction.Cancel:
					dragHelper.CancelDrag();
					this.DragCueOn = false;
					break;
			}
		}
		
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="args"></param>
		protected override void OnGiveFeedback(GiveFeedbackEventArgs args)
		{
			base.OnGiveFeedback (args);

			if(this.ShowDragNodeCue)
			{
				DragCueOn = true;
				if(dragHelper.IsDragging)
				{
					Point pt = Control.MousePosition;
					pt.Y += dragHelper.DragWindow.DragBitmap.Height / 2 + 20;
					dragHelper.DoDrag(pt, args.Effect);
				}
			}
		}

		Syncfusion.Windows.Forms.DragHelper dragHelper = null;
		private bool showDragNodeCue = true;
		private bool dragCueOn = false;
		private void labelEditor_TextChanged(object sender, System.EventArgs e)
		{
			// The text restored after a rejected change raises TextChanged again; matching
			// lastText stops recursion.
			if(labelEditor.Text == lastText)
				return;

			TreeNodeAdvCancelableEditEventArgs ee = 
                new TreeNodeAdvCancelableEditEventArgs(activeNode, labelEditor.Text);
			OnNodeEditorValidateString(ee);
			if(ee.Cancel)
			{
				int selStart = labelEditor.SelectionStart;
				labelEditor.Text = lastText;
				// The caret is clamped so it stays inside the restored, possibly shorter text.
				if(labelEditor.Text.Length < selStart)
					selStart = labelEditor.Text.Length;
				labelEditor.SelectionStart = selStart;

			}

			// The editor grows with the text plus 15 pixels, limited to the space right of the
			// label and at least 50 pixels.
			Graphics g = this.CreateGraphics();
			int w = Math.Min(g.MeasureString(labelEditor.Text, labelEditor.Font).ToSize().Width + 15,
				ClientRectangle.Width - activeNode.TextBounds.X);
			g.Dispose();
			if(w < 50)
				w = 50;
			labelEditor.Width = w;
			lastText = labelEditor.Text;
		}
        
		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if(keyData == Keys.Enter)
			{
				if(IsEditing)
				{
					EndEdit(false);
					return true;
				}
			}
			else if(keyData == Keys.Escape)
			{
				this.MouseBasedSelectionOn = false;
				if(IsEditing)
				{
					EndEdit(true);
					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// for internal use only
		/// </summary>
		/// <param name="charCode"></param>
		/// <returns></returns>
		protected override bool IsInputChar(char charCode)
		{
			// Every character is treated as input so letters reach keyboard search.
			return true;
		}

		/// <summary>
		/// for internal use only
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(! this.Focused)
				return false;
			if(keyData == Keys.F2 && LabelEdit)
			{
				BeginEdit();
				return true;
			}
			
			bool ctrl = (ModifierKeys & Keys.Control) > 0;
			bool shift = (ModifierKeys & Keys.Shift) > 0;

			if((keyData & Keys.KeyCode) == Keys.PageDown)
			{
				if(ctrl)
				{
					bool b = base.ProcessCmdKey(ref msg, keyData);
					if(!b)
					{
						VScrollBar.SendScrollMessage(ScrollEventType.LargeIncrement);
						ActiveNode = LastVisibleNode;
						selectionBaseNode = LastVisibleNode;
					}
					return true;
				}
				else if(ActiveNode != null)
				{
					int curRowIndex = NodeToRowIndex(ActiveNode);
					// Page Down moves by LargeChange rows, e.g. row 10 with 20 rows per page goes
					// to row 29, clamped to the last row.
					int pageBottomRowIndex = curRowIndex + VScrollBar.LargeChange - 1;
					if(pageBottomRowIndex > VScrollBar.Maximum)
						pageBottomRowIndex = VScrollBar.Maximum;
					TreeNodeAdv node = RowIndexToNode(pageBottomRowIndex);
					if(node.Enabled && SetSelectedNode(node, selectedNodes, TreeViewAdvAction.ByKeyboard))
					{
						ActiveNode = node;
						selectionBaseNode = node;
					}

					return true;
				}
			}
			else if((keyData & Keys.KeyCode) == Keys.PageUp)
			{
				if(ctrl)
				{
					bool b = base.ProcessCmdKey(ref msg, keyData);
					if(!b)
					{
						VScrollBar.SendScrollMessage(ScrollEventType.LargeDecrement);
						ActiveNode = TopVisibleNode;
						selectionBaseNode = TopVisibleNode;
					}
					return true;
				}
				else if(ActiveNode != null)
				{
					int curRowIndex = NodeToRowIndex(ActiveNode);
					int pageBottomRowIndex = curRowIndex - VScrollBar.LargeChange + 1;
					if(pageBottomRowIndex < VScrollBar.Minimum)
						pageBottomRowIndex = VScrollBar.Minimum;
					TreeNodeAdv node = RowIndexToNode(pageBottomRowIndex);
					if(node.Enabled && SetSelectedNode(node, selectedNodes, TreeViewAdvAction.ByKeyboard))
					{
						ActiveNode = node;
						selectionBaseNode = node;
					}

					return true;
				}
			}
			else if((keyData & Keys.KeyCode) == Keys.Home)
			{
				if(ctrl)
				{
					VScrollBar.SendScrollMessage(ScrollEventType.First);
					ActiveNode = RowIndexToNode(VScrollBar.Minimum);
					selectionBaseNode = ActiveNode;
					return true;
				}
				else if(ActiveNode != null)
				{
					TreeNodeAdv node = RowIndexToNode(VScrollBar.Minimum);
					if(node.Enabled && SetSelectedNode(node, selectedNodes, TreeViewAdvAction.ByKeyboard))
					{
						ActiveNode = node;
						selectionBaseNode = node;
					}
					return true;
				}
			}
			else if((keyData & Keys.KeyCode) == Keys.End)
			{
				if(ctrl)
				{
					VScrollBar.SendScrollMessage(ScrollEventType.Last);
					ActiveNode = RowIndexToNode(VScrollBar.Maximum);
					selectionBaseNode = ActiveNode;
					return true;
				}
				else if(ActiveNode != null)
				{
					TreeNodeAdv node = RowIndexToNode(VScrollBar.Maximum);
					if(node.Enabled && SetSelectedNode(node, selectedNodes, TreeViewAdvAction.ByKeyboard))
					{
						ActiveNode = node;
						selectionBaseNode = node;
					}
					return true;
				}
			}
			if((keyData & Keys.KeyCode) == Keys.Up && ActiveNode != null)
			{
				if(ActiveNode.PrevSelectableNode != null && ActiveNode.PrevSelectableNode != root)
				{
					TreeNodeAdv previous = ActiveNode.PrevSelectableNode;
					
					if(shift)
						ExtendSelectionTo(previous);
					else if(ctrl)
						ActiveNode = previous;
					else if(SetSelectedNode(previous, selectedNodes, TreeViewAdvAction.ByKeyboard))
					{
						ActiveNode = previous;
						selectionBaseNode = previous;
					}
				}
				return true;
			}

			if((keyData & Keys.KeyCode) == Keys.Down && activeNode != null)
			{
				if(ActiveNode.NextSelectableNode != null)
				{
					TreeNodeAdv next = ActiveNode.NextSelectableNode;
				
					if(shift)
						ExtendSelectionTo(next);
					else if(ctrl)
						ActiveNode = next;
					else if(SetSelectedNode(next, selectedNodes, TreeViewAdvAction.ByKeyboard))
					{
						ActiveNode = next;
						selectionBaseNode = next;
					}
				}
				return true;
			}

			if(keyData == Keys.Left && activeNode != null)
			{
				if(activeNode.Expanded && activeNode.HasChildren)
					activeNode.Expanded = false;
				else if(activeNode.Parent != null)
				{
					if(activeNode.Parent != null)
					{
						if(activeNode.Parent != root && activeNode.Parent.Enabled)
						{
							TreeNodeAdv par = activeNode.Parent;
							if(SetSelectedNode(par, selectedNodes, TreeViewAdvAction.ByKeyboard))
							{
								ActiveNode = par;
								this.selectionBaseNode = par;
							}
						}
					}
				}
				return true;
			}

			if(keyData == Keys.Right)
			{
				if(activeNode != null)
				{
					if(!activeNode.Expanded)
						activeNode.Expanded = true;
					else
					{
						TreeNodeAdv next = activeNode.NextSelectableNode;
						if(next != null && next.Parent == activeNode)
						{
							TreeNodeAdv htn = next;
							if(SetSelectedNode(next, selectedNodes, TreeViewAdvAction.ByKeyboard))
							{
								ActiveNode = htn;
								this.selectionBaseNode = htn;
							}
						}
					}
				}
				return true;
			}

			if((keyData & Keys.KeyCode) == Keys.Space && ctrl)
			{
				if(activeNode != null)
				{
					if(activeNode.IsSelected)
						this.SetSelectedNode(null, activeNode, TreeViewAdvAction.ByKeyboard);
					else
						this.SetSelectedNode(activeNode, new ArrayList(), TreeViewAdvAction.ByKeyboard);
					selectionBaseNode = activeNode;
				}
			}
			else if(keyData == Keys.Space)
			{
				// Space toggles the check box only when no search is in progress; otherwise it
				// extends the search text.
				if(keySearch == "" || !keySearching)
				{
					if(activeNode != null)
						activeNode.Checked = !activeNode.Checked;
				}
			}


			//KeySearch starts now...
			if(keySearching)
			{
				// Single-letter keys, digits (D0 to D9), Space and Back feed the search; the timer
				// restarts so typing within 500 ms continues one search.
				if(keyData.ToString().Length == 1 || 
					keyData == Keys.Space || 
					keyData == Keys.Back || 
					(keyData.ToString().StartsWith("D") && keyData.ToString().Length == 2))
				{
					keyInputTimer.Enabled = false;
					keyInputTimer.Enabled = true;

					if(keyData == Keys.Space && keySearch.Length > 0)
						keySearch += " ";

					if(keyData == Keys.Back && keySearch.Length > 0)
						keySearch = keySearch.Substring(0, keySearch.Length - 1);

					if(keyData.ToString().StartsWith("D") && keyData.ToString().Length == 2)
						keySearch += keyData.ToString().Substring(keyData.ToString().Length-1, 1);
					else if(keyData != Keys.Space && keyData != Keys.Back)
						keySearch += keyData.ToString();

					FindNode(keySearch);
				}

			}
			return base.ProcessCmdKey (ref msg, keyData);
		}

		private void FindNode(string s)
		{
			int maxMatchCharacters = 0;

			TreeNodeAdv startNode = activeNode;

			if(startNode == null && Nodes.Count > 0)
				startNode = Nodes[0];
			if(startNode == null)
				return;
			TreeNodeAdv node = null;
			// The current node is kept if it already matches the typed prefix; otherwise the
			// search starts at the next node.
			if(startNode.Text.Length >= s.Length && s.ToUpper() == startNode.Text.Substring(0, s.Length).ToUpper())
				node = startNode;
			else
			{
				node = startNode.NextSelectableNode;
				if(node == null)
					node = startNode;
			}
			
			bool cycleCompleted = false;
			// Visits every selectable node once, wrapping to the first top-level node, and selects
			// each node with a longer matching prefix than before.
			while(node != startNode || !cycleCompleted)
			{
				int matchCharacters = 0;
				for(matchCharacters = 0;
					matchCharacters < s.Length && matchCharacters < node.Text.Length;
					matchCharacters++)
				{
					if(s.ToUpper()[matchCharacters] != node.Text.ToUpper()[matchCharacters])
						break;
				}
				if(matchCharacters > maxMatchCharacters)
				{
					maxMatchCharacters = matchCharacters;
					if(SetSelectedNode(node, selectedNodes, TreeViewAdvAction.ByKeyboard))
					{
						ActiveNode = node;
						selectionBaseNode = node;
					}
				}
                                
				node = node.NextSelectableNode;
				if(node == null)
				{
					node =  Nodes[0];
					cycleCompleted = true;
				}
			}
			Invalidate();
		}
		
		
		internal void MakeDirty()
		{
			IComponentChangeService cs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if(cs != null)
			{
				cs.OnComponentChanging(this, null);
				cs.OnComponentChanged(this, null, null, null);
			}
			
			Invalidate();
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="e"></param>
		protected override void OnUpdatingChanged(EventArgs e)
		{
			// While updating, a graphics object is kept for measuring instead of creating one per
			// call.
			updating = Updating;
			if(updating)
			{
				if(measuringGraphics != null)
					measuringGraphics.Dispose();
				measuringGraphics = this.CreateGraphics();
			}
		}

		private string lastText = "";
		private bool updating = false;

		internal int MeasureString(string text, Font font)
		{
			if(measuringGraphics == null)
				measuringGraphics = this.CreateGraphics();

			// Text with leading or trailing spaces is measured with the control font, since
			// character ranges would drop the spaces.
			if(text.Trim() != text)
				return measuringGraphics.MeasureString(text, this.Font).ToSize().Width + 3;
			else if(text == "")
				return 0;
			else
				return this.MeasureDisplayStringWidth(measuringGraphics, text, font);
		}

		/// <summary>
		/// Measures a string and calculates its width
		/// </summary>
		/// <param name="graphics">The graphics to be measured in</param>
		/// <param name="text">The string to be measured</param>
		/// <param name="font">The font to be used to measure the string</param>
		/// <returns>The width of the string to be drawn</returns>
		public int MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
		{
			if(text.Trim() != text)
				return graphics.MeasureString(text, this.Font).ToSize().Width + 5;
			else if(text == "")
				return 0;
			StringFormat sf = new StringFormat();
			RectangleF rectf = new RectangleF(0, 0, 1000, 1000);
			CharacterRange[] cranges = {new CharacterRange(0,text.Length)};
			Region[] rs = new Region[1];
			sf.SetMeasurableCharacterRanges(cranges);
			rs = graphics.MeasureCharacterRanges(text, font, rectf, sf);
			rectf = rs[0].GetBounds(graphics);
			rs[0].Dispose();
			sf.Dispose();
			// Width is the right edge of the measured character range plus one, truncated; a 1000
			// pixel layout box limits the measurable width.
			return (int)(rectf.Right+1.0f);
		}

		/// <summary>
		/// Collapses all the nodes associated with the TreeViewAdv
		/// </summary>
		public void CollapseAll()
		{
			foreach(TreeNodeAdv node in Root.Nodes)
				node.CollapseAll();
		}
        
		/// <summary>
		/// Expands all the nodes associated with the TreeViewAdv
		/// </summary>
		public void ExpandAll()
		{
			foreach(TreeNodeAdv node in Root.Nodes)
				node.ExpandAll();
		}

		/// <summary>
		/// Gets the number of tree nodes that can be fully visible in the tree view 
		/// control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always), Description("Gets the number of tree nodes that can be fully visible in the tree view  control.")]
		public int VisibleCount
		{
			get { return this.ClientRectangle.Height / ItemHeight; }
		}

		/// <summary>
		/// Gets the number of nodes in the Tree which is made up of tree nodes
		/// The total number of tree nodes, excluding the root, in the TreeView control. (Same as GetNodeCount(true);)
		/// </summary>
		/// <param name="includeSubTrees">Indicates if the nodes of the sub trees are counted.</param>
		/// <returns></returns>
		public int GetNodeCount(bool includeSubTrees)
		{
			return Root.GetNodeCount(includeSubTrees);
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="node"></param>
		/// <param name="expanded"></param>
		internal void ExpandedChanged(TreeNodeAdv node, bool expanded)
		{
			try
			{
				// During an update, painting and scroll checks are skipped but the After events
				// still fire from the finally block.
				if(updating)
					return;

				// Need to draw complete screen since the vertical gradient is drawn from the top to the bottom.
				if(this.IsVerticalGradient)
				{
					Invalidate();
					return;
				}

				Point pt = NodeToPoint(node);
				if(node.HasChildren)
				{
					// Expanding or collapsing a node with children moves all rows below it, so
					// everything from that row down is repainted.
					if(pt.Y < Height)
						Invalidate(new Rectangle(pt, new Size(ClientRectangle.Width, Height - pt.Y)));
				}
				else
					Invalidate(new Rectangle(pt, new Size(ClientRectangle.Width, node.Height)));	
				Update();
			}
			finally
			{
				TreeViewAdvNodeEventArgs e = new TreeViewAdvNodeEventArgs(node);
				if(expanded)
					OnAfterExpand(e);
				else
					OnAfterCollapse(e);
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		internal void NodesChanged()
		{
			if(updating)
				return;

			// If no row is visible after a change, the view is reset to the first row.
			if(LastVisibleNode == null)
			{
				VScrollPos = 1;
				VScrollBar.Value = VScrollPos;
			}

			Invalidate();
		}

		private void keyInputTimer_Tick(object sender, EventArgs e)
		{
			keyInputTimer.Enabled = false;
			keySearch = "";
			Invalidate();
		}

		/// <summary>
		/// Finds the top row that puts node at the bottom of the view, summing row heights upward
		/// until the client height is filled; returns 1 if the top is reached.
		/// </summary>
		int GetEVVScrollPos(TreeNodeAdv node)
		{
			int bottom = NodeToPoint(node).Y + node.Height;
			int height = bottom;
			int rowIndex = NodeToRowIndex(node);
			int firstRowIndex = rowIndex;
			int cHeight = ClientHeight;
			while(bottom - height < cHeight && node != null)
			{
				height -= node.Height;
				rowIndex--;
				TreeNodeAdv prev = RowIndexToNode(rowIndex);
				if(bottom - height >= cHeight)
					break;
				node = prev;
			}

			if(node != null)
			{
				int i = NodeToRowIndex(node);
				if(bottom - height > cHeight && i != firstRowIndex)
					i++;

				return i;
			}
			
			return 1;
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="node"></param>
		public void EnsureVisible(TreeNodeAdv node)
		{
			EnsureVisible(node, false);
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		/// <param name="node"></param>
		/// <param name="showOnTop"></param>
		public void EnsureVisible(TreeNodeAdv node, bool showOnTop)
		{
			if(!VScroll)
				return;
			
			if(!node.Visible)
				return;

			int index = NodeToRowIndex(node);
			TreeNodeAdv lastVisibleNode = LastVisibleNode;
			int lastIndex;
			if(lastVisibleNode != null)
				lastIndex = NodeToRowIndex(lastVisibleNode);
			else
				lastIndex = VScrollBar.Maximum;

			if(showOnTop)
			{
				VScrollPos = index;
				return;
			}
			

			// A node already between the top row and the last visible row needs no scrolling; the
			// last row itself may be partly hidden, so it scrolls.
			if(index >= VScrollPos && index < lastIndex)
				return;
			else
			{
				if(index < VScrollPos)
					VScrollPos = index;
				if(index >= lastIndex)
				{
					VScrollPos = GetEVVScrollPos(node);
				}
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
		[DocumentationExcludeAttribute]
		protected int ClientHeight
		{
			get
			{
				int height = ClientRectangle.Height;
				if(HScroll)
					height -= SystemInformation.HorizontalScrollBarHeight;
				return height;
			}
		}

		/// <summary>
		/// Indicates the visible last node in the view.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		public virtual TreeNodeAdv LastVisibleNode
		{
			get
			{
				// Starts from the row at the top of the view and walks down until the client
				// height is filled or rows run out.
				TreeNodeAdv node = PointToNode(new Point(3, 3));
				
				if(node == null)
					return null;
				
				int bottom = NodeToPoint(node).Y + node.Height;
				int rowIndex = NodeToRowIndex(node);
				int cHeight = ClientHeight;
				while(bottom < cHeight)
				{
					bottom += node.Height;
					rowIndex++;
					TreeNodeAdv prev = RowIndexToNode(rowIndex);
					if(prev == null) 
						break;
					node = prev;
					
				}
				return node;
			}
		}

		/// <summary>
		/// For internal use only
		/// </summary>
        private void TreeViewAdv_Leave(object sender, System.EventArgs e)
		{
			if(hideSelection)
				Invalidate();
		}

		/// <summary>
		/// Gets node at a certain absolute point relative to the nodes.
		/// </summary>
		/// <param name="x">The relative x value of the node to be retrieved.</param>
		/// <param name="y">The relative y value of the node to be retrieved.</param>
		/// <returns>The node at the specified point; null if nothing found at the particular point.</returns>
		public TreeNodeAdv GetNodeAtPoint(int x, int y)
		{
			return GetNodeAtPoint(new Point(x, y));
		}
		
		/// <summary>
		/// Gets node at a certain absolute point relative to the nodes.
		/// </summary>
		/// <param name="pt">The point at which to get the node from.</param>
		/// <returns>The node at the specified point; null if nothing found at the particular point.</returns>
		public TreeNodeAdv GetNodeAtPoint(Point pt)
		{
			return GetNodeAtPoint(pt, false);
		}

		/// <summary>
		/// Gets node at a certain absolute point relative to the nodes.
		/// </summary>
		/// <param name="pt">The point at which to get the node from.</param>
		/// <param name="textBounds">A value indicating whether to set the bounds to text bounds.</param>
		/// <returns>The node at the specified point; null if nothing found at the particular point.</returns>
		public TreeNodeAdv GetNodeAtPoint(Point pt, bool textBounds)
		{
			// Pending paints are flushed so node bounds are current before hit testing.
			this.Update();
			TreeNodeAdv node = PointToNode(pt);
			if(node != null)
			{
				int rowIndex = NodeToRowIndex(node);
				// With textBounds set, a visible row is hit only on its label; rows outside the
				// view match on their full row.
				if(rowIndex >= VScrollPos && rowIndex <= NodeToRowIndex(LastVisibleNode) && textBounds != false)
				{
					if(node.TextBounds.Contains(pt))
						return node;
				}
				else
					return node;
			}
			// Misses return the root, not null; callers compare against root to detect empty
			// space.
			return this.root;
		}

		internal bool ExpandedChanging(TreeNodeAdv node, bool expanding)
		{
			TreeViewAdvCancelableNodeEventArgs e2 = new TreeViewAdvCancelableNodeEventArgs(node, false);
			if(expanding)
			{
				// Scroll bar updates are suspended while BeforeExpand handlers add child nodes, so
				// the bars are updated once afterwards.
				this.VScrollBar.BeginUpdate();
				this.HScrollBar.BeginUpdate();
				OnBeforeExpand(e2);
				this.VScrollBar.EndUpdate();
				this.HScrollBar.EndUpdate();
			}
			else
				OnBeforeCollapse(e2);
			return !e2.Cancel;
		}

		private void TreeViewAdv_ScrollbarsVisibleChanged(object sender, EventArgs e)
		{
			if(!HScroll)
				HScrollPos = 0;
		}

		internal void RemovedNode(TreeNodeAdv node)
		{			
			ArrayList nodes = new ArrayList(new TreeNodeAdv[]{node});
			// Removal ignores BeforeSelect and fires no events, so a removed node never stays
			// selected.
			SetSelectedNode(null, nodes, TreeViewAdvAction.Unknown, false, true);
			if(ActiveNode == node)
				ActiveNode = null;
		}
	}
}
