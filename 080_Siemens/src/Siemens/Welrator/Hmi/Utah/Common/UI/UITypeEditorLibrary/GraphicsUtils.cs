using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
/// <summary>
/// Sets a Graphics object's interpolation, compositing, smoothing and pixel offset options from one
/// of four presets, defaulting to Medium. Presets range from HighSpeed settings to bicubic,
/// anti-aliased output. Only Fast sets CompositingMode, so the other presets leave whatever mode
/// the Graphics already had. An undefined enum value throws ArgumentOutOfRangeException before
/// anything is changed.
/// </summary>
internal static class GraphicsUtils
{
    public static void SetGraphicsQuantity(this Graphics g, GraphicsQuantityType graphicsQuantity = GraphicsQuantityType.Medium)
    {
        switch (graphicsQuantity)
        {
            case GraphicsQuantityType.Low:
                g.InterpolationMode = InterpolationMode.Low;
                g.CompositingQuality = CompositingQuality.HighSpeed;
                g.SmoothingMode = SmoothingMode.HighSpeed;
                g.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                break;
            case GraphicsQuantityType.Medium:
                g.InterpolationMode = InterpolationMode.Default;
                g.CompositingQuality = CompositingQuality.Default;
                g.SmoothingMode = SmoothingMode.Default;
                g.PixelOffsetMode = PixelOffsetMode.Default;
                break;
            // This is the slowest preset, using bicubic scaling, anti-aliased edges and half-pixel
            // offset for the smoothest output.
            case GraphicsQuantityType.High:
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.CompositingQuality = CompositingQuality.AssumeLinear;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                break;
            // Smoothing and pixel offset are switched off, and SourceOver keeps alpha blending on,
            // in case an earlier caller set SourceCopy.
            case GraphicsQuantityType.Fast:
                g.InterpolationMode = InterpolationMode.Default;
                g.CompositingQuality = CompositingQuality.HighSpeed;
                g.SmoothingMode = SmoothingMode.None;
                g.PixelOffsetMode = PixelOffsetMode.None;
                g.CompositingMode = CompositingMode.SourceOver;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(graphicsQuantity), graphicsQuantity, "Enum GraphicsQuantity must be low,default or high");
        }
    }
}
