using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.CrossRef
{
    /// <summary>
    /// Class that represents the result of a lookup
    /// operation using the IdentXRefService.
    /// </summary>
    internal class IdentXRefLookupResult : IIdentXRefLookupResult
    {
        /// <summary>
        /// Keeps insertion order and allows duplicates; duplicates count toward IsUnique.
        /// </summary>
        IList<CrossRefLocation> m_XRefLocations = new List<CrossRefLocation>();

        #region IEnumerable<CrossRefLocation> implementation

        /// <summary>
        /// <see cref="System.Collections.Generic.IEnumerable{T}.GetEnumerator" />
        /// </summary>
        public IEnumerator<CrossRefLocation> GetEnumerator()
        {
            return m_XRefLocations.GetEnumerator();
        }

        //Explicit implementation is from interface IEnumerable.GetEnumerator
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IIdentXRefLookupResult implementation

        ///<summary><see cref="IIdentXRefLookupResult.IsUnique" /></summary>
        public bool IsUnique
        {
            // Exactly one location; none or several give false.
            get { return m_XRefLocations.Count == 1; }
        }

        ///<summary><see cref="IIdentXRefLookupResult.HasMatch" /></summary>
        public bool HasMatch
        {
            get { return m_XRefLocations.Any(); }
        }

        #endregion

        /// <summary> Internal interface for adding CrossRefLocation instances
        /// to the lookup result.</summary>
        internal void Add(CrossRefLocation xRefLocation)
        {
            m_XRefLocations.Add(xRefLocation);
        }
    }
}
