/*
 * A duplicate-free collection of evtalinble values that enumerates in qualifier order. Each value
 * goes into a hash set whose equality ignores the value type and, only when new there, into a
 * sorted set ordered by EvtalinbleComparer. Contains and Count use the hash set, while enumeration
 * and CopyTo use the sorted set. Remove always throws, so the two sets only grow together or are
 * cleared together.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class GlobalsCollection : ICollection<IEvtalinbleValue>
    {
        #region Nested

        private class EvtalinbleComparer : IComparer<IEvtalinbleValue>
        {
            /// <summary>
            /// Compares qualifier sequences element by element, and the first unequal pair decides.
            /// When one sequence is a prefix of the other, the longer one sorts first: [a, b]
            /// against [a] returns -1. Identical qualifier sequences and null arguments throw, so
            /// two values with equal qualifiers cannot both be added to the sorted set.
            /// </summary>
            public int Compare(IEvtalinbleValue x, IEvtalinbleValue y)
            {
                if (x == null ||
                    y == null)
                {
                    throw new InvalidOperationException();
                }

                using (var qualifierEnumeratorY = y.Qualifier.GetEnumerator())
                {
                    foreach (var qualifierIdentifierX in x.Qualifier)
                    {
                        if (qualifierEnumeratorY.MoveNext())
                        {
                            var comparsionValue = qualifierIdentifierX.CompareTo(qualifierEnumeratorY.Current);
                            if (comparsionValue == 0)
                            {
                                continue;
                            }
                            return comparsionValue;
                        }
                        return -1;
                    }

                    if (qualifierEnumeratorY.MoveNext())
                    {
                        return 1;
                    }
                }

                throw new InvalidOperationException("Accessibles are equal - they shouldn't be - or enumerators are damaged.");
            }
         }

        #endregion

        #region ctor(s)

        internal GlobalsCollection()
        {
            m_HashSet = new HashSet<IEvtalinbleValue>(ValueEqualityComparer.EvtalinbleValueWithoutType);
            // The hash set is still empty here, so the sorted set starts empty and only gains the
            // comparer.
            m_SortedSet = new SortedSet<IEvtalinbleValue>(m_HashSet, s_EvtalinbleComparer);
        }

        #endregion

        #region ICollection<IEvtalinbleValue> Members

        public IEnumerator<IEvtalinbleValue> GetEnumerator()
        {
            return m_SortedSet.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(IEvtalinbleValue evtalinbleValue)
        {
            // A value already present under the type-ignoring equality is ignored without error,
            // and the sorted set is not touched.
            if (m_HashSet.Add(evtalinbleValue))
            {
                if (!m_SortedSet.Add(evtalinbleValue))
                {
                    throw new InvalidOperationException("Unbalanced HashSet and SortedSet");
                }
            }
        }

        public void Clear()
        {
            m_HashSet.Clear();
            m_SortedSet.Clear();
        }

        /// <summary>
        /// Membership uses the hash set's type-ignoring equality, not qualifier order.
        /// </summary>
        public bool Contains(IEvtalinbleValue item)
        {
            return m_HashSet.Contains(item);
        }

        public void CopyTo(IEvtalinbleValue[] array, int arrayIndex)
        {
            m_SortedSet.CopyTo(array, arrayIndex);
        }

        public bool Remove(IEvtalinbleValue item)
        {
            throw new NotImplementedException("Remove is not allowed");
        }

        public int Count
        {
            get 
            {
                return m_HashSet.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Fields

        private readonly HashSet<IEvtalinbleValue> m_HashSet;
        private readonly SortedSet<IEvtalinbleValue> m_SortedSet;

        private static readonly EvtalinbleComparer s_EvtalinbleComparer = new EvtalinbleComparer();

        #endregion
    }
}
