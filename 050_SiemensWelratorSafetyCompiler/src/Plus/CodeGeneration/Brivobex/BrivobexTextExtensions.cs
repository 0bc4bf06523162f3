using System.Text;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Text helpers of the BRIVOBEX code generation: finding an operand as a whole operand in a statement's text
    /// (the operand scanner), and stripping the comments from generated text before it is written into a block
    /// (the block writer's logic support).
    /// </summary>
    internal static class BrivobexTextExtensions
    {
        /// <summary>
        /// The regex that finds the operand text as a whole operand: not inside a longer identifier, so neither
        /// preceded nor followed by a letter, digit, underscore or quote that would continue it.
        /// </summary>
        public static Regex GetOperandOccurenceRegex(this string operandText)
        {
            return new Regex(@"(?<![\w""#.])" + Regex.Escape(operandText) + @"(?![\w""])", RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Whether the operand text found at the index of the text stands there as a whole operand (the regex of
        /// <see cref="GetOperandOccurenceRegex"/> matches right there).
        /// </summary>
        public static bool CheckOperandOccurence(this string text, Regex operandRegex, string operandText, int index)
        {
            if (index < 0 || index + operandText.Length > text.Length)
            {
                return false;
            }
            Match match = operandRegex.Match(text, index);
            return match.Success && match.Index == index && match.Length == operandText.Length;
        }

        /// <summary>
        /// The text without its comments: line comments (// to the end of the line) and block comments ((* *) and
        /// /* */); text inside string literals ('...' and "...") is kept as it is. The line ends stay.
        /// </summary>
        public static string RemoveAllComments(this string text)
        {
            var result = new StringBuilder(text.Length);
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                char next = i + 1 < text.Length ? text[i + 1] : '\0';
                if (c == '\'' || c == '"')
                {
                    int end = text.IndexOf(c, i + 1);
                    end = end < 0 ? text.Length : end + 1;
                    result.Append(text, i, end - i);
                    i = end;
                }
                else if (c == '/' && next == '/')
                {
                    int end = text.IndexOf('\n', i);
                    i = end < 0 ? text.Length : end;
                }
                else if ((c == '(' && next == '*') || (c == '/' && next == '*'))
                {
                    string close = c == '(' ? "*)" : "*/";
                    int end = text.IndexOf(close, i + 2, System.StringComparison.Ordinal);
                    i = end < 0 ? text.Length : end + 2;
                }
                else
                {
                    result.Append(c);
                    i++;
                }
            }
            return result.ToString();
        }
    }
}
