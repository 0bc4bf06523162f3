/*
 * Classifies characters for OperandQuoter. The five structural characters are kept in a sorted
 * array and tested with a binary search. Only the double quote counts as a quoting character.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class TokenHelper
    {
        #region static members
        private const char c_OpenBracketChar = '[';
        private const char c_CloseBracketChar = ']';
        private const char c_CommaChar = ',';
        private const char c_DotChar = '.';
        private const char c_HashChar = '#';

        private static readonly char[] s_StructuralTokenChars;
        #endregion

        #region constructors
        static TokenHelper()
        {
            var ccs = new List<char>
            {
                c_OpenBracketChar,
                c_CloseBracketChar,
                c_CommaChar, 
                c_DotChar,
                c_HashChar
            };
            // Array.BinarySearch requires sorted input, and without this sort some lookups could
            // miss. Sorted by code, the array is # , . [ ] (35, 44, 46, 91, 93).
            ccs.Sort();
            s_StructuralTokenChars = ccs.ToArray();
        }
        #endregion

        public bool IsStructuralChar(char character)
        {
            // A non-negative index means the character was found; a miss returns a negative
            // complement.
            return (Array.BinarySearch(s_StructuralTokenChars, character) >= 0);
        }

        public bool IsQuotingChar(char character)
        {
            return character == '"';
        }
    }
}
