using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

/// <summary>
/// Color Utility, convert between Color type
/// </summary>
public static class ColorUtils
{
    /// <summary>
    /// Convert Color value into Hex
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static string RgbToHex(Color color)
    {
        // Opaque colors get the six-digit #RRGGBB form; any other alpha puts alpha first as
        // #AARRGGBB, e.g. half-transparent red gives #80FF0000.
        if (color.A != 255)
        {
            return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
        }
        return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
    }

    /// <summary>
    /// Convert ARGB value into Hex 
    /// </summary>
    /// <param name="alpha"></param>
    /// <param name="red"></param>
    /// <param name="green"></param>
    /// <param name="blue"></param>
    /// <returns></returns>
    public static string RgbToHex(int alpha, int red, int green, int blue)
    {
        // Color.FromArgb throws ArgumentException if any component lies outside 0 to 255.
        return RgbToHex(Color.FromArgb(alpha, red, green, blue));
    }

    /// <summary>
    /// Convert Color value into Hue Saturation Lightness Color instance
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static Hsl RgbToHsl(Color color)
    {
        // GetHue returns 0 to 360 degrees, while saturation and brightness come back as 0 to 1 and
        // are scaled here to 0 to 100 to match what HslToRgb expects.
        Hsl hsl = new Hsl(0f, 0f, 0f) { Hue = color.GetHue(), Saturation = (color.GetSaturation() * 100), Lightness = (color.GetBrightness() * 100) };
        return hsl;
    }

    /// <summary>
    /// Convert HSL into Color 
    /// </summary>
    /// <param name="hsl"></param>
    /// <param name="alpha"></param>
    /// <returns></returns>
    public static Color HslToRgb(Hsl hsl, byte alpha = 255)
    {
        float hue = hsl.Hue;
        float saturation = hsl.Saturation / 100f;
        float lightness = hsl.Lightness / 100f;
        // Chroma is (1 - |2L - 1|) * S; for example, L = 0.5 and S = 1 give chroma 1, the fully
        // saturated color.
        float chroma = (1f - Math.Abs(2f * lightness - 1f)) * saturation;
        // The second-largest component rises and falls within each 60-degree sector; at hue 30 it
        // is chroma * 0.5.
        float secondary = chroma * (1f - Math.Abs(hue / 60f % 2f - 1f));
        // This offset lifts all three components so that their midpoint equals the lightness.
        float match = lightness - chroma / 2f;
        double r;
        double g;
        double b;
        if (0.0 <= hue && hue < 60.0)
        {
            r = chroma;
            g = secondary;
            b = 0.0;
        }
        else if (60.0 <= hue && hue < 120.0)
        {
            r = secondary;
            g = chroma;
            b = 0.0;
        }
        else if (120.0 <= hue && hue < 180.0)
        {
            r = 0.0;
            g = chroma;
            b = secondary;
        }
        else if (180.0 <= hue && hue < 240.0)
        {
            r = 0.0;
            g = secondary;
            b = chroma;
        }
        else if (240.0 <= hue && hue < 300.0)
        {
            r = secondary;
            g = 0.0;
            b = chroma;
        }
        else
        {
            r = chroma;
            g = 0.0;
            b = secondary;
        }
        // The cast truncates rather than rounds, so a round trip through RgbToHsl can come back
        // one step lower per channel.
        int red = (int)((r + (double)match) * 255);
        int green = (int)((g + (double)match) * 255);
        int blue = (int)((b + (double)match) * 255);

        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Convert Hex into Color 
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public static Color HexToRgb(string hex)
    {
        // Any text without a leading '#' gives the default Color, which is empty with A = 0,
        // instead of throwing.
        if (!hex.StartsWith("#"))
        {
            return new Color();
        }

        var length = hex.Length;
        // Only lengths 7 to 9 are passed on, covering #RRGGBB and #AARRGGBB; a three-digit
        // shorthand such as #FFF gives the default Color.
        if (length is >= 7 and <= 9)
        {
            return ColorTranslator.FromHtml(hex);
        }

        return new Color();
    }

    /// <summary>
    /// Unlike Color equality, this compares only the channel values, so a named color and an
    /// ARGB-built color with the same channels count as equal.
    /// </summary>
    public static bool ARGBEquals(this Color src, Color dst)
    {
        return src.A == dst.A && src.R == dst.R && src.G == dst.G && src.B == dst.B;
    }
}
