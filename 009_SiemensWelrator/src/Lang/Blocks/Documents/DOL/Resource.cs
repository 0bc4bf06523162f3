using System.Globalization;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Represents a resource with a text and a explicit mapped culture. 
    /// </summary>
    internal class Resource
    {
        /// <summary>
        /// Culture of the text.
        /// </summary>
        internal CultureInfo Culture { get; }

        internal string Text { get; }

        internal Resource(CultureInfo culture, string text)
        {
            Culture = culture;
            Text = text;
        }
    }
}
