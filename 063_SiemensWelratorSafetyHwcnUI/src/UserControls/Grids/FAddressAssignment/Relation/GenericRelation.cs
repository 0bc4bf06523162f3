using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment.Relation
{
    /// <summary>
    /// A generic relation data holder.
    /// It contains a dictionary that maps a children to a parent, and a dictionary that maps a parent to a list of children
    /// </summary>
    internal class GenericRelation<TRelation> : IGenericRelation<TRelation>, System.IDisposable
    {
        #region Attributes

        /// <summary>
        /// Map from child to parent
        /// </summary>
        private readonly IDictionary<TRelation, TRelation> m_Parents;

        /// <summary>
        /// Map from parent to children
        /// </summary>
        private readonly IDictionary<TRelation, IList<TRelation>> m_Children;

        /// <summary>
        /// Flag that determines whether this instance is disposed
        /// </summary>
        private bool m_Disposed;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public GenericRelation()
        {
            m_Parents = new Dictionary<TRelation, TRelation>();
            m_Children = new Dictionary<TRelation, IList<TRelation>>();
        }
        #endregion

        #region Dispose logic
        /// <summary>
        /// Disposes this relation data holder.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears the relation data holder. After clearing it is empty.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> the relations are cleared</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing; the instance remains usable afterwards because
            // no method checks the flag.
            if (!m_Disposed)
            {
                // Only managed dictionaries are held, so there is nothing to release on the
                // finalizer path; the flag is still set.
                if (disposing)
                {
                    m_Children.Clear();
                    m_Parents.Clear();
                }
                m_Disposed = true;
            }
        }
        #endregion

        #region IRelation implementation
        /// <summary>
        /// Gets the children that are associated with the specified parent.
        /// If the parent doesn't exist an empty list is added for it and returned.
        /// </summary>
        /// <param name="parent">The parent of the list of children</param>
        /// <returns>A list of all children, associated with the given parent</returns>
        public IList<TRelation> GetChildrenOf(TRelation parent)
        {
            if (m_Children.ContainsKey(parent))
            {
                IList<TRelation> children;
                bool ret = m_Children.TryGetValue(parent, out children);
                // The dictionary is not synchronized, so a concurrent change between ContainsKey
                // and TryGetValue is the only way this branch can be reached.
                if (!ret)
                    throw new System.InvalidOperationException("Couldn't resolve children of a parent in relation, despite it exists");

                return children;
            }

            // Returning the stored list means additions made by the caller become part of the
            // relation; a throwaway list would lose them.
            var resultChildren = new List<TRelation>();

            // A lookup of an unknown parent leaves an empty entry behind, so repeated queries grow
            // the map even when no child is ever set.
            m_Children.Add(parent, resultChildren);

            return resultChildren;
        }

        /// <summary>
        /// Gets the parent that is associated with the specified child.
        /// If the child doesn't exist the default value is returned.
        /// </summary>
        /// <param name="child">The child that is associated with a certain parent</param>
        /// <returns>The corresponding parent of the given child</returns>
        public TRelation GetParentOf(TRelation child)
        {
            TRelation parent;
            // A missing child and a child whose parent is default(TRelation), such as null, give
            // the same result, so this cannot tell them apart.
            return (m_Parents.TryGetValue(child, out parent)) ?
                (parent)
                : default(TRelation);
        }

        /// <summary>
        /// Sets the parent of the given child.
        /// If the child already exists it's updated with the new parent, otherwise it's added.
        /// </summary>
        /// <param name="child">the child</param>
        /// <param name="parent">the new assigned parent for this child</param>
        /// <returns><c>true</c> if the operation succeeds otherwise <c>false</c></returns>
        public bool SetParentOf(TRelation child, TRelation parent)
        {
            // SetParentOf changes only the child-to-parent map; it never adds the child to the
            // parent's list from GetChildrenOf, so callers must keep both maps consistent.
            if (m_Parents.ContainsKey(child))
            {
                if (m_Parents.Remove(child))
                {
                    m_Parents.Add(child, parent);

                    return true;
                }
                else
                {
                    return false;
                }
            }

            m_Parents.Add(child, parent);

            return true;
        }
        #endregion
    }
}
