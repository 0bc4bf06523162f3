/*
 * Static helpers for dotted symbolic paths whose parts may be wrapped in double quotes. Tokenize
 * splits a path into segments at unquoted dots and drops the quote characters.
 * GetAdjustedOperandStringFromScadaString takes only operands that contain a doubled quote. It
 * collapses each run of quotes around a name into a single quote and keeps the dots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal static class ContainingBlock
    {
        private const char c_EscapeChar = '\"';
        private const char c_SplitChar = '.';        
        private const char c_nullChar = '\0';
        private const string c_dblQuote = "\"\"";

        /// <summary>
        /// Trace for "data.block".x: the quote toggles quoted mode on, the dot inside the quotes is
        /// kept, and the closing quote toggles it off. The result is ["data.block", "x"]. An empty
        /// input gives one empty token, and a leading dot gives an empty first token. A null input
        /// throws when the loop starts.
        /// </summary>
        public static string[] Tokenize(string containingBlockString)
        {
            bool isMemberOfSymStr = false;            
            StringBuilder currentToken = new StringBuilder();
            List<StringBuilder> collectedTokens = new List<StringBuilder>(){currentToken};

            foreach (var symbolicChar in containingBlockString)
            {
                //check if inside quotes. e.g."data_block_1"                
                if (symbolicChar == c_EscapeChar)
                {
                    // Quote characters only switch the mode and never reach a token. An unbalanced
                    // quote keeps every later dot inside the current token.
                    isMemberOfSymStr = !isMemberOfSymStr;
                    continue;
                }

                //Check if it gets new variable name               
                if (symbolicChar == c_SplitChar && !isMemberOfSymStr)
                {
                    currentToken = new StringBuilder();
                    collectedTokens.Add(currentToken);
                    continue;
                }

                currentToken.Append(symbolicChar);
            }

            return collectedTokens
                .Select(x => x.ToString())
                .ToArray();
        }

        /// <summary>
        /// Trace for ""DB"".a: the two leading quotes append nothing. D follows a quote, so one
        /// quote is written and quoted mode starts. The first closing quote is written and ends
        /// quoted mode, the second is skipped, and the dot and a are copied. The result is "DB".a.
        /// </summary>
        public static bool GetAdjustedOperandStringFromScadaString(string operand, out string adjustedstring)
        {
            adjustedstring = string.Empty;
            // Null, empty and operands without a doubled quote all return false and leave
            // adjustedstring empty.
            if (string.IsNullOrEmpty(operand))
            {
                return false;
            }

            //Check If operand contains double quotes
            if (operand.IndexOf(c_dblQuote, StringComparison.InvariantCulture) < 0)
            {
                return false;
            }

            bool isMemberOfSymStr = false;
            StringBuilder operandBuilder = new StringBuilder();
            var previousChar = c_nullChar;
            foreach (var symbolicChar in operand)
            {
                if (symbolicChar == c_EscapeChar)
                {
                    // A quote is written only when it closes a quoted name. Quotes seen outside a
                    // name are dropped, which removes the extra quote of each doubled pair.
                    if (isMemberOfSymStr)
                    {
                        operandBuilder.Append(symbolicChar);
                    }

                    isMemberOfSymStr = false;
                    previousChar = symbolicChar;
                    continue;
                }

                if (symbolicChar == c_SplitChar && !isMemberOfSymStr)
                {
                    operandBuilder.Append(symbolicChar);
                    previousChar = symbolicChar;
                    continue;
                }

                //previousChar was :<"> but symbolicChar is not a :<">                                                
                if (previousChar == c_EscapeChar)
                {
                    // The first ordinary character after a quote opens the name, so exactly one
                    // opening quote is written. For ""a.b"" this yields "a.b", because the dot
                    // arrives while quoted mode is on and is copied as a plain character.
                    isMemberOfSymStr = true;
                    operandBuilder.Append(previousChar);
                }
                operandBuilder.Append(symbolicChar);

                previousChar = symbolicChar;
            }

            adjustedstring = operandBuilder.ToString();

            // Always true once the doubled-quote check has passed, even when nothing was
            // rewritten.
            return true;
        }
    }
}
