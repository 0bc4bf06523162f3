/*
 * Checks a call path against the blocks reachable from a caller block by acting as a visitor for
 * its tokens. Parse walks the tokens once. Each location token is resolved to a block, its text is
 * rewritten to the canonical form, and the location predicates then run in order, collecting
 * errors. Whitespace and separator tokens pass through unchanged. The result is cached after the
 * first call and carries the tokens, the errors, a validity flag and the rebuilt string.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Extensions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ICallPathTokenVisitor = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ICallPathTokenVisitor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints
{
    internal sealed class CallPathParser : ICallPathTokenVisitor
    {
        // Function to test whether a found location is valid. Returns TRUE if the location is valid, or FALSE to interrupt the search.
        internal delegate bool LocationPredicate(CallPathLocationToken locationToken, IBlock caller, IList<CallPathParserError> errors);

        private const string c_MessageWrongBlockType = "Msg_CallPath_WrongBlockType";
        private const string c_MessageUnknownToken = "Msg_CallPath_UnknownLocation";
        private const string c_MessageNoTokens = "Msg_CallPath_NoTokens";

        private readonly IBlock m_Caller;
        private readonly IBlockService m_BlockService;
        private readonly IEnumerable<CallPathToken> m_Tokens;
        /// <summary>
        /// Shared by every predicate call, so errors from all location tokens of one Parse collect
        /// in this one list; the result keeps a reference to it.
        /// </summary>
        private readonly IList<CallPathParserError> m_Errors = new List<CallPathParserError>();
        /// <summary>
        /// Greedy groups bind the absolute part to the last bracket pair: "A [x] [OB 1]" gives
        /// absolute "OB 1". Only the absolute group is used.
        /// </summary>
        private readonly Regex m_LocationTokenRegex = new Regex("^(?<symbolic>.*)\\[(?<absolute>.*)\\]$", RegexOptions.Compiled);
        private IEnumerable<LocationPredicate> m_LocationPredicates;
        /// <summary>
        /// Set by the first Parse and returned unchanged by every later call.
        /// </summary>
        private CallPathParserResult m_ParseResult;

#pragma warning disable 1591
        internal CallPathParser(IBlock caller, IEnumerable<CallPathToken> tokens)
        {
            m_Caller = caller;
            m_BlockService = m_Caller.GetLanguageService(typeof(IBlockService)) as IBlockService;
            m_Tokens = tokens;
            InitializeLocationPredicates();
        }

        /// <summary>
        /// The lexer's tokens are lazy, so the string is actually scanned during Parse, not here.
        /// </summary>
        internal CallPathParser(IBlock caller, string path) : this(caller, new CallPathLexer(path).GetTokens())
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// Order matters: LocationIsKnown stops the chain for an unresolved token, so
        /// LocationIsCodeBlock never reports a wrong type (NONE) for a block that was not found.
        /// </summary>
        private void InitializeLocationPredicates()
        {
            m_LocationPredicates = new LocationPredicate[]
            {
                LocationPredicates.LocationIsKnown,
                LocationPredicates.LocationIsCodeBlock,
            };
        }

        /// <summary>
        /// Separator and whitespace tokens need no checks; they stay in the result only for their
        /// text.
        /// </summary>
        public void VisitToken(CallPathToken token)
        {
        }

        /// <summary>
        /// The bracketed form is tried first, using only its absolute part; then the whole text is
        /// tried as an address and finally as a name. On success, Content is replaced with the
        /// canonical representation, which may change its length and so shift GetIndex of every
        /// later token.
        /// </summary>
        public void VisitLocationToken(CallPathLocationToken locationToken)
        {
            ICoreObject block = FindBlockByExactPattern(locationToken.Content) ?? FindBlockByAnyPattern(locationToken.Content);
            if (block != null)
            {
                locationToken.Block = block;
                locationToken.Content = CallPathLexer.GetCallPathRepresentation(block, IecplUtilitiesFacade.Instance);
            }

            // Predicates run until one returns false; a null entry also ends the loop.
            bool isPredicateSatisfied = true;
            var predicatesEnumerator = m_LocationPredicates.GetEnumerator();
            while (isPredicateSatisfied && predicatesEnumerator.MoveNext() && predicatesEnumerator.Current != null)
            {
                isPredicateSatisfied = predicatesEnumerator.Current(locationToken, m_Caller, m_Errors);
            }
        }

        /// <summary>
        /// A null token ends the walk, and any tokens after it are dropped. Each token is visited
        /// before it is stored, so the stored token already carries its resolved block and
        /// rewritten text.
        /// </summary>
        internal CallPathParserResult Parse()
        {
            if (m_ParseResult != null)
            {
                return m_ParseResult;
            }

            var visitedTokens = new List<CallPathToken>();
            using (IEnumerator<CallPathToken> tokenEnumerator = m_Tokens.GetEnumerator())
            {
                while (tokenEnumerator.MoveNext() && tokenEnumerator.Current != null)
                {
                    tokenEnumerator.Current.Accept(this);
                    visitedTokens.Add(tokenEnumerator.Current);
                }
            }

            // An empty path produces no tokens, so a single error with no token is added and the
            // result is invalid.
            if (visitedTokens.Count == 0)
            {
                m_Errors.Add(new CallPathParserError
                {
                    Token = null,
                    Error = new MultiLanguageString(c_MessageNoTokens, typeof(FeedbackResources))
                });
            }

            return m_ParseResult = new CallPathParserResult(visitedTokens, m_Errors);
        }

        /// <summary>
        /// Only the trimmed absolute part inside the brackets is looked up; the symbolic part is
        /// ignored, and the text is not upper-cased here.
        /// </summary>
        private ICoreObject FindBlockByExactPattern(string text)
        {
            Match match = m_LocationTokenRegex.Match(text);
            if (match.Success)
            {
                var absolute = match.Groups["absolute"].Value.Trim();
                return FindBlockByAddress(absolute);
            }

            return null;
        }

        /// <summary>
        /// Upper-cases the trimmed text, then looks it up as an address, falling back to a name
        /// lookup.
        /// </summary>
        private ICoreObject FindBlockByAnyPattern(string text)
        {
            text = text.Trim().ToUpperInvariant();
            return FindBlockByAddress(text) ?? FindBlockByName(text);
        }

        /// <summary>
        /// No candidate, or more than one, counts as not found; only a single unambiguous match is
        /// returned.
        /// </summary>
        private ICoreObject FindBlockByAddress(string text)
        {
            ICoreObject[] candidates = BlockLookupUtil.FindBlockByAddress(m_BlockService, ((IBusinessLogicObject)m_Caller).CoreObject, text);
            if (candidates != null && candidates.Length == 1)
            {
                return candidates[0];
            }

            return null;
        }

        /// <summary>
        /// BlockClass.NONE leaves the search unrestricted by block class; the type check is left to
        /// LocationIsCodeBlock.
        /// </summary>
        private ICoreObject FindBlockByName(string text)
        {
            return m_BlockService.FindBlockByName(((IBusinessLogicObject)m_Caller).CoreObject, BlockClass.NONE, text);
        }

        private static class LocationPredicates
        {
            /// <summary>
            /// The error quotes the token's current Content, which is still the user's text because
            /// it is rewritten only on a successful lookup.
            /// </summary>
            internal static bool LocationIsKnown(CallPathLocationToken locationToken, IBlock caller, IList<CallPathParserError> errors)
            {
                if (locationToken.Block == null)
                {
                    errors.Add(new CallPathParserError
                    {
                        Token = locationToken,
                        Error = new MultiLanguageString(c_MessageUnknownToken, typeof(FeedbackResources), locationToken.Content)
                    });
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Only OB, FB, FC, SFB and SFC pass. Any other class, including NONE, adds an error
            /// that names the class.
            /// </summary>
            internal static bool LocationIsCodeBlock(CallPathLocationToken locationToken, IBlock caller, IList<CallPathParserError> errors)
            {
                bool isCodeBlock = false;
                switch (locationToken.BlockType)
                {
                    case BlockClass.OB:
                    case BlockClass.FB:
                    case BlockClass.FC:
                    case BlockClass.SFB:
                    case BlockClass.SFC:
                        isCodeBlock = true;
                        break;
                }

                if (!isCodeBlock)
                {
                    errors.Add(new CallPathParserError
                    {
                        Token = locationToken,
                        Error = new MultiLanguageString(c_MessageWrongBlockType, typeof(FeedbackResources), locationToken.BlockType.ToString())
                    });
                    return false;
                }

                return true;
            }
        }
    }

    internal sealed class CallPathParserError
    {
        internal CallPathToken Token { get; set; }
        internal MultiLanguageString Error { get; set; }
    }

    internal sealed class CallPathParserResult
    {
        internal bool Valid { get; private set; }
        internal string ParsedString { get; private set; }

        internal IEnumerable<CallPathParserError> Errors { get; private set; }
        internal IEnumerable<CallPathToken> Tokens { get; private set; }

        /// <summary>
        /// Errors is the parser's list itself, and Valid is computed once here from its count.
        /// ParsedString joins the token contents in order, so resolved locations appear in their
        /// rewritten form.
        /// </summary>
        internal CallPathParserResult(IEnumerable<CallPathToken> tokens, IEnumerable<CallPathParserError> errors)
        {
            Tokens = tokens;
            Errors = errors;
            Valid = errors.Count() == 0;
            ParsedString = CreateParsedString(tokens);
        }

        private string CreateParsedString(IEnumerable<CallPathToken> tokens)
        {
            var builder = new System.Text.StringBuilder();
            foreach (CallPathToken token in tokens)
            {
                builder.Append(token.Content);
            }
            return builder.ToString();
        }
    }
}
