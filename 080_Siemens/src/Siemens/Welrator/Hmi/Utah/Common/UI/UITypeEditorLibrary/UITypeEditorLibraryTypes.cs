/*
 * Declares the color change delegates and the enums for color dialog type, color set, sort order
 * and GraphicsQuantityType.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);

    /// <summary>
    /// Each enum in this file starts at zero, so unset values read as Solid, System, Name and Low.
    /// </summary>
    public enum ColorDialogType
    {
        Solid = 0,
        Transparent = 1,
        Gradient = 2,
    }

    public enum ColorSet
    {
        System = 0,
        Web = 1,
        Custom = 2,
    }

    public enum ColorSortOrder
    {
        Name = 0,
        Brightness = 1,
        Hue = 2,
        Saturation = 3,
        Distance = 4,
        Unsorted = 5,
    }

    public delegate void ComplexColorChangedEventHandler(object sender, ComplexColorChangedEventArgs e);

    public delegate void GradientColorChangedEventHandler(object sender, GradientColorChangedEventArgs e);

    public enum GraphicsQuantityType
    {
        Low = 0,
        Medium = 1,
        High = 2,
        Fast = 3,
    }
}
