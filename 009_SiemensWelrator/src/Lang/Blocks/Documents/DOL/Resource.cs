using System.Globalization;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Represents a resource with a text and a explicit mapped culture. 
    /// </summary>
    internal class Resource : IResource
    {
        /// <summary>
        /// Culture of the text.
        /// </summary>
        public CultureInfo Culture { get; set; }

        public string Text { get; set; }

        /// <summary>A resource whose culture and text are set later.</summary>
        internal Resource()
        {
        }

        internal Resource(CultureInfo culture, string text)
        {
            Culture = culture;
            Text = text;
        }
    }
}
