/*
 * Holds one macro's metadata and raw source. The source is turned into tokens and interface
 * members only on demand: the first read of Tokens runs the lexer, and the first read of
 * InterfaceMemberDescriptions parses the declaration part that comes before the Begin token.
 * Because the parse reads m_Tokens, it also triggers lexing. Malformed declarations throw
 * InvalidOperationException("Syntax error") from the property that is read, not from the
 * constructor, and Lazy caches that exception for later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
	internal class MacroDescription
	{
		private readonly Lazy<List<MacroBrivobexToken>> m_Tokens;
		private readonly IStringFactory m_StringFactory;
		private readonly Lazy<List<MacroInterfaceMemberDescription>> m_InterfaceMemberDescriptions;

		public MacroDescription(
			string filename,
			string description,
			string displayName,
			string rawCode,
			IEnumerable<MacroCompilerUsageDescription> compilerUsages,
			IStringFactory stringFactory,
			Dictionary<string, WiringRestrictionsEnum> parameterWiringRestrictions)
		{
			this.Filename = filename;
			this.Description = description;
			this.DisplayName = displayName;
			this.ParameterWiringRestrictions = parameterWiringRestrictions;
			// The usages are copied once into a read-only list, so later changes to the caller's
			// sequence are not seen.
			CompilerUsages = compilerUsages.ToList().AsReadOnly();
			// The lambda captures rawCode and stringFactory, so the source text is held until the
			// first access.
			m_Tokens = new Lazy<List<MacroBrivobexToken>>(() => GenerateTokens(rawCode, stringFactory));
			m_InterfaceMemberDescriptions = new Lazy<List<MacroInterfaceMemberDescription>>(() => GenerateInterfaceMemberDescriptions());
			m_StringFactory = stringFactory;
		}

		/// <summary>
		/// Drops newline, whitespace and comment tokens and stops before the first Begin token.
		/// Each section keyword is then mapped to a section name (VarInput to Input, VarInOut to
		/// InOut, VarOutput to Output, VarTemp to Dynamic, Var to Static or Constant). Any other
		/// token is skipped, including the EndVar on which ReadInterfaceSection leaves the
		/// enumerator.
		/// </summary>
		private List<MacroInterfaceMemberDescription> GenerateInterfaceMemberDescriptions()
		{
			var tokenEnumerator = m_Tokens.Value
				.Where(x => x.Type != MacroBrivobexTokenType.NewLine &&
					x.Type != MacroBrivobexTokenType.Whitespace &&
					x.Type != MacroBrivobexTokenType.Comment)
				// Stop after the interface description
				.TakeWhile(x => x.Type != MacroBrivobexTokenType.Begin)
				.GetEnumerator();
			var result = new List<MacroInterfaceMemberDescription>();
			while (tokenEnumerator.MoveNext())
			{
				MacroBrivobexToken tok = tokenEnumerator.Current;
				switch (tok.Type)
				{
					case MacroBrivobexTokenType.VarInput:
						// Steps past the keyword so that ReadInterfaceSection starts on the first
						// member name or on EndVar.
						if (!tokenEnumerator.MoveNext())
						{
							throw new InvalidOperationException("Syntax error");
						}

						ReadInterfaceSection("Input", tokenEnumerator, result);
						break;
					case MacroBrivobexTokenType.VarInOut:
						if (!tokenEnumerator.MoveNext())
						{
							throw new InvalidOperationException("Syntax error");
						}

						ReadInterfaceSection("InOut", tokenEnumerator, result);
						break;
					case MacroBrivobexTokenType.VarOutput:
						if (!tokenEnumerator.MoveNext())
						{
							throw new InvalidOperationException("Syntax error");
						}

						ReadInterfaceSection("Output", tokenEnumerator, result);
						break;
					case MacroBrivobexTokenType.VarTemp:
						if (!tokenEnumerator.MoveNext())
						{
							throw new InvalidOperationException("Syntax error");
						}

						ReadInterfaceSection("Dynamic", tokenEnumerator, result);
						break;
					case MacroBrivobexTokenType.Var:
						if (!tokenEnumerator.MoveNext())
						{
							throw new InvalidOperationException("Syntax error");
						}
						string section = "Static";
						// Var followed by a Constant token selects the Constant section, and the
						// Constant token is also skipped.
						if (tokenEnumerator.Current.Type == MacroBrivobexTokenType.Constant)
						{
							section = "Constant";
							if (!tokenEnumerator.MoveNext())
							{
								throw new InvalidOperationException("Syntax error");
							}
						}

						ReadInterfaceSection(section, tokenEnumerator, result);
						break;
					default:
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Reads declarations until EndVar: a name, a Colon, a data type, an optional Assignment
		/// with exactly one value token, then a SemiColon. For example, the tokens a, Colon, BOOL,
		/// SemiColon, EndVar add one member (section, "a", "BOOL"). A section that starts on EndVar
		/// adds nothing, and running out of tokens before EndVar is a syntax error.
		/// </summary>
		private void ReadInterfaceSection(string section, IEnumerator<MacroBrivobexToken> enumerator, List<MacroInterfaceMemberDescription> result)
		{
			string memberName, memberType;
			while (enumerator.Current.Type != MacroBrivobexTokenType.EndVar)
			{
				memberName = enumerator.Current.Text;
				if (!enumerator.MoveNext())
				{
					throw new InvalidOperationException("Syntax error");
				}
				if (enumerator.Current.Type != MacroBrivobexTokenType.Colon)
				{
					throw new InvalidOperationException("Syntax error");
				}
				if (!enumerator.MoveNext())
				{
					throw new InvalidOperationException("Syntax error");
				}
				memberType = ReadDataType(enumerator);
				result.Add(new MacroInterfaceMemberDescription(section, memberName, memberType));
				if (enumerator.Current.Type == MacroBrivobexTokenType.Assignment)
				{
					// The first step leaves the Assignment and the second leaves its single value
					// token; the value is not recorded, and a value made of more tokens fails the
					// SemiColon check.
					if (!enumerator.MoveNext())
					{
						throw new InvalidOperationException("Syntax error");
					}
					if (!enumerator.MoveNext())
					{
						throw new InvalidOperationException("Syntax error");
					}
				}
				if (enumerator.Current.Type != MacroBrivobexTokenType.SemiColon)
				{
					throw new InvalidOperationException("Syntax error");
				}
				if (!enumerator.MoveNext())
				{
					throw new InvalidOperationException("Syntax error");
				}
			}
		}

		/// <summary>
		/// Begins on the type's first token and returns with the enumerator on the token after the
		/// type. A SquareBracketOpen continues it as an array with either a Star or low Dot Dot
		/// high bounds; the texts ARRAY [ 0 . . 7 ] OF INT give "ARRAY[0..7] OF INT". The element
		/// type is one token.
		/// </summary>
		private string ReadDataType(IEnumerator<MacroBrivobexToken> enumerator)
		{
			StringBuilder result = new StringBuilder(enumerator.Current.Text);
			if (!enumerator.MoveNext())
			{
				throw new InvalidOperationException("Syntax error");
			}
			if (enumerator.Current.Type == MacroBrivobexTokenType.SquareBracketOpen)
			{
				result.Append(Expect(MacroBrivobexTokenType.SquareBracketOpen, enumerator).Text);
				if (enumerator.Current.Type == MacroBrivobexTokenType.Star)
				{
					result.Append(Expect(MacroBrivobexTokenType.Star, enumerator).Text);
				}
				else
				{
					result.Append(Expect(MacroBrivobexTokenType.Text, enumerator).Text);
					result.Append(Expect(MacroBrivobexTokenType.Dot, enumerator).Text);
					result.Append(Expect(MacroBrivobexTokenType.Dot, enumerator).Text);
					result.Append(Expect(MacroBrivobexTokenType.Text, enumerator).Text);
				}
				result.Append(Expect(MacroBrivobexTokenType.SquareBracketClose, enumerator).Text);
				result.Append(" ");
				result.Append(Expect(MacroBrivobexTokenType.Of, enumerator).Text);
				result.Append(" ");
				result.Append(enumerator.Current.Text);
				if (!enumerator.MoveNext())
				{
					throw new InvalidOperationException("Syntax error");
				}
			}
			// The assembled text is returned through the string factory, not as the builder's own
			// string.
			return m_StringFactory.GetString(result.ToString());
		}

		/// <summary>
		/// Checks the current token's type, advances, and returns the checked token; a mismatch, or
		/// a match that is the last token, throws.
		/// </summary>
		private MacroBrivobexToken Expect(MacroBrivobexTokenType type, IEnumerator<MacroBrivobexToken> enumerator)
		{
			MacroBrivobexToken token = enumerator.Current;
			if (type != token.Type)
			{
				throw new InvalidOperationException("Syntax error");
			}
			if (!enumerator.MoveNext())
			{
				throw new InvalidOperationException("Syntax error");
			}
			return token;
		}

		public string Filename { get; }
		public string Description { get; }
		public string DisplayName { get; }
		/// <summary>
		/// Each read wraps the cached list in a new read-only view; the list is built only once.
		/// </summary>
		public IEnumerable<MacroInterfaceMemberDescription> InterfaceMemberDescriptions { get { return m_InterfaceMemberDescriptions.Value.AsReadOnly(); } }
		public ICollection<MacroCompilerUsageDescription> CompilerUsages { get; }
		public Dictionary<string, WiringRestrictionsEnum> ParameterWiringRestrictions { get; }
		public ICollection<MacroBrivobexToken> Tokens { get { return m_Tokens.Value.AsReadOnly(); } }

		/// <summary>
		/// A null source yields no tokens and therefore no interface members. The loop collects
		/// tokens from the lexer's current token up to, but not including, EndOfDocument.
		/// </summary>
		private List<MacroBrivobexToken> GenerateTokens(string source, IStringFactory stringFactory)
		{
			List<MacroBrivobexToken> result = new List<MacroBrivobexToken>();
			if (source == null)
			{
				return result;
			}

			MacroBrivobexLexer lexer = new MacroBrivobexLexer(new System.IO.StringReader(source), Description, stringFactory);
			while (lexer.Token.Type != MacroBrivobexTokenType.EndOfDocument)
			{
				result.Add(lexer.Token);
				lexer.ReadToken();
			}
			return result;
		}
	}
}
