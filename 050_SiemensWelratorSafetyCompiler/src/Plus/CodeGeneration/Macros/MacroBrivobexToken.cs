using System;
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    /// <summary>
    /// This struct represents a token of a macro BRIVOBEX text.
    /// </summary>
    internal struct MacroBrivobexToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MacroBrivobexToken"/> struct.
        /// </summary>
        /// <param name="macroBrivobexToken">The macro BRIVOBEX token.</param>
        /// <param name="line">The line.</param>
        /// <param name="col">The col.</param>
        /// <param name="text">The text.</param>
        internal MacroBrivobexToken(MacroBrivobexTokenType macroBrivobexToken, int line, int col, string text)
        {
            // Line and column are kept only for ToString output; they are not exposed as
            // properties.
            Type = macroBrivobexToken;
            m_Line = line;
            m_Col = col;
            Text = text;
        }

        private readonly int m_Line;
        private readonly int m_Col;

        /// <summary>
        /// The type
        /// </summary>
        public MacroBrivobexTokenType Type { get; }

        /// <summary>
        /// The text
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Newline tokens show an escaped "\r\n" so the text stays on one line, for example
            // "3,7: NewLine '\r\n'".
            return string.Format("{0},{1}: {2} '{3}'", m_Line, m_Col, Type, Type == MacroBrivobexTokenType.NewLine ? "\\r\\n" : Text);
        }
    }
}
