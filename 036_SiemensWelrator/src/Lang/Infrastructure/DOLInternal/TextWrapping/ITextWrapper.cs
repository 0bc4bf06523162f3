using System.Drawing;
namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.TextWrapping;

/// <summary>
/// This interface declares a text wrapping.
/// </summary>
public interface ITextWrapper
{
    /// <summary>
    /// Wrap the given text inside a single paragraph.
    /// </summary>
    /// <param name="text">Text to wrap.</param>
    /// <param name="font">Font to use for wrapping.</param>
    /// <param name="maximumWidth">Maximum width of given text.</param>
    /// <param name="stringFormat">String Format to use for text measurements.</param>
    /// <param name="wrappedSize">The actual size that is needed to draw the wrapped text.</param>
    /// <returns>The wrapped string.</returns>
    public WrappedText Wrap(string text, Font font, float maximumWidth, StringFormat stringFormat, out SizeF wrappedSize);
}
