/*
 * Draws a horizontal strip of editor tabs with a close button and left and right scroll buttons,
 * and reports clicks to listeners through OnTabClickedEvent. Each tab is a TabClass in arrFrames,
 * kept in display order and holding active and inactive bitmaps that are rendered when the tab is
 * added, renamed or given a new icon. On each paint, DrawImageTab composes all tabs into the
 * imageTabs bitmap and records each tab's rectangle for hit testing. OnPaint then copies that
 * bitmap shifted left by offsetScroll, so scrolling only changes the offset. Mouse down selects a
 * tab or scrolls and starts a timer for continuous scrolling; mouse up raises the click or close
 * event and removes a closed tab. After any tab change, widthTabImage must be recomputed before
 * ChangeWidthImageTabs rebuilds the strip, because the scroll limits and button states are derived
 * from it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Resources; 

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.EditTabControl
{
	/// <summary>
	/// Summary description for EditTabControl.
	/// </summary>
	public class EditTabControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UTAHControl, IHmiHelpObjectSupport
	{
		#region Constants
		/// <summary>
		/// Left margin in pixels before the first tab; it is also added to the strip width and to
		/// the control height.
		/// </summary>
		private const int FirstTabOffest = 7;
		/// <summary>
		/// Width assumed for a tab that has no rendered bitmap, used both when drawing and when
		/// summing the strip width.
		/// </summary>
		private const int DefaultTabWidth = 40;
		#endregion

		#region Events
		
		/// <summary>
		/// Raised on mouse up for a tab click or close, and by RemoveTab when a removal changes the
		/// active tab; the event arguments carry the TabID of the tab concerned.
		/// </summary>
		public event EditTabEventHandler OnTabClickedEvent;
			   
		#endregion

		#region Members

		private Image imageControl;

		/// <summary>
		/// Bitmap of the whole tab strip, rebuilt by ChangeWidthImageTabs with width rectTabs.Width
		/// + offsetScroll and redrawn by DrawImageTab on every paint.
		/// </summary>
		private Image imageTabs;

		private System.Drawing.Bitmap currentImageClose;
		private System.Drawing.Bitmap imageClose;
		private System.Drawing.Bitmap imageCloseMouseHover;
		private System.Drawing.Bitmap imageCloseMouseDown;

		private System.Drawing.Bitmap currentImageScrollLeft;
		private System.Drawing.Bitmap imageScrollLeft;
		private System.Drawing.Bitmap imageScrollLeftMouseHover;
		private System.Drawing.Bitmap imageScrollLeftMouseDown;
		private System.Drawing.Bitmap imageScrollLeftDisabled;

		private System.Drawing.Bitmap currentImageScrollRight;
		private System.Drawing.Bitmap imageScrollRight;
		private System.Drawing.Bitmap imageScrollRightMouseHover;
		private System.Drawing.Bitmap imageScrollRightMouseDown;
		private System.Drawing.Bitmap imageScrollRightDisabled;

		private bool bEnableCloseButton = true;
		private bool bEnableNavigation = true;
				
		/// <summary>
		/// Area left for the tabs once the buttons on the right are placed; its width decides how
		/// much of the strip is visible.
		/// </summary>
		private Rectangle rectTabs;
		private Rectangle rectClose;
		private Rectangle rectScrollLeft;
		private Rectangle rectScrollRight;

		/// <summary>
		/// Button or area where the current left press began, or None between presses. A close
		/// counts only if the release happens on the same button, and this value also picks the
		/// pressed images and the timer's scroll direction.
		/// </summary>
		EditTabActions mouseDownAction = EditTabActions.None;

		/// <summary>
		/// Set on left mouse down so that OnMouseUp reacts only to a release that follows a press
		/// in this control.
		/// </summary>
		private bool bMouseLeftClicked = false;
		/// <summary>
		/// Whether the strip can scroll further in that direction; UpdateButtonImages recomputes
		/// these and the scroll clicks check them first.
		/// </summary>
		private bool bRightEnabled;
		private bool bLeftEnabled;

		/// <summary>
		/// TabClass entries in display order; a tab's index here is its position on screen and is
		/// the value kept in indexActiveImage.
		/// </summary>
		internal ArrayList arrFrames	= new ArrayList();
		
		/// <summary>
		/// Repeats the scroll step while a scroll button is held; its interval shrinks with each
		/// tick.
		/// </summary>
		private System.Windows.Forms.Timer timerScroll = new System.Windows.Forms.Timer();

		/// <summary>
		/// Number of ticks since the scroll press began, used to shorten the timer interval;
		/// because it is static, all instances of the control share it.
		/// </summary>
		static private int countTimer = 1;
		/// <summary>
		/// Upper and lower bounds in pixels for the measured width of a tab's text area.
		/// </summary>
		private const int maxWidth = 200;
		private const int minWidth = 50;
		/// <summary>
		/// Padding added to the font height when the constructor computes the control height.
		/// </summary>
		private const int defOffset=4;
		/// <summary>
		/// Index in arrFrames of the active tab, or -1 after the last tab has been removed.
		/// </summary>
		private int indexActiveImage = 0;

		private Font		fontActive;
		private Font		fontInactive;

		private StringFormat stringFormat; 

		/// <summary>
		/// Pixels of the tab strip hidden on the left; 0 shows the first tab. ChangeWidthImageTabs
		/// pulls it back to at most widthTabImage - rectTabs.Width, or to 0 when all tabs fit.
		/// </summary>
		private int offsetScroll = 0;
		/// <summary>
		/// Total width of all tabs, including gaps and the left margin, as computed by
		/// GetWidthTabImage; it must be refreshed after tabs are added, renamed or given a new
		/// icon.
		/// </summary>
		private int widthTabImage = 0;

		//Help object ID 
		private Siemens.Welrator.Hmi.Utah.Common.Base.IHmiHelp	helpInterface;
		/// <summary>
		/// Optional source of tooltip text for a tab ID; when it is null, the tooltip shows the ID
		/// itself.
		/// </summary>
		private IAdditionalTabPageInfo			editTabInfo;
		private bool							bEnableHelpToolTip = false;

		/// <summary>
		/// Passed on in the TabEventArgs that RemoveTab raises; only the two-argument
		/// RemoveTabByKey sets it, and the value is kept for later removals.
		/// </summary>
		private bool							inRelease = false;
		
		/// <summary>
		/// True when the last left press changed the active tab or changed the strip width by
		/// scrolling.
		/// </summary>
		private bool							bFlagNewTabIsSelected= false;

		/// <summary>
		/// TabID of the tab made active by the last RemoveTab; RemoveTab is the only place that
		/// assigns it.
		/// </summary>
		private string							visibleTabID;
		/// <summary>
		/// Chooses whether RemoveTab announces the newly active tab as TabClicked or as None.
		/// </summary>
		private bool							selectNextEditFrameInEditAreaControl;
		#endregion

	
		#region constructor
		/// <summary>
		/// 
		/// </summary>
		public EditTabControl() : this(null)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="ifEditTabInfo"></param>
		public EditTabControl(IAdditionalTabPageInfo ifEditTabInfo)
		{
			// May be null; GetHelpString then falls back to showing the tab ID.
			editTabInfo	= ifEditTabInfo;
			
			Name = "EditTabControl";

			stringFormat = new StringFormat();
			stringFormat.Alignment		= StringAlignment.Center;
			stringFormat.LineAlignment	= StringAlignment.Center;
			BackColor		= Theme.Colors.ViewNavigatorBackground;
							
			fontActive		= FontMetrics.DefaultFont;
			fontInactive	= FontMetrics.DefaultFont;
	
			// The button bitmaps are loaded first because the control must be at least as tall as
			// the close image, and the images must exist before InitRectangles places the buttons.
			int iMinHeight = InitializeImages();
			UpdateButtonImages(mouseDownAction);

			// The height is the taller font plus padding, raised to the close image height, plus
			// the top margin. For example, a font height of 13 gives 17, a 16-pixel close image
			// keeps 17, and adding 7 gives 24. The width of 1000 is only a starting value that
			// OnResize lays out again.
			int iHeight = Math.Max(fontActive.Height, fontInactive.Height) + defOffset;
			iHeight = iMinHeight>iHeight?iMinHeight:iHeight;
			iHeight += FirstTabOffest;
			Size = new Size(1000, iHeight);

			//Register event handler
			timerScroll.Tick += new EventHandler(TimerEventProcessor);

			//
			// Set styles to enable drop events
			//
			SetStyle(ControlStyles.UserPaint, true);
			// Double buffering with all painting done in WM_PAINT avoids flicker, since OnPaint
			// clears and redraws everything each time.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			Text = "UtahTabControl";
			// Places the buttons and the tab area for the initial size and builds the first strip
			// bitmap.
			InitRectangles();
		}
		
		
		#endregion
		
		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Releases the button bitmaps and unregisters from the help system;
				// OnHandleDestroyed does the same if the handle is destroyed first.
				DisposeImages();
				if (helpInterface != null)
				{
					helpInterface.UnregisterHelp(this);
					helpInterface = null;
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Properties

		/// <summary>
		/// 
		/// </summary>
		public bool EnableCloseButton
		{
			set
			{ 
				// Only a change to true reloads the images and recomputes the layout;
				// InitializeImages loads nothing while the close image is already present.
				if (value != bEnableCloseButton)
				{
					bEnableCloseButton = value;
					// Make sure that the images and the rectangles are recalculated		
					if (bEnableCloseButton)
					{
						InitializeImages();
						InitRectangles();
					}
				}
			}
			get
			{
				return bEnableCloseButton;
			}
		}
		
		/// <summary>
		/// 
		/// </summary>
		public bool EnableNavigation
		{
			set
			{ 
				if (value != bEnableNavigation)
				{
					bEnableNavigation = value;
					// Make sure that the images and the rectangles are recalculated		
					if (bEnableNavigation)
					{
						InitializeImages();
						InitRectangles();
					}
				}
			}
			get
			{
				return bEnableNavigation;
			}
		}


		/// <summary>
		/// 
		/// </summary>
		public bool NewTabIsSelected
		{
			// Reflects the last left mouse press: true when it selected a different tab or when a
			// scroll changed the strip width.
			get
			{
				return bFlagNewTabIsSelected;
			}
		}

		/// <summary>
		/// Enable or disable additional tooltip about the parameter
		/// </summary>
		[Category("Help"), Description("Enable or disable support for the additional application help."), DefaultValue(false)]
		public bool EnableHelpToolTip
		{
			set
			{
				bEnableHelpToolTip = value;
			}
			get
			{
				return bEnableHelpToolTip;
			}
		}

		public string VisibleTabID
		{
			get { return visibleTabID; }
		}

		public bool SelectNextEditFrameInEditAreaControl
		{
			get { return selectNextEditFrameInEditAreaControl; }
			set { selectNextEditFrameInEditAreaControl = value; }
		}

		#endregion

		#region Public interface

		/// <summary>
		/// Add a new tab and make the tab active
		/// </summary>
		/// <param name="keyFrame"></param>
		/// <param name="textFrame"></param>
		/// <param name="imageIcon"></param>
		public void AddNewEditFrame(string keyFrame, string textFrame, Image imageIcon)
		{
			// Adding a tab always shows the control, which CheckForValidIndex hides once the last
			// tab has been removed.
			if (!Visible)
			{
				Visible = true;
			}
			// A key that already exists adds nothing; that tab is only made active.
			TabClass tabClassFrame = GetTabByKey(keyFrame);

			if (tabClassFrame == null)
			{
				using (Graphics graphics = CreateGraphics())
				{
					// The text is shortened to fit maxWidth before rendering, so the stored
					// NameTab holds the shortened text.
					string newName = ShortLongStringHelper.SetShortName(textFrame, maxWidth, fontActive, graphics, 30, 3);
					
					// Copy of the caller's icon that belongs to the tab; RemoveTab and
					// ChangeImageFrame dispose it, and the caller keeps its own image.
					Image iconImage = null;
					if (imageIcon != null)
						iconImage = new Bitmap(imageIcon); // using a copy
					
					// Both bitmaps are rendered here at the control's current height and reused
					// for every paint until the name or icon changes.
					Image imageActiveTab		= RenderActiveTabImage(newName, iconImage);
					Image imageInactiveTab		= RenderInactiveTabImage(newName, iconImage);
					tabClassFrame				= new TabClass(keyFrame, newName, imageInactiveTab, imageActiveTab, iconImage);
					tabClassFrame.editTabControl = this;
					arrFrames.Add(tabClassFrame);
				}
			}

			// The tab with this key always becomes active, whether it already existed or was
			// just appended as the last tab.
			indexActiveImage = arrFrames.IndexOf(tabClassFrame);

			// The width must be recomputed before ChangeWidthImageTabs. With true, that call
			// scrolls the strip to its right end when the tabs do not fit, which brings the last
			// tab into view.
			widthTabImage = GetWidthTabImage();
			ChangeWidthImageTabs(true);
			InvalidateControl(true);
		}

	
		/// <summary>
		/// Changes icon image of edit tab with given key
		/// </summary>
		/// <param name="keyTab"></param>
		/// <param name="newImage"></param>
		/// <returns></returns>
		public bool ChangeImageFrame(string keyTab, Image newImage)
		{
			// Returns false and changes nothing when the key is unknown or newImage is null.
			bool bRet = false;
			TabClass tabClassFrame = GetTabByKey(keyTab);

			if(tabClassFrame != null && newImage != null)
			{
				bRet = true;
				Image oldIcon = tabClassFrame.ImageIcon;
				Image oldTab = tabClassFrame.ImageTab;
				Image oldActiveTab = tabClassFrame.ImageActiveTab;
				// The new bitmaps are built before the old ones are disposed, so the tab never
				// holds a disposed image. The width is recomputed because the icon width is part
				// of the tab width.
				tabClassFrame.ImageIcon = new Bitmap(newImage); 
				tabClassFrame.ImageTab = RenderInactiveTabImage(tabClassFrame.NameTab, tabClassFrame.ImageIcon);
				tabClassFrame.ImageActiveTab = RenderActiveTabImage(tabClassFrame.NameTab, tabClassFrame.ImageIcon);
				DisposeImage(oldIcon);
				DisposeImage(oldTab);
				DisposeImage(oldActiveTab);
				
				widthTabImage = GetWidthTabImage();
				ChangeWidthImageTabs(true);
				InvalidateControl(true);
			}
			
			return bRet;
		}

		/// <summary>
		/// Changes name of edit tab with given key
		/// </summary>
		/// <param name="keyTab"></param>
		/// <param name="newName"></param>
		/// <returns></returns>
		public bool ChangeNameFrame(string keyTab, string newName)
		{
			bool bRet = false;
			TabClass tabClassFrame = GetTabByKey(keyTab);

			if(tabClassFrame != null)
			{
				bRet = true;
				using (Graphics graphics = CreateGraphics())
				{
					// The name is shortened the same way as in AddNewEditFrame. The old bitmaps
					// are disposed before the replacements are rendered, and the existing icon is
					// reused.
					string name = ShortLongStringHelper.SetShortName(newName, maxWidth, fontActive, graphics, 30, 3);
					tabClassFrame.NameTab = name; 
					DisposeImage(tabClassFrame.ImageTab);
					DisposeImage(tabClassFrame.ImageActiveTab);
					tabClassFrame.ImageTab = RenderInactiveTabImage(name, tabClassFrame.ImageIcon);
					tabClassFrame.ImageActiveTab = RenderActiveTabImage(name, tabClassFrame.ImageIcon);
				}
				widthTabImage = GetWidthTabImage();
				ChangeWidthImageTabs(true);
				InvalidateControl(true);
			}

			return bRet;
		}

		/// <summary>
		/// Waehlt den aktuell offenen Editor aus der Tab Leiste aus. 
		/// </summary>
		/// <param name="keyTab"></param>
		/// <returns></returns>
		public bool ActiveIndexByKey(string keyTab)
		{
			// Returns true for any known key, even when that tab is already active; in that case
			// nothing is redrawn.
			bool bRet = false;
			TabClass tabClassFrame = GetTabByKey(keyTab);
			if(tabClassFrame != null)
			{
				bRet = true;
				int iIndexActive = arrFrames.IndexOf(tabClassFrame);
				if (iIndexActive != indexActiveImage && iIndexActive != -1)
				{
					indexActiveImage = iIndexActive;
					// Uses the tab rectangles from the last paint to scroll the chosen tab into
					// view.
					IsTabVisible(iIndexActive);
					InvalidateControl(true);
				}
			}
			return bRet;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="mPosition"></param>
		/// <returns></returns>
		public string GetIDByMousePosition(Point mPosition)
		{
			string id = string.Empty;
			// Tab rectangles are stored in strip coordinates, so the client X is shifted by
			// offsetScroll; with offsetScroll 200, a point at X 50 tests strip X 250. Returns an
			// empty string when the point is over no tab.
			int index = HitOverTab(new Point(mPosition.X+offsetScroll, mPosition.Y));
			if (index != -1)
			{
				TabClass tabClassFrame = arrFrames[index] as TabClass;
				if(tabClassFrame != null)
					id = tabClassFrame.TabID;
			}
			return id;
		}

		#endregion

		#region Private Methods
		
		/// <summary>
		/// Gets the tab with the given key
		/// </summary>
		/// <param name="keyTab"></param>
		public TabClass GetTabByKey(string keyTab)
		{
			// Linear search for the first tab whose TabID equals the key; a null key or no match
			// gives null.
			TabClass tabClassFrame = null;
			if (keyTab != null)
			{
				for (int i = 0; i < arrFrames.Count; i++)
				{
					TabClass tc = arrFrames[i] as TabClass;
					if (keyTab.Equals(tc.TabID))
					{
						tabClassFrame = tc;
						break;
					}
				}
			}
			return tabClassFrame;
		}

		
		/// <summary>
		/// Removes the EditorFrame from Collection with given key
		/// </summary>
		/// <param name="keyTab"></param>
		public bool RemoveTabByKey(string keyTab, bool inRelease)
		{
			// The flag stays stored after this call, so later calls of the one-argument overload
			// pass the same value.
			this.inRelease = inRelease;
			return RemoveTabByKey(keyTab);
		}

		/// <summary>
		/// Removes the EditorFrame from Collection with given key
		/// </summary>
		/// <param name="keyTab"></param>
		public bool RemoveTabByKey(string keyTab)
		{
			bool bRet = false;
			TabClass tabClassFrame = GetTabByKey(keyTab);
			if(tabClassFrame != null)
			{
				bRet = true;
				int iIndexActiveTab = arrFrames.IndexOf(tabClassFrame);
				RemoveTab(iIndexActiveTab);
			}
			return bRet;
		}
		
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		HelpSupportType IHmiHelpObjectSupport.GetSupportType()
		{
			return HelpSupportType.Manual;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ptMouse"></param>
		/// <returns></returns>
		string IHmiHelpObjectSupport.GetHelpKey(object sender, Point ptMouse)
		{
			return null;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ptMouse"></param>
		/// <returns></returns>
		string IHmiHelpObjectSupport.GetHelpString(object sender, Point ptMouse)
		{
			// Returns null when help tooltips are disabled, or when the mouse is over a scroll
			// button or outside all areas. Otherwise the text comes from editTabInfo for the tab
			// under the mouse, or is that tab's ID, which is empty over a gap.
			string helpString = null;
			if (bEnableHelpToolTip)
			{
				Point pt = PointToClient(ptMouse);
				EditTabActions act = HitTest(pt);
				if (act != EditTabActions.None && act != EditTabActions.ScrollLeft && act != EditTabActions.ScrollRight)
				{
					if (editTabInfo != null)
						helpString = editTabInfo.GetEditTabTooltipInfo(GetIDByMousePosition(pt));
					else
						helpString = GetIDByMousePosition(pt);
				}
			}
			return helpString;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <returns></returns>
		string IHmiHelpObjectSupport.HelpFile(object sender)
		{
			return null;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		string IHmiHelpObjectSupport.GetActualValue(object sender, string key)
		{
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <returns></returns>
		Rectangle IHmiHelpObjectSupport.GetHelpObjectRectangle(object sender)
		{
			// The help rectangle is the button or the whole tab area under the current mouse
			// position, or an empty rectangle.
			Point pmPosition = PointToClient(MousePosition);
			return HitArea(pmPosition);
		}

		
		#region Accessibility
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new EditTabControlAccessibleObject(this);
		}
		#endregion

		#region Windows handler
		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Registration depends on EnableHelpToolTip at the moment the handle is created;
			// setting the property later does not register the control.
			if (bEnableHelpToolTip)
			{
				Siemens.Welrator.Hmi.Utah.Common.Utils.HelpIDResolver hmiHelpResolver = Siemens.Welrator.Hmi.Utah.Common.Utils.HelpIDResolver.GetInstance();
				if (hmiHelpResolver != null)
				{
					// When the resolver has no help interface yet, the control is handed to the
					// resolver instead; helpInterface then stays null, so nothing is unregistered
					// later.
					helpInterface = hmiHelpResolver.IHelp;
					if(helpInterface != null)
						helpInterface.RegisterHelpInterface(this);
					else hmiHelpResolver.AddHelpInterface(this);
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			if (helpInterface != null)
			{
				helpInterface.UnregisterHelp(this);
				helpInterface = null;
			}
			base.OnHandleDestroyed(e);
		}

		#endregion

		#region Control Events
		/// <summary>
		/// 
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// GDI+ errors while clearing are ignored, and painting continues.
			try
			{
				pe.Graphics.Clear(BackColor);
			}
			catch (System.Runtime.InteropServices.ExternalException)
			{
			}
			// Draw only if windows is not minimized!
			if ((ClientSize.Width > 0) && (ClientSize.Height > 0))
			{
				// Draw border
				using (Pen borderPen = new Pen(Theme.Colors.ViewNavigatorActiveBorder, 2.0f))
				{
					// Two-pixel line along the bottom edge, under both the tabs and the buttons.
					pe.Graphics.DrawLine(borderPen, 0, ClientSize.Height-1, ClientSize.Width-1, ClientSize.Height-1);
				}
				// The strip is redrawn into imageTabs on every paint, so the active tab's look and
				// the RectangleTab values follow indexActiveImage.
				DrawImageTab();
				// Drawing at -offsetScroll shows the strip from offsetScroll onwards; because the
				// bitmap is rectTabs.Width + offsetScroll wide, it ends exactly at the right edge
				// of rectTabs.
				pe.Graphics.DrawImage(imageTabs, -offsetScroll, 0, imageTabs.Width, imageTabs.Height);	

				// Display buttons
				if (bEnableCloseButton && currentImageClose != null && Rectangle.Empty != rectClose)
				{
					pe.Graphics.DrawImage(currentImageClose, rectClose);
				}
				
				if (bEnableNavigation && currentImageScrollLeft != null && currentImageScrollRight != null &&
					Rectangle.Empty != rectScrollLeft && Rectangle.Empty != rectScrollRight)
				{
					pe.Graphics.DrawImage(currentImageScrollRight, rectScrollRight);
					pe.Graphics.DrawImage(currentImageScrollLeft, rectScrollLeft);
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			// Button positions and the tab area depend on the client size, so both are recomputed
			// and the strip bitmap is rebuilt.
			InitRectangles();
			InvalidateControl(false);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove (e);
			// Redraws on every move so the hover images follow the pointer.
			EditTabActions action = HitTest(new Point(e.X, e.Y));
			UpdateButtonImages(action);
			InvalidateControl(false);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(System.EventArgs e)
		{
			InvalidateControl(false);
			base.OnMouseLeave (e);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown (e);
			if (e.Button == MouseButtons.Left)
			{
				bMouseLeftClicked = true;
				// Reset on each press; it is set below only when the press scrolled the strip or
				// changed the active tab.
				bFlagNewTabIsSelected = false;

				// Get Position
				mouseDownAction = HitTest(new Point(e.X, e.Y));

				switch (mouseDownAction)
				{
					case EditTabActions.ScrollRight:
						if (bEnableNavigation)
						{
							if (bRightEnabled)
							{
								// One click scrolls 100 pixels. ChangeWidthImageTabs then clamps
								// the offset at the right end and reports whether the strip width
								// changed; only then does the repeat timer start at 300 ms.
								offsetScroll += 100;
								bFlagNewTabIsSelected = ChangeWidthImageTabs(false); 
								if(bFlagNewTabIsSelected)
								{
									timerScroll.Interval	= 300;
									timerScroll.Start(); 
									countTimer				= 1;
								}
							}
						}
						break;

					case EditTabActions.ScrollLeft:
						if (bEnableNavigation)
						{
							if (bLeftEnabled)
							{
								// Clamped at 0 here because ChangeWidthImageTabs only limits the
								// right side.
								offsetScroll -= 100;
								offsetScroll = (offsetScroll<0)? 0:offsetScroll;
								bFlagNewTabIsSelected = ChangeWidthImageTabs(false);
								if(bFlagNewTabIsSelected)
								{
									timerScroll.Interval	= 300; 
									timerScroll.Start(); 
									countTimer				= 1;
								}
							}
						}
						break;

					case EditTabActions.TabClicked:
						// HitTestTab returns the current active index when the point falls between
						// tabs, so a click in a gap changes nothing. IsTabVisible runs first and
						// scrolls a partly hidden tab fully into view.
						int iTempidx = HitTestTab(new Point(e.X+offsetScroll, e.Y));
						IsTabVisible(iTempidx);
						bFlagNewTabIsSelected = (iTempidx != indexActiveImage);
						indexActiveImage = iTempidx;
					break;
				}
								
				UpdateButtonImages(mouseDownAction);
				InvalidateControl(bFlagNewTabIsSelected);
			}
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if (bMouseLeftClicked && ( e.Button == MouseButtons.Left))
			{
				TabEventArgs tabEventArgs = null;
				bMouseLeftClicked = false;
				// Releasing the button ends any held scroll.
				timerScroll.Stop();
				EditTabActions action = HitTest(new Point(e.X, e.Y));

				// Close and click events always refer to the active tab; a TabClicked down has
				// already made the clicked tab active. Without a valid active tab no event is raised.
				TabClass tabData = (indexActiveImage >= 0 && indexActiveImage < arrFrames.Count) ? arrFrames[indexActiveImage] as TabClass : null;

				switch (tabData != null ? action : EditTabActions.None)
				{
					case EditTabActions.Close:	
						// A close counts only when the close button was both pressed and released.
						if ((action == mouseDownAction)&&EnableCloseButton)
						{
							// The event is raised before the tab is removed, so handlers still
							// find the tab in arrFrames. DeleteTab then picks the next active tab
							// and may raise a further event.
							using (new UIFreezeHolder())
							{
								tabEventArgs = new TabEventArgs(EditTabActions.Close, tabData.TabID, false);
								if (OnTabClickedEvent != null)
								{
									OnTabClickedEvent(this, tabEventArgs);
								}
								DeleteTab(tabData);
							}
						}
						break;

					case EditTabActions.TabClicked:
						// Raised on every release in the tab area, including when the clicked tab
						// was already active.
						tabEventArgs = new TabEventArgs(EditTabActions.TabClicked, tabData.TabID);
						if (OnTabClickedEvent != null)
						{
							OnTabClickedEvent(this, tabEventArgs);
						}
						break;
				}

				// Clearing the press state brings back the normal or hover button images.
				mouseDownAction = EditTabActions.None;
				UpdateButtonImages(mouseDownAction);
			}
		}

		#endregion

		#region Image loading and tab Manipulation	
		private static void DisposeImage(Image image)
		{
			if (image != null)
				image.Dispose();
		}

		private void DeleteTab(TabClass tabToDelete)
		{
		
			// Looks the tab up again by reference, so a tab already removed during the event is
			// ignored.
			int iIndex = arrFrames.IndexOf(tabToDelete);
			if (iIndex != -1)
			{
				RemoveTab(iIndex);
			}
		}

		/// Image functions
		/// <summary>
		/// Loads all Images from ressource
		/// </summary>
		/// <returns>Max Height of Images</returns>
		private int InitializeImages()
		{
			// Images are loaded only once; later calls only return the height.
			if (imageClose == null)
			{
				// Bitmaps are read from the resources of this type, and each one is made
				// transparent using the colour of its top-left pixel.
				ResourceManager manager = new ResourceManager(typeof(EditTabControl));
				try
				{
					// Close button
					imageClose = manager.GetObject("$this.CloseEditor") as Bitmap;
					if (imageClose != null)
					{
						imageClose.MakeTransparent(imageClose.GetPixel(0,0));
						imageCloseMouseHover = imageClose; // the standard image is used when no other exists
						imageCloseMouseDown	 = imageClose;
					}

					imageCloseMouseHover = manager.GetObject("$this.CloseEditorMouseHover") as Bitmap;
					if (imageCloseMouseHover != null)
					{
						imageCloseMouseHover.MakeTransparent(imageCloseMouseHover.GetPixel(0, 0));
					}

					imageCloseMouseDown = manager.GetObject("$this.CloseEditorMouseDown") as Bitmap;
					if (imageCloseMouseDown != null)
					{
						imageCloseMouseDown.MakeTransparent(imageCloseMouseDown.GetPixel(0, 0));
					}

					// Left navigation button
					imageScrollLeft = manager.GetObject("$this.ShiftLeft") as Bitmap;
					if (imageScrollLeft != null)
					{
						imageScrollLeft.MakeTransparent(imageScrollLeft.GetPixel(0,0));
						imageScrollLeftMouseHover	= imageScrollLeft; // the standard image is used when no other exists
						imageScrollLeftMouseDown	= imageScrollLeft;
						imageScrollLeftDisabled		= null;			   // no standard disabled image
					}

					imageScrollLeftDisabled = manager.GetObject("$this.ShiftLeftDisabled") as Bitmap;
					if (imageScrollLeftDisabled != null)
					{
						imageScrollLeftDisabled.MakeTransparent(imageScrollLeftDisabled.GetPixel(0, 0));
					}

					imageScrollLeftMouseHover = manager.GetObject("$this.ShiftLeftMouseHover") as Bitmap;
					if (imageScrollLeftMouseHover != null)
					{
						imageScrollLeftMouseHover.MakeTransparent(imageScrollLeftMouseHover.GetPixel(0, 0));
					}

					imageScrollLeftMouseDown = manager.GetObject("$this.ShiftLeftMouseDown") as Bitmap;
					if (imageScrollLeftMouseDown != null)
					{
						imageScrollLeftMouseDown.MakeTransparent(imageScrollLeftMouseDown.GetPixel(0, 0));
					}

					// Right navigation button
					imageScrollRight = manager.GetObject("$this.ShiftRight") as Bitmap;
					if (imageScrollRight != null)
					{
						imageScrollRight.MakeTransparent(imageScrollRight.GetPixel(0, 0));
						imageScrollRightMouseHover	= imageScrollRight; // the standard image is used when no other exists
						imageScrollRightMouseDown	= imageScrollRight;
						imageScrollRightDisabled	= null;				// no standard disabled image
					}

					imageScrollRightMouseHover = manager.GetObject("$this.ShiftRightMouseHover") as Bitmap;
					if (imageScrollRightMouseHover != null)
					{
						imageScrollRightMouseHover.MakeTransparent(imageScrollRightMouseHover.GetPixel(0, 0));
					}

					imageScrollRightMouseDown = manager.GetObject("$this.ShiftRightMouseDown") as Bitmap;
					if (imageScrollRightMouseDown != null)
					{
						imageScrollRightMouseDown.MakeTransparent(imageScrollRightMouseDown.GetPixel(0, 0));
					}

					imageScrollRightDisabled = manager.GetObject("$this.ShiftRightDisabled") as Bitmap;
					if (imageScrollRightDisabled != null)
					{
						imageScrollRightDisabled.MakeTransparent(imageScrollRightDisabled.GetPixel(0, 0));
					}
				}
				catch (Exception ex)
				{
					// A failure while loading is logged and stops the loading, leaving the
					// remaining images null; UpdateButtonPositions gives a button whose base image
					// is missing an empty rectangle.
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
			
			// Height of the close image, which the constructor uses as the minimum control height.
			int iMinHeight = imageClose.Height;
				
			return iMinHeight;
		}

		/// <summary>
		/// Destroys Image reference
		/// </summary>
		private void DisposeImages()
		{
			// Dispose any open images we hold
			if (imageClose != null)
			{
				// Each loaded bitmap is disposed and its field set to null, so a later
				// InitializeImages loads fresh copies.
				imageClose.Dispose();
				imageClose = null;
			}
			if (imageCloseMouseHover != null)
			{
				imageCloseMouseHover.Dispose();
				imageCloseMouseHover = null;
			}
			if (imageCloseMouseDown != null)
			{
				imageCloseMouseDown.Dispose();
				imageCloseMouseDown = null;
			}
			
			if (imageScrollLeft != null)
			{
				imageScrollLeft.Dispose();
				imageScrollLeft = null;
			}
			if (imageScrollLeftDisabled != null)
			{
				imageScrollLeftDisabled.Dispose();
				imageScrollLeftDisabled = null;
			}
			if (imageScrollLeftMouseHover != null)
			{
				imageScrollLeftMouseHover.Dispose();
				imageScrollLeftMouseHover = null;
			}
			if (imageScrollLeftMouseDown != null)
			{
				imageScrollLeftMouseDown.Dispose();
				imageScrollLeftMouseDown = null;
			}

			if (imageScrollRight != null)
			{
				imageScrollRight.Dispose();
				imageScrollRight = null;
			}
			if (imageScrollRightMouseHover != null)
			{
				imageScrollRightMouseHover.Dispose();
				imageScrollRightMouseHover = null;
			}
			if (imageScrollRightMouseDown != null)
			{
				imageScrollRightMouseDown.Dispose();
				imageScrollRightMouseDown = null;
			}
			if (imageScrollRightDisabled != null)
			{
				imageScrollRightDisabled.Dispose();
				imageScrollRightDisabled = null;
			}
		}


		// Bild update
		/// <summary>
		/// 
		/// </summary>
		/// <param name="bNewTab"></param>
		/// <returns></returns>
		private bool ChangeWidthImageTabs(bool bNewTab)
		{
			// Rebuilds the strip bitmap after clamping offsetScroll and returns whether its width
			// changed; callers take that as a sign that the strip actually scrolled or grew.
			int oldWidthTab = 0;  
			if (imageTabs != null)
			{
				oldWidthTab  = imageTabs.Width;
				imageTabs.Dispose();
				imageTabs = null;
			}
		
			// If the visible window would reach past the end of the tabs, the offset is pulled
			// back. With rectTabs 940 wide, tabs 1200 wide and offset 400, 1340 exceeds 1200, so
			// the offset becomes 260; when all tabs fit within 940, it becomes 0.
			if (rectTabs.Width + offsetScroll > widthTabImage)
			{
				offsetScroll = ((rectTabs.Width > widthTabImage)? 0:(widthTabImage - rectTabs.Width));		
			}
			else if (bNewTab)
			{
				// With bNewTab set and tabs wider than the view, the offset moves to the right end
				// so the last tab is visible.
				offsetScroll = (widthTabImage - rectTabs.Width);
			}

			// The bitmap covers the visible area plus the hidden left part; a width of zero or
			// less, as before the control has a size, falls back to a 100 x 23 bitmap.
			imageTabs	= (rectTabs.Width + offsetScroll) > 0? new Bitmap(rectTabs.Width + offsetScroll, ClientSize.Height):new Bitmap(100, 23);
		
			bool bRet = (oldWidthTab!= imageTabs.Width);
			// The offset may have changed, so the enabled state of the scroll buttons is
			// refreshed.
			UpdateButtonImages(EditTabActions.None);
			return bRet;
		}

		/// <summary>
		/// 
		/// </summary>
		private void DrawImageTab()
		{
			if (imageTabs == null)
				return;
			
			// Draw tabs
			int iDrawOffset = FirstTabOffest;
			TabClass tabData = null;
			using (Graphics graph = Graphics.FromImage(imageTabs))
			{
				graph.Clear(BackColor);

				// Draw border
				using (SolidBrush brush = new SolidBrush(Theme.Colors.ViewNavigatorActiveBorder))
				{
					using (Pen borderPen = new Pen(brush, 2.0f))
					{
						graph.DrawLine(borderPen, 0, imageTabs.Height-1, imageTabs.Width, imageTabs.Height-1);
					}
				}
				Image imageNext = null;
				// Tabs are laid out left to right from the 7-pixel margin with 3-pixel gaps, each
				// placed one pixel left of its offset and 3 pixels from the top; this matches the
				// sum in GetWidthTabImage.
				for (int i=0; i<arrFrames.Count;i++)
				{
					tabData = arrFrames[i] as TabClass; 
					int iWidth = 0;
					// The active tab uses its active bitmap; a tab without a bitmap still reserves
					// DefaultTabWidth.
					if(i==indexActiveImage)
						iWidth += tabData.ImageActiveTab!= null? tabData.ImageActiveTab.Width:DefaultTabWidth;
					else
						iWidth += tabData.ImageTab != null? tabData.ImageTab.Width:DefaultTabWidth;
				
					if (i == indexActiveImage)
					{
						imageNext = tabData.ImageActiveTab;
						// Collect the clicking data
						tabData.RectangleTab = new Rectangle(iDrawOffset-1, 3, iWidth, imageTabs.Height-3);
					}
					else
					{
						imageNext = tabData.ImageTab;
						// RectangleTab is stored in strip coordinates for HitTestTab, HitOverTab
						// and IsTabVisible, and it is only current after a paint.
						tabData.RectangleTab = new Rectangle(iDrawOffset-1, 3, iWidth, imageTabs.Height-3);
					}

					if (imageNext != null)
					{
						graph.DrawImage(imageNext, iDrawOffset-1, 3, imageNext.Width, imageNext.Height);
					}

					iDrawOffset += iWidth+3;
				}
			}
		}
		
		/// <summary>
		/// Renders a tab bitmap as wide as the measured text plus the icon. It is filled with the
		/// border colour, then with the background inset two pixels on the left, right and top,
		/// which leaves the bottom open.
		/// </summary>
		private Image RenderActiveTabImage(string textFrame, Image imageIcon)
		{
			Image bmpTab;
			int width = CalculateTabWidth(textFrame);
			// The active bitmap is Height-3 tall, two pixels taller than an inactive one, so when
			// both are drawn at y 3, an inactive tab ends two pixels higher.
			int height = Height-3;
	
			if(imageIcon != null)
			{
				try
				{
					width += imageIcon.Width;
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}

			bmpTab = new Bitmap(width , height);

			using (Graphics graph = Graphics.FromImage(bmpTab))
			{
				graph.Clear(Theme.Colors.ViewNavigatorActiveBorder);

				using (SolidBrush brushBack = new SolidBrush(Theme.Colors.ViewNavigatorBackgroundActiveTab))
				{
					graph.FillRectangle(brushBack, new Rectangle(2, 2, bmpTab.Width-4, bmpTab.Height-2));
				}
				
				if(imageIcon != null)
				{
					// The icon is drawn at x 6, and the text is centred in the area to the right
					// of the icon's width.
					graph.DrawImage(imageIcon, 6, 3);
				}
				RectangleF textRect;
				if (imageIcon == null)
				{
					textRect = new RectangleF(0, 0, bmpTab.Width-3, bmpTab.Height-2);
				}
				else
				{
					textRect = new RectangleF(imageIcon.Width, 0, bmpTab.Width-3-imageIcon.Width, bmpTab.Height-2);
				}

				graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				using (SolidBrush textBrush = new SolidBrush(Theme.Colors.ViewNavigatorTextActiveTab))
				{
					graph.DrawString(textFrame, fontActive, textBrush, textRect, stringFormat);
				}
			}
			return bmpTab;
		}

		/// <summary>
		/// Renders an inactive tab with the same layout, using the inactive colours and font,
		/// Height-5 pixels high and with the icon at y 2.
		/// </summary>
		private Image RenderInactiveTabImage(string textFrame, Image imageIcon)
		{
			Image bmpTab;
		
			int width = CalculateTabWidth(textFrame);
			int height = Height-5;
	
			if(imageIcon != null)
			{
				try
				{
					width += imageIcon.Width;
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
			bmpTab = new Bitmap(width , height);

			using (Graphics graph = Graphics.FromImage(bmpTab))
			{
				graph.Clear(Theme.Colors.ViewNavigatorInactiveBorder);

				using (SolidBrush brushBack = new SolidBrush(Theme.Colors.ViewNavigatorBackgroundInactiveTab))
				{
					graph.FillRectangle(brushBack, new Rectangle(2, 2, bmpTab.Width-4, bmpTab.Height-2));
				}

				if(imageIcon != null)
				{
					graph.DrawImage(imageIcon, 6, 2);
				}
				RectangleF textRect;
				if (imageIcon == null)
				{
					textRect = new RectangleF(0, 0, bmpTab.Width+2, bmpTab.Height-4);
				}
				else
				{
					textRect = new RectangleF(imageIcon.Width, 0, bmpTab.Width+2-imageIcon.Width, bmpTab.Height-4);
				}
			
				graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				using (SolidBrush textBrush = new SolidBrush(Theme.Colors.ViewNavigatorTextInactiveTab))
				{
					graph.DrawString(textFrame, fontInactive, textBrush, textRect, stringFormat);
				}
			}
			
			return bmpTab;
		}

		#endregion

		/// <summary>
		/// Calculates the text frame
		/// </summary>
		/// <param name="textFrame"></param>
		/// <returns></returns>
		private int CalculateTabWidth(string textFrame)
		{
			// Measures the text with both fonts so the tab keeps one width whether active or not,
			// adds 8 pixels of padding, caps the result at maxWidth and raises it to minWidth;
			// text 30 pixels wide gives 38, then 50.
			int width = 0;
			int width1 = 0;
			int width2 = 0;

			using (Graphics graph = CreateGraphics())
			{
				width1 = ShortLongStringHelper.TextWidth(textFrame, fontActive, graph);
				width2 = ShortLongStringHelper.TextWidth(textFrame, fontInactive, graph);
				width1 += 8;
				width2 += 8;
				width = Math.Max(width1, width2);
				width = Math.Min(width, maxWidth);
			}
			return Math.Max(width, minWidth);
		}
		
		/// <summary>
		/// Ueberprueft die Mausposition
		/// </summary>
		/// <param name="mPoint"></param>
		/// <returns></returns>
		private EditTabActions HitTest(Point mPoint)
		{
			// The checks run in order and a later match overrides an earlier one, so the tab area
			// wins over any button it overlaps; because rectTabs ends where the buttons begin,
			// normally only one area matches.
			EditTabActions act = EditTabActions.None;

			// Close button?
			if (rectClose.Contains(mPoint))
			{
				act = EditTabActions.Close;
			}
			
			// IncrementLine or DecrementLine button pressed
			if (rectScrollLeft.Contains(mPoint))
			{
				act = EditTabActions.ScrollLeft;
			}
			if (rectScrollRight.Contains(mPoint))
			{
				act = EditTabActions.ScrollRight;
			}

			// Area of Tabs?
			if (rectTabs.Contains(mPoint))
			{
				act = EditTabActions.TabClicked;
			}

			return act;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="mPoint"></param>
		/// <returns></returns>
		private Rectangle HitArea(Point mPoint)
		{
			// Same areas as HitTest, but here the first match wins.
			if (rectClose.Contains(mPoint))
			{
				return rectClose;
			}
			if (rectScrollLeft.Contains(mPoint))
			{
				return rectScrollLeft;
			}
			if (rectScrollRight.Contains(mPoint))
			{
				return rectScrollRight;
			}
			if (rectTabs.Contains(mPoint))
			{
				return rectTabs;
			}
			return Rectangle.Empty;
		}

		
		private int HitTestTab(Point mPoint)
		{
			// Starts from the active index, so a point over no tab returns the active tab rather
			// than -1.
			int iIdxActive = indexActiveImage;
			for (int i = 0; i < arrFrames.Count; ++i)
			{
				if ((arrFrames[i] as TabClass).RectangleTab.Contains(mPoint))
				{
					iIdxActive= i;
					break;
				}
			}
			return iIdxActive;
		}

		private int HitOverTab(Point mPoint)
		{
			// Returns -1 when no tab contains the point.
			int iIdx = -1;
			for (int i = 0; i < arrFrames.Count; ++i)
			{
				if ((arrFrames[i] as TabClass).RectangleTab.Contains(mPoint))
				{
					iIdx = i;
					break;
				}
			}
			return iIdx;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private int UpdateButtonPositions()
		{
			// Places the buttons from the right edge leftwards: close first, then right scroll,
			// then left scroll, each after a 3-pixel gap and centred vertically. Returns their
			// total width plus a final gap; with a width of 1000 and 16-pixel images, close sits
			// at 981, right at 962 and left at 943, and the result is 60, leaving rectTabs 940
			// wide.
			int width = 0,
				iBorderSize = 3;

			// Update close button
			if (imageClose != null && bEnableCloseButton)
			{
				width += iBorderSize + imageClose.Width;
				rectClose = new Rectangle(ClientRectangle.Width - width, 
					(ClientRectangle.Height - imageClose.Height) / 2, 
					imageClose.Width,
					imageClose.Height);
			}
			else
			{
				rectClose = Rectangle.Empty;
			}

			// Update decrement and increment buttons
			if (bEnableNavigation && imageScrollLeft != null && imageScrollRight != null)
			{
				width += iBorderSize + imageScrollRight.Width;
				rectScrollRight = new Rectangle(ClientRectangle.Width - width, 
					(ClientRectangle.Height - imageScrollLeft.Height) / 2, 
					imageScrollRight.Width,
					imageScrollRight.Width);

				//Left navigation button
				width += iBorderSize + imageScrollLeft.Width;
				rectScrollLeft = new Rectangle(ClientRectangle.Width - width, 
					(ClientRectangle.Height - imageScrollRight.Height) / 2, 
					imageScrollRight.Width, 
					imageScrollRight.Width);
			}
			else
			{
				rectScrollRight = Rectangle.Empty;
				rectScrollLeft = Rectangle.Empty;
			}

			return width+iBorderSize;
		}

		/// <summary>
		/// Initializes all rectangles
		/// </summary>
		private void InitRectangles()
		{
			// The tab area is what remains to the left of the buttons, so the button positions
			// must be computed first.
			int buttonOffset = UpdateButtonPositions();

			rectTabs = new Rectangle(0, 0,
				ClientRectangle.Width - buttonOffset,ClientRectangle.Height);
			// Update control image
			if (ClientSize.Width > 0 && ClientSize.Height > 0)
			{
				if (imageControl != null)
					imageControl.Dispose();
				imageControl = new Bitmap(ClientSize.Width, ClientSize.Height);
			}
			// Update Width Tab
			ChangeWidthImageTabs(false);
		}

		/// <summary>
		/// Updates the images for the buttons based on the mouse state
		/// </summary>
		/// <param name="currentAction"></param>
		private void UpdateButtonImages(EditTabActions currentAction)
		{
			// Enable/Disable navigation
			// Update close button
			currentImageClose = imageClose;

			// With currentAction None, the close image follows the press: the pressed image while
			// a close press is held, the hover image when no press is held, and the normal image
			// for any other press.
			if (currentAction == EditTabActions.None)
			{
				switch (mouseDownAction)
				{
					case EditTabActions.Close:
						currentImageClose = imageCloseMouseDown;
						break;
					case EditTabActions.None:
						currentImageClose = imageCloseMouseHover;
						break;
				}
			}

			if (bEnableNavigation)
			{ 
				// Right scrolling stays possible while the tabs plus the margin reach beyond the
				// visible window, and left scrolling while any part is hidden on the left. With
				// widthTabImage 1200, rectTabs 940 and offset 200, 1207 exceeds 1140, so right
				// stays enabled.
				bRightEnabled = (widthTabImage + FirstTabOffest > rectTabs.Width + offsetScroll);
				bLeftEnabled = offsetScroll > 0;
				currentImageScrollLeft = bLeftEnabled ? imageScrollLeft : imageScrollLeftDisabled;
				currentImageScrollRight = bRightEnabled ? imageScrollRight : imageScrollRightDisabled;

				// Pressed and hover images apply only while the pointer is over an enabled scroll
				// button, and the pressed image only if the press began on that same button.
				if (EditTabActions.ScrollLeft == currentAction)
				{
					if (bLeftEnabled)
					{
						switch (mouseDownAction)
						{
							case EditTabActions.ScrollLeft:
								currentImageScrollLeft = imageScrollLeftMouseDown;
								break;
							
							case EditTabActions.None:
								currentImageScrollLeft = imageScrollLeftMouseHover;
								break;
						}
					}
				}
				else if (EditTabActions.ScrollRight == currentAction)
				{
					if (bRightEnabled)
					{
						switch (mouseDownAction)
						{
							case EditTabActions.ScrollRight:
								currentImageScrollRight = imageScrollRightMouseDown;
								break;
							
							case EditTabActions.None:
								currentImageScrollRight = imageScrollRightMouseHover;
								break;
						}
					}
				}
			}
			else
			{
				currentImageScrollLeft = null;
				currentImageScrollRight = null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private void InvalidateControl(bool bInvalideteTab)
		{
			// Invalidate followed by Update repaints at once instead of waiting for the message
			// queue, so the strip shows the change before the caller continues.
			Invalidate();

			// Update canvas
			Update();
		}

		#region Timerevents
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eea"></param>
		private void TimerEventProcessor(Object sender, EventArgs eea)
		{
			// Each tick repeats the 100-pixel step of the held button; once a step no longer
			// changes the strip width, the timer stops.
			++countTimer;
			bool bFlag = false;
		switch (mouseDownAction)
			{
			case EditTabActions.ScrollLeft:
				offsetScroll -= 100;
				offsetScroll = (offsetScroll<0)? 0:offsetScroll;
				bFlag = ChangeWidthImageTabs(false);
				break;
			case EditTabActions.ScrollRight:
				offsetScroll += 100;
				bFlag = ChangeWidthImageTabs(false);
				break;
			}
			if (!bFlag)
			{
				timerScroll.Stop();
			}
			else
			{
				// The interval is divided by the tick count and kept at 10 ms or more, so
				// scrolling speeds up: starting from 300 ms, the ticks give 150, 50, 12 and then
				// 10.
				int iCount = (int)((double)timerScroll.Interval/countTimer);
				timerScroll.Interval = ( iCount < 10)? 10:iCount;
			}
		
			InvalidateControl(bFlag);
		}

		#endregion

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private int GetWidthTabImage()
		{
			// Sums the left margin and, for each tab, a 3-pixel gap plus its bitmap width, using
			// the active bitmap for the active tab; tabs 80 and 100 wide give 7 + 83 + 103 = 193.
			int iWidth = FirstTabOffest;
			
			for (int i = 0; i < arrFrames.Count; i++)
			{
				TabClass tabData		= arrFrames[i] as TabClass;
				if (tabData != null)
				{
					iWidth += 3;
					if(i==indexActiveImage)
						iWidth += tabData.ImageActiveTab!= null? tabData.ImageActiveTab.Width:DefaultTabWidth;
					else
						iWidth += tabData.ImageTab != null? tabData.ImageTab.Width:DefaultTabWidth;
				}
			}
			return iWidth;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="indexActiveTab"></param>
		private void RemoveTab(int indexActiveTab)
		{
			// Records whether the removed tab was the active one.
			bool bFlag = ((indexActiveImage == indexActiveTab) && (indexActiveImage >=0));
			TabClass tabDeleteData = arrFrames[indexActiveTab] as TabClass; 
			if (tabDeleteData != null)
			{		
				if(tabDeleteData.ImageActiveTab != null)
				{
					widthTabImage -= (tabDeleteData.ImageActiveTab.Width - 10); 
					ChangeWidthImageTabs(false);
				}
			
				//DisposeImages
				DisposeImage(tabDeleteData.ImageTab);
				// The bitmaps of the removed tab are disposed, including the icon copy made in
				// AddNewEditFrame.
				DisposeImage(tabDeleteData.ImageActiveTab);
				DisposeImage(tabDeleteData.ImageIcon);
				tabDeleteData.ImageTab				= null;
				tabDeleteData.ImageActiveTab		= null;
				tabDeleteData.ImageIcon				= null;
			}
			arrFrames.RemoveAt(indexActiveTab);
			
			// A tab removed to the left of the active one shifts the active index down by one.
			int iOldIndex = (indexActiveTab < indexActiveImage) ? indexActiveImage - 1 : indexActiveImage;

			// When the active tab was removed, the tab to its left becomes active, or the first tab
			// when the first was removed; -1 (and a hidden control) when no tabs remain. Otherwise
			// the active tab stays.
			indexActiveImage = bFlag ? CheckForValidIndex(indexActiveTab) : iOldIndex;
			 
			// With tabs A, B, C and D and C active at index 2, removing B keeps C active at index
			// 1 and raises no event. Removing C makes B active at index 1 and raises the event.
			// Removing the only tab gives -1 and raises no event.
			if(iOldIndex != indexActiveImage)
			{
				bFlag = true;
			}
		
			// The newly active tab is stored as visibleTabID. When the active tab changed and a
			// handler exists, it is announced with the stored inRelease flag.
			if (indexActiveImage >= 0)
			{
				TabEventArgs tabEventArgs = null;
				tabDeleteData = arrFrames[indexActiveImage] as TabClass;
				visibleTabID  = tabDeleteData.TabID;
				if (OnTabClickedEvent != null &bFlag)
				{
					if (SelectNextEditFrameInEditAreaControl)
					{
                        tabEventArgs = new TabEventArgs(EditTabActions.TabClicked, tabDeleteData.TabID,
                                                        inRelease);
                    }
					else
					{
                        tabEventArgs = new TabEventArgs(EditTabActions.None, tabDeleteData.TabID,
                                                        inRelease);
                    }
					OnTabClickedEvent(this, tabEventArgs);
				}
				InvalidateControl(true);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="idxTab"></param>
		private void IsTabVisible(int idxTab)
		{
		
			// Converts the tab's rectangle to view coordinates by subtracting offsetScroll. A tab
			// hidden on the left is scrolled to 7 pixels from the left edge, and one hidden on the
			// right so that it ends 5 pixels before rectTabs ends. With a 940-pixel view, a tab at
			// 1000 that is 100 wide and offset 0, the offset becomes 165; with a tab at 50 and
			// offset 200, it becomes 43.
			Rectangle rectActive = (arrFrames[idxTab] as TabClass).RectangleTab;

			rectActive = new Rectangle(rectActive.X-offsetScroll, rectActive.Y, rectActive.Width, rectActive.Height); 
			
			if(!rectTabs.Contains(rectActive))
			{
				if (rectActive.X < 0)
				{
					offsetScroll = offsetScroll + rectActive.X - FirstTabOffest;
					offsetScroll = (offsetScroll<0)? 0:offsetScroll;
				}
				else
				{
					offsetScroll = offsetScroll + rectActive.X + rectActive.Width + 5 - rectTabs.Width;
				}
				ChangeWidthImageTabs(false);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="indexToRemove"></param>
		private int CheckForValidIndex(int indexToRemove)
		{
			// Called after the removal, so Count is the number of tabs left; the control is hidden
			// when none remain.
			int iRet = -1;
			if (arrFrames.Count != 0)
			{
				iRet =indexToRemove-1;
				if(iRet<0)
				{ 	// if we delete first tab current active tab is first tab
					iRet = 0;
				} 
			}
			else
			{
				Visible = false;
			}
			return iRet;
		}


	
		#endregion
	}
}
