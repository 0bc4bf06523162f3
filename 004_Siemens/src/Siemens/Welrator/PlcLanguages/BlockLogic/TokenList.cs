using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    /// <summary>
    /// a token list with position
    /// </summary>
    public class TokenList {

        private readonly List<TokenBase> m_Tokens;
        private int m_CurrentTokenNumber;

        /// <summary>
        /// gets the current token number
        /// </summary>
        public int CurrentIndex => m_CurrentTokenNumber;

        /// <summary>
        /// gets the current token
        /// </summary>
        public TokenBase Current {
            get {
                // Reading past the end gives null instead of throwing, so callers can test Current
                // after Next has run off the list.
                if (m_CurrentTokenNumber >= m_Tokens.Count) {
                    return null;
                }
                return m_Tokens[m_CurrentTokenNumber];
            }
            set {
                // Writes past the end are dropped silently; the list never grows through this
                // setter.
                if (m_CurrentTokenNumber < m_Tokens.Count) {
                    m_Tokens[m_CurrentTokenNumber] = value;
                }
            }
        }

        /// <summary>
        /// gets true if the position is on the last token or behind it.
        /// Important: must also return True if TokenList is empty
        /// </summary>
        public bool End => EOF || Current.Value == ";";

        /// <summary>
        /// gets true if the last token is read
        /// </summary>
        public bool EOF => m_CurrentTokenNumber >= m_Tokens.Count;

        /// <summary>
        /// gets the count of the tokens
        /// </summary>
        public int Count => m_Tokens.Count;

        /// <summary>
        /// gets a token from a specified position - resistent against out of range, simply returns null
        /// </summary>
        /// <param name="i"></param>
        /// <returns>null if out of range</returns>
        public TokenBase this[int i] {
            get {
                // Both bounds are checked; an index outside the list gives null.
                if (i < 0 || i >= m_Tokens.Count) {
                    return null;
                }
                return m_Tokens[i];
            }
        }

        /// <summary>
        /// creates a token list
        /// </summary>
        internal TokenList() => m_Tokens = new List<TokenBase>();

        /// <summary>
        /// copy constructor creates a new list from a array of tokens
        /// </summary>
        /// <param name="tokens"></param>
        internal TokenList(TokenBase[] tokens) : this() {
            if (tokens != null) { m_Tokens.AddRange(tokens); }
        }

        /// <summary>
        /// add token at the end of the list
        /// </summary>
        /// <param name="token">token to add</param>
        internal void AddToken(TokenBase token) => m_Tokens.Add(token);

        /// <summary>
        /// adds a token list to this list
        /// </summary>
        /// <param name="list"></param>
        internal void AddRange(TokenList list) => m_Tokens.AddRange(list.m_Tokens);

        /// <summary>
        /// clears the token list
        /// </summary>
        internal void Clear() => m_Tokens.Clear();

        /// <summary>
        /// removes the first token
        /// </summary>
        internal void PopFirst() {
            if (m_Tokens.Count > 0) {
                m_Tokens.RemoveAt(0);
            }
            // Removing the head shifts every index by one, so the position is reset to the start
            // rather than kept.
            m_CurrentTokenNumber = 0;
        }

        /// <summary>
        /// removes all tokens up to the specified number
        /// </summary>
        /// <param name="deleteIndex">the last token index to be removed - resistent against index out of range</param>
        /// <param name="includeDeleteToken">specifies whether to delete the token at the index, too</param>
        /// <returns>whether the remove operation was successful</returns>
        internal bool RemoveUpTo(int deleteIndex, bool includeDeleteToken) {
            // Out-of-range indexes leave both the list and the position untouched. With
            // includeDeleteToken, index 2 removes three tokens (0, 1, 2); without it, two.
            if (deleteIndex < 0 || deleteIndex >= m_Tokens.Count) {
                return false;
            }
            if (includeDeleteToken) {
                deleteIndex++;
            }
            m_Tokens.RemoveRange(0, deleteIndex);
            // All remaining indexes have shifted, so reading starts again at the first surviving
            // token.
            m_CurrentTokenNumber = 0;
            return true;
        }

        /// <summary>
        /// removes the current token
        /// </summary>
        /// <returns>true if a element has been removed</returns>
        internal bool RemoveCurrent() {
            if (EOF) { return false; }
            // The position is kept, so Current now names the token that followed the removed one,
            // or EOF if it was the last.
            m_Tokens.RemoveAt(m_CurrentTokenNumber);
            return true;
        }

        /// <summary>
        /// sets the position of the current token position
        /// </summary>
        /// <param name="tokenNumber">the index of the new current position</param>
        /// <returns>true if successfully set to specified position, false if out of range</returns>
        internal bool SetToToken(int tokenNumber) {
            // Unlike Next, this never puts the position at or past the end, so an empty list
            // always gets false.
            if (tokenNumber >= m_Tokens.Count || tokenNumber < 0) { return false; }
            m_CurrentTokenNumber = tokenNumber;
            return true;
        }

        /// <summary>
        /// inserts an token at the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        internal void Insert(int index, TokenBase item) => m_Tokens.Insert(index, item);


        /// <summary>
        /// moves to the next token
        /// </summary>
        /// <returns>true if the new current element is not the end of the list, false if the new current element is the end of the list</returns>
        internal bool Next() {
            if (m_CurrentTokenNumber + 1 >= m_Tokens.Count) {
                // Past the end the index goes to Count, so EOF and End hold and a later Rewind
                // lands on the last token.
                m_CurrentTokenNumber = m_Tokens.Count;
                return false;
            }
            m_CurrentTokenNumber++;
            return true;
        }

        /// <summary>
        /// moves to the previous element
        /// </summary>
        /// <returns>false when start of file is reached</returns>
        internal bool Rewind() {
            if (m_CurrentTokenNumber <= 0) { return false; }
            m_CurrentTokenNumber--;
            return true;
        }

        /// <summary>
        /// resets the current token index to 0
        /// </summary>
        internal void Reset() => m_CurrentTokenNumber = 0;

        /// <summary>
        /// moves over all comments
        /// </summary>
        internal void MoveOverComments() {
            // Stops on the first non-comment or at EOF, so a list of only comments leaves the
            // position past the end.
            while (!EOF && Current.IsComment()) {
                Next();
            }
        }

        /// <summary>
        /// moves over a callinfo token
        /// </summary>
        internal void MoveOverCallInfo() {
            // Skips at most one call-info token; consecutive ones need repeated calls.
            if (!EOF && Current.TokenNodeType == XmlTokenNodeType.CallInfo) {
                Next();
            }
        }
    }
}
