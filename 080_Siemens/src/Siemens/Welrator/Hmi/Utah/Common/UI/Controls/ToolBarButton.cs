/*
 * Paints a WinForms toolbar button by hand, registers it as a toolbar-button resource, and serves
 * as its own UI Automation provider. The owning toolbar calls DrawItem with hot and pressed flags.
 * DrawItem picks a painter by Style, and each painter starts from DrawCommon for the background
 * and to take the icon from the parent's ImageList on first use. Setting Icon scales the image to
 * 16 pixels and derives shadow and disabled copies: every pixel that differs from the top-left
 * pixel is recoloured. Changes to Text and Visible call the parent toolbar's SetSize so the
 * toolbars are laid out again. For automation, the button reports itself as a button named by its
 * Tag and finds its siblings through the parent's Buttons collection.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Framework.Core;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
	/// The custom class for a standard Toolbar Button
	/// </summary>
    [DesignerCategory("None")]
    public class ToolBarButton : System.Windows.Forms.ToolBarButton, IToolBarButtonResource, IResource, IRawElementProviderSimple, IRawElementProviderFragment
    {
        # region addition:  for Accessibility (UIA) Support
        /// <summary>
        /// The button implements no pattern provider, so every pattern id gets null and clients
        /// treat the patterns as unsupported.
        /// </summary>
        object IRawElementProviderSimple.GetPatternProvider(int patternId)
        {
            return null;
        }

        object IRawElementProviderSimple.GetPropertyValue(int propertyId)
        {
            // Each recognised property id returns on its own branch. Any other id falls through to
            // the null at the end, which tells UI Automation the provider supplies no value for
            // it.
            if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            {
                return ControlType.Button.Id;
            }// end if<- = ->? Kind = Control Type

            if (propertyId == AutomationElementIdentifiers.LocalizedControlTypeProperty.Id)
            {
                return ControlType.Button.LocalizedControlType;
            }// end if<- = ->? Localized Control Type

            if (propertyId == AutomationElementIdentifiers.AutomationIdProperty.Id)
            {
                // AutomationId and Name share the same source: Tag's string form, or the fixed
                // "ToolBarButton" when Tag is null. Untagged buttons therefore cannot be told
                // apart by automation clients.
                if (this.Tag != null)
                {
                    return this.Tag.ToString();
                }
                else return "ToolBarButton";
            }// end if<- = ->? Automation Id

            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
            {
                if (this.Tag != null)
                {
                    return this.Tag.ToString();
                }
                else return "ToolBarButton";
            }// end if<- = ->? Name

            if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
            {
                return this.GetType().ToString();
            }// end if<- = ->? Class Name

            // for the VSE Educator (created by IE) to show tooltip, the focus and the hand.
            if (propertyId == AutomationElementIdentifiers.HasKeyboardFocusProperty.Id)
            {
                return true;
            }// end if<- = ->? Has keyboard

            // Reported as true whatever the button's actual Enabled state, so automation sees
            // disabled buttons as enabled.
            if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
            {
                return true;
            }// end if<- = ->? is enabled

            if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
            {
                return true;
            }// end if<- = ->? could be focused by keyboard

            return null;
        }

        IRawElementProviderSimple IRawElementProviderSimple.HostRawElementProvider
        {
            // No host provider is given, so the toolbar above it must be reached through
            // Navigate(Parent).
            get { return null; }
        }

        ProviderOptions IRawElementProviderSimple.ProviderOptions
        {
            get { return ProviderOptions.ServerSideProvider; }
        }

        System.Windows.Rect IRawElementProviderFragment.BoundingRectangle
        {
            get
            {
                // Rectangle is relative to the toolbar's client area, so it is moved to screen
                // coordinates through the parent. Example: a button at (30, 2) on a toolbar whose
                // client origin is at screen (100, 200) reports (130, 202) with its own width and
                // height.
                if (this.Parent != null)
                {
                    System.Drawing.Point controlLocation = this.Parent.PointToScreen(new System.Drawing.Point(this.Rectangle.X, this.Rectangle.Y));
                    return new System.Windows.Rect((double)(controlLocation.X), (double)(controlLocation.Y), this.Rectangle.Width, this.Rectangle.Height);
                }
                else
                {
                    // this could happen if this "ToolBarButton" belonged to ToolStrip instead of ToolBar.
                    return new System.Windows.Rect((double)(this.Rectangle.X), (double)(this.Rectangle.Y), this.Rectangle.Width, this.Rectangle.Height);
                }
            }
        }// return the Bounding Retangle of this control?

        public IRawElementProviderFragmentRoot FragmentRoot
        {
            get
            {
                // With no parent this returns null. Otherwise the parent toolbar must implement
                // IRawElementProviderFragmentRoot, or the cast throws InvalidCastException.
                return (IRawElementProviderFragmentRoot)this.Parent;
            }
        }// the root is the toolbar?

        IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
        {
            return null;
        }

        int[] IRawElementProviderFragment.GetRuntimeId()
        {
            return null;
            // retun null to make my UI automation can get the path (but no focus highlighting);
        }

        IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
        {
            // try to get the toolbar
            if (this.Parent == null)
            {
                return null;
            }

            // try to get my self in th toolbar, and ToolBar.Buttons.IndexOf(this);
            if (direction ==NavigateDirection.Parent)
            {
                return (IRawElementProviderFragment)this.Parent;
            }// end if<- = ->?  Me is the control. and need to find my parent.

            // Only the Parent, NextSibling and PreviousSibling directions are answered. FirstChild
            // and LastChild reach the final null, because a button has no children.
            if (this.Parent.Buttons == null)
            {
                return null;
            }

            int myIndex = this.Parent.Buttons.IndexOf(this);

            // Find the NextSibling within my toolbar
            if (direction == NavigateDirection.NextSibling)
            {
                // The last button has no next sibling. Example: with 3 buttons, index 2 is not
                // below Count - 1 = 2, so null is returned. Siblings are cast to the provider
                // interface, so every button on the toolbar must be of this class.
                if (myIndex < this.Parent.Buttons.Count - 1)
                {
                    return (IRawElementProviderFragment)this.Parent.Buttons[myIndex + 1];
                }
                else
                {
                    return null;
                }
            }// end if<- = ->? 

            // Find the PreviousSibling within my toolbar
            if (direction == NavigateDirection.PreviousSibling)
            {
                if (myIndex > 0)
                {
                    return (IRawElementProviderFragment)this.Parent.Buttons[myIndex - 1];
                }
                else
                {
                    return null;
                }
            }// end if<- = ->? 

            return null;
        }// try to get the control with Navigare direction (next/previous/Parent/... sibing)

        void System.Windows.Automation.Provider.IRawElementProviderFragment.SetFocus()
        {
        }

        #endregion
        # region IToolBarButtonResource Members

        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        /// <summary>
        /// InternalName and ID read and write the same _internalName field, so changing either one
        /// changes both.
        /// </summary>
        public string InternalName
        {
            get
            {
                return _internalName;
            }
            set
            {
                _internalName = value;
            }
        }

        public string ParentInternalName
        {
            get
            {
                return _parentInternalName;
            }
            set
            {
                _parentInternalName = value;
            }
        }

        public string CommandID
        {
            get 
            {
                return _commandID;
            }
            set 
            { 
                _commandID = value;
            }
        }

        public bool TextVisible
        {
            get
            {
                return _textVisible;
            }
            set
            {
                // SetTextVisible must run after the flag is stored because it reads _textVisible
                // to decide whether to hide or restore the caption.
                _textVisible = value;
                SetTextVisible();
            }
        }

        public Hashtable LocalizableResourceNames
        {
	        get 
	        {
                // Created on first access, so callers always get a table they can add to, never
                // null.
                if (_localizableResourceNames == null)
                {
                    _localizableResourceNames = new Hashtable();
                }
                return _localizableResourceNames;
            }
        }

		#endregion
		#region Fields

        protected SizeF textSize;
        protected string text;
        protected Bitmap icon;
        private int _width;
        private int _height;
        protected Bitmap shadowIcon;
        protected Bitmap disabledIcon;
        /// <summary>
        /// Set only by Added and Removed. It is separate from the base Parent property, which the
        /// drawing, sizing and automation code uses instead.
        /// </summary>
        protected ToolBar parent;
        private Hashtable _localizableResourceNames;
        private string _internalName;
        private string _parentInternalName;
        private string _commandID;
        private int _position;
        private StringFormat _format;
        private System.Drawing.Image _imageIcon;
        private string _hiddenText;
        private bool _textVisible;
        private IResourceGenerator _itoolbarGenerator = null;
        private string _storedToolTipText;
        /// <summary>
        /// Once true, later tooltip changes no longer overwrite _storedToolTipText.
        /// </summary>
        private bool _storedToolTipTextDone;
        private System.Type _snapInType;
        private object _propertyValue;
        /// <summary>
        /// Filled by CheckVisible with the size the button had before it was set to zero.
        /// </summary>
        private int _savedHeight;
        private int _savedWidth;
        private string _id = string.Empty;

        #endregion Fields
        #region Properties

        /// <summary>
        /// Returns the index "in which" the button was placed
        /// </summary>
        public int Index
        {
            get
            {
                // Needs a parent toolbar, since Parent is dereferenced without a check; it returns
                // -1 if the toolbar does not list this button.
                return this.Parent.Buttons.IndexOf(this);
            }
        }
        #endregion

		
		#region Constructors
		public ToolBarButton() : base()
		{
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="toolbarGenerator"></param>
        public ToolBarButton(IResourceGenerator toolbarGenerator) : base()
        {
            // Only buttons built with a generator can remove themselves from it in Release.
            _itoolbarGenerator = toolbarGenerator;
        }

		public ToolBarButton(string text) : this()
		{
			Text = text;
		}

        public ToolBarButton(string text, string hint) : this(text)
        {
        }

		public ToolBarButton(string text, Bitmap myIcon) : this(text)
		{
			// A null icon leaves _imageIcon unset, so the image can still come from the parent's
			// ImageList when the button is first drawn.
			if(myIcon != null)
			{
				Icon = myIcon;
			}
		}

        public ToolBarButton(string text, Bitmap icon, string hint) : this(text, icon)
        {
        }

		public ToolBarButton(Bitmap icon) : this()
		{
			if(icon != null)
			{
				Icon = icon;
			}
		}

        public ToolBarButton(Bitmap icon, string hint) : this(icon)
        {
        }
		#endregion
		#region Methods
		public void Added(ToolBar bar)
		{
			parent = bar;
		}

		public void Removed()
		{
			parent = null;
		}

		public void DrawItem(System.Drawing.Graphics g, bool hot, bool pressed)
		{
			// Hidden buttons paint nothing. Each style returns right after its own painter, so
			// exactly one painter runs per call.
			if(Visible == false)
			{
				return;
			}

			if(Style == ToolBarButtonStyle.PushButton)
			{
				DrawPushItem(g, hot, pressed);
				return;
			}

	        if(Style == ToolBarButtonStyle.Separator)
	        {
				DrawSeparator(g, hot, pressed);
		        return;
			}

			if(Style == ToolBarButtonStyle.ToggleButton)
			{
				DrawToggleButton(g, hot, pressed);
				return;
			}

			if(Style == ToolBarButtonStyle.DropDownButton)
			{
				DrawDropDownButton(g, hot, pressed);
				return;
			}
		}

		public void DrawSeparator(System.Drawing.Graphics graphics, bool hot, bool pressed)
		{
            // The brush and pen are created per call and freed by the using blocks.
            using (var backgroundBrush = new System.Drawing.SolidBrush(System.Windows.Forms.ControlPaint.Light(System.Drawing.SystemColors.ControlLight)))
            using (var pen = new Pen(SystemColors.AppWorkspace, 1.0F))
            {
                graphics.FillRectangle(backgroundBrush, Rectangle);
                // A one-pixel vertical line at the horizontal centre, inset 1 pixel at the top and
                // 2 at the bottom. Example: X=50, Width=8, Y=0, Height=22 gives a line at x=54
                // from y=1 to y=20.
                graphics.DrawLine(pen, Rectangle.X + Rectangle.Width / 2, Rectangle.Y + 1, Rectangle.X + Rectangle.Width / 2, Rectangle.Y + Rectangle.Height - 2);
            }
        }

        /// <summary>
        /// checks wether the button is visible
        /// necessary because if it is not visible we have to resize it to 0
        /// otherwise the size would be the same and it would not be re positioned
        /// </summary>
        public void CheckVisible()
        {
            if (this.Visible == false)
            {
                // The current size is saved before it is set to zero.
                this._savedHeight = this._height;
                this._savedWidth = this._width;
                this._width = 0;
                this._height = 0;
            }
        }

		#endregion

        #region IResource Members

        public string ID
        {
            get { return _internalName; }
            set
            {
                if (value != _internalName)
                {
                    _internalName = value;
                }
            }
        }

        public ResourceType Type
        {
            get { return ResourceType.toolbarbutton; }
        }

        /// <summary>
        /// This hides the base Text with new, so a caller holding a
        /// System.Windows.Forms.ToolBarButton reference sets the base property and skips the
        /// resize. Setting the same text again does not resize either.
        /// </summary>
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if (value != base.Text)
                {
                    base.Text = value;

                    if (this.Parent != null)
                    {
                        ((ToolBar)this.Parent).SetSize();
                    }
                }
            }
        }

        /// <summary>
        /// release the toolbarbutton
        /// </summary>
        public void Release()
        {
            // remove itself from toolbargenerator
            if (this._itoolbarGenerator != null)
            {
                // Removal goes by internal name and snap-in type, so both must still match what
                // was registered. Without a generator the button is neither removed nor disposed.
                this._itoolbarGenerator.Remove(this._internalName, this._snapInType);
                this.Dispose();
            }
        }

        /// <summary>
        /// returns the type of the snapin where the button is from
        /// </summary>
        public Type SnapInType
        {
            get
            {
                return _snapInType;
            }
            set
            {
                _snapInType = value;
            }
        }

        public bool Checked
        {
            // Checked maps onto Pushed, the toggle state that DrawToggleButton uses to choose
            // between DrawPushed and DrawNonPushed.
            get { return this.Pushed; }
            set
            {
                if (value != this.Pushed)
                {
                    this.Pushed = value;
                }
            }
        }

        public bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                // because some property like Visible has effect for whole Form,
                // do refresh.
                // E.g. for menu, because all/multiple toolbars are in multiple rows,
                // some toolbar's visibility off will recalculate all/multiple toolbars' Property X/Y.
                if (this.Parent != null)
                {
                    ((ToolBar)this.Parent).SetSize();
                }
            } // end set
        }// end property

        bool IResource.Enabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        /// <summary>
        /// Icon
        /// </summary>
        [Localizable(true)]
        public object Icon
        {
            set
            {
                // This is a reference check. _imageIcon is always a new bitmap, so passing the
                // same source image again builds it again. Passing back the object the getter
                // returned is skipped.
                if (value != null && value != _imageIcon)
                {
                    // Only Bitmap and Icon are accepted. Any other object is ignored and the
                    // current icon stays.
                    if (value is System.Drawing.Bitmap || value is System.Drawing.Icon)
                    {
                        if (value is System.Drawing.Icon)
                        {
                            // An icon is shrunk only when both sides exceed 16. Example: 32x32
                            // becomes 16x16, while 16x16 and 32x8 icons keep their own size.
                            if (((System.Drawing.Icon)value).Height > 16 && ((System.Drawing.Icon)value).Width > 16)
                            {
                                _imageIcon =
                                    new System.Drawing.Icon((System.Drawing.Icon)value, 16, 16).ToBitmap();
                            }
                            else
                            {
                                _imageIcon = ((System.Drawing.Icon)value).ToBitmap();
                            }
                        }
                        else
                        {
                            // Bitmaps are always scaled to 16x16, whatever their size. Example: a
                            // 24x24 bitmap becomes 16x16.
                            _imageIcon =
                                new System.Drawing.Bitmap((Image)value, 16, 16);
                        }

                        // The shadow and disabled copies are derived from the final 16-pixel
                        // image, so they always match the icon's size.
                        if (_imageIcon != null)
                        {
                            SetShadowIcon((Bitmap)_imageIcon);
                            SetDisabledIcon((Bitmap)_imageIcon);
                        }

                    }
                }
            }
            get
            {
                return _imageIcon;
            }
        }

        public string ToolTipText
        {
            get { return base.ToolTipText; }
            set
            {
                if (base.ToolTipText != value)
                {
                    base.ToolTipText = value;

                    // Only the first tooltip that differs from the current one is kept as the
                    // stored default. Example: setting "Open" and then "Open file" leaves
                    // StoredToolTipText as "Open".
                    if (!this._storedToolTipTextDone)
                    {
                        _storedToolTipText = value;
                        _storedToolTipTextDone = true;
                    }
                }
            }
        }// for Hint, use Tool tip text

        /// <summary>
        /// stored tooltiptext by setting in the XML file
        /// this tooltiptext is the default value, it doesn't change its value
        /// </summary>
        public string StoredToolTipText
        {
            get
            {
                return _storedToolTipText;
            }
        }

        public object PropertyValue
        {
            get
            {
                return _propertyValue;
            }
            set
            {
                _propertyValue = value;
            }
        }

        #endregion

        #region Private Methods
		
        protected virtual void DrawText(Graphics graphics, bool hot, bool pressed)
        {
            // Text starts 3 pixels in from the left edge, plus the icon width and a 2-pixel gap
            // when an icon is present. Example: with a 16-pixel icon it starts at X + 21, 2 pixels
            // below the top.
            System.Drawing.Rectangle textRect = new Rectangle(Rectangle.X + 3 + (_imageIcon != null ? _imageIcon.Width + 2 : 0), Rectangle.Y + 2, Rectangle.Width - 4, Rectangle.Height);
            // A new StringFormat is built on every draw and kept in _format. Only the vertical
            // centring is set.
            _format = new StringFormat();
            _format.LineAlignment = StringAlignment.Center;
            if (Enabled)
            {
                graphics.DrawString(Text, System.Windows.Forms.SystemInformation.MenuFont, ActiveTextBrush, textRect, _format);
            }
            else
            {
                ControlPaint.DrawStringDisabled(graphics, Text, System.Windows.Forms.SystemInformation.MenuFont, System.Drawing.SystemColors.ControlLightLight, textRect, _format);
            }
        }
		
		/// <summary>
		/// Subclasses can override this to change the colour of enabled text. Disabled text always
		/// uses DrawStringDisabled.
		/// </summary>
		protected virtual Brush ActiveTextBrush
		{
			get { return SystemBrushes.ControlText; }
		}
		

		protected void DrawToggleButton(Graphics graphics, bool hot, bool pressed)
		{
			DrawCommon(graphics, hot, pressed);

            // DrawCommon has already done this lazy load, so this check only matters if that step
            // left the icon null. Once cached, the image is kept, so a later ImageIndex change
            // does not show.
            if (_imageIcon == null)
            {
                if (ImageIndex > -1)
                {
                    _imageIcon = Parent.ImageList.Images[ImageIndex];
                    SetDisabledIcon((Bitmap)_imageIcon);
                    SetShadowIcon((Bitmap)_imageIcon);
                }
            }

            if (_imageIcon != null)
            {
                Point iconPoint = new Point(Rectangle.X + 1, Rectangle.Y + 1);
                // Disabled wins over the pushed state. A disabled toggle is drawn greyed at a
                // 2-pixel offset whether it is pushed or not.
                if (!Enabled)
                {
                    ControlPaint.DrawImageDisabled(graphics, _imageIcon, iconPoint.X + 2, iconPoint.Y + 2, Color.Empty);
                }
                else if (Pushed)
                {
                    DrawPushed(graphics, hot, pressed, iconPoint);
                }
                else
                {
                    DrawNonPushed(graphics, hot, pressed, iconPoint);
                }
			}
			if (Text != "")
			{
				DrawText(graphics, hot, pressed);
			}
		}

		protected void DrawDropDownButton(Graphics graphics, bool hot, bool pressed)
		{
			DrawPushItem(graphics, hot, pressed);
			if (Visible)
			{
				// The divider 12 pixels in from the right edge marks off the arrow area. It
				// appears only while the mouse is over the button.
				if (hot)
				{
					using (var pen = new Pen(SystemColors.WindowFrame))
					{
						graphics.DrawLine(pen, Rectangle.X + Rectangle.Width - 12, Rectangle.Y,
							Rectangle.X + Rectangle.Width - 12, Rectangle.Y + Rectangle.Height);
					}
				}
				graphics.FillPolygon(Brushes.Black, GetTrianglePoints(Rectangle));
			}
		}

		protected Point[] GetTrianglePoints(Rectangle rectangle)
		{
			// Example: X=0, Width=40, Y=0, Height=22 gives rightEdge 40 and middle 10, so the
			// points are (31,10), (36,10) and (33,13). This is a downward arrow 5 pixels wide and
			// 3 high, drawn near the right edge.
			int rightEdge = rectangle.X + rectangle.Width;
			int middlePoint = rectangle.Y + rectangle.Height / 2 - 1;
			Point[] points = new Point[3];
			points[0].X = rightEdge - 9;
			points[0].Y = middlePoint;
			points[1].X = rightEdge - 4;
			points[1].Y = middlePoint;
			points[2].X = rightEdge - 7;
			points[2].Y = middlePoint + 3;
			return points;
		}

		private void SetTextVisible()
		{
			// Hiding moves the current caption into _hiddenText and blanks Text. The Text setter
			// then resizes the parent toolbar.
			if(_textVisible == false)
			{
				_hiddenText = Text;
				Text = "";
				return;
			}

			if(_hiddenText != string.Empty)
		    {
                Text = _hiddenText;
			}
		}

        private void DrawCommon(Graphics graphics, bool hot, bool pressed)
        {
            // An icon set through Icon takes priority. Otherwise, the first draw with ImageIndex
            // above -1 copies that ImageList image and builds its shadow and disabled copies. This
            // requires the parent to have an ImageList.
            if (_imageIcon == null)
            {
                if (ImageIndex > -1)
                {
                    _imageIcon = Parent.ImageList.Images[ImageIndex];
                    SetDisabledIcon((Bitmap)_imageIcon);
                    SetShadowIcon((Bitmap)_imageIcon);
                }
            }

            // Hot or pressed buttons get the selected background and a solid WindowFrame border.
            // Otherwise the button is filled with a light control colour and has no border.
            if (pressed || hot)
            {
                graphics.FillRectangle(NiceStyle.BackButtonSelectedBrush, Rectangle);
                ControlPaint.DrawBorder(graphics, Rectangle,
                                                SystemColors.WindowFrame, ButtonBorderStyle.Solid);
            }
            else
            {
                var bkBrush = new SolidBrush(System.Windows.Forms.ControlPaint.Light(System.Drawing.SystemColors.ControlLight));
                graphics.FillRectangle(bkBrush, Rectangle);
                bkBrush.Dispose();
            }
        }

		private void DrawPushItem(Graphics graphics, bool hot, bool pressed)
		{
			DrawCommon(graphics, hot, pressed);

			if (_imageIcon != null)
			{
				// Icons are placed relative to one pixel inside the button. The extra offsets
				// below give 3 pixels for disabled, 5 for the shadow with the icon at 3 when hot,
				// and 4 otherwise.
				Point iconPoint = new Point(Rectangle.X + 1, Rectangle.Y + 1);

				if (!Enabled)
				{
					ControlPaint.DrawImageDisabled(graphics, _imageIcon, iconPoint.X + 2, iconPoint.Y + 2, Color.Empty);
				}

				else if (hot && !pressed)
				{
					// When hot but not pressed, the shadow is drawn 2 pixels lower-right and the
					// icon 1 pixel up-left of its rest position, so the icon looks raised.
					if (shadowIcon != null)
					{
						graphics.DrawImage(shadowIcon, iconPoint.X + 4, iconPoint.Y + 4);
					}

                    if (_imageIcon != null)
                    {
                        graphics.DrawImage(_imageIcon, iconPoint.X + 2, iconPoint.Y + 2);
                    }
				}
				else if (_imageIcon != null)
				{
					graphics.DrawImage(_imageIcon, iconPoint.X + 3, iconPoint.Y + 3);
				}
            }
			if (Text != "")
			{
				DrawText(graphics, hot, pressed);
			}
		}

		private void DrawPushed(Graphics graphics, bool hot, bool pressed, Point iconPoint)
		{
            
            // A pushed toggle fills one pixel less than its rectangle on the right and bottom, so
            // the border drawn afterwards sits on the last column and row.
            graphics.FillRectangle(hot ? NiceStyle.BackButtonDownBrush : NiceStyle.BackButtonSelectedBrush,
                                   Rectangle.X, Rectangle.Y, Rectangle.Width - 1, Rectangle.Height - 1);

            if (pressed)
            {

                if (_imageIcon != null)
                {
                    graphics.DrawImage(_imageIcon, iconPoint.X + 2, iconPoint.Y + 2);
                }
            }
            else if (hot)
            {
                if (shadowIcon != null)
                {
                    graphics.DrawImage(shadowIcon, iconPoint.X + 4, iconPoint.Y + 4);
                }

                if (_imageIcon != null)
                {
                    graphics.DrawImage(_imageIcon, iconPoint.X + 3, iconPoint.Y + 3);
                }
            }
            else if (_imageIcon != null)
            {
                graphics.DrawImage(_imageIcon, iconPoint.X + 3, iconPoint.Y + 3);
            }
            

            // The border is WindowFrame when hot and AppWorkspace otherwise. The pen is created
            // here and disposed after use.
            var x = hot ? new Pen(SystemColors.WindowFrame) : new Pen(SystemColors.AppWorkspace, 1);

            graphics.DrawRectangle(x, Rectangle.X, Rectangle.Y, Rectangle.Width - 1, Rectangle.Height - 1);
            x.Dispose();
         }

		private void DrawNonPushed(Graphics graphics, bool hot, bool pressed, Point iconPoint)
		{
			if(pressed)
			{
				graphics.DrawImage(_imageIcon, iconPoint.X + 3, iconPoint.Y + 3);
			}

			// Hot draws the raised shadow-and-icon pair and returns, so the plain icon at the end
			// is drawn only when not hot.
			if(hot)
			{
				if(shadowIcon != null)
				{
					graphics.DrawImage(shadowIcon, iconPoint.X + 4, iconPoint.Y + 4);
				}

                if (_imageIcon != null)
                {
                    graphics.DrawImage(_imageIcon, iconPoint.X + 2, iconPoint.Y + 2);
                }

				return;
			}

		    if(_imageIcon != null)
		    {
		        graphics.DrawImage(_imageIcon, iconPoint.X + 3, iconPoint.Y + 3);
		    }
        }

		private void SetShadowIcon(Bitmap original)
		{
			// The top-left pixel is taken as the background colour. Each pixel that differs from
			// it is painted PictureShadowColor, which turns the icon into a solid silhouette the
			// same size as the original.
			shadowIcon = new Bitmap(original);

			for(int y = 0; y < shadowIcon.Height; y++)
			{
				for(int x = 0; x < shadowIcon.Width; x++)
				{
					if(shadowIcon.GetPixel(x, y) != shadowIcon.GetPixel(0, 0))
					{
						shadowIcon.SetPixel(x, y, NiceStyle.PictureShadowColor);
					}
				}
			}
		}

		private void SetDisabledIcon(Bitmap original)
		{
			// The same background test as the shadow copy, but with PictureDisabledColor. A 16x16
			// icon takes 256 GetPixel comparisons.
			disabledIcon = new Bitmap(original);

			for(int y = 0; y < disabledIcon.Height; y++)
			{
				for(int x = 0; x < disabledIcon.Width; x++)
				{
					if(disabledIcon.GetPixel(x, y) != disabledIcon.GetPixel(0, 0))
					{
						disabledIcon.SetPixel(x, y, NiceStyle.PictureDisabledColor);
					}
				}
			}
		}

		private void SetRedIcon(ref Bitmap red)
		{
		    // The result goes out through the ref parameter: a red silhouette of the current icon,
		    // or null when there is no icon.
		    if(_imageIcon != null)
		    {
		        red = new Bitmap(_imageIcon);

		        for(int y = 0; y < red.Height; y++)
		        {
		            for(int x = 0; x < red.Width; x++)
		            {
		                if(red.GetPixel(x, y) != red.GetPixel(0, 0))
		                {
		                    red.SetPixel(x, y, Color.Red);
		                }
		            }
		        }
		    }
		    else
		    {
		        red = null;
		    }
		}

	    #endregion
    }// end class
}// end namespace
