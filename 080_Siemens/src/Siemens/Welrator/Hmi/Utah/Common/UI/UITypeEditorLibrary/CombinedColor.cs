using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
  /// <summary>
  /// Object to combine the representation of a color including alpha values and hsl
  /// </summary>
  public class CombinedColor : INotifyPropertyChanged
  {
    #region fields

    /// <summary>
    /// Every field caches one view of the same color. Each setter recomputes the others from the
    /// value it received and writes the fields directly, so no other setter runs and only the
    /// setter's own name is announced.
    /// </summary>
    private Color color;
    private string hex;
    private Hsl hsl;
    private byte alpha;
    private int alphaPercent;
    private int red;
    private int green;
    private int blue;
    private float hue;
    private float saturation;
    private float lightless;

    /// <summary>
    /// Property name collection
    /// </summary>
    private string[] propertyNames;

    #endregion fields

    #region properties

    /// <summary>
    /// The color of pallete
    /// </summary>
    public Color Color
    {
      get { return color; }
      set
      {
        // Color equality also compares name and kind. A named color and an unnamed one with the
        // same ARGB therefore count as a change.
        if (SetField(ref color, value))
        {
          hex = ColorUtils.RgbToHex(color);
          hsl = ColorUtils.RgbToHsl(color);
          red = color.R;
          green = color.G;
          blue = color.B;
          alpha = color.A;
          // Convert.ToInt32 rounds half to even. Alpha 128 gives 50.2, which becomes 50, and alpha
          // 255 gives 100.
          alphaPercent = Convert.ToInt32(Convert.ToInt32(((float)alpha / (float)255) * 100));
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          // ColorHasChanged has already fired by this point. Red, Hex and the other derived
          // properties changed without notifications of their own.
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The alpha value of a color of pallete
    /// </summary>
    public byte Alpha
    {
      get { return alpha; }
      set
      {
        if (SetField(ref alpha, value))
        {
          // Uses the cached red, green and blue, so only the alpha part changes.
          color = Color.FromArgb(alpha, red, green, blue);
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          hex = ColorUtils.RgbToHex(color);
          hsl = ColorUtils.RgbToHsl(color);
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The alpha value in percent of a color of pallete
    /// </summary>
    public int AlphaPercent
    {
      get { return alphaPercent; }
      set
      {
        int newValue = value < 0 ? 0 : value > 100 ? 100 : value;

        if (SetField(ref alphaPercent, newValue))
        {
          // Example: 50 percent gives 127.5, which rounds to even as 128. A value outside 0..100
          // is clamped to that range before the comparison, like the channel setters.
          alpha = Convert.ToByte((float)alphaPercent / 100f * (float)255);
          color = Color.FromArgb(alpha, red, green, blue);
          hex = ColorUtils.RgbToHex(color);
          hsl = ColorUtils.RgbToHsl(color);
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The red value of a color of pallete
    /// </summary>
    public int Red
    {
      get { return red; }
      set
      {
        // Clamped to 0..255 before the comparison. Setting 300 when red is already 255 changes
        // nothing and raises no events.
        int newValue = value < 0 ? 0 : value > 255 ? 255 : value;

        if (SetField(ref red, newValue))
        {
          color = Color.FromArgb(alpha, red, green, blue);
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          hex = ColorUtils.RgbToHex(color);
          hsl = ColorUtils.RgbToHsl(color);
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The green value of a color of pallete
    /// </summary>
    public int Green
    {
      get { return green; }
      set
      {
        int newValue = value < 0 ? 0 : value > 255 ? 255 : value;

        if (SetField(ref green, newValue))
        {
          color = Color.FromArgb(alpha, red, green, blue);
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          hex = ColorUtils.RgbToHex(color);
          hsl = ColorUtils.RgbToHsl(color);
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The blue value of a color of pallete
    /// </summary>
    public int Blue
    {
      get { return blue; }
      set
      {
        int newValue = value < 0 ? 0 : value > 255 ? 255 : value;

        if (SetField(ref blue, newValue))
        {
          color = Color.FromArgb(alpha, red, green, blue);
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          hex = ColorUtils.RgbToHex(color);
          hsl = ColorUtils.RgbToHsl(color);
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The hsl value of a color of pallete
    /// </summary>
    public Hsl Hsl
    {
      get { return hsl; }
      set
      {
        if (SetField(ref hsl, value))
        {
          // Keeps the current alpha.
          color = ColorUtils.HslToRgb(new Hsl(hsl.Hue, hsl.Saturation, hsl.Lightness), alpha);
          hex = ColorUtils.RgbToHex(color);
          red = color.R;
          green = color.G;
          blue = color.B;
          alpha = color.A;
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The hue value of a color of pallete
    /// </summary>
    public float Hue
    {
      get { return hue; }
      set
      {
        if (SetField(ref hue, value))
        {
          // Writes into the cached hsl instead of creating a new one.
          hsl.Hue = hue;
          Color prevColor = ColorUtils.HslToRgb(new Hsl(hsl.Hue, hsl.Saturation, hsl.Lightness), alpha);
          hex = ColorUtils.RgbToHex(prevColor);
          red = prevColor.R;
          green = prevColor.G;
          blue = prevColor.B;
          alpha = prevColor.A;
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          if (!ColorUtils.ARGBEquals(prevColor, color))
          {
            // color and ColorHasChanged change only when the ARGB value differs. A hue step too
            // small to change any byte still raises PropertyChanged.
            color = prevColor;
            OnColorChanged(prevColor);
          }
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The saturation value of a color of pallete
    /// </summary>
    public float Saturation
    {
      get { return saturation; }
      set
      {
        if (SetField(ref saturation, value))
        {
          hsl.Saturation = saturation;
          // Unlike Hue, this setter raises ColorHasChanged even when the resulting ARGB is
          // unchanged.
          color = ColorUtils.HslToRgb(new Hsl(hsl.Hue, hsl.Saturation, hsl.Lightness), alpha);
          hex = ColorUtils.RgbToHex(color);
          red = color.R;
          green = color.G;
          blue = color.B;
          alpha = color.A;
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          hue = hsl.Hue;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The lightness value of a color of pallete
    /// </summary>
    public float Lightness
    {
      get { return lightless; }
      set
      {
        if (SetField(ref lightless, value))
        {
          hsl.Lightness = lightless;
          color = ColorUtils.HslToRgb(new Hsl(hsl.Hue, hsl.Saturation, hsl.Lightness), alpha);
          hex = ColorUtils.RgbToHex(color);
          red = color.R;
          green = color.G;
          blue = color.B;
          alpha = color.A;
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The hex value of a color of pallete
    /// </summary>
    public string Hex
    {
      get { return hex; }
      set
      {
        // The string is stored exactly as given, not in RgbToHex form. Any other setter later
        // replaces it with that form.
        if (SetField(ref hex, value))
        {
          color = ColorUtils.HexToRgb(hex);
          hsl = ColorUtils.RgbToHsl(color);
          red = color.R;
          green = color.G;
          blue = color.B;
          alpha = color.A;
          alphaPercent = Convert.ToInt32((float)alpha / (float)255 * 100);
          hue = hsl.Hue;
          saturation = hsl.Saturation;
          lightless = hsl.Lightness;
          // events
          OnColorChanged(color);
          OnPropertyChanged();
        }
      }
    }

    #endregion properties

    #region events

    /// <summary>
    /// This event is raised when the propery has changed
    /// </summary>
    [Category("Property Changed")]
    [Description("This event is raised when the property has changed")]
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// This event is raised when the color has changed
    /// </summary>
    [Category("Property Changed")]
    [Description("This event is raised when the color has changed")]
    public event ColorChangedEventHandler ColorHasChanged;

    #endregion events

    #region constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public CombinedColor()
    {
      InitializePropertyNameCollection();
      // Fields are assigned directly, so construction raises no events. hex stays null and the
      // channels stay 0 until a setter runs.
      color = Color.Empty;
      hsl = ColorUtils.RgbToHsl(Color.Empty);
    }

    #endregion constructors

    /// <summary>
    /// Raise of the ColorChangedEvent
    /// </summary>
    /// <param name="changedColor">changed <see cref="Color"/></param>
    private void OnColorChanged(Color changedColor)
    {
      ColorChangedEventArgs args = new ColorChangedEventArgs(changedColor);
      ColorHasChanged?.Invoke(this, args);
    }

    /// <summary>
    /// Raise PropertyChangedEvent
    /// </summary>
    /// <param name="propertyName">Property name of a <see cref="CombinedColor"/></param>
    [Description("This event is raised when the property has changed")]
    [Category("Property Changed")]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Replace a value in the <see cref="CombinedColor"/>
    /// </summary>
    /// <typeparam name="T">Type of values in a <see cref="CombinedColor"/></typeparam>
    /// <param name="field">The field to replace</param>
    /// <param name="value">The value to replace in</param>
    protected bool SetField<T>(ref T field, T value)
    {
      // Only compares and stores. Callers update the dependent fields first and then raise the
      // events.
      if (EqualityComparer<T>.Default.Equals(field, value)) return false;
      field = value;
      return true;
    }

    /// <summary>
    /// Feel the <see cref="propertyNames"/> collection
    /// </summary>
    private void InitializePropertyNameCollection()
    {
      // GetType returns the runtime type, so a derived class contributes its own public properties
      // as well.
      PropertyInfo[] propertyInfo = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
      this.propertyNames = new string[propertyInfo.Length];

      for (var i = 0; i < propertyInfo.Length; i++)
        propertyNames[i] = propertyInfo[i].Name;
    }
  }
}
