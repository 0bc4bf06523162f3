using System;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus
{
    /// <summary>
    /// This ID is sub-class of <see cref="OnlineID"/>,
    /// that uniquely identifies a document; a document is uniquely identified by it's name and path.
    /// </summary>

    class DocumentID : OnlineID
    {
        /// <summary>
        /// Name and path must not be null. Passing a null document to either public constructor
        /// therefore throws ArgumentNullException.
        /// </summary>
        protected DocumentID(string name, string path)
        {
            m_DocumentName = name ?? throw new ArgumentNullException(nameof(name));
            m_Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        internal DocumentID(VelvoTroDocument document)
            : this(document?.DocumentName, document?.Path)
        {
        }

        /// <summary>
        /// GetPath returns null when a document has no path segments, so such a document is
        /// rejected here.
        /// </summary>
        internal DocumentID(SplDocument splDocument)
            : this(splDocument?.Name, DocumentUtilities.Instance.GetPath(splDocument))
        {
        }

        #region OnlineID Members

        /// <summary>
        /// To indicate that the OnlineID is not equal with an other OnlineID object
        /// </summary>
        public override bool Equals(OnlineID other)
        {
            var docId = other as DocumentID;

            if (docId == null)
            {
                return false;
            }

            // Identity is the exact, case-sensitive name plus path. Two DocumentIDs with the same
            // values are equal even if they were built from different document kinds.
            return string.Equals(m_DocumentName, docId.m_DocumentName, StringComparison.Ordinal) &&
                   string.Equals(m_Path, docId.m_Path, StringComparison.Ordinal);
        }

        /// <summary>
        /// To allow the sorting of OnlineID object lists.
        /// </summary>
        public override int CompareTo(OnlineID other)
        {
            var docId = other as DocumentID;
            if (docId == null)
            {
                // Any OnlineID that is not a DocumentID, including null, sorts before this one.
                return 1;
            }

            // When both paths are empty the ordering uses the name only. Otherwise the path comes
            // first and the name breaks ties, e.g. "a/b" sorts before "a/c" regardless of name.
            if (string.IsNullOrEmpty(m_Path) && string.IsNullOrEmpty(docId.m_Path))
            {
                return string.Compare(m_DocumentName, docId.m_DocumentName, StringComparison.Ordinal);
            }
            var result = string.Compare(m_Path, docId.m_Path, StringComparison.Ordinal);
            return result == 0 ? string.Compare(m_DocumentName, docId.m_DocumentName, StringComparison.Ordinal) : result;
        }

        /// <summary>
        /// To compare to OnlineID objects
        /// </summary>
        public override int GetHashCode()
        {
            // The constant identifier hash is mixed in to separate DocumentIDs from other OnlineID
            // kinds. Arithmetic overflow wraps silently.
            var uniqueIdHash = m_UniqueId.GetHashCode();
            var nameHash = m_DocumentName.GetHashCode();
            var pathHash = m_Path.GetHashCode();

            var result = 17;
            result = result * 31 + uniqueIdHash;
            // Because "^" binds looser than "+", this computes (result*31 + nameHash*33) ^
            // pathHash.
            result = result * 31 + (nameHash << 5) + nameHash ^ pathHash;
            return result;
        }

        /// <summary>
        /// Returns the name the online object.
        /// </summary>
        public override string ToString()
        {
            return m_DocumentName;
        }

        #endregion

        #region Private Interface

        private readonly string m_DocumentName;
        private readonly string m_Path;

        private static readonly string m_UniqueId = "07E1A912-B11A-4989-BF39-AD81946F6CA0";

        #endregion
    }
}
