/*
 * Rebuilds operand text while visiting tokens in their original order. Structural tokens are
 * copied as they are. Quoted values are always wrapped in quotes again. Plain values are quoted
 * only if they contain a character other than an ASCII letter, digit or underscore.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class QuotingTokenVisitor : TokenVisitor
    {
        #region static memvars
        /// <summary>
        /// Any single character outside this class triggers quoting. Motor1 stays bare, while
        /// Motor-1, "a b" or a non-ASCII letter is quoted.
        /// </summary>
        private static readonly Regex s_ContainsSpecialCharactersRegex = new Regex(@"[^a-zA-Z_0-9]");
        #endregion

        private readonly StringBuilder m_TextBuilder = new StringBuilder();

        #region API
        public string Text
        {
            get { return m_TextBuilder.ToString(); }
        }

        public override void Visit(StructuralToken dotToken)
        {
            m_TextBuilder.Append(dotToken.Text);
        }

        public override void Visit(QuotedValueToken quotedValueToken)
        {
            AppendTokenText(quotedValueToken.Text, withQuotes: true);
        }

        public override void Visit(ValueToken valueToken)
        {
            var tokenText = valueToken.Text;
            var needsQuotes = NeedsQuotes(tokenText);
            AppendTokenText(tokenText, needsQuotes);
        }
        #endregion

        private void AppendTokenText(string tokenText, bool withQuotes)
        {
            if (withQuotes)
            {
                // Token text never holds a quote character, because OperandQuoter consumes every
                // quote while tokenizing, so no escaping is needed.
                m_TextBuilder.AppendFormat("\"{0}\"", tokenText);
            }
            else
            {
                m_TextBuilder.Append(tokenText);
            }
        }

        private static bool NeedsQuotes(string text)
        {
            return s_ContainsSpecialCharactersRegex.IsMatch(text);
        }
    }
}
