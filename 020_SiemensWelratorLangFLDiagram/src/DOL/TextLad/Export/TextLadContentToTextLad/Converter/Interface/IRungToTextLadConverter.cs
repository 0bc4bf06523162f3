using System;
using System.Xml.XPath;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Interface
{
    /// <summary>
    /// Last step: rungs become text; returns false when conversion fails.
    /// </summary>
    internal interface IRungToTextLadConverter
    {
        /// <summary>
        /// Converts the rungs data into a TextLad string.
        /// </summary>
        bool TryConvertRungsToTextLad(out string textLad);
    }
}
