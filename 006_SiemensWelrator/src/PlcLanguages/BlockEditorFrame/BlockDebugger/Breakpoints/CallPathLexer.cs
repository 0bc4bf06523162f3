/*
 * Splits a call path string into a linked chain of tokens: runs of spaces, "->" separators, and
 * the location texts between them. A nested enumerator scans the string left to right from a
 * single position and keeps one token of lookahead, so each token already knows its Next and
 * Previous when it is handed out. GetTokens exposes that enumerator as a lazy sequence.
 * GetCallPathRepresentation and GetCallPathElementSeparator build the text that parsed paths are
 * rewritten with, and that text lexes back into the same token shapes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints
{
    internal class CallPathLexer
    {
        private readonly string m_Path;
        /// <summary>
        /// Symbolic name followed by the absolute name in brackets; the location regex in
        /// CallPathParser matches this shape, so the two must change together.
        /// </summary>
        private const string c_SymbolicLocationTokenFormat = "{0} [{1}]";
        private const string c_AbsoluteLocationTokenFormat = "{0}";

        internal CallPathLexer(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// Reset must run before the first MoveNext, because the constructor does not prime
        /// m_NextToken and a null lookahead ends the enumeration at once.
        /// </summary>
        private class TokenEnumerator : IEnumerator<CallPathToken>
        {
            private readonly string m_Path;
            /// <summary>
            /// Index into m_Path where the next unread token starts; only GetNextToken advances it.
            /// </summary>
            private int m_Position;
            private CallPathToken m_NextToken;
            private CallPathToken m_CurrentToken;

            public TokenEnumerator(string path)
            {
                m_Position = 0;
                m_Path = path;
            }

            public CallPathToken Current
            {
                get
                {
                    return m_CurrentToken;
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return m_CurrentToken;
                }
            }

            /// <summary>
            /// The following token is read before the current one is returned, so Next is already
            /// set and Previous is linked on the lookahead. This lets GetIndex walk back from any
            /// returned token. Example "A -&gt; B" yields location "A", whitespace " ", separator
            /// "-&gt;", whitespace " ", location "B".
            /// </summary>
            public bool MoveNext()
            {
                if (m_NextToken == null)
                {
                    return false;
                }

                m_CurrentToken = m_NextToken;
                m_NextToken = GetNextToken();

                m_CurrentToken.Next = m_NextToken;

                if (m_NextToken != null)
                {
                    m_NextToken.Previous = m_CurrentToken;
                }

                return true;
            }

            public void Reset()
            {
                m_Position = 0;
                m_CurrentToken = null;
                m_NextToken = GetNextToken();
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// Returns null at the end of the string. Whitespace is tried first, then a separator,
            /// otherwise a location, which always has at least one character. A location runs up to
            /// the next separator and stops before spaces only when they are trailing (followed by
            /// the end or a separator), so "My Block -&gt; X" gives location "My Block". A lone '-'
            /// stays inside the location.
            /// </summary>
            private CallPathToken GetNextToken()
            {
                if (m_Position >= m_Path.Length)
                {
                    return null;
                }

                int length;
                if (IsWhitespaceToken(m_Position, out length))
                {
                    var whitespaceToken = new CallPathWhitespaceToken();
                    whitespaceToken.Content = m_Path.Substring(m_Position, length);
                    m_Position += length;
                    return whitespaceToken;
                }

                if (IsSeparatorToken(m_Position, out length))
                {
                    var separatorToken = new CallPathSeparatorToken();
                    separatorToken.Content = m_Path.Substring(m_Position, length);
                    m_Position += length;
                    return separatorToken;
                }

                int currentPosition = m_Position;
                var locationStringBuilder = new StringBuilder();
                while (currentPosition < m_Path.Length)
                {
                    if (IsSeparatorToken(currentPosition))
                    {
                        break;
                    }

                    if (IsWhitespaceToken(currentPosition, out length))
                    {
                        int nextPosition = currentPosition + length;
                        if (nextPosition == m_Path.Length || (nextPosition < m_Path.Length && IsSeparatorToken(nextPosition)))
                        {
                            break;
                        }
                    }

                    locationStringBuilder.Append(m_Path[currentPosition]);

                    currentPosition += 1;
                }

                var locationToken = new CallPathLocationToken();
                locationToken.Content = locationStringBuilder.ToString();
                m_Position = currentPosition;
                return locationToken;
            }

            /// <summary>
            /// Counts consecutive ' ' characters from index; tabs and other whitespace are not
            /// counted, so they end up inside location text.
            /// </summary>
            private bool IsWhitespaceToken(int index, out int length)
            {
                length = 0;
                while (index + length < m_Path.Length)
                {
                    if (m_Path[index + length] == ' ')
                    {
                        length++;
                    }
                    else
                    {
                        break;
                    }
                }
                return length > 0;
            }

            /// <summary>
            /// A separator is exactly "-&gt;"; when there is no match, length is -1 and must not be
            /// used.
            /// </summary>
            private bool IsSeparatorToken(int index, out int length)
            {
                length = -1;

                if (index < m_Path.Length - 1 && m_Path[index] == '-' && m_Path[index + 1] == '>')
                {
                    length = 2;
                    return true;
                }

                return false;
            }

            private bool IsSeparatorToken(int index)
            {
                int length;
                return IsSeparatorToken(index, out length);
            }
        }

        /// <summary>
        /// Whitespace, arrow, whitespace: the same token shapes the lexer produces, so a joined
        /// path lexes back into location, space, separator, space.
        /// </summary>
        internal static string GetCallPathElementSeparator()
        {
            return " -> ";
        }

        /// <summary>
        /// The symbolic name comes from GetNameWithUnit and the absolute name from GetAbsoluteName.
        /// The bracketed form produced here is what CallPathParser's exact pattern later
        /// recognises.
        /// </summary>
        internal static string GetCallPathRepresentation(ICoreObject block, PlcLanguages.Utilities.IIecplFacade iecplFacade)
        {
            var iecObject = iecplFacade.GetIECPLObject(block);
            string symbolicName = iecplFacade.GetNameWithUnit(iecObject);
            string absoluteName = iecplFacade.GetAbsoluteName(iecObject);

            // if we have symbol name, show absolute name in brackets - e. g. "MyGRAPH [OB 32]"
            if (!string.IsNullOrEmpty(symbolicName))
            {
                return string.Format(c_SymbolicLocationTokenFormat, symbolicName, absoluteName);
            }
            else
            {
                return string.Format(c_AbsoluteLocationTokenFormat, absoluteName);
            }
        }

        /// <summary>
        /// Lazy: the string is scanned only as the sequence is consumed. Each enumeration builds a
        /// new enumerator, so enumerating twice lexes again and produces new token objects without
        /// the block bindings of earlier ones.
        /// </summary>
        internal IEnumerable<CallPathToken> GetTokens()
        {
            using (CallPathLexer.TokenEnumerator tokenEnumerator = new CallPathLexer.TokenEnumerator(m_Path))
            {
                tokenEnumerator.Reset();
                while (tokenEnumerator.MoveNext())
                {
                    yield return tokenEnumerator.Current;
                }
            }
        }
    }
}
