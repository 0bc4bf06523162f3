using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// ColorPickerDropDown
	/// </summary>
	public class ColorPickerDropDown : TemplateUIEditorControl
	{
		#region Fields

		protected Color color;
		private int numberOfColors;
		private Color[] colors;
		private Color[] colorsTop;
		private Color[] customColors;
		private IList<ComplexColor> customComplexColors;
		private Color[] colorPalette;
		private ComplexColor complexColor;
		private ColorPanel colorPanel;
		private ColorPanel customColorPanel;
		private AutomaticButton automaticButton;
		private MoreColorsButton moreColorsButton;
		private ColorBoxPalette colorBoxPalette;

		/// <summary>
		/// Color box palette the for theme colors
		/// </summary>
		private ColorBoxPalette themeColorBoxPalette;

		/// <summary>
		/// Flag whether the additional colors button is visible
		/// </summary>
		private bool isMoreColorsButtonVisible;

		/// <summary>
		/// Flag whether the custom color panel is visible
		/// </summary>
		private bool isCustomColorPanelVisible;

		/// <summary>
		/// Flag whether the color box palette is visible
		/// </summary>
		private bool isColorBoxPaletteVisible;

		/// <summary>
		/// Theme colors of the current device
		/// </summary>
		protected List<SimpleColor> simpleColors = new List<SimpleColor>();

		/// <summary>
		/// Theme of the current device
		/// </summary>
		private HmiObjectHandle theme = HmiObjectHandle.Empty;

		#endregion Fields

		#region Events

		/// <summary>
		/// ColorChanged
		/// </summary>
		[Browsable(true)]
		[Category("ColorPanel")]
		public event ColorChangedEventHandler ColorChanged;

		#endregion Events

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorPickerDropDown"/> class
		/// </summary>
		public ColorPickerDropDown(
			IContext context = null,
			Color[] myCustomColors = null,
			ColorDialogType? colorDialogType = null,
			string propertyName = null,
			string attributeName = null)
		{
			this.context = context;
			this.propertyName = propertyName;
			this.attributeName = attributeName;

			if (colorDialogType != null)
			{
				ColorDialogType = colorDialogType.Value;
			}
			else
			{
				// Without an explicit type, the type is read from the attribute on the selected
				// component's property, and Solid is the default.
				var dialogType = CalculateDialogType();
				ColorDialogType = dialogType ?? ColorDialogType.Solid;
			}

			InitializeClass();

			var device = GetCurrentDevice();
			if (device != null)
			{
				theme = device.Theme;
				simpleColors = GetAllThemeColors(device) ?? new List<SimpleColor>();
				InitializeThemeColor();
			}

			SetCustomColors(myCustomColors);

			// UT-16872: Safety net: at least set name at the beginning
			colorPanel.Name = nameof(colorPanel);
			colorPanel.AccessibleName = nameof(colorPanel);

			customColorPanel.Name = nameof(customColorPanel);
			customColorPanel.AccessibleName = nameof(customColorPanel);

			moreColorsButton.Name = nameof(moreColorsButton);

			colorBoxPalette.Name = nameof(colorBoxPalette);
			colorBoxPalette.AccessibleName = nameof(colorBoxPalette);

			themeColorBoxPalette.Name = nameof(themeColorBoxPalette);
			themeColorBoxPalette.AccessibleName = nameof(themeColorBoxPalette);

			ModifyProperty = "ModificationOfColorProperties";
			colorBoxPalette.GraphicsQuantityType = GraphicsQuantityType.Medium;
			themeColorBoxPalette.GraphicsQuantityType = GraphicsQuantityType.Medium;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorPickerDropDown" /> class.
		/// </summary>
		/// <param name="myColors">My colors.</param>
		/// <param name="myCustomColors">My custom colors.</param>
		public ColorPickerDropDown(Color[] myColors, Color[] myCustomColors)
			: this((IContext)null, myCustomColors)
		{
			colorsTop = new Color[myColors.Length];
			colors = new Color[myColors.Length];
			// colorsTop keeps its own copy of the given colours. Setting Colors to null falls back
			// to it.
			Array.Copy(myColors, colorsTop, colors.Length);
			Array.Copy(colorsTop, colors, colors.Length);
			colorPanel.ColorPalette = colors;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// The current value
		/// </summary>
		public override object Value
		{
			get
			{
				return base.Value;
			}

			set
			{
				// Null is ignored, so the previous value and highlight stay.
				if (value == null)
				{
					return;
				}

				try
				{
					// Check input-Object
					base.Value = value;
					// If the converter cannot produce a complex colour, Empty is used, which marks
					// nothing.
					var complexColorValue = ConvertValueToComplexColor(value);

					// set ComplexColor
					complexColor = ColorDialogType switch
					{
						ColorDialogType.Solid => complexColorValue,
						ColorDialogType.Transparent => complexColorValue,
						ColorDialogType.Gradient => complexColorValue,
						_ => throw new ArgumentOutOfRangeException(),
					};

					// set selected color
					HighlightenSelectedColor(complexColor);
				}
				catch (SystemException exception)
				{
					ErrorService.AddMessageToLogFile(this, exception);
				}
			}
		}

		/// <summary>
		/// Selected custom colors from set display device
		/// </summary>
		public Color[] CustomColors
		{
			get
			{
				// UT-20193: HMI_RT: UI-Editoren zeigen falsche Farbauswahl bei 16/16777216 Farben an
				numberOfColors = NumberOfColors;
				object mySetting = null;
				if (CustomizationService != null)
				{
					// Custom colours are stored separately for each colour depth. A depth of 0 and
					// any unlisted depth share the true-colour key.
					switch (numberOfColors)
					{
						case 0:
							mySetting = customizationService.GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_TrueColor");
							break;
						case 4:
							mySetting = customizationService.GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_4");
							break;
						case 16:
							mySetting = customizationService.GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_16");
							break;
						case 256:
							mySetting = customizationService.GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_256");
							break;
						case 16777216:
							mySetting = customizationService.GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_TrueColor");
							break;
						default:
							mySetting = customizationService.GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_TrueColor");
							break;
					}

					// The first use of a depth, with nothing stored yet, gets 16 white colours.
					if (mySetting == null)
					{
						SetDefaultWhiteCustomColors();
					}
					else
					{
						customColors = mySetting as Color[];
						customColorPanel.ColorPalette = customColors;
					}
				}
				else
				{
					SetDefaultWhiteCustomColors();
				}

				return customColors;
			}
			set
			{
				customColors = value;
				// UT-16720: HMI_RT: Farbauswahl zeigt falsche Farben bei TestRun, Load CustomColors depends on actual mode
				numberOfColors = NumberOfColors;
				// The key is chosen from the current depth when saving. A read for another depth
				// will not see these colours.
				if (CustomizationService != null)
				{
					switch (numberOfColors)
					{
						case 0:
							customizationService.SaveSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_TrueColor", customColors);
							break;
						case 4:
							customizationService.SaveSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_4", customColors);

							break;
						case 16:
							customizationService.SaveSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_16", customColors);
							break;
						case 256:
							customizationService.SaveSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_256", customColors);
							break;
						case 16777216:
							customizationService.SaveSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_TrueColor", customColors);
							break;
						default:
							customizationService.SaveSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomColors_TrueColor", customColors);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets the complex custom colors.
		/// </summary>
		public IList<ComplexColor> CustomComplexColors
		{
			get
			{
				if (customizationService != null)
				{
					object mySetting = customizationService.GetSetting(Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application, "CustomComplexColor");
					if (mySetting == null)
					{
						customComplexColors = new List<ComplexColor>();
						// Sixteen white entries fill the default complex palette.
						for (int count = 0; count < 16; count++)
						{
							customComplexColors.Add(new ComplexColor(new SimpleColor(Color.White)));
						}
					}
					else
					{
						// Complex custom colours are stored as JSON under one key for all depths.
						var customComplexColorsDeserialized = System.Text.Json.JsonSerializer.Deserialize<IList<ComplexColor>>(mySetting as string);
						foreach (var complexColorsDeserialized in customComplexColorsDeserialized)
						{
							// Stored theme colours keep the value they had when saved, so they are
							// refreshed to the current theme's values.
							ConvertThemeColor(complexColorsDeserialized);
						}
						customComplexColors = customComplexColorsDeserialized;
					}
				}
				else
				{
					customComplexColors = new List<ComplexColor>();
					for (int count = 0; count < 16; count++)
					{
						customComplexColors.Add(new ComplexColor(new SimpleColor(Color.White)));
					}
				}

				// The palette is refreshed on every read, so reading this property also updates
				// the display.
				colorBoxPalette.ColorPalette = customComplexColors;

				return customComplexColors;
			}

			set
			{
				customComplexColors = value;
				CustomizationService.SaveSetting(
					Siemens.Welrator.Hmi.Utah.Common.Services.CustomizationTypes.Application,
					"CustomComplexColor",
					System.Text.Json.JsonSerializer.Serialize(customComplexColors));
			}
		}

		/// <summary>
		/// Gets or sets Number of colors which display device supports.
		/// </summary>
		public virtual int NumberOfColors
		{
			get
			{
				deviceProxy = DeviceProxy;
				if (deviceProxy == null)
				{
					// With no device, true colour is assumed, which makes every optional panel
					// visible.
					numberOfColors = 16777216;
					return numberOfColors;
				}
				numberOfColors = (int)deviceProxy.GetProperty("Screen_NumberOfColors", out _);
				return numberOfColors;
			}

			set
			{
				numberOfColors = value;
			}
		}

		/// <summary>
		/// Gets or sets Color palette of colors from set display device
		/// </summary>
		public Color[] Colors
		{
			get
			{
				return colors;
			}
			set
			{
				try
				{
					colors = value;
					if (value == null)
					{
						// Null restores the top colours.
						colors = colorsTop;
					}

					colorPanel.ColorPalette = colors;
				}
				catch (SystemException exception)
				{
					ErrorService.AddMessageToLogFile(this, exception);
					colors = null;
				}
			}
		}

		/// <summary>
		/// Current colored icon from selected <see cref="Color"/> or a methode for changing the color.
		/// </summary>
		public ComplexColor ComplexColor
		{
			get
			{
				return complexColor;
			}

			set
			{
				complexColor = value;
				// A Solid property stores a plain Color, while the other types store the
				// ComplexColor. Setting Value then updates the highlight.
				Value = ColorDialogType switch
				{
					ColorDialogType.Solid => complexColor.SimpleColor.ColorValue,
					ColorDialogType.Transparent => complexColor,
					ColorDialogType.Gradient => complexColor,
					_ => throw new ArgumentOutOfRangeException(),
				};
				if (colorPanel != null)
				{
					if (complexColor.IsSimpleColor)
					{
						colorPanel.Value = complexColor.SimpleColor.ColorValue;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets <see cref="ColorDialogType"/>.
		/// </summary>
		public ColorDialogType ColorDialogType { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Raise color changed event handler
		/// </summary>
		/// <param name="e"><seealso cref="ColorChangedEventArgs"/></param>
		protected virtual void OnColorChanged(ColorChangedEventArgs e)
		{
			if (ColorChanged != null)
			{
				ColorChanged(this, e);
			}
		}

		/// <summary>
		/// Gets color from default output device (graphics device).
		/// </summary>
		protected virtual void GetColorsFromDevice()
		{
			try
			{
				isMoreColorsButtonVisible = false;
				isCustomColorPanelVisible = false;
				isColorBoxPaletteVisible = false;
				// The fallback branches copy from colorsTop, so it must be filled before they run.
				if (colorsTop == null)
				{
					SetColorsTop();
				}
				// A selected screen item supplies the colour depth, the palette and the top
				// colours together, so the device queries below are skipped.
				if ((typeContext != null ? typeContext.Instance : GetCurrentScreenItemView()) is IScreenItemView screenItemView)
				{
					screenItemView.GetScreenColors(out numberOfColors, out colorPalette, out colors, out colorsTop);
				}
				else
				{
					// UT-19637: Still use EmptyColor when Plugin is initiated: e. g. Bit color plugin
					const int numberOfEmptyColors = 40;
					numberOfColors = NumberOfColors;
					if (DeviceProxy == null)
					{
						colors = new Color[numberOfEmptyColors];
						Array.Copy(colorsTop, colors, colors.Length);
						colorPalette = null;
						isMoreColorsButtonVisible = numberOfColors >= 256;
						isCustomColorPanelVisible = numberOfColors > numberOfEmptyColors;
						isColorBoxPaletteVisible = numberOfColors > numberOfEmptyColors;
						moreColorsButton.Visible = isMoreColorsButtonVisible;
						customColorPanel.Visible = isCustomColorPanelVisible;
						colorBoxPalette.Visible = isColorBoxPaletteVisible;
						return;
					}

					var res = (Array)deviceProxy.GetProperty("Screen_Colors", out _);
					if (res != null)
					{
						// This is a property from the device, which is a bit influenced by the device
						// settings; due to the display of colors limit the array to existing colors
						numberOfColors = res.GetLength(0);
						colors = new Color[numberOfColors];
						Array.Copy(res, colors, colors.Length);
						colorPalette = new Color[numberOfColors];
						Array.Copy(res, colorPalette, colorPalette.GetLength(0));
					}
					else
					{
						colors = new Color[numberOfEmptyColors];
						Array.Copy(colorsTop, colors, colors.GetLength(0));
						colorPalette = null;
					}

					res = (Array)deviceProxy.GetProperty("Screen_ColorsTop", out _);
					if (res != null)
					{
						// The top colours are cut to the number of available colours. For example,
						// a 16-colour device shows only 16 top colours even if more are delivered.
						if (numberOfColors < res.Length)
						{
							// Limit list to the available number of colors
							colorsTop = new Color[numberOfColors];
							colors = new Color[numberOfColors];
						}
						else
						{
							colorsTop = new Color[res.Length];
							colors = new Color[res.Length];
						}
						Array.Copy(res, colorsTop, colorsTop.Length);
						Array.Copy(res, colors, colors.Length);
					}
				}

				// The "more colours" dialog needs at least 256 colours. The custom and complex
				// palettes appear only when the device has more than the 40 top colours.
				isMoreColorsButtonVisible = numberOfColors >= 256;
				isCustomColorPanelVisible = numberOfColors > 40;
				isColorBoxPaletteVisible = numberOfColors > 40;

				moreColorsButton.Visible = isMoreColorsButtonVisible;
				customColorPanel.Visible = isCustomColorPanelVisible;
				colorBoxPalette.Visible = isColorBoxPaletteVisible;
			}
			catch (Exception exception)
			{
				ErrorService.AddMessageToLogFile(this, exception);
			}
		}

		/// <summary>
		/// Custom event handler to open the standard color dialog.
		/// </summary>
		/// <param name="sender">Called from</param>
		/// <param name="e">Event information object.</param>
		protected virtual void moreColorsButton_Click(object sender, EventArgs e)
		{
			HideToolBarPopupDialog();
			var iDropDownHolder = this.Parent as IDropDownHolder;
			// The holder must not close the drop-down while the modal dialog takes focus. The flag
			// is cleared after the dialog closes.
			if (iDropDownHolder != null)
			{
				iDropDownHolder.ExcludeFromClosing = true;
			}

			using (var colorDialog = new ColorDialog(ColorDialogType, ComplexColor, CustomComplexColors, simpleColors))
			{
				if (colorDialog.ShowDialog() == DialogResult.OK)
				{
					// Custom colours are saved before the selection is applied, so they persist
					// even if applying the colour fails.
					CustomComplexColors = colorDialog.CustomColors;
					ComplexColor = colorDialog.ComplexColor;
					if (selectedObject != null)
					{
						SetPropertyValue(selectedObject);
					}
				}
			}

			if (iDropDownHolder != null)
			{
				iDropDownHolder.ExcludeFromClosing = false;
			}

			CloseDropDown();
		}

		/// <summary>
		/// Event handle to fill color dropdown control
		/// </summary>
		/// <param name="typeContext">
		/// Specifies the type descriptor.
		/// </param>
		/// <param name="context">Current context.</param>
		/// <param name="value">Current value.</param>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			// Set the context
			if (context == null)
			{
				this.context = UtahApplication.SnapinContext;
			}
			else
			{
				this.context = context;
			}

			this.typeContext = typeContext;
			var device = GetCurrentDevice();
			// Theme colours are reloaded only when the device theme changed since the last load.
			if (device != null && device.Theme != theme)
			{
				theme = device.Theme;
				simpleColors = GetAllThemeColors(device) ?? new List<SimpleColor>();
			}
			InitializeThemeColor();

			IScreenItemView selectedItem = null;
			if (typeContext is IUITypeAdapter typeAdapter)
			{
				selectedItem = typeAdapter.SelectedObject as IScreenItemView;
			}

			var currentScreenItemView = GetCurrentScreenItemView();
			bool isSelectedScreenItemView = selectedItem == currentScreenItemView;
			var currentScreenView = currentScreenItemView?.Parent as IScreenView;
			// For report views whose selected item is the current screen item, the dialog type is
			// forced to Solid, whatever the property attributes say.
			if (currentScreenView != null
				&& (TypeResolver.IsWebReportsView(currentScreenView.GetType()) || TypeResolver.IsReportsView(currentScreenView.GetType()))
				&& isSelectedScreenItemView)
			{
				// Transparent and Gradient colors are not support in Text Report
				ColorDialogType = ColorDialogType.Solid;
			}
			else
			{
				// If a property has several attributes of this type, the last one decides.
				foreach (var attribute in typeContext.PropertyDescriptor.Attributes)
				{
					if (attribute is ComplexColorTypeAttribute attr)
					{
						switch (attr.ComplexColorType)
						{
							case ComplexColorType.TransparentColor:
								ColorDialogType = ColorDialogType.Transparent;
								break;

							case ComplexColorType.Gradient:
								ColorDialogType = ColorDialogType.Gradient;
								break;

							default:
								ColorDialogType = ColorDialogType.Solid;
								break;
						}
					}
				}
			}

			// The order matters. Colours must be loaded before Value so that the highlight
			// searches the current palette. Custom colours are reloaded for the current depth.
			// Layout comes last because it reads the visibility flags.
			GetColorsFromDevice();
			colorPanel.ColorPalette = colors;
			Value = value;
			SetCustomColors(null);
			CalculateAndSetControlPosition();
		}

		#endregion Methods

		/// <summary>
		/// Set the ComplexColor of the color controls palettes.
		/// </summary>
		private void HighlightenSelectedColor(
			ComplexColor color)
		{
			// All three marks are cleared first, so at most one palette shows the current colour.
			colorPanel.ActColor = Color.Empty;
			themeColorBoxPalette.ActColor = null;
			colorBoxPalette.ActColor = null;

			// Gradient color has not IsThemeColor and IsSimpleColor property and also IsTransparent property, that means it should open in colorBoxPalette.
			// Same as Colors for each Gradient Stop, each Gradient Stop color is mono color and it has not IsThemeColor and IsSimpleColor property,
			// so check simple color before theme color to distinguish Gradient color.
			if (color.IsSimpleColor)
			{
				if (color.SimpleColor.IsSolidColor)
				{
					colorPanel.ActColor = color.SimpleColor.ColorValue;
				}
				else
				{
					themeColorBoxPalette.ActColor = color;
				}
			}
			else
			{
				colorBoxPalette.ActColor = color;
			}
		}

		/// <summary>
		/// Draw Color to Button
		/// </summary>
		protected override void ChangeToolButtonImage()
		{
			if (icon == null)
			{
				return;
			}

			using (var g = Graphics.FromImage(icon))
			{
				//// Fill Color Rectangle
				if (selectedObject != null)
				{
					// This is the colour strip along the bottom of the tool button icon. White is
					// painted first, so transparent colours show over white.
					var colorRec = new Rectangle(3, 15, 14, 3);
					using (var whiteBrush = new SolidBrush(Color.White))
					{
						g.FillRectangle(whiteBrush, colorRec);
					}

					if (selectedObject is ComplexColor x)
					{
						if (x.IsSimpleColor)
						{
							using (var colorBrush = new SolidBrush(x.SimpleColor.ColorValue))
							{
								g.FillRectangle(colorBrush, colorRec);
							}
						}
						else
						{
							// For Gradient Color, generate the gradient brush and paint the button.
							var colorBlend = x.GradientColor.ToColorBlend();
							var linearGradientMode = (x.GradientColor.GradientOrientation == GradientOrientation.Horizontal) ? System.Drawing.Drawing2D.LinearGradientMode.Horizontal : System.Drawing.Drawing2D.LinearGradientMode.Vertical;
							// The brush endpoints are the first and last blend colours.
							// InterpolationColors then adds the inner stops.
							using (var colorBrush = new System.Drawing.Drawing2D.LinearGradientBrush(colorRec, colorBlend.Colors[0], colorBlend.Colors[colorBlend.Colors.Length - 1], linearGradientMode))
							{
								// Multicolored LinearGradientBrush
								colorBrush.InterpolationColors = colorBlend;
								g.FillRectangle(colorBrush, colorRec);
							}
						}
					}
					else
					{
						using (var colorBrush = new SolidBrush((Color)selectedObject))
						{
							g.FillRectangle(colorBrush, colorRec);
						}
					}

					Icon = icon;
				}
			}
		}

		#region Dispose

		/// <summary>
		/// Release all resources
		/// </summary>
		/// <param name="dispose">True, resources should be released</param>
		protected override void Dispose(bool dispose)
		{
			if (automaticButton != null)
			{
				automaticButton.Click -= automaticButton_Click;
			}

			if (colorPanel != null)
			{
				colorPanel.Click -= colorPanel_Click;
			}

			if (customColorPanel != null)
			{
				customColorPanel.Click -= customColorPanel_Click;
			}

			if (moreColorsButton != null)
			{
				moreColorsButton.Click -= moreColorsButton_Click;
			}

			if (colorPanel != null)
			{
				colorPanel.SizeChanged -= colorPanel_Size;
			}

			if (customColorPanel != null)
			{
				customColorPanel.SizeChanged -= colorPanel_Size;
			}

			base.Dispose(dispose);
		}

		#endregion Dispose

		#region Private methods and event-handler

		/// <summary>
		/// Set color code to top 40 colors
		/// </summary>
		protected void SetColorsTop()
		{
			colorsTop = new Color[]
			{
				Color.FromArgb(0, 0, 0),
				Color.FromArgb(0, 0, 127),
				Color.FromArgb(0, 127, 0),
				Color.FromArgb(127, 0, 0),
				Color.FromArgb(0, 127, 127),
				Color.FromArgb(127, 0, 127),
				Color.FromArgb(127, 127, 0),
				Color.FromArgb(0, 0, 255),
				Color.FromArgb(0, 0, 255),
				Color.FromArgb(0, 255, 0),
				Color.FromArgb(255, 0, 0),
				Color.FromArgb(0, 255, 255),
				Color.FromArgb(255, 0, 255),
				Color.FromArgb(255, 255, 0),
				Color.FromArgb(127, 127, 255),
				Color.FromArgb(127, 127, 255),
				Color.FromArgb(127, 127, 255),
				Color.FromArgb(127, 255, 127),
				Color.FromArgb(255, 127, 127),
				Color.FromArgb(127, 255, 255),
				Color.FromArgb(255, 127, 255),
				Color.FromArgb(255, 255, 127),
				Color.FromArgb(255, 255, 127),
				Color.FromArgb(0, 255, 127),
				Color.FromArgb(0, 127, 255),
				Color.FromArgb(127, 0, 255),
				Color.FromArgb(255, 0, 127),
				Color.FromArgb(255, 127, 0),
				Color.FromArgb(127, 255, 0),
				Color.FromArgb(64, 255, 0),
				Color.FromArgb(64, 255, 0),
				Color.FromArgb(64, 255, 0),
				Color.FromArgb(127, 64, 0),
				Color.FromArgb(127, 64, 0),
				Color.FromArgb(127, 64, 0),
				Color.FromArgb(127, 255, 64),
				Color.FromArgb(127, 255, 64),
				Color.FromArgb(127, 255, 64),
				Color.FromArgb(127, 64, 0),
				Color.FromArgb(255, 255, 255)
			};
		}

		private void InitializeComponent()
		{
			SuspendLayout();

			// ColorPanel with 8 colors per row
			colorPanel = new ColorPanel(this, 8);

			// Custom ColorPanel with 8 colors per row
			customColorPanel = new ColorPanel(this, 8);

			// Automatic Button
			automaticButton = new AutomaticButton();

			// MoreColorsButton Button
			moreColorsButton = new MoreColorsButton();

			switch (this.ColorDialogType)
			{
				case ColorDialogType.Solid:
					colorBoxPalette = new ColorBoxPalette(10, 6, 1, 2, 8, this.ColorDialogType);
					themeColorBoxPalette = new ColorBoxPalette(10, 6, 1, 2, 8, this.ColorDialogType);
					break;

				case ColorDialogType.Transparent:
					colorBoxPalette = new ColorBoxPalette(10, 6, 1, 2, 8, this.ColorDialogType);
					themeColorBoxPalette = new ColorBoxPalette(10, 6, 1, 2, 8, this.ColorDialogType);
					break;

				case ColorDialogType.Gradient:
					colorBoxPalette = new ColorBoxPalette(10, 6, 1, 2, 8, ColorDialogType);
					themeColorBoxPalette = new ColorBoxPalette(10, 6, 1, 2, 8, ColorDialogType);
					break;
			}

			// Add event-handers to buttons and color-panels
			customColorPanel.CanColorChange = true;
			automaticButton.Click += automaticButton_Click;
			colorPanel.Click += colorPanel_Click;
			customColorPanel.Click += customColorPanel_Click;
			moreColorsButton.Click += moreColorsButton_Click;
			colorPanel.SizeChanged += colorPanel_Size;
			customColorPanel.SizeChanged += colorPanel_Size;
			colorBoxPalette.ComplexColorChanged += ColorBoxPalette_ComplexColorChanged;
			colorBoxPalette.SizeChanged += colorPanel_Size;
			themeColorBoxPalette.ComplexColorChanged += ThemeColorBoxPalette_ComplexColorChanged;
			themeColorBoxPalette.SizeChanged += colorPanel_Size;

			automaticButton.Width = colorPanel.Width;
			moreColorsButton.Width = colorPanel.Width;

			CalculateAndSetControlPosition();
			Controls.AddRange(new Control[] { colorPanel, colorBoxPalette, moreColorsButton });
			Name = "ColorPickerDropDown";

			ResumeLayout(false);
		}

		/// <summary>
		/// Initialize UserControl
		/// </summary>
		private void InitializeClass()
		{
			InitializeComponent();
			GetColorsFromDevice();
			colorPanel.ColorPalette = colors; // start with selected device color
		}

		/// <summary>
		/// Sets the custom colors, either the given ones or the stored ones.
		/// </summary>
		private void SetCustomColors(Color[] MyCustomColors)
		{
			if (MyCustomColors == null)
			{
				customColors = CustomColors;
				customComplexColors = CustomComplexColors;
			}
			else
			{
				customColorPanel.ColorPalette = MyCustomColors;
			}
		}

		/// <summary>
		/// Sets white colors as default custom colors
		/// </summary>
		private void SetDefaultWhiteCustomColors()
		{
			// Sixteen entries, all white.
			var colors = new Color[16];
			for (int count = 0; count < colors.Length; count++)
			{
				colors[count] = System.Drawing.Color.White;
			}
			customColors = colors;
			customColorPanel.ColorPalette = colors;
		}

		/// <summary>
		/// Sets the theme-color colorbox palette
		/// </summary>
		private void InitializeThemeColor()
		{
			List<ComplexColor> themeColors = new List<ComplexColor>();
			// The theme palette shows at most the first 16 theme colours.
			foreach (SimpleColor simpleColor in this.simpleColors.Take(16))
			{
				themeColors.Add(new ComplexColor(simpleColor));
			}

			themeColorBoxPalette.ColorPalette = themeColors;
		}

		/// <summary>
		/// Calculates the needed size of the control and sets the location of the embedded controls.
		/// </summary>
		private void CalculateAndSetControlPosition()
		{
			int x = 0, y = 0;
			int width = Math.Max(colorPanel.Width, Width);
			// The panels are centred horizontally when the control is wider than the colour panel.
			x = (width - colorPanel.Width) / 2; // Horizontal Center of Control
			colorPanel.Location = new Point(x, y);
			y = y + colorPanel.Height;
			if (isColorBoxPaletteVisible)
			{
				colorBoxPalette.Location = new Point(x, y);
				y = y + colorBoxPalette.Height;
			}

			if (isMoreColorsButtonVisible)
			{
				moreColorsButton.Location = new Point(x, y);
				y = y + moreColorsButton.Height;
			}

			// The height is the sum of the visible parts. Hidden parts take no space.
			ClientSize = new Size(width, y);
		}

		/// <summary>
		/// Event-handler method for automaticButton. Close the control.
		/// </summary>
		/// <param name="sender">Called from</param>
		/// <param name="e">
		/// Event information (mostly mouse clicks) that should be send to the event-handler.
		/// </param>
		private void automaticButton_Click(object sender, EventArgs e)
		{
			ComplexColor = new ComplexColor(new SimpleColor(automaticButton.Color));
			Visible = false;
			CloseDropDown();
		}

		/// <summary>
		/// Event-handler method for colorPanel. Change color.
		/// </summary>
		/// <param name="sender">Called from</param>
		/// <param name="e">
		/// Event information (mostly mouse clicks) that should be send to
		/// the event-handler.
		/// </param>
		private void colorPanel_Click(object sender, EventArgs e)
		{
			ComplexColor = new ComplexColor(new SimpleColor(colorPanel.Value));
			Visible = false;
			CloseDropDown();
		}

		/// <summary>
		/// Event-handler method for colorPanel. Change color.
		/// </summary>
		/// <param name="sender">Called from</param>
		/// <param name="e">
		/// Event information (mostly mouse clicks) that should be send to
		/// the event-handler.
		/// </param>
		private void customColorPanel_Click(object sender, EventArgs e)
		{
			ComplexColor = new ComplexColor(new SimpleColor(customColorPanel.Value));
			Visible = false;
			CloseDropDown();
		}

		private void colorPanel_Size(object sender, EventArgs e)
		{
			CalculateAndSetControlPosition();
		}

		private void ColorBoxPalette_ComplexColorChanged(object sender, ComplexColorChangedEventArgs e)
		{
			ComplexColor = e.ComplexColor;
			Visible = false;
			colorBoxPalette.Inactive();
			CloseDropDown();
		}

		private void ThemeColorBoxPalette_ComplexColorChanged(object sender, ComplexColorChangedEventArgs e)
		{
			ComplexColor = e.ComplexColor;
			Visible = false;
			themeColorBoxPalette.Inactive();
			CloseDropDown();
		}

		private void ConvertThemeColor(ComplexColor complexColor)
		{
			if (complexColor.TryGetThemeColors(out SimpleColor[] themeColors))
			{
				foreach (var themeColor in themeColors)
				{
					// A stored theme colour is matched by its theme colour identifier. One with no
					// match in the current theme keeps its stored value.
					var simpleColor = simpleColors.FirstOrDefault(x => x.ThemeColor == themeColor.ThemeColor);
					if (simpleColor != null)
					{
						themeColor.ColorValue = simpleColor.ColorValue;
					}
				}
			}
		}

		/// <summary>
		/// Gets the primary selected component.
		/// </summary>
		/// <returns>The primary selected component.</returns>
		private IComponent GetSelectedPrimaryComponent()
		{
			if (context?.GetService(typeof(IGlobalSelectionService)) is IGlobalSelectionService selectionService
				&& selectionService.PrimarySelection is IComponent result)
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// Gets color dialog type from its attribute.
		/// </summary>
		/// <returns>
		/// The calculated <see cref="ColorDialogType" />; or null.
		/// </returns>
		private ColorDialogType? CalculateDialogType()
		{
			if (string.IsNullOrEmpty(propertyName))
			{
				return null;
			}

			var primaryComponent = GetSelectedPrimaryComponent();
			if (primaryComponent == null)
			{
				return null;
			}

			var property = TypeDescriptor.GetProperties(primaryComponent)[propertyName];
			if (property == null)
			{
				return null;
			}

			var attribute = property.Attributes.OfType<ComplexColorTypeAttribute>().FirstOrDefault();
			if (attribute == null)
			{
				return null;
			}

			// Any complex colour type other than transparent or gradient maps to Solid.
			var type = attribute.ComplexColorType switch
			{
				ComplexColorType.TransparentColor => ColorDialogType.Transparent,
				ComplexColorType.Gradient => ColorDialogType.Gradient,
				_ => ColorDialogType.Solid
			};
			return type;
		}

		/// <summary>
		/// Get current IHmiDevice.
		/// </summary>
		/// <returns>The current device.</returns>
		private IHmiDevice GetCurrentDevice()
		{
			// The device comes from the selected screen item first, then from the selected screen,
			// then from the focused object.
			var primaryComponent = GetSelectedPrimaryComponent();
			if (primaryComponent is IScreenItemView iScreenItemView)
			{
				if (iScreenItemView.HmiScreenItem != null)
				{
					return iScreenItemView.HmiScreenItem.Device as IHmiDevice;
				}
			}

			if (primaryComponent is IScreenView iScreenView && iScreenView.HmiScreen is IHmiObject hmiObject)
			{
				return hmiObject.Device as IHmiDevice;
			}

			// If the the PrimarySelected element was not found use the context
			if (Context?.GetService(typeof(IGlobalFocusService)) is IGlobalFocusService globalFocusService
				&& globalFocusService.PrimarySelection is IHmiObject hmiObjectFromContext)
			{
				var device = hmiObjectFromContext.Device;
				if (device is not null)
				{
					return device as IHmiDevice;
				}
			}

			return null;
		}

		/// <summary>
		/// Get current IScreenItemView.
		/// </summary>
		/// <returns>The current screen item view.</returns>
		private IScreenItemView GetCurrentScreenItemView()
		{
			var primaryComponent = GetSelectedPrimaryComponent();
			if (primaryComponent != null)
			{
				if (primaryComponent is IScreenItemView iScreenItemView)
				{
					return iScreenItemView;
				}
			}

			return null;
		}

		/// <summary>
		/// Get all theme colors from the device
		/// </summary>
		/// <param name="device">Current device</param>
		/// <returns>List of theme colors</returns>
		private List<SimpleColor> GetAllThemeColors(IHmiDevice device)
		{
			// Each theme colour takes its value for the device's current theme. Null is returned
			// when no theme colour manager exists.
			if (((IHmiObject)device).ManagerHost[TypeResolver.ThemeColor] is IHmiThemeColorManager themeManager)
			{
					return themeManager.AvailableThemeColors.Select(x => new SimpleColor(x.ColorName) { ColorValue = x[device.Theme] }).ToList();
			}
			return null;
		}

		/// <summary>
		/// Converts a color object to a complex color object.
		/// </summary>
		/// <param name="value">The color to convert.</param>
		/// <returns>Returns the converted complex color.</returns>
		private ComplexColor ConvertValueToComplexColor(object value)
		{
			if (value is ComplexColor complexColor)
			{
				return complexColor;
			}
			else if (value is Color color)
			{
				return new ComplexColor(new SimpleColor(color));
			}

			// Other value types go through their TypeDescriptor converter.
			ComplexColor result = TypeDescriptor.GetConverter(value)?.ConvertTo(value, typeof(ComplexColor)) as ComplexColor;
			if (result == null)
			{
				result = new ComplexColor(new SimpleColor(Color.Empty));
			}
			return result;
		}
		#endregion Private methods and event-handler

		#region ColorPanel

		/// <summary>
		/// ColorPanel
		/// </summary>
		internal sealed class ColorPanel : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel, IRawElementProviderFragmentRoot
		{
			private Color[] colorPalette;
			private Control parent;
			private int nSelected;
			private Point selectPos;
			private Point actPos;
			private Point selectedPos;
			private bool allowSelection;
			private int colorBoxLength;
			private int distanceBetweenBox;
			private int maxRows;
			private int maxCols;
			private Pen penBorder;
			private Bitmap selectedBitmap;
			private bool selectedVisible;
			private Color actColor = Color.Empty;
			private int selectedIdx = -1;
			private bool canColorChange;
			private int maxColors;
			private ArrayList bitmapBoxes = new ArrayList();
			private List<ColorBox> colorBoxes = new List<ColorBox>();

			#region Structure Elements

			/// <summary>
			/// Value changed event
			/// </summary>
			public event ColorChangedEventHandler ColorChanged;

			#endregion Structure Elements

			#region Methods

			/// <summary>
			/// Initializes a new instance of the <see cref="ColorPanel"/> class
			/// </summary>
			/// <param name="parent">Parent <see cref="Control"/></param>
			/// <param name="maxRows">Max rowas</param>
			internal ColorPanel(Control parent, int maxRows)
				: this(parent, maxRows, 10, 6)
			{
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="ColorPanel"/> class
			/// </summary>
			/// <param name="parent">Parent <see cref="Control"/></param>
			/// <param name="maxRows">Max rowas</param>
			/// <param name="colorBoxLength">Lenght of the color box</param>
			/// <param name="distanceBetweenBox">Distance between the boxes</param>
			internal ColorPanel(Control parent, int maxRows, int colorBoxLength, int distanceBetweenBox)
			{
				this.colorPalette = new Color[40];
				this.canColorChange = false;
				this.maxColors = 40;
				this.nSelected = 0;

				this.parent = parent;
				this.maxRows = maxRows;
				// The palette is laid out in lines of maxRows boxes, so maxCols is the number of
				// lines, rounded up. For example, 40 colours at 8 per line give 5 lines, and 41
				// colours give 6.
				this.maxCols = (this.colorPalette.Length / maxRows) + ((this.colorPalette.Length % maxRows) != 0 ? 1 : 0);
				this.colorBoxLength = colorBoxLength;
				this.distanceBetweenBox = distanceBetweenBox;
				penBorder = new Pen(Color.Gray, 1);

				BackgroundImage = CreateBitmap();
				selectedBitmap = CreateSelectedBitmap();

				selectPos = new Point(0);
				selectedPos = new Point(0);
				selectedVisible = false;

				// This fixed identifier is what the automated tests use to find the panel.
				SetAutotestId("72E71FAB-3D09-4c67-BFF0-8C0A26AE5D09");
			}

			/// <summary>
			/// Gets or sets the color boxes.
			/// </summary>
			public List<ColorBox> ColorBoxes
			{
				get { return colorBoxes; }
				set { colorBoxes = value; }
			}

			/// <summary>
			/// Gets or sets a value indicating whether can color change.
			/// </summary>
			public bool CanColorChange
			{
				get { return this.canColorChange; }
				set { this.canColorChange = value; }
			}

			/// <summary>
			/// Gets or sets the MaxColors.
			/// </summary>
			public int MaxColors
			{
				get { return this.maxColors; }
				set { this.maxColors = value; }
			}

			/// <summary>
			/// Gets or sets the value
			/// </summary>
			public Color Value
			{
				get
				{
					// This reads the box last hovered or matched through the setter. The Click
					// handlers read it right after OnMouseUp.
					return colorPalette[nSelected];
				}

				set
				{
					if (colorPalette != null)
					{
						// The index comes from a palette lookup. The marker moves only when that
						// index has a drawn box, so a colour not found in the palette leaves the
						// previous marker in place.
						nSelected = ColorDialog.GetPaletteIndex(colorPalette, value);
						if (bitmapBoxes.Count > nSelected && nSelected >= 0)
						{
							Rectangle rect = (Rectangle)bitmapBoxes[nSelected];
							selectPos = new Point(rect.X, rect.Y);
							selectedVisible = true;
						}
					}
				}
			}

			/// <summary>
			/// Gets the border for color boxes
			/// </summary>
			public int BorderSize
			{
				get
				{
					// The border is half the spacing between boxes, so 3 for the default spacing
					// of 6.
					return distanceBetweenBox / 2;
				}
			}

			/// <summary>
			/// Gets or sets allow selection
			/// </summary>
			public bool AllowSelection
			{
				get
				{
					return allowSelection;
				}

				set
				{
					allowSelection = value;
				}
			}

			/// <summary>
			/// Gets or sets Selected color
			/// </summary>
			public Color SelectedColor
			{
				get
				{
					if ((this.selectedIdx >= 0) && (this.selectedIdx < this.colorPalette.Length))
					{
						return this.colorPalette[this.selectedIdx];
					}
					else
					{
						return Color.White;
					}
				}

				set
				{
					if ((this.selectedIdx >= 0) && (this.selectedIdx < this.colorPalette.Length))
					{
						this.colorPalette[this.selectedIdx] = value;
						var oldImage = this.BackgroundImage;
						this.BackgroundImage = this.CreateBitmap();
						oldImage?.Dispose();
						this.Invalidate();
					}
				}
			}

			/// <summary>
			/// Gets or sets act Color
			/// </summary>
			public Color ActColor
			{
				get
				{
					return this.actColor;
				}

				set
				{
					this.actColor = value;
					SelectedColor = value;
				}
			}

			/// <summary>
			/// Gets or sets color Palette
			/// </summary>
			public Color[] ColorPalette
			{
				get
				{
					return this.colorPalette;
				}

				set
				{
					// A palette longer than maxColors (40 by default) is cut down to its first
					// maxColors entries. A shorter or equal palette is kept by reference, not
					// copied.
					if (value != null && value.Length > this.maxColors)
					{
						this.colorPalette = new Color[this.maxColors];
						Array.Copy((Array)value, (Array)this.colorPalette, this.colorPalette.GetLength(0));
					}
					else
					{
						this.colorPalette = value;
					}

					// The line count is recomputed so that the bitmap, hit testing and automation
					// boxes all match the new palette length. This line dereferences the new
					// palette, so a null value cannot be handled here.
					this.maxCols = (this.colorPalette.Length / maxRows) + ((this.colorPalette.Length % maxRows) != 0 ? 1 : 0);
					var oldImage = this.BackgroundImage;
					this.BackgroundImage = this.CreateBitmap();
					oldImage?.Dispose();
				}
			}

			/// <summary>
			/// Window procedure
			/// </summary>
			/// <param name="m"><see cref="Message"/></param>
			protected override void WndProc(ref Message m)
			{
				if (this.HandleGetObjectMessageForAutoTest(ref m))
				{
					return;
				}

				base.WndProc(ref m);
			}

			/// <summary>
			/// Draws contro
			/// </summary>
			/// <param name="e"><see cref="PaintEventArgs"/></param>
			protected override void OnPaint(PaintEventArgs e)
			{
				if (this.selectedVisible)
				{
					e.Graphics.DrawImage(this.selectedBitmap, this.selectPos);
				}

				if (allowSelection && (selectedIdx != -1))
				{
					e.Graphics.DrawImage(this.selectedBitmap, this.selectedPos);
				}

				int idx = this.GetActColorIndex();
				if (idx > -1)
				{
					Rectangle rect = (Rectangle)bitmapBoxes[idx];
					actPos = new Point(rect.X, rect.Y);
					using Pen pen = new(Color.Black);
					pen.DashPattern = new float[] { 1.0F, 0.5F };
					e.Graphics.DrawRectangle(pen, this.actPos.X + 1, this.actPos.Y + 1, this.colorBoxLength + 4, this.colorBoxLength + 4);
				}
			}

			/// <summary>
			/// Selects a new color
			/// </summary>
			/// <param name="e"><see cref="MouseEventArgs"/></param>
			protected override void OnMouseUp(MouseEventArgs e)
			{
				if ((e.Button == MouseButtons.Right) && this.canColorChange)
				{
					// A right click on a panel with CanColorChange set opens the colour dialog for
					// the hovered box and edits that box in place. Only the custom colour panel
					// turns this on.
					ColorPickerDropDown colorPicker = this.parent as ColorPickerDropDown;

					// Get custom complex colors from color picker.
					IList<ComplexColor> customComplexColors = null;
					if (colorPicker != null)
					{
						customComplexColors = colorPicker.CustomComplexColors;
					}

					// Get simple color list from color picker.
					List<SimpleColor> simpleColors = null;
					ColorPickerDropDown colorPicker2 = this.parent as ColorPickerDropDown;
					if (colorPicker2 != null)
					{
						simpleColors = colorPicker2.simpleColors;
					}

					ColorDialog cd = new(ColorDialogType.Solid, new ComplexColor(new SimpleColor(this.colorPalette[this.nSelected])), customComplexColors, simpleColors);
					if (cd.ShowDialog() == DialogResult.OK)
					{
						// The edit is written into the palette array itself, then saved through
						// CustomColors under the key for the current colour depth.
						this.colorPalette[this.nSelected] = cd.ComplexColor.SimpleColor.ColorValue;
						var oldImage = this.BackgroundImage;
						this.BackgroundImage = this.CreateBitmap();
						oldImage?.Dispose();

						ColorPickerDropDown cp = this.Parent as ColorPickerDropDown;
						if (cp != null)
						{
							cp.CustomColors = this.colorPalette;
						}
					}

					cd.Dispose();
				}
				else if (this.allowSelection)
				{
					int i = 0;
					int bSize = this.distanceBetweenBox / 2;
					int cBox = this.distanceBetweenBox + this.colorBoxLength;
					Rectangle r = new(bSize, bSize, cBox, cBox);
					Point p = new(e.X, e.Y);
					for (int col = 0; col < this.maxCols; col++)
					{
						for (int row = 0; row < this.maxRows; row++)
						{
							// A click past the last palette entry in a partly filled final line
							// resets the selection to the first box.
							if (i >= this.colorPalette.Length)
							{
								this.selectedIdx = 0;
								this.Invalidate();
								return;
							}

							if (r.Contains(p))
							{
								this.selectedIdx = i;
								this.selectedPos = r.Location;
								SelectedColor = actColor;
								this.Invalidate();
								return;
							}

							r.X += cBox;
							++i;
						}

						r.Y += cBox;
						r.X = bSize;
					}
				}

				// After any mouse up, ColorChanged is raised for the hovered colour and then Click
				// runs, which the owning drop-down uses to apply the colour and close.
				if (this.nSelected >= 0)
				{
					this.OnColorChanged(new ColorChangedEventArgs(this.colorPalette[this.nSelected]));
				}

				OnClick(new EventArgs());
			}

			/// <summary>
			/// Picks up a new color
			/// </summary>
			/// <param name="e"><see cref="MouseEventArgs"/></param>
			protected override void OnMouseMove(MouseEventArgs e)
			{
				int i = 0;
				int bSize = this.distanceBetweenBox / 2;
				int cBox = this.distanceBetweenBox + this.colorBoxLength;
				Rectangle r = new(bSize, bSize, cBox, cBox);
				Point p = new(e.X, e.Y);
				for (int col = 0; col < this.maxCols; col++)
				{
					for (int row = 0; row < this.maxRows; row++)
					{
						this.selectedVisible = true;
						// Pointing past the last drawn box hides the hover frame.
						if (i >= this.colorPalette.Length)
						{
							this.selectedVisible = false;
							this.Invalidate();
							return;
						}

						if (r.Contains(p))
						{
							this.nSelected = i;
							if (this.selectPos != r.Location)
							{
								this.selectPos = r.Location;
								this.Invalidate();

								UpdateAutoTestInfo(this.nSelected);
							}

							return;
						}

						r.X += cBox;
						++i;
					}

					r.Y += cBox;
					r.X = bSize;
				}
			}

			/// <summary>
			/// On mouse leave
			/// </summary>
			/// <param name="e"><see cref="EventArgs"/></param>
			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				this.selectedVisible = false;
				this.Invalidate();
			}

			/// <summary>
			/// On layout
			/// </summary>
			/// <param name="e"><see cref="LayoutEventArgs"/></param>
			protected override void OnLayout(LayoutEventArgs e)
			{
				base.OnLayout(e);

				if (BackgroundImage != null)
				{
					Width = BackgroundImage.Width;
					Height = BackgroundImage.Height;
				}
			}

			/// <summary>
			/// Get current index of color
			/// </summary>
			/// <returns>Current index of color</returns>
			private int GetActColorIndex()
			{
				// An Empty ActColor means no colour is marked. HighlightenSelectedColor sets Empty
				// before marking one.
				if (this.actColor == Color.Empty)
				{
					return -1;
				}

				int idx = -1;
				for (int i = 0; i < this.colorPalette.Length; i++)
				{
					// The loop does not stop at the first hit, so if a colour appears more than
					// once, the dashed frame marks its last occurrence.
					if (this.colorPalette[i] == this.actColor)
					{
						idx = i;
					}
				}

				return idx;
			}

			/// <summary>
			/// Health method for color changed
			/// </summary>
			/// <param name="e"><see cref="ColorChangedEventArgs"/></param>
			private void OnColorChanged(ColorChangedEventArgs e)
			{
				if (ColorChanged != null)
				{
					ColorChanged(this, e);
				}
			}

			/// <summary>
			/// Create bitmap with color list
			/// </summary>
			/// <returns>The created color bitmap</returns>
			private Bitmap CreateBitmap()
			{
				int i = 0;
				// For example, with 8 boxes per line, box length 10 and spacing 6, the width is 8
				// × 16 + 6 = 134 and the height for 5 lines is 5 × 16 + 6 = 86. OnLayout later
				// sizes the panel to this bitmap.
				int iWidth = this.maxRows * (this.colorBoxLength + this.distanceBetweenBox) + this.distanceBetweenBox;
				int iHeight = this.maxCols * (this.colorBoxLength + this.distanceBetweenBox) + this.distanceBetweenBox;
				Width = iWidth;
				Height = iHeight;
				Bitmap bitmap = new(iWidth, iHeight);
				using Graphics graphics = Graphics.FromImage(bitmap);

				// Background
				using (var backBrush = new SolidBrush(BackColor))
				{
					graphics.FillRectangle(backBrush, 0, 0, iWidth, iHeight);
				}

				// Color boxes
				bitmapBoxes.Clear();
				// Both lists are rebuilt in step with the palette, one entry per drawn box.
				// Indices into bitmapBoxes and colorBoxes therefore match palette indices.
				colorBoxes.Clear();
				for (int col = 0; col < this.maxCols; col++)
				{
					for (int row = 0; row < this.maxRows; row++)
					{
						if (i >= this.colorPalette.Length)
						{
							return bitmap;
						}

						// Boxes start one spacing in from the edge and repeat every box length
						// plus spacing. For example, x is 6, 22, 38 and so on.
						int x = (row * this.colorBoxLength) + (row * this.distanceBetweenBox) + this.distanceBetweenBox;
						int y = (col * this.colorBoxLength) + (col * this.distanceBetweenBox) + this.distanceBetweenBox;

						this.DrawColorRect(graphics, x, y, this.colorPalette[i]);
						int bSize = this.distanceBetweenBox / 2;
						// The hit rectangle is shifted back by half the spacing. This puts its
						// origin where the mouse loops start their rectangles, so selectPos lines
						// up with the hover bitmap.
						Rectangle rect = new(x - bSize, y - bSize, this.colorBoxLength, this.colorBoxLength);
						bitmapBoxes.Add(rect);
						// The automation box is moved 3 pixels back from the hit rectangle, which
						// puts it on the painted box for the default spacing of 6. Its name is the
						// Color name, so identical colours give identical automation names.
						Rectangle newRect = new(rect.X + 3, rect.Y + 3, colorBoxLength, colorBoxLength);
						ColorBox colorBox = new(this, this.colorPalette[i].Name, newRect);
						colorBox.Location = newRect.Location;
						colorBoxes.Add(colorBox);
						++i;
					}
				}

				return bitmap;
			}

			/// <summary>
			/// Create an small image for selected index
			/// </summary>
			/// <returns>The small image of the selected color</returns>
			private Bitmap CreateSelectedBitmap()
			{
				// The hover bitmap is one box plus one spacing plus 1 pixel, so 17 × 17 for the
				// defaults. The frame is drawn at offset 1, so it surrounds the box drawn at a
				// 3-pixel offset inside the hit rectangle.
				Bitmap bitmap = new(colorBoxLength + distanceBetweenBox + 1, colorBoxLength + distanceBetweenBox + 1);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					using Pen pen = new(Color.Blue, 1);
					graphics.DrawRectangle(pen, distanceBetweenBox - 5, distanceBetweenBox - 5, colorBoxLength + 4, colorBoxLength + 4);
				}

				return bitmap;
			}

			/// <summary>
			/// Create color rectangle
			/// </summary>
			/// <param name="graphics"><see cref="Graphics"/></param>
			/// <param name="x">X coordinate</param>
			/// <param name="y">Y coordinate</param>
			/// <param name="color"><see cref="Color"/></param>
			private void DrawColorRect(Graphics graphics, int x, int y, Color color)
			{
				using SolidBrush brush = new(color);
				graphics.FillRectangle(brush, x, y, colorBoxLength, colorBoxLength);
				graphics.DrawRectangle(penBorder, x, y, colorBoxLength, colorBoxLength);
			}

			/// <summary>
			/// Update info about the panel for autotest
			/// </summary>
			/// <param name="colorIndex">Index of the color</param>
			private void UpdateAutoTestInfo(int colorIndex)
			{
				if ((colorPalette != null) && (colorIndex >= 0) && (colorIndex < colorPalette.Length))
				{
					var color = colorPalette[colorIndex];
					SetAutotestInfo($"ColorPanel#{color.R}; {color.G}; {color.B}");
				}
				else
				{
					SetAutotestInfo("ColorPanel");
				}
			}

			#endregion Methods
			#region IRawElementProviderFragmentRoot implementation

			/// <inheritdoc/>
			public IRawElementProviderFragmentRoot FragmentRoot => this;

			System.Windows.Rect IRawElementProviderFragment.BoundingRectangle
			{
				get
				{
					var rect = RectangleToScreen(Bounds);
					return new(rect.Left, rect.Top, rect.Width, rect.Height);
				}
			}

			IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
			{
				return ColorBoxes.Cast<IRawElementProviderSimple>().ToArray();
			}

			int[] IRawElementProviderFragment.GetRuntimeId()
			{
				return null;
			}

			IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
			{
				return direction switch
				{
					NavigateDirection.FirstChild => ColorBoxes[0],
					NavigateDirection.LastChild => ColorBoxes[ColorBoxes.Count - 1],
					_ => null
				};
			}

			void IRawElementProviderFragment.SetFocus()
			{
				// The focus request can arrive from an automation thread, so it is marshalled onto
				// the UI thread.
				Invoke(() =>
				{
					if (CanFocus)
					{
						Focus();
					}
				});
			}

			/// <summary>
			/// COM threading makes UI Automation calls arrive on the control's own thread.
			/// </summary>
			ProviderOptions IRawElementProviderSimple.ProviderOptions => ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading;

			object IRawElementProviderSimple.GetPatternProvider(int patternId)
			{
				if (patternId.Equals(TablePatternIdentifiers.Pattern.Id)
					|| patternId.Equals(GridPatternIdentifiers.Pattern.Id)
					|| patternId.Equals(SelectionPatternIdentifiers.Pattern.Id))
				{
					return this;
				}

				return null;
			}

			object IRawElementProviderSimple.GetPropertyValue(int propId)
			{
				if (propId == AutomationElementIdentifiers.NameProperty.Id
					|| propId == AutomationElementIdentifiers.AutomationIdProperty.Id)
				{
					// Name+AutomationID property (send for all requests).
					return Name;
				}
				else if (propId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				{
					// ControlType property
					return ControlType.Pane.Id;
				}
				else if (propId == AutomationElementIdentifiers.IsContentElementProperty.Id
					|| propId == AutomationElementIdentifiers.IsControlElementProperty.Id)
				{
					// All return true
					return true;
				}
				else
				{
					return null;
				}
			}

			IRawElementProviderSimple IRawElementProviderSimple.HostRawElementProvider
			{
				get
				{
					// This works only when the control in not in a disposed state.
					// This can happen when sombody right clicks on the element description before
					// the dropdown box is opened
					if (!IsDisposed)
					{
						return AutomationInteropProvider.HostProviderFromHandle(Handle);
					}

					return null;
				}
			}

			IRawElementProviderFragment IRawElementProviderFragmentRoot.ElementProviderFromPoint(double x, double y)
			{
				// The hit test converts the screen point to client coordinates and uses the same box
				// grid as the mouse handlers. It also updates nSelected, so a later Value read
				// returns that box.
				IRawElementProviderFragment result = GetColorbox(PointToClient(new Point((int)x, (int)y)));
				return result;
			}

			private ColorBox GetColorbox(Point mousePosition)
			{
				int iteration = 0;
				int boxWidth = distanceBetweenBox / 2;
				int colorBoxValues = distanceBetweenBox + colorBoxLength;

				Rectangle r1 = new(boxWidth, boxWidth, colorBoxValues, colorBoxValues);
				for (int col = 0; col < maxCols; col++)
				{
					for (int row = 0; row < maxRows && iteration < colorPalette.Length; row++, iteration++)
					{
						selectedVisible = true;

						if (r1.Contains(mousePosition))
						{
							nSelected = iteration;
							var item = colorBoxes[iteration];

							return item;
						}

						r1.X += colorBoxValues;
					}

					r1.Y += colorBoxValues;
					r1.X = boxWidth;
				}

				return null;
			}

			IRawElementProviderFragment IRawElementProviderFragmentRoot.GetFocus()
			{
				var result = GetColorbox(PointToClient(MousePosition));
				return result;
			}
			#endregion IRawElementProviderFragmentRoot implementation
		}
		#endregion ColorPanel

		#region ColorBox

		/// <summary>
		/// ColorBox
		/// </summary>
		internal class ColorBox : IRawElementProviderSimple, IRawElementProviderFragment
		{
			internal ColorPanel colorPanel;
			private string name = string.Empty;
			private Rectangle rect;
			private Point location = Point.Empty;

			public ColorBox(ColorPanel colorPanel, string name, Rectangle rect)
			{
				this.colorPanel = colorPanel;
				this.name = name;
				this.rect = rect;
			}

			public Rectangle Bounds
			{
				get { return new Rectangle(this.Location, this.Size); }
			}

			public Point Location
			{
				get
				{
					return this.location;
				}

				set
				{
					this.location = value;
				}
			}

			public string Name
			{
				get
				{
					return name;
				}

				set
				{
					if (name != value)
					{
						name = value;
					}
				}
			}

			public Size Size
			{
				get
				{
					return new Size(rect.Width, rect.Height);
				}
			}

			#region IRawElementProviderSimple Members
			object IRawElementProviderSimple.GetPatternProvider(int patternId)
			{
				// The box implements no pattern provider.
				return null;
			}

			object IRawElementProviderSimple.GetPropertyValue(int propertyId)
			{
				if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				{
					return ControlType.DataItem.Id;
				}
				else if (propertyId == AutomationElementIdentifiers.LocalizedControlTypeProperty.Id)
				{
					return ControlType.DataItem.LocalizedControlType;
				}
				else if (propertyId == AutomationElementIdentifiers.AutomationIdProperty.Id
					|| propertyId == AutomationElementIdentifiers.NameProperty.Id)
				{
					return Name;
				}
				else if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
				{
					return GetType().ToString();
				}
				else if (propertyId == AutomationElementIdentifiers.HasKeyboardFocusProperty.Id
						|| propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id
						|| propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
				{
					return true;
				}

				return null;
			}

			IRawElementProviderSimple IRawElementProviderSimple.HostRawElementProvider
			{
				get
				{
					return null;
				}
			}

			ProviderOptions IRawElementProviderSimple.ProviderOptions
			{
				get
				{
					return ProviderOptions.ServerSideProvider;
				}
			}
			#endregion

			#region IRawElementProviderFragment Members
			System.Windows.Rect IRawElementProviderFragment.BoundingRectangle
			{
				get
				{
					// Bounds are relative to the panel, so they are converted to screen
					// coordinates here.
					var rect = colorPanel.RectangleToScreen(Bounds);
					return new(rect.Left, rect.Top, rect.Width, rect.Height);
				}
			}

			public IRawElementProviderFragmentRoot FragmentRoot
			{
				get
				{
					return colorPanel;
				}
			}

			IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots()
			{
				return null;
			}

			int[] IRawElementProviderFragment.GetRuntimeId()
			{
				return null;
			}

			IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction)
			{
				// Siblings are taken by position in the panel's current ColorBoxes list. Because
				// CreateBitmap replaces the boxes, a box that is no longer listed has index -1 and
				// returns no previous sibling.
				var currentIndex = colorPanel.ColorBoxes.IndexOf(this);
				var nextIndex = currentIndex + 1;
				var previousIndex = currentIndex - 1;

				return direction switch
				{
					NavigateDirection.Parent => colorPanel,
					NavigateDirection.NextSibling => nextIndex < colorPanel.ColorBoxes.Count ? colorPanel.ColorBoxes[nextIndex] : null,
					NavigateDirection.PreviousSibling => previousIndex >= 0 ? colorPanel.ColorBoxes[previousIndex] : null,
					_ => null
				};
			}

			void IRawElementProviderFragment.SetFocus()
			{
				colorPanel.Focus();
			}
			#endregion
		}
		#endregion ColorBox

		#region AutomaticButton

		/// <summary>
		/// Automatic ColorBox
		/// </summary>
		internal sealed class AutomaticButton : System.Windows.Forms.Button
		{
			private bool mouseInBox;

			/// <summary>
			/// Initializes a new instance of the <see cref="AutomaticButton"/> class
			/// </summary>
			internal AutomaticButton()
			{
				SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.FixedHeight | ControlStyles.UserPaint, true);
				mouseInBox = false;
				Height = 30;
				Text = "Automatic";
			}

			/// <summary>
			/// Gets color of ColorBox
			/// </summary>
			public Color Color
			{
				get
				{
					return Color.Black;
				}
			}

			/// <summary>
			/// Control
			/// </summary>
			/// <param name="e"><see cref="PaintEventArgs"/></param>
			protected override void OnPaint(PaintEventArgs e)
			{
				// The highlight fill is drawn with alpha 100 while hovered and 40 otherwise.
				var bColor = Color.FromArgb(mouseInBox ? 100 : 40, Color.DarkBlue);
				var tColor = (mouseInBox) ? Color.White : Color.Black;

				// Background
				using (var brush = new SolidBrush(BackColor))
				{
					e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
				}

				// ColorBox
				using (var brush = new SolidBrush(bColor))
				{
					e.Graphics.FillRectangle(brush, 3, 3, Width - 6, Height - 6);
				}

				// Border color
				using (Pen pen = new(Color.Blue, 1))
				{
					e.Graphics.DrawRectangle(pen, 3, 3, Width - 7, Height - 7);
				}

				// Text
				var format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				using (var brush = new SolidBrush(tColor))
				{
					e.Graphics.DrawString(this.Text, Font, brush, ClientSize.Width / 2, ClientSize.Height / 2, format);
				}

				// Color sample
				int sample_width = 10;
				// The sample square is centred vertically at the left edge. For a height of 30 it
				// sits at (10, 10).
				int pos = (Height / 2) - (sample_width / 2);
				using (var brush = new SolidBrush(Color.Black))
				{
					e.Graphics.FillRectangle(brush, pos, pos, sample_width, sample_width);
				}
				using (Pen pen = new(Color.Gray, 1))
				{
					e.Graphics.DrawRectangle(pen, pos, pos, sample_width, sample_width);
				}
			}

			/// <summary>
			/// For Mouse enter method
			/// </summary>
			/// <param name="e"><see cref="EventArgs"/></param>
			protected override void OnMouseEnter(EventArgs e)
			{
				mouseInBox = true;
				Invalidate();
			}

			/// <summary>
			/// For Mouse leave method
			/// </summary>
			/// <param name="e"><see cref="EventArgs"/></param>
			protected override void OnMouseLeave(EventArgs e)
			{
				mouseInBox = false;
				Invalidate();
			}
		}
		#endregion AutomaticButton

		#region MoreColorsButton

		/// <summary>
		/// For standalone color
		/// </summary>
		internal sealed class MoreColorsButton : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button
		{
			private bool mouseInBox;
			private bool isClick;

			/// <summary>
			/// Initializes a new instance of the <see cref="MoreColorsButton"/> class
			/// </summary>
			internal MoreColorsButton()
			{
				SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.FixedHeight | ControlStyles.UserPaint, true);
				mouseInBox = false;
				isClick = false;
				Height = 30;
				ResourceManager resourceMan = new(typeof(ColorPickerDropDown));
				if (resourceMan != null)
				{
					Text = resourceMan.GetString("MoreColors");
				}

				SetAutotestId("28BEE4BC-E6A4-452c-BB1E-4F98E91AA37C");
			}

			/// <summary>
			/// Control
			/// </summary>
			/// <param name="e"><see cref="PaintEventArgs"/></param>
			protected override void OnPaint(PaintEventArgs e)
			{
				// The fill is stronger while pressed. It is drawn only while the mouse is over the
				// button.
				var bColor = Color.FromArgb(isClick ? 100 : 40, Color.DarkBlue);
				var tColor = (isClick) ? Color.White : Color.Black;

				// Background
				using (var brush = new SolidBrush(BackColor))
				{
					e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
				}

				if (mouseInBox)
				{
					// ColorBox
					using (var brush = new SolidBrush(bColor))
					{
						e.Graphics.FillRectangle(brush, 3, 3, Width - 6, Height - 6);
					}

					// Border color
					using (Pen pen = new(Color.Blue, 1))
					{
						e.Graphics.DrawRectangle(pen, 3, 3, Width - 7, Height - 7);
					}
				}

				// Text
				var format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				using (var brush = new SolidBrush(tColor))
				{
					e.Graphics.DrawString(this.Text, Font, brush, ClientSize.Width / 2, ClientSize.Height / 2, format);
				}
			}

			/// <summary>
			/// On mouse down
			/// </summary>
			/// <param name="e"><see cref="EventArgs"/></param>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				isClick = true;
				Invalidate();
				base.OnMouseDown(e);
			}

			/// <summary>
			/// On mouse up
			/// </summary>
			/// <param name="e"><see cref="EventArgs"/></param>
			protected override void OnMouseUp(MouseEventArgs e)
			{
				isClick = false;
				Invalidate();
				base.OnMouseUp(e);
			}

			/// <summary>
			/// For Mouse enter method
			/// </summary>
			/// <param name="e"><see cref="EventArgs"/></param>
			protected override void OnMouseEnter(EventArgs e)
			{
				mouseInBox = true;
				Invalidate();
				base.OnMouseEnter(e);
			}

			/// <summary>
			/// For Mouse leave method
			/// </summary>
			/// <param name="e"><see cref="EventArgs"/></param>
			protected override void OnMouseLeave(EventArgs e)
			{
				mouseInBox = false;
				Invalidate();
				base.OnMouseLeave(e);
			}
		}

		#endregion MoreColorsButton
	}
}
