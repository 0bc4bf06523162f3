using System;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;

namespace Siemens.Welrator.Lang.FLD.TextLad.DOL.Parser
{
    /// <summary>
    /// Creates the parser of the text form of LAD networks for the parts (instructions) the part
    /// info knows.
    /// </summary>
    internal class ParserFactory
    {
        private readonly ITextLadPartInfo m_TextLadPartInfo;

        public ParserFactory(ITextLadPartInfo textLadPartInfo)
        {
            if (textLadPartInfo == null)
            {
                throw new ArgumentNullException(nameof(textLadPartInfo));
            }
            m_TextLadPartInfo = textLadPartInfo;
        }

        public ITextLadParser CreateTextLadParser()
        {
            return new TextLadParser(m_TextLadPartInfo);
        }
    }
}
