using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    internal class TokenMatcher {

        private readonly TokenList m_List;

        private TokenMatcher(TokenList list) {
            m_List = list;
        }

        /// <summary>
        /// a result indicating whether the match was successful or not
        /// that means that the beginning of the list matches the specified pattern or not
        /// </summary>
        public bool IsMatch { get; private set; } = true;

        /// <summary>
        /// creates a matcher for the specific token list
        /// </summary>
        /// <param name="list">the list to match</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">thrown if null has been passed</exception>
        public static TokenMatcher Match(TokenList list) {
            if (list == null) { throw new ArgumentNullException("list"); }
            return new TokenMatcher(list);
        }

        /// <summary>
        /// matches all tokens until the specified predicate is matched.
        /// </summary>
        /// <param name="predicate">the predicate to match</param>
        /// <returns>the current matcher</returns>
        /// <exception cref="ArgumentNullException">thrown if null has been passed</exception>
        public TokenMatcher MatchAllUntil(Func<TokenBase, bool> predicate) {
            if (predicate == null) { throw new ArgumentNullException("predicate"); }
            while (IsMatch) {
                //match until the specified token has been found but at least with length one
                Match(predicate, MatchingQuantifier.One);
                // The predicate matched at the current token, which is consumed; the match ends
                // just after it.
                if (IsMatch) {                    
                    return this;
                } else {
                    // Clears the failure so the next step can run; if the catch-all step also
                    // fails at the end or a semicolon, IsMatch stays false and the loop stops.
                    IsMatch = true;
                    //match one token
                    Match((t) => true, MatchingQuantifier.One); 
                }
            }
            return this;
        }

        /// <summary>
        /// tries to match the specified predicate on the token list with the 
        /// specified quantifier
        /// </summary>
        /// <param name="predicate">the token predicate to match</param>
        /// <param name="quantifier">the allowed quantifier</param>
        /// <returns>the current matcher</returns>
        /// <exception cref="ArgumentNullException">thrown if null has been passed to the predicate parameter</exception>
        public TokenMatcher Match(Func<TokenBase, bool> predicate, MatchingQuantifier quantifier) {
            if (predicate == null) { throw new ArgumentNullException("predicate"); }
            var modifiedQuantifier = quantifier;
            // A failed earlier step makes every later call return at once, so a chain stops at the
            // first miss without moving the position.
            while (IsMatch) {
                //test for the end
                if (m_List.End) {
                    switch (modifiedQuantifier) {
                        case MatchingQuantifier.ZeroOrMore: return this;
                        case MatchingQuantifier.ZeroOrOne: return this;
                        default: IsMatch = false; return this;
                    }
                } else if (!predicate(m_List.Current)) {
                    switch (modifiedQuantifier) {
                        case MatchingQuantifier.ZeroOrMore: return this;
                        case MatchingQuantifier.ZeroOrOne: return this;
                        default: IsMatch = false; return this;
                    }
                }
                m_List.Next();

                switch (modifiedQuantifier) {
                    // After the first hit, OneOrMore continues as ZeroOrMore, so "a a a b"
                    // consumes three tokens and stops at b with IsMatch still true.
                    case MatchingQuantifier.OneOrMore: modifiedQuantifier = MatchingQuantifier.ZeroOrMore; break;
                    // Optional and single steps consume at most one token; ZeroOrMore loops on
                    // until a miss or the end.
                    case MatchingQuantifier.ZeroOrOne: return this;
                    case MatchingQuantifier.One: return this;
                }
            }
            return this;
        }
    }
}
