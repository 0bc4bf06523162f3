using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;

using Syncfusion;
using Syncfusion.ComponentModel;
using Syncfusion.Documentation;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Design;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Tools.Design;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// Defines a container for TabPages.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The <see cref="TabControlAdv"/> provides a user interface to allow an end-user ability to switch between collections
	/// of tabbed windows/controls.  The TabStrip alignment Top/Left/Bottom/Right
	/// is determined by the <see cref="Alignment"/> Property.  The visual type of tabs can be set
	/// either 3D, 2D or other derived renderers by the <see cref="TabStyle"/> Property.  The TabCollections 
	/// can be scrolled by setting 
	/// the <see cref="ShowScroll"/> Property.  The scrolling can be in terms of tabs or pages by 
	/// setting the <see cref="ScrollIncrement"/>Property. If the Tabs aren't completly visible , 
	/// the scrolling functionality can be achieved by accerssing the <see cref="ScrollButtons"/>. 
	/// The <see cref="ItemSize"/> Property enables you to set the width of 
	/// the tabs. The TabControl looses its appearance inside to enable you derived this control 
	/// for you own appearance to the tabs. This class can be used as a base class for custom renderers.
	/// </para>
	/// <para>
	/// To support Multiline TabStrip in TabControlAdv, the TabControlAdv has a flag 
	/// <see cref="Multiline"/> to which can be set to true, false to make the TabStrip Multiline,
	/// Single Line respectively. Also, it uses a Strategy Pattern to render the 
	/// Tabsections using the corresponding <see cref="TabPanelRenderer"/> derived classes.
	/// </para>
	/// <para>
	/// Each Tab in the TabControlAdv is represented by <see cref="TabPageAdv"/> 
	/// and can be accessed from <see cref="TabPages"/> collection. 
	/// </para>
	/// </remarks>
	[DefaultEvent("SelectedIndexChanged")]
	[DesignerAttribute(typeof(TabControlAdvDesigner),typeof(System.ComponentModel.Design.IDesigner))]
	[LicenseProvider("Syncfusion.Licensing.FusionLicenseProvider, _FusionLic, Version=1.0.0.0, Culture=neutral, PublicKeyToken=632609b4d040f6b4")]
	[DefaultProperty("TabPages")]
	[DefaultChildType(typeof(TabPageAdv))]
#if !GRID
	[ToolboxBitmapAttribute(typeof(TabControlAdv), "ToolboxIcons.TabControlExt.bmp")]
#endif
	public class TabControlAdv : System.Windows.Forms.Control, ITabControl, ISupportInitialize
	{
		#region Constants

		/// <summary>
		/// Default value for DEFAULT_PADDING
		/// </summary>
	    internal static readonly Point DEFAULT_PADDING = new Point(8, 3);

		#endregion

		#region Fields

		private ThemedTabDrawing themedDrawing;
		/// <summary>
		/// The <see cref="TabPanelData"/> to be shared among all <see cref="TabPanelRenderer"/> classes.
		/// </summary>
		private TabPanelData tabPanelData;
		/// <summary>
		/// The <see cref="TabPanelRenderer"/> Derived class
		/// </summary>
		private ITabPanelRenderer tabPanelRenderer;
		private TabPanelDefaultPropertiesReflected tabPanelDefaultProperties ;
		private RectangleF internalTabPanelBounds = RectangleF.Empty;
		private TabPageAdvCollection tabPagesCollection;
		private ScrollButtons scrollButtons;
		private Size scrollButtonSize = Size.Empty;
		private bool needLayout=true;
		private Graphics currentGraphics;
		private TabPageAdv currentTabPage;
		private bool showScroll = true;
		private bool vsLikeScrollButton = false;
		private bool themesEnabled = false;
		private bool focusOnTabClick = true;
		private bool switchPagesForDialogKeys = true;
		private DrawTabEventHandler drawTabEvent;
		private	System.EventHandler			selectedIndexChanged;
		private SelectedIndexChangingEventHandler selectedIndexChanging;
		private ScrollIncrement scrollIncrement;
		private ArrayList childControls;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TabControlAdv"/> class.
		/// </summary>
		public TabControlAdv()
		{
			Init();
		}

		#region Events
		
		/// <summary>
		/// Occurs whenever a particular item/area needs to be painted.
		/// </summary>
		/// <remarks>
		/// Event handlers should use the DrawTabEventArgs.Graphics property 
		/// to perform the necessary painting.
		/// </remarks>
		[Category("Action"),
		Description("Occurs whenever a particular item/area needs to be painted.")]
		public event DrawTabEventHandler DrawItem
		{
			add
			{
				drawTabEvent += value;
			}
			remove
			{
				drawTabEvent -= value;
			}
		}
		/// <summary>
		/// Occurs whenever the 'SelectedIndex' property for this control changes.
		/// </summary>
		[Category("Action"),
		Description("Occurs whenever the 'SelectedIndex' property for this control changes.")]
		public event System.EventHandler SelectedIndexChanged
		{
			add
			{
				selectedIndexChanged += value;
			}
			remove
			{
				selectedIndexChanged -= value;
			}
		}

		/// <summary>
		/// Occurs before the 'SelectedIndex' property for this control changes.
		/// </summary>
		[Category("Action"),
		Description("Occurs before the 'SelectedIndex' property for this control changes.")]
		public event SelectedIndexChangingEventHandler SelectedIndexChanging
		{
			add
			{
				selectedIndexChanging += value;
			}
			remove
			{
				selectedIndexChanging -= value;
			}
		}		
		#endregion

		/// <summary>
		/// Do not use (cannot change visibility due to interface)
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
		}

		/// <summary>
		/// End initialization, assert invariant that the selected TabPage's visible state = true
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			// assert invariant that the selected tab page visible state = true
			if (this.tabPanelData.SelectedIndex != -1 && this.tabPagesCollection.Count>this.tabPanelData.SelectedIndex)
			{
				TabPageAdv pg = this.tabPagesCollection[this.tabPanelData.SelectedIndex];
				pg.Visible = true;
			}
		}

		/// <summary>
		/// Returns if a re-layout is needed
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected virtual bool NeedLayout
		{
			get
			{
				bool needLayout = this.needLayout;
				if(this.tabPanelRenderer != null)
				{
               	    needLayout |= this.tabPanelRenderer.NeedLayout;
				}

				return needLayout;
			}
		}

		/// <summary>
		/// Returns the currallty active Renderer
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITabPanelRenderer Renderer
		{
			get
			{
				return this.tabPanelRenderer;
			}
		}

		/// <summary>
		/// Inherited classes can set the TabPanelData using this property.
		/// </summary>
		protected virtual TabPanelData TabPanelData
		{
			get
			{
				return this.tabPanelData;
			}
			set
			{
				if(this.tabPanelData !=value)
				{
					if(this.tabPanelData != null)
					{
						this.tabPanelData.PropertyChanged -= new TabPanelPropertyChangedEventHandler(this.TabPanel_PropertyChanged);
						this.tabPanelData.SelectedIndexChanging -= new SelectedIndexChangingEventHandler(this.TabPanel_SelectedIndexChanging);
					}

					this.tabPanelData = value;
					
					if(this.tabPanelData !=null)
					{
						this.tabPanelData.PropertyChanged += new TabPanelPropertyChangedEventHandler(this.TabPanel_PropertyChanged);
                        this.tabPanelData.SelectedIndexChanging += new SelectedIndexChangingEventHandler(this.TabPanel_SelectedIndexChanging);
					}
					
				}
			}
		}

		/// <summary>
		/// Use this member to signal that a complete layout has to happen
		/// </summary>
		protected void SetNeedLayout(bool value)
		{
			needLayout = value;
		}


        /// <summary>
        /// Gets the collection of <see cref="TabPageAdv"/> objects assigned to the control.
        /// </summary>
        /// <returns> A <see cref="TabPageAdvCollection"/> representing the tabs pages assigned to the control.</returns>
        /// <remarks>The <see cref="TabControlAdv"/>  represents a container for any number of tab pages, each of which 
        /// will contain its own controls. 
        /// <para>
        /// Each tab has corresponding <see cref="TabPageAdv"/> 
        /// and can be accessed from the TabPages collection. <seealso cref="TabPageAdv"/></para>        
        /// </remarks>
        /// <seealso cref="TabPageAdv"/>
        /// <seealso cref="TabPageAdvCollection"/>

		[
		Description("The TabPages in the TabControl."),
		MergableProperty(false),
		DefaultValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public virtual TabPageAdvCollection TabPages
		{
			get
			{
				return tabPagesCollection;
			}
		}

		/// <summary>
		/// Gets the number of tabs in the tab strip.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets the number of tabs in the tab strip."),
		Browsable(false)]
		public int TabCount
		{
			get
			{
				return this.tabPanelData.TabsData.Count;
			}
		}

		protected override void WndProc(ref Message m)
		{
			if(m.Msg == 0x031A && this.themedDrawing != null) // WM_THEMECHANGED
			{
				this.SetNeedLayout(true);
			}

			base.WndProc(ref m);
		}


		/// <summary>
		/// Inits the Member Variables and creates the tab panel renderer.
		/// </summary>
		protected virtual void Init()
		{
			if(this.TabPanelData == null)
			{
				this.TabPanelData = new TabPanelData(this);
			}


			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer|ControlStyles.AllPaintingInWmPaint , false );
			
			if(this.tabPanelDefaultProperties == null)
			{
				this.tabPanelDefaultProperties = new TabPanelDefaultPropertiesReflected();
			}

			RendererChanged(null);

			// We need to create this AFTER the Renderer has
			// been changed!
			this.tabPagesCollection = new TabPageAdvCollection 
				(tabPanelData, this, this.tabPanelDefaultProperties);

			base.Size = new Size(200, 100);

			if(XPThemes.IsThemedOS)
			{
				this.themedDrawing = new ThemedTabDrawing(this, "TAB");
			}

			Office2003Colors.MenuColorsChanged += new EventHandler(this.MenuColorsChanged);

			this.SetNeedLayout(true);
		}

		/// <summary>
		/// Removes All the TabPages in the <see cref="TabControlAdv"/>
		/// </summary>
		public void RemoveAll()
		{
			this.tabPanelData.TabsData.Clear();
		}

		/// <summary>
		/// Scrolls to the currently selected tab.
		/// </summary>
		public void BringSelectedTabToView()
		{
			if(this.tabPanelRenderer != null)
			{
				this.tabPanelRenderer.ValidateScrollOffset(true, true);
			}
		}

		/// <summary>
		/// Validate Selected Tab i.e.,. if the Current Tab is disabled or hidden then any other Tab which is enable or visible gets selected.
		/// </summary>
		public void ValidateSelectedIndex()
		{
			if(this.SelectedTab!= null)
			{
				if(    !this.SelectedTab.TabEnabled
					|| !this.SelectedTab.TabVisible)
				{
					int tabCount = this.TabCount;
					int selectedIndex = this.SelectedIndex;
					bool found = false;
					while (!found)
					{
						selectedIndex = (selectedIndex + 1) % tabCount;

						if (selectedIndex == this.SelectedIndex)
						{
							break;
						}

						if(this.TabPanelData.IsTabSelectable(selectedIndex, true))
						{
							found = true;
						}
					}
					if (found)
                    {
						this.SelectedIndex =  selectedIndex;
                    }
				}
			}
		}

		/// <summary>
		/// Current Defautl tabPanelProperties
		/// </summary>
		protected ITabPanelDefaultProperties CurDefaultTabPanelProperties
		{
			get
			{
				return this.tabPanelDefaultProperties;
			}
		}

		/// <summary>
		/// Specifies whether the scroll buttons should be drawn 
		/// in the Visual Studio MDI child tabs like flat look.
		/// </summary>
		[Category("Appearance"),
		Description("Specifies whether the scroll buttons should be drawn in the Visual Studio MDI child tabs like flat look."),
		DefaultValue(false), 
		Localizable(true)]
		public bool VSLikeScrollButton
		{
			get{return this.vsLikeScrollButton;}
			set
			{
				if(this.vsLikeScrollButton != value)
				{
					this.vsLikeScrollButton = value;				

					if(this.scrollButtons != null)
					{
						this.scrollButtons.VSLikeButton = this.vsLikeScrollButton;
					}
				}
			}
		}

		/// <summary>
		/// Show or Hide Scroll Buttons when there is not enough space for the tabs in 
		/// Single Line mode. 
		/// </summary>
		/// <remarks>
		/// <para>In multiline mode, if tabs don't fit in available space, an extra line is added.</para>
		/// <para>This property has no effect when <see cref="TabSizeMode"/> is 
		/// equal to <see cref="TabSizeMode.ShrinkToFit"/>.</para>
		/// </remarks>
		[Category("Appearance"),
		Description("Show or Hide Scroll Buttons when there is not enough space for the tabs in Single Line mode."),
		DefaultValue(true),
		Localizable(true)]
		public virtual bool ShowScroll
		{
			get
			{
				return this.showScroll;
			}
			set
			{
				if(this.showScroll != value)
				{
					this.showScroll = value;

					this.SetNeedLayout(true);
					Invalidate(false);
				}
			}
		}

		/// <summary>
		/// Default size for TabControlAdv
		/// </summary>
		protected override  Size DefaultSize 
		{
			get 
			{
				return new Size(200,100);
			}
		}

		/// <summary>
		/// Indicates whether the tabs are painted as 2D, 3D(regular), WorkbookMode or other registered tab types.
		/// </summary>
		[Category("Appearance"),
		Description("Indicates whether the tabs are painted as 2D, 3D(regular), WorkbookMode or other registered tab types."),
		DefaultValue(typeof(TabRenderer3D)),
		TypeConverter(typeof(TabStyleConverter)),
		Editor(typeof(TabStyleEditor), typeof(System.Drawing.Design.UITypeEditor))
		]
		public virtual Type TabStyle
		{
			get
			{
				return ReflectionHelper.GetTabTypeFromName(this.tabPanelData.TabStyle);
			}
            
			set
			{
				this.tabPanelData.TabStyle = ReflectionHelper.GetTabNameFromType(value);
				if( value == typeof(OneNoteStyleRenderer) )
				{
					TextAlignment = StringAlignment.Center;
				}
			}
		}

		/// <summary>
		/// Specifies the border style for the tab control.
		/// </summary>
		/// <remarks>
		/// The default for this property is Fixed3D which means there will 
		/// be a three-dimensional border around the control.
		/// </remarks>
		[Category("Appearance"),
		DefaultValue(typeof(BorderStyle), "Fixed3D"),
		Description("Specifies the border style for the tab control.")]
		public virtual BorderStyle BorderStyle
		{
			get
			{
				return this.tabPanelData.BorderStyle;
			}
			set
			{
				if(this.BorderStyle != value)
				{
					this.tabPanelData.BorderStyle = value;
					SetNeedLayout(true);
				}
			}
		}

		/// <summary>
		/// Specifies the border color when the BorderStyle is FixedSingle
		/// </summary>
		[Category("Appearance"),
		Description("Specifies the border color when the BorderStyle is FixedSingle")]
		public virtual Color FixedSingleBorderColor
		{
			get
			{
				Color fixedSingleBorderColor = this.tabPanelData.FixedSingleBorderColor;
				if(fixedSingleBorderColor == Color.Empty)
				{
					return this.tabPanelDefaultProperties.DefaultFixedSingleBorderColor();
				}
				else
				{
					return fixedSingleBorderColor;
				}
			}
			set
			{
				this.tabPanelData.FixedSingleBorderColor = value;
			}

		}

        [DocumentationExclude()]
        [Browsable(false)]
        public bool ShouldSerializeFixedSingleBorderColor()
        {
            return this.FixedSingleBorderColor != this.tabPanelDefaultProperties.DefaultFixedSingleBorderColor();
        }

        [DocumentationExclude()]
        [Browsable(false)]
        public void ResetFixedSingleBorderColor()
        {
            this.tabPanelData.FixedSingleBorderColor = Color.Empty;
        }

		/// <summary>
		/// Determines whether the tabs appear on the top, bottom, left, or right side of the Control.
		/// </summary>
        /// <returns>Returns type <see cref="TabAlignment"/>.  Possible values includes:  
        /// <see cref="TabAlignment.Top"/>,
        /// <see cref="TabAlignment.Bottom"/>,
        /// <see cref="TabAlignment.Left"/>,
        /// <see cref="TabAlignment.Right"/>.  The default value is <see cref="TabAlignment.Top"/>.  This property focuses on 
        /// the positioning of the tabs themselves as opposed to the positioning of the TabStrip on 
        /// the desktop canvas (i.e.:  the DocingManager.DockingStyle property)
        /// </returns>
        [Category("Behavior"),
		DefaultValue(typeof(TabAlignment), "Top"),
		RefreshProperties(RefreshProperties.Repaint),
		Localizable(true),
		Description("Determines whether the tabs appear on the top, bottom, left, or right side of the Control.")]
		public virtual TabAlignment Alignment
		{
			get
			{
				return this.tabPanelData.Alignment;
			}
			set
			{
				this.tabPanelData.Alignment = value;
				if((this.Alignment!=TabAlignment.Top))
				{	
					this.ThemesEnabled = false;
				}
			}
		}

        /// <summary>
        /// Gets the background image of the Tab DisplayRectangle.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Advanced ), 
		Browsable( false ) ]
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}

		/// <summary>
		/// Gets the foreground color of the control.
		/// </summary>
		[Browsable( false ), 
		EditorBrowsable( EditorBrowsableState.Advanced )] 
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

        /// <summary>
        /// Gets or sets the size of the control's tabs.
        /// </summary>
        /// <remarks>Use the ItemSize property to specify the width and height of the tabs contained within a TabControl.  
        /// Multiple elements within the tab, such as the tab image and the graphical tab handle, may affect the callouts appearance of a 
        /// tab if you change the default width and height. For example, to ensure that the callouts(tab arrows) appear on the Tab,
        /// the TabPage must have an Image assigned, and the width of the tab must be large enough to accommodate both the Image assigned to
        /// the TabStrip plus the arrow size.  The value for the ItemSize property represents the default width and height of tabs at run time.
        /// If the value for the SizeMode property is FixedSize, the height or width of the actual tabs may be larger depending on a number of factors, 
        /// including the length of the tab text, the size of the graphical handle attached to 
        /// the tab, or the size of the graphical Image (if any) assigned to the TabPage.
        /// </remarks>
        [Category("Behavior"),
		Description("Gets or sets the size of the control's tabs.")]
		[Localizable(true)]
		public virtual Size ItemSize
		{
			get 
			{
				return Size.Round(tabPanelData.TabSize);
			}
			set
			{
				if (value.Width < 0 || value.Height < 0)
				{
					throw new ArgumentException("Value cannot be negative.");
				}
				this.tabPanelData.TabSize = value;
			}			
		}

		bool ITabControl.ThemesEnabled
		{
			get
			{
				return this.themesEnabled;
			}
		}

		ThemedTabDrawing ITabControl.ThemedDrawing
		{
			get
			{
				return this.themedDrawing;
			}
		}
		/// <summary>
		/// Determines whether To Serialize ItemSize.
		/// </summary>

		protected virtual bool ShouldSerializeItemSize() 
		{
			return (ItemSize != Size.Empty);
		}
		/// <summary>
		/// Reset the ItemSize to SizeEmpty
		/// </summary>
		public virtual void ResetItemSize() 
		{
		    ItemSize = Size.Empty;
		}
		
		/// <summary>
		/// Specifies the space between tabs in Single Line Mode.
		/// </summary>
        /// <remarks>The TabGap property gets and sets the space between the tabs in single Line TabStrip. Negative 
        /// values are possible and may cause tabs to overlap if the tab widths are large enough or TabGap is 
        /// small enough.
        /// </remarks>
        [DefaultValue(0),
		Category("Behavior"),
		Description("Specifies the space between tabs in Single Line Mode."),
		Localizable(true)]
		public virtual int TabGap
		{
			get
			{
				return this.tabPanelData.TabGap;
			}
			set
			{
				this.tabPanelData.TabGap = value;
			}
		}

		/// <summary>
		/// Indicates if more than one row of tabs is allowed.
		/// </summary>
        /// <remarks>The Multiline property indicates weather or not a TabStrip can display multiple levels of
        /// tabs.  In addition to making the TabStrip Multiline capable, you should set the SizeMode
        /// property of the TabStrip to "Normal". Note that if the Multiline is set to true while the 
        /// <see cref="TabSizeMode"/> is ShrinkToFit, it will be set to Normal.
        /// </remarks>
        [Category("Behavior"),
		DefaultValue(false),
		RefreshProperties(RefreshProperties.Repaint),
		Localizable(true),
		Description("Indicates if more than one row of tabs is allowed.")]
		public virtual bool Multiline
		{
			get
			{
				return this.tabPanelData.Multiline;

			}
			set
			{
				this.tabPanelData.Multiline = value;
				if (this.tabPanelData.Multiline && this.SizeMode == TabSizeMode.ShrinkToFit)
				{
					if(base.DesignMode)
					{
						MessageBox.Show("TabSizeMode will now be set to TabSizeMode.Normal.", "Auto Property Reset");
					}
					this.SizeMode = TabSizeMode.Normal;
				}
			}
		}

		/// <summary>
		/// Specifies whether the selected tab should be moved to the front row when in multiline mode.
		/// </summary>
		[Category("Behavior"),
		DefaultValue(true),
		Description("Specifies whether the selected tab should be moved to the front row when in multiline mode.")]
		public virtual bool KeepSelectedTabInFrontRow
		{
			get
			{
				return tabPanelData.KeepSelectedTabInFrontRow;
			}
			set
			{
				tabPanelData.KeepSelectedTabInFrontRow = value;
			}
		}

		/// <summary>
		/// Indicates how tabs are sized.
		/// </summary>
        /// <remarks>
        /// SizeMode property indicates how to size the tabs of a TabStrip.  The Tab instances are all sized consistently (based 
        /// on the calculations below) and they "shrink" (adjust) based on your selection of Normal, Fixed, or ShrinkToFit.
        /// </remarks>
		[Category("Behavior"),
		DefaultValue(TabSizeMode.Normal),
		RefreshProperties(RefreshProperties.Repaint),
		Description("Indicates how tabs are sized.")]
		public virtual TabSizeMode SizeMode
		{
			get
			{
				return this.tabPanelData.SizeMode;
			}
			set
			{
				if(value == TabSizeMode.ShrinkToFit && this.Multiline)
				{	
					if(base.DesignMode)
					{	
						MessageBox.Show("The Multiline Property will now be set to false.", "Auto Property Reset");
					}
					this.Multiline = false;
				}
				this.tabPanelData.SizeMode = value;
			}
		}

		/// <summary>
		/// Indicates how much extra space should be added around the text/image in the tab.
		/// </summary>
        /// <remarks>The <see cref="Padding"/> property gets and sets the amount of empty space around the text and/or image
        /// on a Tab.  For example, the ItemSize for a Tab defines the "width" and "height" of the <see cref="Rectangle"/> 
        /// surrounding each Tab.  Each of those Tabs is measured by the amount of space necessary to render the Tab's
        /// textual Caption.  Within the width and height of the Tab though, there is "Padding" (ideally a small amount of space) 
        /// between the Tab's ToolTip (if any) and the "borders" of the Tab.  This is the space that the "Padding" property adjusts.
        /// The Y member of the Point value assigned to this property will apply padding to the Top and Bottom of the Tab.  The X member 
        /// of the Point will affect the left and right side of the Tab.
        /// </remarks>
		[Category("Behavior"),
		Description("Indicates how much extra space should be added around the text/image in the tab."),
		Localizable(true)]
		public virtual Point Padding
		{
			get
			{
				return this.tabPanelData.Padding;
			}
			set
			{
				if(value.X < 0 || value.Y < 0)
				{
					throw new ArgumentException("Value cannot be negative.");
				}
				this.tabPanelData.Padding = value;			
			}
		}

		/// <summary>
		/// Determines whether To Serialize Padding property.
		/// </summary>
		protected virtual bool ShouldSerializePadding() 
		{
			return !Padding.Equals(DEFAULT_PADDING);
		}

		/// <summary>
		/// Background color of the tab panel and tabs.  
		/// The tab's Color will be overriden by individual Tab BackColor, if any.
		/// </summary>
        /// <remarks>The TabPanelBackColor property gets and sets the background color used to paint the tabs and
        /// tab strip panel.  This property is overidden by the Tab.BackColor property when used for each Tab in 
        /// the Control.
        /// </remarks>
        [Category("Appearance"),
		Description("Background Color of the tab panel and tabs. The tab's Color will be overriden by individual Tab BackColor, if any.")]
		public virtual Color TabPanelBackColor
		{
			get
			{
				Color tabPanelBackground = this.tabPanelData.BackColor;
				if(tabPanelBackground == Color.Empty)
				{
					return this.tabPanelDefaultProperties.DefaultTabPanelBackgroundColor();
				}
				else
				{
					return tabPanelBackground;
				}
			}
			set
			{
				this.tabPanelData.BackColor = value; 
			}
		}
		
		/// <summary>
		/// Determines whether to serialize the TabPanelBackColor.
		/// </summary>
		protected virtual bool ShouldSerializeTabPanelBackColor() 
		{
			return this.TabPanelBackColor != this.tabPanelDefaultProperties.DefaultTabPanelBackgroundColor();
		}

		/// <summary>
		/// Sets the TabPanelBackColor to <see cref="Color.Empty"/>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ResetTabPanelBackColor() 
		{
			tabPanelData.BackColor = Color.Empty;
		}
		
		/// <summary>
		/// Gets or sets the font of the text displayed by the text in tabs which are Active.
		/// </summary>
		/// <value>
		/// An object of type <see cref="Font"/>. The default is an object of type <see cref="Font"/>
		/// with settings that depend on the user's Control settings. 
		/// </value>
		/// <remarks>
		/// <para>
		/// This property decides the behaviour of fonts for inner controls, if they are not set. When you create an object of type <see cref="Syncfusion.Windows.Forms.Tools.TabControlAdv"/>, 
		/// its Font property is set to the value of the DefaultFont property. The <see cref="TabControlAdv.Font"/> property of the <see cref="TabControlAdv"/> 
		/// object is identical to <see cref="System.Windows.Forms.Control.Font"/> property of the base <see cref="System.Windows.Forms.Control"/>, with one important difference. The <see cref="TabControlAdv.Font"/> property of the control provides default initializes or gets the fonts of inner elements of the control, i.e Tabs. 
		/// This property is different from the <see cref="TabControlAdv.ActiveTabFont"/> propertity which sets/gets values only for the tabs.
		/// </para>
		/// <para>
		/// <seealso cref="TabControlAdv.ActiveTabFont"/>
		/// </para>
		/// </remarks>
		public override Font Font 
		{
			get 
			{
				return base.Font;                
			}
			set 
			{
				tabPanelData.Font = value;
				base.Font = value;
			}
		}

		/// <summary>
		/// Resets the <see cref="Font"/> to its default value and makes it null.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetFont() 
		{
			tabPanelData.Font = null;
			base.ResetFont();
		}
		
		/// <summary>
		/// The font used to display text in the Active Tabs. Will be overriden by individual Tab's Fonts.
		/// </summary>
        /// <returns>An object of type <see cref="Font"> used to display text in the tab of the TabPages in the TabControlAdv.</see></returns>
        /// <remarks>The ActiveTabFont property gets and sets the font used to display the text in the Tabs of the TabPages of the collection. Is is overidden by the <see cref="TabPageAdv.TabFont"/> if used for a specific tab.
        /// </remarks>
        [AmbientValue(null),
		Category("Appearance"),
		Description("The font used to display text in the Active Tabs. Will be overriden by individual Tab's Fonts."),
		Localizable(true)]
		public virtual Font ActiveTabFont
		{
			get
			{	
				Font activeTabFont = this.tabPanelData.ActiveTabFont;
				if(activeTabFont == null)
				{
					return this.tabPanelDefaultProperties.DefaultActiveTabFont();
				}
				return activeTabFont;
			}
			
			set
			{
				this.tabPanelData.ActiveTabFont = value;
			}
		}

		/// <summary>
		/// Specifies whether XP Themes (visual styles) should be used for this control when available.
		/// </summary>
        /// <returns>Specifies if themes are assigned.</returns>
        /// <remarks>The ThemesEnabled allows you to use Windows themes support to paint this control. 
        /// However, using Window's themes can ruin the
        /// custom appearance of a control. For example, a Button control can appear differently by using
        /// Window's themes.  So, Window's themes specifically can damage the BackColor of a control fails to 
        /// show the color you were hoping for.
        /// </remarks>
		[Description("Specifies whether XP Themes (visual styles) should be used for this control when available."),
		DefaultValue(false), 
		Category("Appearance")]
		public bool ThemesEnabled
		{
			get
			{
				return this.themesEnabled;
			}
			set
			{
				if(this.themesEnabled != value)
				{
					this.themesEnabled = value;
					
                    if(themesEnabled)
                        this.Alignment = TabAlignment.Top;
                        
					if(this.scrollButtons != null)
					{
						this.scrollButtons.ThemesEnabled = themesEnabled;
					}

					SetNeedLayout(true);
					this.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Indicates whether To Serialize the ActiveTabFont property.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeActiveTabFont() 
		{
			Font defaultActiveTabFont = this.tabPanelDefaultProperties.DefaultActiveTabFont();
			if(this.ActiveTabFont.Equals(defaultActiveTabFont))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the ActiveTabFont property to default i.e.,. Control Font.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ResetActiveTabFont() 
		{
            this.tabPanelData.ActiveTabFont = null;
		}

		/// <summary>
		/// Color of the active Tabs.  Will be overriden by any individual Tab BackColor.
		/// </summary>
		/// <remarks>
		/// The ActiveTabColor property specifies the color of the ActiveTab of the TabPage.
		/// </remarks>
		[Category("Appearance"),
		Description("Color of the active Tabs. Will be overriden by any individual Tab BackColor.")]
		public virtual Color ActiveTabColor
		{
			get
			{
				Color activeTabColor = this.tabPanelData.ActiveTabColor;
				if(activeTabColor == Color.Empty)
				{
					return this.tabPanelDefaultProperties.DefaultActiveTabColor();
				}
				else
				{
					return activeTabColor;
				}
			}
			set
			{
				tabPanelData.ActiveTabColor = value;
			}
		}
		

		/// <summary>
		/// Indicates whether to serialize the ActiveTabColor.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeActiveTabColor() 
		{
			return this.ActiveTabColor != this.tabPanelDefaultProperties.DefaultActiveTabColor();
		}

		/// <summary>
		/// Sets the ActiveTabColor to <see cref="Color.Empty"/>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ResetActiveTabColor() 
		{
			tabPanelData.ActiveTabColor = Color.Empty;
		}

		/// <summary>
		/// Color of the inactive Tabs.  Will be overriden by any individual Tab BackColor.
		/// </summary>
		[Category("Appearance"),
		Description("Color of the inactive Tabs. Will be overriden by any individual Tab BackColor.")]
		public virtual Color InactiveTabColor
		{
			get
			{
				Color inactiveTabColor = this.tabPanelData.InactiveTabColor;
				if(inactiveTabColor == Color.Empty)
				{
					return this.tabPanelDefaultProperties.DefaultInactiveTabColor();
				}
				else
				{
					return inactiveTabColor;
				}
			}
			set
			{
				this.tabPanelData.InactiveTabColor = value; 
			}
		}

		/// <summary>
		/// Indicates whether to serialize the InactiveTabColor.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ShouldSerializeInactiveTabColor() 
		{
			return this.InactiveTabColor != this.tabPanelDefaultProperties.DefaultInactiveTabColor();
		}

		/// <summary>
		/// Sets the InactiveTabColor to <see cref="Color.Empty"/>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ResetInactiveTabColor() 
		{
			tabPanelData.InactiveTabColor = Color.Empty;
		}

		/// <summary>
		/// The ImageList object from which this tab takes its images.
		/// </summary>
        /// <remarks>An object of type <see cref="ImageList"/>.  The ImageList defines the collection of images used by
        /// the TabPage.  By default, there is no ImageList assigned to the TabPage and thus no Images are accepted as a default type.
        /// For type Image, you must create an ImageList and apply it here.
        /// </remarks>
        [Category("Appearance"),
		DefaultValue(null),
		Description("The ImageList object from which this tab takes its images.")]
		public virtual ImageList ImageList
		{
			get
			{
				return this.tabPanelData.ImageList;
			}
			set
			{
				this.tabPanelData.ImageList = value;
			}
		}
		
		/// <summary>
		/// The zero based index of the currently selected item.  Returns -1 if no tabs are available.
		/// </summary>
        /// <remarks>An <see cref="Int32"> value representing the index. </see> By default, the first Tab at
        /// index zero (0) is the current, or selected Tab.  This property determines the Tab order (layout) of the TabPageAdvs.</remarks>
		[Category( "Behavior" ),
		DefaultValue( -1 ),
		Description("The zero based index of the currently selected item. Returns -1 if no tabs are available."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public virtual int SelectedIndex
		{
			get
			{
				return this.tabPanelData.SelectedIndex;
			}
			set
			{
				this.tabPanelData.SelectedIndex = value;
			}
		}

		/// <summary>
		/// The currently selected tab page.
		/// </summary>
        /// <remarks>
        /// The SelectPageTab property gets and sets the currently selected <see cref="TabPageAdv"/>.  If one of the tabs 
        /// within a TabControlAdv is "chosen" the SelectTab property is now affected.
        /// </remarks>
        [
		Category("Appearance"),
		DefaultValue(null),
		Description("The currently selected tab page."),
		EditorBrowsable(EditorBrowsableState.Advanced),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual TabPageAdv SelectedTab
		{
			get
			{
				if(this.SelectedIndex == -1)
				{
					return null;
				}
				else
				{
					return TabPageAdvCollection.GetTabPageAdvOfTabData(this.tabPagesCollection, (ITabData)this.tabPanelData.TabsData[this.SelectedIndex]);
				}
			}
			set
			{
				int selectedIndex = this.tabPanelData.TabsData.IndexOf(value.TabData);
				if(selectedIndex != -1)
				{
					this.SelectedIndex = selectedIndex;
				}
			}
		}

		/// <summary>
		/// Determines the horizontal text alignment of the Tab within the layout rectangle.
		/// </summary>
        /// <remarks>An object of type  <see cref="StringAlignment"/>.  Default value is <see cref="StringAlignment.Center"/>.  Possible 
        /// values for this property include: <seealso cref="StringAlignment.Near"/>, <seealso cref="StringAlignment.Center"/>, and 
        /// <seealso cref="StringAlignment.Far"/>.  The text may be horizontally append to the left, "in the center", or hugging the right side of 
        /// the tab.  In addition to the text, the horizontal alignment property also affects the image (if any) that is assinged to the Tab.</remarks>
        [Category("Behavior"),
		DefaultValue(StringAlignment.Center),
		Localizable(true),
		Description("Determines the horizontal text alignment of the Tab within the layout rectangle.")]
		public virtual StringAlignment TextAlignment
		{
			get
			{
				return this.tabPanelData.TextAlignment;
			}
			set
			{
				if( TabStyle == typeof(OneNoteStyleRenderer) && value != StringAlignment.Center )
				{					
					if( DesignMode )
					{						
						MessageBox.Show("TextAlignment can only be Center when using the OneNoteStyle tab style.");
					}
					return;
				}
				this.tabPanelData.TextAlignment = value;
			}
		}

		/// <summary>
		/// Determines the vertical line alignment of the Text in the Tab in the layout rectangle.  
		/// </summary>
        /// <remarks>This property is the complement of the TextAlignment property.  The text may be appended at
        /// the top, bottom, or in the center of the line being drawn in a Tab.  By default, the vertical text line
        /// alignment is center, which puts the text in the middle vertically against the Tab edge.
        /// </remarks>
        [DefaultValue(StringAlignment.Center),
		Category("Behavior"),
		Localizable(true),
		Description("Determines the vertical line alignment of the Text in the Tab in the layout rectangle.")]
		public virtual StringAlignment TextLineAlignment
		{
			get
			{
				return this.tabPanelData.TextLineAlignment;
			}
			set
			{
				this.tabPanelData.TextLineAlignment = value;
			}
		}

		/// <summary>
		/// The relative alignment of the Image with respect to the text.
		/// </summary>
        /// <remarks>The ImageAlignmentR property gets and sets the alignment of an image to a Tab with respect to the
        /// text that the Tab may display.  You can affect on which side the Image (if any) is drawn by selecting from 
        /// the <seealso cref="RelativeImageAlignment"/> enumeration. Possible options for this property include: RightOfText, LeftOfText, AboveText, 
        /// and BelowText.</remarks>
        [Category("Behavior"),
		DefaultValue(typeof(RelativeImageAlignment), "LeftOfText"),
		Localizable(true),
		Description("The relative alignment of the Image with respect to the text.")]
		public virtual RelativeImageAlignment ImageAlignmentR
		{
			get
			{
				return this.tabPanelData.ImageAlignmentR;
			}
			set
			{
				this.tabPanelData.ImageAlignmentR = value;
			}
		}

        /// <summary>
        /// Rotates the text in the tabs when the tab strip is aligned to 
        /// the sides i.e.,. Left or Right.
        /// </summary>
        /// <value>
        /// true : to print the Tab text Horizontally irrespective of the TabStripAlignment.
        /// false: to print the Tab text vertical only when the TabStripAlignment is Left, Right.
        /// </value>
        /// <remarks>
        /// This property gets and sets if the Tab text should be drawn rotated if the <see cref="TabControlAdv.Alignment"/> 
        /// property is set to Left or Right. This property is not effective when the <see cref="TabControlAdv.Multiline"/> 
        /// property is set to true.This property is very much similar to the 2002 TabColtrol.RotateTextWhenVertical 
        /// property.
        /// </remarks>
        /// <seealso cref="TabControlAdv.Multiline"/>
        /// <seealso cref="TabControlAdv.Alignment"/>
		[Category("Behavior"),
		Description("Rotates the text in the tabs when the tab strip is aligned to the left of right so that the text is always drawn horizontal."),
		DefaultValue(false)]
		public virtual bool RotateTextWhenVertical
		{
			get{return this.TabPanelData.RotateTextWhenVertical;}
			set{this.tabPanelData.RotateTextWhenVertical = value;}
		}
		[DocumentationExclude()]
		internal bool RotateText180WhenLeftAligned
		{
			get{return this.TabPanelData.RotateText180WhenLeftAligned;}
			set{this.tabPanelData.RotateText180WhenLeftAligned = value;}
		}
        /// <summary>
        /// Indicates whether the tabs change in appearance when the mouse
        /// passes over them.
        /// </summary>
        /// <value>
        /// true  : changes in the apperance - tabs will be in different color
        ///         when the cursor is placed over the tab.
        /// false : No changes in apperarance.
        /// </value>
        /// <remarks>
        /// If the property is set to true, the tabs changes its apperance
        /// when the cursor is palced over it. If set to false the tabs wont
        /// change their apperarance when the cursor is over them. Hot Tracking
        /// when set to true is only applicable for the top aligned tabs.
        /// </remarks>
		[Category("Behavior"),
		Description("Indicates whether the tabs change in appearance when the mouse passes over them."),
		DefaultValue(false),]
		public virtual bool HotTrack
		{
			get{return tabPanelData.HotTrack;}
			set
			{
				tabPanelData.HotTrack =  value;
			}
		}

		/// <summary>
		/// Specifies whether or not the tab control takes focus when a tab is clicked.       
		/// </summary>
        /// <value>
        /// true  : Focus is set to the tab control when a tab is clicked.
        /// false : Focus is not given to tab control when a tab is clicked.
        /// </value>
        /// <remarks>
        /// When set to true, focus for the tab control will be set when a
        /// tab is clicked. When set to false, focus is not given.
        /// </remarks>
		[Category("Behavior"),
		Description("Specifies whether or not the tab control takes focus when a tab is clicked."),
		DefaultValue(true)]
		public virtual bool FocusOnTabClick
		{
			get{return this.focusOnTabClick;}
			set{this.focusOnTabClick = value;}
		}

		/// <summary>
		/// Specifies if the Control should switch tab pages on Ctrl+Tab or Ctrl+Shift+Tab.
		/// </summary>
        /// <value>
        /// true  : Control will switch tab pages on Ctrl+Tab or Ctrl+Shift+Tab.
        /// false : Control will not switch tab pages on Ctrl+Tab or Ctrl+Shift+Tab.
        /// </value>
		[Category("Behavior"),
		Description("Specifies if the Control should switch tab pages on Ctrl+Tab or Ctrl+Shift+Tab."),
		DefaultValue(true)]
		public virtual bool SwitchPagesForDialogKeys
		{
			get{return this.switchPagesForDialogKeys;}
			set{this.switchPagesForDialogKeys = value;}
		}

		/// <summary>
		/// Specifies whether tooltips should be shown for tabs that have their tooltips set.
		/// </summary>
        /// <value>
        /// true  : Tooltips are shown for tabs that have their tooltips set
        /// false : Tooltips are not shown for tabs that have their tooltips set.
        /// </value>
        /// <remarks>
        /// When this property is set to true, tooltips are shown for tabs that
        /// have their tooltips set. When this property is set to false, tool
        /// tips are not shown for tabs that have their tooltips set.
        /// </remarks>
		[DefaultValue(false),
		Category("Behavior"),
		Description("Specifies whether tooltips should be shown for tabs that have their tooltips set."),
		Localizable(true)]
		public virtual bool ShowToolTips
		{
			get{return tabPanelData.ShowToolTips;}
			set{tabPanelData.ShowToolTips = value;}
		}
		
		/// <summary>
		/// Specifies whether users can change tab position within the tab control by drag and 
		/// drop.
		/// </summary>
        /// <value>
        /// true  : The user can change tab position within the tab control by drag and drop
        /// false : The user cannot change tab position within the tab control by drag and drop
        /// </value>
		[DefaultValue(false),
        Category("Behavior"),
		Description("Specifies whether users can change tab position within the tab control by drag and drop.")]
		public virtual bool UserMoveTabs
		{
			get{return this.tabPanelData.UserMoveTabs;}
			set
			{
				this.tabPanelData.UserMoveTabs = value;
			}
		}

		/// <summary>
		/// Specify whether to Scroll in tabs or pages.
		/// </summary>
		[DefaultValue(ScrollIncrement.Tab),
		Category("Behavior"),
		Description("Specify whether to Scroll in tabs or pages.")]
		public virtual ScrollIncrement ScrollIncrement
		{
			get{return this.scrollIncrement;}
			set{this.scrollIncrement = value;}
		}
		/// <summary>
		/// Scroll Buttons used in Single Line mode for Left and Right Scrolling.
		/// </summary>
		protected ScrollButtons ScrollButtons
		{
			get
			{
				return this.scrollButtons;
			}
		}

#pragma warning disable 1591

		/// <summary>
		/// Shadows out the "Text" Property. Not Useful.
		/// </summary>
		[Browsable( false ), 
		EditorBrowsable( EditorBrowsableState.Advanced ), 
		Description("Background Color of the tab panel and tabs. The tab's Color will be overriden by individual Tab BackColor, if any."),
		Bindable(false)] 
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}


#pragma warning restore 1591
		#region PRIVATE METHODS

		/// <summary>
		/// Handles the SelectedIndexChanging event of the <see cref="TabPanelData"/> instance.
        /// <param name="sender">The <see cref="TabPanelData"/> instance.</param>
        /// <param name="args">A <see cref="Syncfusion.Windows.Forms.Tools.SelectedIndexChangingEventArgs"/> object that contains the event data.</param>
        ///</summary>
		private void TabPanel_SelectedIndexChanging(object sender, SelectedIndexChangingEventArgs args)
		{
			this.OnSelectedIndexChanging(args);
		}


		/// <summary>
		/// Handles the <see cref="TabPanelData.PropertyChanged"/> event of a <see cref="TabPanelData"/> instance.
        /// <param name="sender">The <see cref="TabPanelData"/> instance.</param>
        /// </summary>
		private void TabPanel_PropertyChanged(ITabPanelData sender, TabPanelPropertyChangedEventArgs e)
		{
			if(e.PropertyName=="Multiline")
			{						
				this.RendererChanged(null);
				return;
			}
			if(e.PropertyName=="SelectedIndex")
			{
				this.OnSelectedIndexChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Raises the <see cref="TabControlAdv.SelectedIndexChanged"/> event.
		/// <param name="e">EventArgs.</param>
		///</summary>
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			this.SetNeedLayout(true);
			if(this.IsHandleCreated)
			{
				using(Graphics g = this.CreateGraphics())
				{
					this.Layout(g, false);
				}
			}

			if(this.selectedIndexChanged != null)
			{
				selectedIndexChanged(this, e);
			}
		}

		/// <summary>
		///Raises the <see cref="TabControlAdv.SelectedIndexChanging"/> event.
        /// <param name="e">SelectedIndexChangingEventArgs.</param>
		///</summary>
		protected virtual void OnSelectedIndexChanging(SelectedIndexChangingEventArgs e)
		{
			if (this.selectedIndexChanging != null)
			{
				selectedIndexChanging(this,e);
			}
		}

		/// <summary>
		/// Method helps to select <see cref="TabPageAdv"/>
		/// </summary>
		protected virtual void UpdateSelectedTabPage()
		{
			int index = -1;
			if(this.currentTabPage != null)
			{
				index = tabPagesCollection.IndexOf(this.currentTabPage);
				if(index == -1)
				{
					TabPageAdv temp = this.currentTabPage;
					this.currentTabPage = null;
					temp.Visible = false;
				}
			}

			if(this.currentTabPage == null || this.tabPanelData.SelectedIndex != index)
			{
				if(index != -1)
				{
					TabPageAdv temp = this.currentTabPage;
					this.currentTabPage = null;
					temp.Visible = false;
				}

				if(this.tabPanelData.SelectedIndex != -1)
				{
					TabPageAdv temp = this.tabPagesCollection[this.tabPanelData.SelectedIndex];
					temp.Visible = true;
					temp.Bounds = this.DisplayRectangle;
					this.currentTabPage = temp;
				}
			}
			else
			{
				this.currentTabPage.Visible = true;
				this.currentTabPage.Bounds = this.DisplayRectangle;
			}
		}

		/// <summary>
		/// Method called when the <see cref="TabPanelData.Multiline "/> value for this control changes.
		/// This method internally changes the <see cref="TabPanelRenderer"/>.
		/// </summary>
		protected virtual void RendererChanged(TabPanelRenderer rendererNew)
		{
			if(this.tabPanelRenderer != null)
			{
				this.tabPanelRenderer.TabPanelData = null;
			}

			if(rendererNew != null)
			{
				this.tabPanelRenderer = rendererNew;
			}
            else if(tabPanelData.Multiline == false)
			{
				this.tabPanelRenderer = new SingleLineTabPanelRenderer(this);
			}
			else
			{
				DestroyScrollButtons(true);
				this.tabPanelRenderer = new MultilineTabPanelRenderer(this);
			}


			if(this.tabPanelDefaultProperties != null)
			{
				this.tabPanelDefaultProperties.TabPanelDefaultProperties = this.tabPanelRenderer as ITabPanelDefaultProperties;
			}
			
			this.tabPanelRenderer.TabPanelData = this.tabPanelData;
			this.OnTabPanelBoundsAffected();
		}

		/// <summary>
		/// Removes the <see cref="ScrollButtons"/> used in Single Line mode.
		/// </summary>
		/// <param name="multilineChanged">Value indicating whether destroy was called on a multiline
		/// value changed event.</param>
		protected virtual void DestroyScrollButtons(bool multilineChanged)
		{
			if(this.scrollButtons != null)
			{
				this.scrollButtons.UpDown -=new UpDownEventHandler(this.UpDownEventHandler);
				this.Controls.Remove(scrollButtons);
				this.scrollButtons.Dispose();
				this.scrollButtons = null;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources that are used by the control and its child controls and optionally releases the managed resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				Office2003Colors.MenuColorsChanged -= new EventHandler(this.MenuColorsChanged);

				this.DestroyScrollButtons(false);

				if(this.tabPanelData != null)
				{
					tabPanelData.ImageList = null; // remove handler
					this.tabPanelData.PropertyChanged -= new TabPanelPropertyChangedEventHandler(this.TabPanel_PropertyChanged);
					this.tabPanelData.SelectedIndexChanging -= new SelectedIndexChangingEventHandler(this.TabPanel_SelectedIndexChanging);
				}
				tabPanelData = null;

				if (this.tabPanelRenderer != null)
				{
				    this.tabPanelRenderer.TabPanelData = null;
					this.tabPanelRenderer = null;
				}

                if(this.themedDrawing != null)
                {
                    this.themedDrawing.Dispose();
                    this.themedDrawing = null;
                }
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The current tab bounds have been changed because of some user interaction and thus the
		/// existing tab panel renderer needs to be reloaded to display the tabs again.
		/// </summary>
        /// <remarks>
        /// Inheriting classes can override this method to change on how to display the TabPanel again if 
        /// any required user interaction happends that affects the tab panel bounds.
        /// </remarks>
		public virtual void OnTabPanelBoundsAffected()
		{
			this.SetNeedLayout(true);
			Invalidate(false);
		}
		
		void ITabControl.OnRepaint(RectangleF affectedRect)
		{
			this.Invalidate(System.Drawing.Rectangle.Ceiling(affectedRect), false);
		}

		Graphics ITabControl.GetGraphics()
		{
			if(this.currentGraphics != null)
			{
				return this.currentGraphics;
			}

			return this.CreateGraphics();
		}

		Control ITabControl.GetControl()
		{
			return this;
		}

		bool ITabControl.IsDesignMode()
		{
			return base.DesignMode;
		}

		/// <summary>
 		/// Returns the bounds of the Tab at the given index.
		/// </summary>
		/// <param name="index">Index of the Tab</param>
		/// <returns>Rectangle</returns>
		public Rectangle GetTabRect(int index)
		{	
			return tabPanelRenderer.GetTabBounds(index);
		}

		/// <summary>
 		/// Returns the index of the tab for  coordinates
		/// </summary>
		/// <param name="mousePos">Mouse co-ordinates</param>
		/// <returns>Index</returns>
		public virtual int HitTestTabs(Point mousePos)
		{
			return this.HitTestTabs(mousePos, false);
		}

		/// <summary>
 		/// Returns the index of the tab for the position. If <paramref name="inTransformedCoOrds"/> is true
		/// then the grapics matrix has been translated and no transformation needs to be done to the coordinates.
		/// </summary>
		/// <param name="mousePos">Mouse co-ordinates</param>
		/// <param name="inTransformedCoOrds">Value indicating whether the current coordinates are in transformed space</param>
		/// <returns>Index</returns>
        /// <remarks>
        /// Call this method from <see cref="OnPaint"/>Method.
        /// Implementation may differ slightly if performed outside <see cref="OnPaint"/> implementation.
        /// </remarks>
		[DocumentationExclude()]
		protected internal virtual int HitTestTabs(Point mousePos, bool inTransformedCoOrds)
		{
			return tabPanelRenderer.HitTestTabs(mousePos, inTransformedCoOrds);
		}

		/// <summary>
		/// Raises the <see cref="TabControlAdv.DrawItem"/> event.
		/// <param name="eventArgs">DrawTabAdvEventArgs.</param>
		///</summary>
		public virtual bool OnDrawItem(DrawTabEventArgs eventArgs)
		{
			if (this.drawTabEvent != null)
			{
				this.drawTabEvent(this,eventArgs);
				return true;
			}

			return false;
		}

		void ITabControl.OnScrollPositionChanged()
		{
			if(this.scrollButtons == null && !this.Multiline)
			{
				this.InitScrollButtons();
			}

			if(this.scrollButtons == null)
			{
				return;
			}

			if(this.tabPanelRenderer.CanScrollLeft)
			{
				this.scrollButtons.MinButtonActive = true;
			}
			else
			{
				this.scrollButtons.MinButtonActive = false;
			}

			if(this.tabPanelRenderer.CanScrollRight)
			{
				this.scrollButtons.MaxButtonActive = true;
			}
			else
			{
				this.scrollButtons.MaxButtonActive = false;
			}
		}
        #endregion /*PRIVATE METHODS*/

		#region PROTECTED METHODS

		protected override void OnMouseMove(MouseEventArgs e)
		{
			this.tabPanelRenderer.OnMouseMove(e);
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.tabPanelRenderer.OnMouseLeave(e);
			base.OnMouseLeave(e);
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(this.IsHandleCreated)
			{
				this.tabPanelRenderer.OnMouseUp(e);
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(this.focusOnTabClick &&
				this.tabPanelRenderer.HitTestTabs(new PointF(e.X, e.Y), false) != -1 && 
				!this.Focused)
				this.Focus();
			
			this.tabPanelRenderer.OnMouseDown(e);
			base.OnMouseDown(e);
		}
		
		protected override void OnGotFocus(EventArgs e)
		{
			this.tabPanelRenderer.OnGotFocus(e);
			base.OnGotFocus(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			if (this.Visible && this.Renderer != null)
			{
				SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
				if(Width!=0 && Height!=0)
				{
					using(Graphics g = CreateGraphics())
					{
						Layout(g, false);
					}
				}
			}

			base.OnVisibleChanged (e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			this.tabPanelRenderer.OnLostFocus(e);
			base.OnLostFocus(e);
		}

		protected override bool ProcessMnemonic(char charCode)
		{
			foreach(Control c in this.Controls)
			{
				if(IsMnemonic(charCode, c.Text) && c is TabPageAdv)
				{
					this.SelectedTab = c as TabPageAdv;
					return true;
				}

			}
			return false;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(this.tabPanelRenderer.ProcessCmdKey(ref msg, keyData))
			{
				return true;
			}

			if(this.SwitchPagesForDialogKeys)
			{
				switch(keyData)
				{
					case(Keys.Control | Keys.Tab):
					case(Keys.Control | Keys.Shift | Keys.Tab):
					case(Keys.Control | Keys.PageDown):
					case(Keys.Control | Keys.PageUp):
					{
						bool forward = ( keyData == (Keys.Control | Keys.Tab) || keyData == (Keys.Control | Keys.PageDown) );
						int index = this.SelectedIndex;
						if(index != -1)
						{
							int count = this.tabPanelData.TabsData.Count;
							bool f = false;
							while(!f)
							{
								if(forward)
								{
									index = (index + 1) % count;
								}
								else
								{
									index = (index + count - 1) % count;
								}
								if(this.TabPanelData.IsTabSelectable(index,true))
								{
									f = true;
								}

								if (index == this.SelectedIndex)
                                    break;
							}
							if (ValidateFocusedTab())
							{
								this.SelectedIndex = index;
							}
							return true;
						}
					}
						break;
				}

				if(this.Focused)
				{
					if (this.TabCount > 0)
					{
						if( ( keyData == Keys.Left || keyData == Keys.Right ) && ( ( Alignment == TabAlignment.Top ) || ( Alignment == TabAlignment.Bottom ) ) ||
							( keyData == Keys.Up || keyData == Keys.Down ) && ( ( Alignment == TabAlignment.Left ) || ( Alignment == TabAlignment.Right ) ) )
						{
							int newIndex = this.SelectedIndex;
							bool forward = ( keyData == Keys.Right || keyData == Keys.Down );

							bool f = false;
							while (!f)
							{
								int curIndex = newIndex; 
								if (!forward && newIndex > 0)
								{
									newIndex--;
								}
								else if (forward && newIndex < this.tabPanelData.TabsData.Count - 1)
								{
									++newIndex;
								}
								if(this.TabPanelData.IsTabSelectable(newIndex,true))
								{
									f = true;
								}

								if (newIndex == this.SelectedIndex || curIndex == newIndex)
									break;
							}
							if(f)
							{
								this.SelectedIndex = newIndex;
							}
							return true;
						}
	}

					if (this.TabCount > 0 && this.Multiline && (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Right || keyData == Keys.Left))
					{
						int newIndex = this.SelectedIndex;
						bool f = false;
						while (!f)
						{
							Rectangle bounds = this.GetTabRect(newIndex);
							if (Alignment == TabAlignment.Top && keyData == Keys.Up)
							{
							 	newIndex = this.HitTestTabs(new Point(bounds.X + (bounds.Width / 2), bounds.Y - 2));
							}
							else if (Alignment == TabAlignment.Bottom && keyData == Keys.Down)
							{
								newIndex = this.HitTestTabs(new Point(bounds.X + (bounds.Width / 2), bounds.Bottom + 1)); 
							}
							else if (Alignment == TabAlignment.Left && keyData == Keys.Left)
							{
								newIndex = this.HitTestTabs(new Point(bounds.X - 2, bounds.Y + (bounds.Height / 2)));
							}
							else if (Alignment == TabAlignment.Right && keyData == Keys.Right)
							{
						   		newIndex = this.HitTestTabs(new Point(bounds.Right + 1, bounds.Y + (bounds.Height / 2)));
							}
							if(newIndex == -1  || this.TabPanelData.IsTabSelectable(newIndex,true))
							{
								f = true;
							}
							if(newIndex == this.SelectedIndex)
							{
								break;
							}
						}

						if(newIndex != -1)
						{
							this.SelectedIndex = newIndex;
						}
						
						return true;
					}
				}
			}			
			return base.ProcessCmdKey (ref msg, keyData);
		}

		/// <remarks>
		/// Validates the current focused tab. Usefull for determining if any code in the
		/// tab page has done something wrong with their input(via event validating, not BindingManagerBase validation.)
        /// </remarks>
        public virtual bool ValidateFocusedTab()
        {
            IContainerControl container = this.GetContainerControl();
			if (!(container != null && container is ContainerControl) || !((ContainerControl) container).Validate())
                return false;
            return true;
        }

		/// <summary>
		///Raises the <see cref="TabControlAdv.SystemColorsChanged"/> system event
		/// <param name="e">EventArgs.</param>
		///</summary>
		protected override void OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged(e);

			Office2003Colors.SysColorsChanged(false);

            this.Refresh();
		}

		private void MenuColorsChanged(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		///<summary>
		///	Used to correctly display the tab area inside of the Tab control
		///</summary>
		public override Rectangle DisplayRectangle 
		{
			get 
			{
                if (!IsHandleCreated || ClientRectangle == System.Drawing.Rectangle.Empty)
                    return System.Drawing.Rectangle.Empty;

                Rectangle rect = Rectangle.Round(this.GetBorderRect());

                if (this.BorderStyle != BorderStyle.None)
                {
                    rect.Inflate(-1, -1);
                    if (this.BorderStyle == BorderStyle.Fixed3D)
                    {
                        rect.Height -= 1;
                        rect.Width -= 1;
                    }
                }

                if (XPThemes.IsThemedOS &&
                    XPThemes.IsThemeActive &&
                    this.ThemesEnabled)
                {
                    rect.Inflate(-2, -2);
                }
                
                if (rect.Height < 0)
                {
                	rect.Height = 0;
                }

                if (rect.Width < 0) 
                {
                    rect.Width = 0;
                }
                return rect;
			}
		}
		
		/// <summary>
		/// To be overriden by classes that need to draw the borders differently.
		/// </summary>
		protected virtual Color GetTopLeftBorderColor()
		{
            Color top = Color.Empty; 
    
            if(this.TabPanelData.BorderStyle == BorderStyle.Fixed3D) 
            {   
                top = SystemColors.ControlLightLight; 
            } 
            
            else if(this.TabPanelData.BorderStyle == BorderStyle.FixedSingle) 
            {   
                top = FixedSingleBorderColor; 
            }
            
            return top; 
		}

		/// <summary>
		/// To be overriden by classes that need to draw the borders differently.
		/// </summary>
		protected virtual Color GetRightBottomBorderColor()
		{
            Color right = Color.Empty; 
    
            if(this.TabPanelData.BorderStyle == BorderStyle.Fixed3D) 
            {   
                right = SystemColors.ControlDarkDark; 
            }
            else if(this.TabPanelData.BorderStyle == BorderStyle.FixedSingle) 
            {   
                right = FixedSingleBorderColor; 
            } 
            
            return right; 
		}

		/// <summary>
		/// To be overriden by classes that need to draw the borders differently.
		/// </summary>
		protected virtual Color GetRightBottomBorderShadeColor()
		{
			if (this.tabPanelData.BorderStyle == BorderStyle.Fixed3D)
			{
				return SystemColors.ControlDark;
			}

			return Color.Empty;
		}

		
		/// <summary>
		/// Draws default 3D borders for tab control.
		/// </summary>
		/// <param name="g">An object of type <see cref="Graphics"/>to paint the borders.</param>
		/// <param name="borderBounds">An object of type<see cref="RectangleF"/> specifying the 
		/// borders.</param>
		protected virtual void Draw3DBorder(Graphics g, RectangleF borderBounds)
		{
			if( borderBounds.Height == 0 || borderBounds.Width == 0 )
			{
				return;
			}

            if (XPThemes.IsThemedOS && 
                XPThemes.IsThemeActive && 
                this.ThemesEnabled)
            {
                RectangleF inflatedBorderBounds = borderBounds;
                inflatedBorderBounds.Width += 2; // Rectangle methods give problems
                this.themedDrawing.DrawTabPane(g, 
					Rectangle.Ceiling(inflatedBorderBounds));
                return;
            }

			// draw Top line
			PointF[] topLeftBorderPoints = new PointF[] {
															new PointF(borderBounds.Left, borderBounds.Bottom),
															new PointF(borderBounds.Left, borderBounds.Top),
															new PointF(borderBounds.Right - 1, borderBounds.Top),
														};

			// draw rightbottom line
			PointF[] rightBottomBorderPoints = new PointF[] {
																new PointF(borderBounds.Right-1, borderBounds.Top),
																new PointF(borderBounds.Right-1, borderBounds.Bottom-1),
																new PointF(borderBounds.Left, borderBounds.Bottom-1),
															};
			
			using(Pen topLeftPen = new Pen(GetTopLeftBorderColor()))
			{
				g.DrawLines(topLeftPen,topLeftBorderPoints);
			}
			using(Pen rightBottomPen = new Pen(GetRightBottomBorderColor()))
			{
				g.DrawLines(rightBottomPen,rightBottomBorderPoints);
			}
			
			// draw RightBottom internal line
			rightBottomBorderPoints[0].X = rightBottomBorderPoints[0].X - 1;
			rightBottomBorderPoints[1].X = rightBottomBorderPoints[1].X - 1;
			rightBottomBorderPoints[1].Y = rightBottomBorderPoints[1].Y - 1;
			rightBottomBorderPoints[2].X = rightBottomBorderPoints[2].X + 1;
			rightBottomBorderPoints[2].Y = rightBottomBorderPoints[2].Y - 1;
			
            using(Pen shadePen = new Pen(GetRightBottomBorderShadeColor()))
            {
                g.DrawLines(shadePen, rightBottomBorderPoints);
            }
		}

        /// <summary>
        /// This method creates the default graphics to perform all painting. 
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.NeedLayout)
            {
                this.Layout(e.Graphics, true);
            }

            Office2003Colors.UpdateMenuColors();

            this.ResetChildControls();
            this.DrawPanelBackground(e.Graphics);
            this.Draw3DBorder(e.Graphics, Rectangle.Round(this.GetBorderRect()));
            this.tabPanelRenderer.OnPaint(e.Graphics, e.ClipRectangle);
            base.OnPaint(e);
        }

        [Browsable(false)]
        [DocumentationExclude()]
        public void ChildControlsRemovedByDesigner(ArrayList childControls)
        {
            this.childControls = childControls;
            this.Invalidate(false);
        }

        private void ResetChildControls()
        {
            if (this.childControls != null)
            {
                if (this.childControls.Count > 0)
                {
	                foreach(Control c in this.childControls)
    	            {
	                    base.Controls.Add(c);
                    }
                }

                this.childControls.Clear();
            }
        }
		
		/// <summary>
		/// Paints the specified TabPanel rectangle with its <see cref="TabControlAdv"/> specified background.
		/// </summary>
		protected virtual void DrawPanelBackground(Graphics g)
		{
			if (this.BackColor != this.TabPanelBackColor)
			{
				RectangleF rect = RectangleF.Empty;

				if (this.Alignment == TabAlignment.Top ||
                    this.Alignment == TabAlignment.Bottom)
				{
					rect = new RectangleF
						(
								base.ClientRectangle.Left, 
								internalTabPanelBounds.Top,
						        (float)base.ClientRectangle.Width,
							internalTabPanelBounds.Height
						);
				}
				else
				{
					rect = new RectangleF
						(
								internalTabPanelBounds.Left,
								base.ClientRectangle.Top,
								internalTabPanelBounds.Width,
								(float)base.ClientRectangle.Height
						);
				}

                using(System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(TabPanelBackColor))
                {
                    g.FillRectangle(brush, rect);
                }
			}

			if(this.scrollButtons != null)
			{
				this.scrollButtons.BackColor = this.TabPanelBackColor;
			}
		}

		/// <summary>
		/// Gets the border rectangle.
		/// </summary>
		protected virtual RectangleF GetBorderRect()
		{
			RectangleF borderRect = RectangleF.Empty;
			RectangleF clientRect = base.ClientRectangle;
			if(this.internalTabPanelBounds.Width == 0 || this.internalTabPanelBounds.Height == 0)
			{
				return clientRect;
			}

			switch(this.tabPanelData.Alignment)
			{
				case TabAlignment.Top:
					float borderTop = internalTabPanelBounds.Bottom - 1;
					borderRect = new RectangleF(clientRect.Left, borderTop, clientRect.Width, clientRect.Bottom - borderTop);
					break;

				case TabAlignment.Bottom:
					float borderBottom = internalTabPanelBounds.Top;
					borderRect = new RectangleF(clientRect.Left, clientRect.Top, clientRect.Width, borderBottom - clientRect.Top+1);
					break;

				case TabAlignment.Left:
					float borderLeft = internalTabPanelBounds.Right - 1;
					borderRect = new RectangleF(borderLeft, clientRect.Top, clientRect.Right - borderLeft, clientRect.Height);
					break;

				case TabAlignment.Right:
					float borderRight = internalTabPanelBounds.Left;
					borderRect = new RectangleF(clientRect.Left, clientRect.Top, borderRight - clientRect.Left+1, clientRect.Height);
					break;
			}
			
			if(tabPanelData.Alignment == TabAlignment.Bottom) 
            { 
                borderRect.Height +=1; 
            } 
            else if(tabPanelData.Alignment == TabAlignment.Right) 
            { 
                borderRect.Width +=1; 
            }
			return borderRect;
		}

		/// <summary>
		/// Computes the <see cref="TabPanelRenderer"/> layout, calls the <see cref="ComputeTabPanelBounds"/>method
		/// and also calls the <see cref="UpdateSelectedTabPage"/> method.
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="fromPaint">Value indicating whether this method is called from a paint context</param>
		protected virtual void Layout(Graphics g, bool fromPaint)
		{
			this.SetNeedLayout(false);
			this.tabPanelRenderer.Layout(g, fromPaint);

			this.ComputeTabPanelBounds();

			this.UpdateSelectedTabPage();
			
		}
		
		/// <summary>
		/// Raises the <see cref="Control.OnLayout"/> event.
		/// </summary>
		/// <param name="levent">An <see cref="LayoutEventArgs"/> that contains the event data.</param>
		protected override void OnLayout(LayoutEventArgs levent) 
		{
			if(levent.AffectedControl == this && Width!=0 && Height!=0 && IsHandleCreated)
			{
				using(Graphics g = CreateGraphics())
				{
					Layout(g, false);
				}
			}

			base.OnLayout (levent);
		}

        /// <summary>
        /// Calculates the TabPanel Bounds and performs all adjustments.
        /// </summary>
		protected virtual void ComputeTabPanelBounds()
		{
			RectangleF calculatedTabPanelBounds = RectangleF.Empty;
			if (!base.IsHandleCreated || base.ClientRectangle == Rectangle.Empty)
			{
				this.SetNeedLayout(true);
				this.internalTabPanelBounds = RectangleF.Empty;
				return;
			}

			SizeF preferredSize = SizeF.Empty;
	
			
			switch(tabPanelData.Alignment)
			{
				case TabAlignment.Top:
				case TabAlignment.Bottom:
					preferredSize = new SizeF(base.ClientRectangle.Width,(float)base.ClientRectangle.Height);
					break;

				case TabAlignment.Right:
				case TabAlignment.Left:
					preferredSize = new SizeF(base.ClientRectangle.Height,(float)base.ClientRectangle.Width);
					break;

			}
			RectangleF clientRect = (RectangleF)base.ClientRectangle;

			using(Graphics g = this.CreateGraphics())
			{
				this.tabPanelRenderer.GetPreferredSize(g, ref preferredSize);
			}

			switch(tabPanelData.Alignment)
			{
				case TabAlignment.Bottom:
					calculatedTabPanelBounds = new RectangleF(new PointF(clientRect.Left, clientRect.Bottom - preferredSize.Height), preferredSize);
					calculatedTabPanelBounds.Width = base.ClientRectangle.Width;

					break;

				case TabAlignment.Top:
					calculatedTabPanelBounds = new RectangleF(new PointF(clientRect.Left, clientRect.Top), preferredSize);
					calculatedTabPanelBounds.Width = base.ClientRectangle.Width;

					break;

				case TabAlignment.Left:
					calculatedTabPanelBounds = new RectangleF(new PointF(clientRect.Left, clientRect.Top), new SizeF(preferredSize.Height, preferredSize.Width));
					calculatedTabPanelBounds.Height = base.ClientRectangle.Height;
					break;

				case TabAlignment.Right:
					calculatedTabPanelBounds = new RectangleF(new PointF(clientRect.Right - preferredSize.Height, clientRect.Top), new SizeF(preferredSize.Height, preferredSize.Width));
					calculatedTabPanelBounds.Height = base.ClientRectangle.Height;
				break;
			}

			calculatedTabPanelBounds = this.AdjustTabPanelBounds(calculatedTabPanelBounds);
			
			if (calculatedTabPanelBounds.Height < 0)
			{
				calculatedTabPanelBounds.Height = 0;
			}

			if (calculatedTabPanelBounds.Width < 0) 
			{
				calculatedTabPanelBounds.Width = 0;
			}

			if(calculatedTabPanelBounds != this.tabPanelRenderer.Bounds)
			{
				this.SetTabPanelBounds(calculatedTabPanelBounds);

				if(this.scrollButtons != null)
				{
					this.scrollButtons.Invalidate(false);
				}
			}
		}

        /// <summary>
        /// Called from <see cref="ComputeTabPanelBounds"/> method to set the TabPanel Bounds.
        /// </summary>
		protected virtual void SetTabPanelBounds(RectangleF tabPanelBounds)
		{			
			this.Invalidate(
				new Region(
				RectangleF.Union(
				tabPanelBounds, 
				tabPanelRenderer.Bounds)), 
				false);

			tabPanelRenderer.Bounds = tabPanelBounds;

			this.internalTabPanelBounds = tabPanelBounds;
		}

        /// <summary>
        /// Returns the internal value of <see cref="SetTabPanelBounds"/> call.
        /// </summary>
		protected RectangleF GetTabPanelBounds()
		{
			return this.internalTabPanelBounds;
		}

        /// <summary>
        /// Adjusts the given TabPanelBounds.
        /// <para>Note: This method does the initialization of <see cref="ScrollButtons"/>.</para>
        /// </summary>
		protected virtual RectangleF AdjustTabPanelBounds(RectangleF tabPanelBounds)
		{
			SizeF prefSize = SizeF.Empty;
			using(Graphics g = this.CreateGraphics())
			{
				this.tabPanelRenderer.GetPreferredSize(g, ref prefSize);
			}
			if(tabPanelData.SizeMode != TabSizeMode.ShrinkToFit && this.showScroll)
			{
				if (((tabPanelData.Alignment == TabAlignment.Top) || (this.tabPanelData.Alignment == TabAlignment.Bottom)) && 
					tabPanelBounds.Width < prefSize.Width || 
					((tabPanelData.Alignment == TabAlignment.Right) || (this.tabPanelData.Alignment == TabAlignment.Left)) &&
					tabPanelBounds.Height < prefSize.Width)
				{
					if(this.scrollButtons == null && !this.Multiline)
					{
						this.InitScrollButtons();
					}

					this.AdjustScrollButtonDimensions(ref tabPanelBounds,true);
				}
				else
				{
					this.AdjustScrollButtonDimensions(ref tabPanelBounds,false);
				}
			}
			else
			{
				this.AdjustScrollButtonDimensions(ref tabPanelBounds,false);
			}

			return tabPanelBounds;
		}

        /// <summary>
        /// Called from <see cref="AdjustTabPanelBounds"/>Method to adjust the scrollbar
        /// dimensions.
        /// </summary>
		protected virtual void AdjustScrollButtonDimensions(ref RectangleF tabPanelBounds, bool scrollNeeded)
		{
			if(this.scrollButtons == null)
			{
				return;
			}

			if(scrollNeeded)
			{
				switch(this.tabPanelData.Alignment)
				{
					case(TabAlignment.Top):
					case(TabAlignment.Bottom):
					{
						this.scrollButtons.Size = new Size(30,15);
						this.scrollButtons.ScrollButtonAppearance = ScrollButtonAppearance.Vertical;
						float top = tabPanelBounds.Top + tabPanelBounds.Height / 2 - this.scrollButtons.Height / 2;
						this.scrollButtons.Location = new Point((int)tabPanelBounds.Right - 30, (int)top);
						tabPanelBounds.Width = tabPanelBounds.Width - 30 - 4;
					}
						break;

					case(TabAlignment.Left):
					case(TabAlignment.Right):
					{
						this.scrollButtons.Size = new Size(15,30);
						this.scrollButtons.ScrollButtonAppearance = ScrollButtonAppearance.Horizontal;
						float left = tabPanelBounds.Left + tabPanelBounds.Width / 2 - this.scrollButtons.Width / 2;
						this.scrollButtons.Location = new Point((int)left, (int)tabPanelBounds.Bottom - 30 - 2); 
						tabPanelBounds.Height = tabPanelBounds.Height - 30 - 4;
					}
						break;
				}
				this.scrollButtons.Visible = true;
				this.scrollButtons.MinButtonActive = this.tabPanelRenderer.CanScrollLeft;
				this.scrollButtons.MaxButtonActive = this.tabPanelRenderer.CanScrollRight;

                this.UpdateScrollButtonState();
			}
			else
			{
				if(this.scrollButtons != null)
				{
					this.scrollButtons.Visible = false;
				}
			}
		}

		/// <summary>
		/// Initializes the <see cref="ScrollButtons"/> used for Left/Right scroll.
		/// </summary>
		protected virtual void InitScrollButtons()
		{
			this.scrollButtons = new ScrollButtons();
			this.scrollButtons.TabStop = false;
            
            UpdateScrollButtonState();

			this.Controls.Add(scrollButtons);
			this.scrollButtons.UpDown += new UpDownEventHandler(this.UpDownEventHandler);
			this.scrollButtons.VSLikeButton = this.VSLikeScrollButton;
			this.scrollButtons.ThemesEnabled = this.ThemesEnabled;
		}

        private void UpdateScrollButtonState()
        {
            if (this.scrollButtons == null) return;

            if (this.tabPanelData.TabStyle == TabRenderer2D.TabStyleName ||
                XPThemes.IsThemedOS &&
                XPThemes.IsThemeActive &&
                this.ThemesEnabled &&
                this.ThemesEnabled)
            {
                this.scrollButtons.ButtonState = ButtonState.Flat;
            }
            else
            {
                this.scrollButtons.ButtonState = ButtonState.Normal;
            }
        }

        /// <summary>
		/// Processes the The key events from <see cref="ScrollButtons"/> outside its bounds.
		/// </summary>
        /// <param name="keyCode">An instance of <see cref="Keys"/>.</param>
        /// <param name="keyData">An instance of <see cref="Keys"/>.</param>
		/// <returns>true if keys are accepted else false.</returns>
		protected virtual bool ProcessKeyDown(Keys keyCode, Keys keyData)
		{
            return false;
		}


        /// <summary>
        /// Raises the <see cref="Control.KeyDown"/> event.
        /// </summary>
        /// <param name="ke"></param>
        protected override void OnKeyDown(KeyEventArgs ke)
        {
            ke.Handled = this.ProcessKeyDown(ke.KeyCode, ke.KeyData);
            base.OnKeyDown(ke);
        }

        /// <summary>
        /// Called when the font has been changed.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            SetNeedLayout(true);
        }


		public override string ToString()
		{
			string text = base.ToString();
			if (this.TabPages.Count != 0)
			{
				int tabCount = this.TabPages.Count;
				text = text + ", TabPages.Count: " + tabCount.ToString();
				if (this.TabPages.Count > 0)
				{
					text = text + ", TabPages[0]: " + this.TabPages[0].ToString();
				}
			}

			return text;
		}

		private void UpDownEventHandler(object source, UpDownEventArgs e)
		{
			ScrollDirection direction = ScrollDirection.Left;
			if(e.ButtonID == 1)
			{
				direction = ScrollDirection.Left;
			}
			else if(e.ButtonID == 2)
			{
				direction = ScrollDirection.Right;
			}

			tabPanelRenderer.Scroll(this.ScrollIncrement, direction);
		}

		/// <summary>
		/// Creates the collection that only accepts <see cref="TabPageAdv"/> and <see cref="ScrollButtons"/> children.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new ControlCollection(this);
		}
        #endregion /*PROTECTED METHODS*/

		#region ExtCollection ControlCollection
		[DocumentationExclude()]
		public class ControlCollection : Control.ControlCollection
		{
			private TabControlAdv tabControl;

			public ControlCollection(TabControlAdv tabControl) : base(tabControl)
			{
				this.tabControl = tabControl;
			}

			public override void Remove(Control value) 
			{
				base.Remove (value);

				if(value is TabPageAdv && ((ArrayList)tabControl.TabPages).IndexOf(value) != -1)
				{
					((ArrayList)tabControl.TabPages).Remove(value);
				}
			}

			public override void Add(Control value)
			{
				if(!(value is TabPageAdv) && !(value is ScrollButtons))
				{
					throw new ArgumentException("Invalid TabPageAdv Type:" + value.GetType().Name);
				}

				if(value is TabPageAdv && ((ArrayList)this.tabControl.TabPages).IndexOf(value) == -1)
				{
					this.tabControl.TabPages.Add((TabPageAdv)value);	
				}

				base.Add (value);
			}

			public override void AddRange(Control[] controls)
			{
				base.AddRange (controls);
		}
		}
		#endregion

		#region TabPanelDefaultPropertiesReflected
        internal class TabPanelDefaultPropertiesReflected : ITabPanelDefaultProperties
        {

			internal ITabPanelDefaultProperties TabPanelDefaultProperties
			{
				set
				{
					this.tabPanelDefaultProperties = value;
				}
			}

			private ITabPanelDefaultProperties tabPanelDefaultProperties;

			public Color DefaultActiveTabColor()
			{
				if(this.tabPanelDefaultProperties != null)
				{
					return this.tabPanelDefaultProperties.DefaultActiveTabColor();
				}
				return Color.Empty;
			}

			public Font DefaultActiveTabFont()
			{
				if(this.tabPanelDefaultProperties != null)
				{
					return this.tabPanelDefaultProperties.DefaultActiveTabFont();
				}
				return Control.DefaultFont;
			}

			public Color DefaultInactiveTabColor()
			{
				if(this.tabPanelDefaultProperties != null)
				{
					return this.tabPanelDefaultProperties.DefaultInactiveTabColor();
				}
				return Color.Empty;
			}

			public Color DefaultTabForeColor()
			{
				if(this.tabPanelDefaultProperties != null)
				{
					return this.tabPanelDefaultProperties.DefaultTabForeColor();
				}
				return SystemColors.WindowText;
			}

            public Color DefaultFixedSingleBorderColor()
			{
				if(this.tabPanelDefaultProperties != null)
				{
					return this.tabPanelDefaultProperties.DefaultFixedSingleBorderColor();
				}
				return Color.Empty;
			}

			public Font DefaultInactiveTabFont()
			{
				if(this.tabPanelDefaultProperties != null)
				{
					return this.tabPanelDefaultProperties.DefaultInactiveTabFont();
				}

				return Control.DefaultFont;
			}

			public Color DefaultTabPanelBackgroundColor()
			{
				if(this.tabPanelDefaultProperties != null)
				{
					return this.tabPanelDefaultProperties.DefaultTabPanelBackgroundColor();
				}

				return Color.Empty;
			}

			public Font DefaultTabPanelFont()
			{
				if(this.tabPanelDefaultProperties != null)
				{
					return this.tabPanelDefaultProperties.DefaultTabPanelFont();
				}
				return Control.DefaultFont;
			}
        }
		#endregion
	}
}
