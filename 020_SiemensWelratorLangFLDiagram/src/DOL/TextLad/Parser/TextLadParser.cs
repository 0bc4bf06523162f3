using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;

namespace Siemens.Welrator.Lang.FLD.TextLad.DOL.Parser
{
    /// <summary>
    /// The parser of the text form of LAD networks, made by <see cref="ParserFactory"/>.
    /// </summary>
    internal class TextLadParser : ITextLadParser
    {
        public TextLadParser(ITextLadPartInfo textLadPartInfo)
        {
            TextLadPartInfo = textLadPartInfo;
        }

        public ITextLadPartInfo TextLadPartInfo { get; }
    }
}
