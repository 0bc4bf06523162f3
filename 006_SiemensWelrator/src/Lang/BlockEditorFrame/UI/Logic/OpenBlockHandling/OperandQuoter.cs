/*
 * Adds double quotes to operand segments that need them. The text is first split into tokens. A
 * quote character toggles quoted mode and is dropped. Outside quotes, each structural character ([
 * ] , . #) becomes its own token. All other characters collect into value tokens. A
 * QuotingTokenVisitor then rebuilds the text. For example, Motor Data.speed becomes ValueToken
 * "Motor Data", StructuralToken ".", ValueToken "speed", and is rebuilt as "Motor Data".speed.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class OperandQuoter
    {
        #region static members
        private static readonly TokenHelper s_TokenHelper = new TokenHelper();
        #endregion

        #region API
        public string Quote(string operandText)
        {
            if (operandText == null) throw new ArgumentNullException("operandText");
            var visitor = new QuotingTokenVisitor();

            var tokens = GetTokens(operandText);
            tokens.ForEach(x => x.Accept(visitor));

            return visitor.Text;
        }
        #endregion

        private static IEnumerable<Token> GetTokens(string operandText)
        {
            var tokens = new List<Token>();

            var isQuoted = false;
            var pendingText = string.Empty;

            foreach (var operandChar in operandText)
            {
                // The quote check comes first, so a quote character always toggles quoted mode and
                // is never treated as structural or as part of a value.
                if (TryConsumeQuotingChar(operandChar, ref isQuoted, tokens,  ref pendingText))
                {
                    continue;
                }

                if (TryConsumeStructuralTokenChar(operandChar, isQuoted, tokens, ref pendingText))
                {
                    continue;
                }

                ConsumeValueChar(operandChar, ref pendingText);
            }

            // This flushes the text left after the last character. If a quote was left open, that
            // text becomes a QuotedValueToken.
            AddPendingValueToken(tokens, isQuoted, ref pendingText);

            return tokens;
        }

        private static bool TryConsumeQuotingChar(char operandChar, ref bool isQuoted, ICollection<Token> tokens, ref string pendingText)
        {
            if (!s_TokenHelper.IsQuotingChar(operandChar))
            {
                return false;
            }

            // Pending text is flushed before the toggle, so text before the quote keeps the
            // quotedness it was read under.
            AddPendingValueToken(tokens, isQuoted, ref pendingText);
            isQuoted = !isQuoted;
            return true;
        }

        private static bool TryConsumeStructuralTokenChar(char operandChar, bool isQuoted, ICollection<Token> tokens, ref string pendingText)
        {
            // Inside quotes, structural characters stay part of the value, so "a.b" yields a
            // single quoted token a.b.
            if (isQuoted) 
                return false;

            if (!s_TokenHelper.IsStructuralChar(operandChar)) 
                return false;

            // false is passed because this point is reached only outside quotes.
            AddPendingValueToken(tokens, false, ref pendingText);
            tokens.Add(new StructuralToken(operandChar));
            return true;
        }

        private static void ConsumeValueChar(char operandChar, ref string pendingText)
        {
            pendingText += operandChar;
        }

        private static void AddPendingValueToken(ICollection<Token> tokens, bool isQuoted, ref string pendingText)
        {
            // Empty pending text yields no token. As a result, adjacent structural characters
            // produce no empty value between them, and "" produces no output.
            if (pendingText.Length == 0)
            {
                return;
            }

            var text = pendingText;
            pendingText = string.Empty;
            Token token = isQuoted ? (Token) new QuotedValueToken(text) : new ValueToken(text);

            tokens.Add(token);
        }
    }
}
