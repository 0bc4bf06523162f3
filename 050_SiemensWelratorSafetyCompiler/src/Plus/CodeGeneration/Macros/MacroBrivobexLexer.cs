/*
 * Splits a character stream of macro source into tokens one at a time, keeping the current
 * character in m_Ch and using the reader's Peek as a second character of lookahead. The
 * constructor primes both the first character and the first token, and each ReadToken call
 * consumes exactly the characters of one token and stores it in Token. ReadCh is the only method
 * that advances the reader, and it keeps line and column current. Every Read helper starts with
 * m_Ch on the token's first character and leaves it on the first character after the token.
 * Whitespace, newlines and comments come back as tokens rather than being skipped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    /// <summary>
    /// The lexer.
    /// </summary>
    internal class MacroBrivobexLexer
    {
        /// <summary>
        /// the reader
        /// </summary>
        private readonly TextReader m_Reader;

        /// <summary>
        /// the file identifier as passed to the reader
        /// </summary>
        private readonly string m_Identifier;

        /// <summary>
        /// get the string factory
        /// </summary>
        private readonly IStringFactory m_StringFactory;

        /// <summary>
        /// last character, set to whitespace per default
        /// </summary>
        private int m_Ch = ' ';

        /// <summary>
        /// Lines start at 1. The column is 0 before the first character, so the constructor's first
        /// ReadCh puts the first character at column 1.
        /// </summary>
        private int m_Line = 1;
        private int m_Col;
        /// <summary>
        /// This is the most recent token, replaced on every ReadToken call.
        /// </summary>
        public MacroBrivobexToken Token { get; private set; }

        /// <summary>
        /// dictionary containing all keywords
        /// </summary>
        private readonly Dictionary<string, MacroBrivobexTokenType> m_TokenTypeDictionary = new Dictionary<string, MacroBrivobexTokenType>(StringComparer.OrdinalIgnoreCase)
        {
            { "begin", MacroBrivobexTokenType.Begin },
            { "end_function", MacroBrivobexTokenType.EndFunction },
            { "var", MacroBrivobexTokenType.Var },
            { "constant", MacroBrivobexTokenType.Constant },
            { "version", MacroBrivobexTokenType.Version },
            { "function", MacroBrivobexTokenType.Function },
            { "title", MacroBrivobexTokenType.Title },
            { "author", MacroBrivobexTokenType.Author },
            { "family", MacroBrivobexTokenType.Family },
            { "name", MacroBrivobexTokenType.Name },
            { "if", MacroBrivobexTokenType.If },
            { "then", MacroBrivobexTokenType.Then },
            { "else", MacroBrivobexTokenType.Else },
            { "elsif", MacroBrivobexTokenType.ElsIf },
            { "end_if", MacroBrivobexTokenType.EndIf },
            { "goto", MacroBrivobexTokenType.Goto },
            { "and", MacroBrivobexTokenType.And },
            { "or", MacroBrivobexTokenType.Or },
            { "xor", MacroBrivobexTokenType.Xor },
            { "mod", MacroBrivobexTokenType.Mod },
            { "div", MacroBrivobexTokenType.Div },
            { "var_input", MacroBrivobexTokenType.VarInput },
            { "var_output", MacroBrivobexTokenType.VarOutput },
            { "var_in_out", MacroBrivobexTokenType.VarInOut },
            { "var_temp", MacroBrivobexTokenType.VarTemp },
            { "end_var", MacroBrivobexTokenType.EndVar },
            { "int", MacroBrivobexTokenType.Int },
            { "dint", MacroBrivobexTokenType.DInt },
            { "lint", MacroBrivobexTokenType.LInt },
            { "word", MacroBrivobexTokenType.Word },
            { "dword", MacroBrivobexTokenType.DWord },
            { "lword", MacroBrivobexTokenType.LWord },
            { "bool", MacroBrivobexTokenType.Bool },
            { "byte", MacroBrivobexTokenType.Byte },
            { "of", MacroBrivobexTokenType.Of },
        };


        /// <summary>
        /// Reading one character and then one token here means Token is already set when the
        /// constructor returns. An empty reader gives a None token at once.
        /// </summary>
        public MacroBrivobexLexer(TextReader reader, string identifier, IStringFactory stringFactory)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            m_Reader = reader;
            m_Identifier = identifier;
            m_StringFactory = stringFactory;
            ReadCh();
            ReadToken();
        }

        /// <summary>
        /// All token text goes through the string factory rather than being stored directly.
        /// </summary>
        private MacroBrivobexToken NewMacroBrivobexToken(MacroBrivobexTokenType type, int line, int col, string text)
        {
            return new MacroBrivobexToken(type, line, col, m_StringFactory.GetString(text));
        }

        private void ReadCh()
        {
            m_Ch = m_Reader.Read();

            if (m_Ch == '\r' && m_Reader.Peek() == '\n')
            {
                m_Ch = m_Reader.Read();
            }
            if (m_Ch == '\n' || m_Ch == '\r')
            {
                m_Line++;
                m_Col = 0;
            }
            else
            {
                m_Col++;
            }
        }


        /// <summary>
        /// At end of input this returns a None token without reading, so repeated calls keep
        /// returning None. A '/' not followed by '/', or a '(' not followed by '*', breaks out of
        /// the switch and becomes a one-character Text token below.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public MacroBrivobexToken ReadToken()
        {
            //eof
            if (m_Ch < 0)
            {
                Token = NewMacroBrivobexToken(MacroBrivobexTokenType.None, m_Line, m_Col, "");
                return Token;
            }

            // The start position is captured before anything is consumed, because the helpers
            // advance m_Line and m_Col as they read.
            int tLine = m_Line;
            int tCol = m_Col;

            switch (m_Ch)
            {
                case '\t':
                case ' ':
                    return Token = ReadWhitespace(tLine, tCol);
                case '#':
                    // A leading '#' is kept as part of the text. "#abc" is therefore an Operand,
                    // and "#begin" is not matched as a keyword.
                    return Token = ReadOperand(tLine, tCol);
                case ':':
                    return Token = ReadColonStartSym(tLine, tCol);
                case ';':
                    ReadCh();
                    return Token = NewMacroBrivobexToken(MacroBrivobexTokenType.SemiColon, tLine, tCol, ";");
                case '*':
                    ReadCh();
                    return Token = NewMacroBrivobexToken(MacroBrivobexTokenType.Star, tLine, tCol, "*");
                case '.':
                    ReadCh();
                    return Token = NewMacroBrivobexToken(MacroBrivobexTokenType.Dot, tLine, tCol, ".");
                case '/':
                    if (m_Reader.Peek() == '/')
                    {
                        // The terminating '\n' is not included, so it stays in m_Ch and becomes
                        // the next NewLine token.
                        return Token = ReadSimple(tLine, tCol, 0, '\n', false, MacroBrivobexTokenType.Comment);
                    }
                    break;
                case '(':
                    if (m_Reader.Peek() == '*')
                    {
                        return Token = ReadMultilineComment(tLine, tCol);
                    }
                    break;
                case '{':
                    // The closing '}' is included. An unterminated directive runs to end of input.
                    return Token = ReadSimple(tLine, tCol, 0, '}', true, MacroBrivobexTokenType.CompilerDirective);
                case '"':
                    // Taking one character first consumes the opening quote, so the loop does not
                    // stop on it immediately. For "ab" in quotes, the token text keeps both
                    // quotes. The first following quote ends the text.
                    return Token = ReadSimple(tLine, tCol, 1, '"', true, MacroBrivobexTokenType.Text);
                case ',':
                    ReadCh();
                    return Token = NewMacroBrivobexToken(MacroBrivobexTokenType.Comma, tLine, tCol, ",");
                case '[':
                    ReadCh();
                    return Token = NewMacroBrivobexToken(MacroBrivobexTokenType.SquareBracketOpen, tLine, tCol, "[");
                case ']':
                    ReadCh();
                    return Token = NewMacroBrivobexToken(MacroBrivobexTokenType.SquareBracketClose, tLine, tCol, "]");
                case '\n':
                    ReadCh();
                    // ReadCh has already counted this '\n', so tLine is the following line and
                    // tCol is 0. The token text is Environment.NewLine rather than the characters
                    // in the source.
                    return Token = NewMacroBrivobexToken(MacroBrivobexTokenType.NewLine, tLine, tCol, Environment.NewLine);
            }
            MacroBrivobexToken token;

            if (IsLetter((char)m_Ch))
            {
                token = ReadOperand(tLine, tCol);
            }
            else if (IsDigit((char)m_Ch))
            {
                token = ReadInt(tLine, tCol);
            }
            else
            {
                // Any other character becomes its own one-character Text token. This includes
                // operators such as '+', '=' or '<', a lone '\r', and non-ASCII letters.
                token = NewMacroBrivobexToken(MacroBrivobexTokenType.Text, tLine, tCol, ((char)m_Ch).ToString());
                ReadCh();
            }


            Token = token;
            return token;
        }

        /// <summary>
        /// Copies "(*" and then every character up to and including the first "*)". Comments
        /// therefore do not nest. The loop also stops on a character value of 0 or less, and in
        /// that case no closing pair is appended.
        /// </summary>
        private MacroBrivobexToken ReadMultilineComment(int tLine, int tCol)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append((char)m_Ch); //(
            ReadCh();
            sb.Append((char)m_Ch);
            ReadCh(); //*
            while (!IsEndOfComment() && m_Ch > 0)
            {
                sb.Append((char)m_Ch);
                ReadCh();
            }
            if (IsEndOfComment())
            {
                sb.Append((char)m_Ch);
                ReadCh();
                sb.Append((char)m_Ch);
                ReadCh();
            }
            return NewMacroBrivobexToken(MacroBrivobexTokenType.Comment, tLine, tCol, sb.ToString());
        }

        /// <summary>
        /// The Peek lets the closing pair be recognised without consuming the '*'.
        /// </summary>
        private bool IsEndOfComment()
        {
            return m_Ch == '*' && m_Reader.Peek() == ')';
        }

        /// <summary>
        /// Collects decimal digits only and keeps them as Text without converting them, so large
        /// numbers cannot overflow here. "12ab" yields Text "12" and then Operand "ab".
        /// </summary>
        private MacroBrivobexToken ReadInt(int tLine, int tCol)
        {
            StringBuilder sb = new StringBuilder();
            while (IsDigit((char)m_Ch))
            {
                sb.Append((char)m_Ch);
                ReadCh();
            }
            return NewMacroBrivobexToken(MacroBrivobexTokenType.Text, tLine, tCol, sb.ToString());
        }

        /// <summary>
        /// The first take characters are copied unconditionally. Copying then continues until
        /// endchar or end of input, and endchar is appended only when requested and actually
        /// reached.
        /// </summary>
        private MacroBrivobexToken ReadSimple(int tLine, int tCol, int take, char endchar, bool endCharIncluded, MacroBrivobexTokenType type)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < take; i++)
            {
                sb.Append((char)m_Ch);
                ReadCh();
            }
            while (m_Ch != endchar && m_Ch >= 0)
            {
                sb.Append((char)m_Ch);
                ReadCh();
            }
            if (endCharIncluded && m_Ch == endchar)
            {
                sb.Append((char)m_Ch);
                ReadCh();
            }
            return NewMacroBrivobexToken(type, tLine, tCol, sb.ToString());
        }

        /// <summary>
        /// ":=" becomes Assignment; otherwise the character after ':' is left in m_Ch and a Colon
        /// is returned.
        /// </summary>
        private MacroBrivobexToken ReadColonStartSym(int tLine, int tCol)
        {
            ReadCh();
            if (m_Ch == '=')
            {
                ReadCh();
                return NewMacroBrivobexToken(MacroBrivobexTokenType.Assignment, tLine, tCol, ":=");
            }
            return NewMacroBrivobexToken(MacroBrivobexTokenType.Colon, tLine, tCol, ":");
        }

        /// <summary>
        /// The first character, a letter or '#', is always taken. Letters and digits follow, then
        /// any number of '#' groups, each optionally followed by one sign. For example, "INT#-5"
        /// becomes a single Text token.
        /// </summary>
        private MacroBrivobexToken ReadOperand(int tLine, int tCol)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append((char)m_Ch);
            ReadCh();
            bool containsPoundSign = false;
            while (IsLetter((char)m_Ch) || IsDigit((char)m_Ch))
            {
                sb.Append((char)m_Ch);
                ReadCh();
            }
            while (m_Ch == '#')
            {
                containsPoundSign = true;
                sb.Append((char)m_Ch);
                ReadCh();
                if (m_Ch == '+' || m_Ch == '-')
                {
                    sb.Append((char)m_Ch);
                    ReadCh();
                }
                while (IsLetter((char)m_Ch) || IsDigit((char)m_Ch))
                {
                    sb.Append((char)m_Ch);
                    ReadCh();
                }
            }
            string text = sb.ToString();
            MacroBrivobexTokenType tokenType;
            // Only a '#' after the first character sets this flag. Such tokens skip the keyword
            // lookup.
            if (containsPoundSign)
            {
                tokenType = MacroBrivobexTokenType.Text;
            }
            else if (!m_TokenTypeDictionary.TryGetValue(text, out tokenType))
            {
                tokenType = MacroBrivobexTokenType.Operand;
            }

            return NewMacroBrivobexToken(tokenType, tLine, tCol, text);
        }

        private bool IsDigit(char ch)
        {
            return ch >= '0' && ch <= '9';
        }

        /// <summary>
        /// Accepts only ASCII letters and the underscore.
        /// </summary>
        private bool IsLetter(char ch)
        {
            return (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || ch == '_';
        }

        /// <summary>
        /// A run of spaces and tabs becomes one token. Newlines are excluded, because they get
        /// their own tokens.
        /// </summary>
        private MacroBrivobexToken ReadWhitespace(int tLine, int tCol)
        {
            StringBuilder sb = new StringBuilder();

            while (m_Ch == ' ' || m_Ch == '\t')
            {
                sb.Append((char)m_Ch);
                ReadCh();
            }

            return NewMacroBrivobexToken(MacroBrivobexTokenType.Whitespace, tLine, tCol, sb.ToString());
        }

        /// <summary>
        /// Returns the identifier given to the constructor, unchanged, even if it is null.
        /// </summary>
        public override string ToString()
        {
            return m_Identifier;
        }
    }
}
