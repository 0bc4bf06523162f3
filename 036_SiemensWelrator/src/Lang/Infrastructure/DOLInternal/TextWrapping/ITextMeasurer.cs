using System.Drawing;
namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.TextWrapping;

/// <summary>
/// This interface measures the actual size of a string for a given font and string format.
/// </summary>
public interface ITextMeasurer
{
    /// <summary>
    /// Measures string.
    /// </summary>
    /// <param name="text">Text to measure.</param>
    /// <param name="font">Font to use during measure.</param>
    /// <param name="stringFormat">String format to use during measure.</param>
    /// <returns>SizeF of measured string.</returns>
    public SizeF Measure(string text, Font font, StringFormat stringFormat);
}
