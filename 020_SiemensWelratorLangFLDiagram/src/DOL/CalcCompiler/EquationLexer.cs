using System.Drawing;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler
{
	/// <summary>
	/// Lexer for the CalcCompiler.
	/// </summary>
	internal class EquationLexer
	{
		#region Methods

		/// <summary>
		/// Create new instance of the class.
		/// </summary>
		/// <param name="equation"></param>
		public EquationLexer(string equation)
		{
			// The trailing space is a sentinel, so the last real character is never at m_endpos
			// and the lookahead at tokpos + 1 stays inside the array.
			m_equation = equation + " ";
			m_equationChars = m_equation.ToCharArray();
			// m_endpos points at the sentinel space; reaching it ends the input.
			m_endpos = m_equation.Length - 1;
			// Operator characters also end a word token, so "a+b" splits into "a", "+" and "b".
			m_tokenTerminators += m_singleCharTokens;
		}

		/// <summary>
		/// Get next token from the equation.
		/// </summary>
		internal EquationToken GetNextToken()
		{
			EquationToken result = null;

			// A value of -1 for m_curpos means the input is used up, and every later call returns
			// null.
			if (m_curpos != -1)
			{
				int tokpos = m_curpos;

				char ch = m_equationChars[tokpos];

				// Leading blanks, line breaks and NUL characters are skipped by moving both tokpos
				// and m_curpos, so the token text does not include them.
				while (tokpos < m_endpos && (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\0'))
				{
					tokpos++;
					ch = m_equationChars[tokpos];
					m_curpos++;
				}

				if (m_singleCharTokens.IndexOf(ch) != -1)
				{
					// "**" and "--" are read as one two-character token; every other operator
					// character is a token of its own.
					if ((ch == '*' && tokpos != m_endpos && '*' == m_equationChars[tokpos + 1]) ||
						(ch == '-' && tokpos != m_endpos && '-' == m_equationChars[tokpos + 1]))
					{
						tokpos++;
					}

					result = GetTokenFromPos(tokpos + 1);
				}
				else
				{
					// A word token runs until a blank, line break, NUL or operator character, or
					// until the sentinel.
					while (tokpos < m_endpos && m_tokenTerminators.IndexOf(m_equationChars[tokpos]) == -1)
					{
						tokpos++;
					}

					result = GetTokenFromPos(tokpos);
				}
			}

			return result;
		}

		private EquationToken GetTokenFromPos(int tokpos)
		{
			EquationToken result = new EquationToken(m_equation.Substring(m_curpos, tokpos - m_curpos), m_curpos);
			m_curpos = tokpos;

			// When a token ends on the sentinel, m_curpos becomes -1 to mark the end of input. An
			// empty or blank-only equation gives one empty token before that.
			if (tokpos == m_endpos)
			{
				m_curpos = -1;
			}

			return result;
		}
		#endregion Methods

		#region Properties

		private string m_equation;
		private int m_curpos;
		private int m_endpos;

		private char[] m_equationChars;

		#region Tokens

		private string m_singleCharTokens = "()*/-+";
		private string m_tokenTerminators = " \r\n\0";
		#endregion Tokens
		#endregion Properties
	}

	/// <summary>
	/// Class defines a token.
	/// </summary>
	internal class EquationToken
	{
		#region Methods
		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="tok">Token string.</param>
		/// <param name="index">Index into equation.</param>
		public EquationToken(string tok, int index)
		{
			m_tok = tok;
			// The range starts at the token's index in the equation, after any skipped leading
			// blanks, and is as long as the token text.
			m_pos = new CharacterRange(index, tok.Length);
		}

		#endregion Methods

		#region Properties

		private CharacterRange m_pos;

		/// <summary>
		/// Position in equation.
		/// </summary>
		public CharacterRange Pos
		{
			get
			{
				return m_pos;
			}
			set
			{
				m_pos = value;
			}
		}

		private string m_tok = "";

		/// <summary>
		/// Token string.
		/// </summary>
		public string TokenString
		{
			get
			{
				return m_tok;
			}
			set
			{
				m_tok = value;
			}
		}
		#endregion Properties
	}
}
