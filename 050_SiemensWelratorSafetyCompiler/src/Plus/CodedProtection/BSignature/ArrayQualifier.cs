/*
 * Provides immutable, value-compared lists of integer array indices, where the count of indices is
 * the dimension. Callers get instances only through the static factories, which return the shared
 * zero-dimension instance for an empty list and a cached instance for a single index from 0 to
 * 127. Any other input builds a new instance, so equality must go through Equals rather than by
 * reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    public class ArrayQualifier : IArrayQualifier
    {
        /// <summary>
        /// Has dimension 0 and compares equal to NoArrayQualifier, which is built from an empty
        /// argument list.
        /// </summary>
        public static readonly IArrayQualifier Empty = new ArrayQualifier(new int[0]);

        public static IArrayQualifier NoArrayQualifier { get; } = new ArrayQualifier();

        /// <summary>
        /// Pre-built single-index instances for 0 to 127, so common one-dimensional accesses reuse
        /// the same objects.
        /// </summary>
        private static readonly IArrayQualifier[] s_SingleQualifier = Enumerable.Range(0, 128).Select(x => new ArrayQualifier(x)).ToArray();

        private readonly int[] m_Qualifiers;


        /// <summary>
        /// For example, 5 returns the cached instance, while -1 or 200 fall outside the table and
        /// get a new instance each call.
        /// </summary>
        public static IArrayQualifier GetArrayQualifier(int access)
        {
            if (0 <= access && s_SingleQualifier.Length > access)
                return s_SingleQualifier[access];

            return new ArrayQualifier(access);
        }

        /// <summary>
        /// A one-element array goes through the single-index path, so GetArrayQualifier(new[] { 3
        /// }) returns the same cached object as GetArrayQualifier(3).
        /// </summary>
        public static IArrayQualifier GetArrayQualifier(params int[] qualifiers)
        {
            if (qualifiers == null)
                throw new ArgumentNullException(nameof(qualifiers));
            if (qualifiers.Length == 0)
                return Empty;

            if(qualifiers.Length == 1)
                return GetArrayQualifier(qualifiers[0]);

            return new ArrayQualifier(qualifiers);
        }


        private ArrayQualifier(params int[] qualifiers)
        {
            // ToArray copies the input, so later changes to the caller's array cannot alter this
            // instance.
            m_Qualifiers = qualifiers.ToArray();
            Dimension = m_Qualifiers.Length;
        }

        public IEnumerator<int> GetEnumerator() => ((IEnumerable<int>) m_Qualifiers).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public int Dimension { get; }

        /// <summary>
        /// Matches only when both have the same dimension and equal indices in the same order.
        /// </summary>
        public bool Equals(IArrayQualifier other)
        {
            if (other == null)
                return false;

            if (other.Dimension != Dimension)
                return false;

            for (var i = 0; i < Dimension; i++)
            {
                if (m_Qualifiers[i] != other.ElementAt(i))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes each index followed by a comma, so {1, 2} gives "1,2," and an empty qualifier
        /// gives "".
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();
            m_Qualifiers.ToList().ForEach(t => str.AppendFormat("{0},", t));

            return str.ToString();
        }


        public override bool Equals(object obj)
        {
            return Equals(obj as ArrayQualifier);
        }


        public override int GetHashCode()
        {
            // Summing ignores order, so {1, 2} and {2, 1} share a hash even though Equals tells
            // them apart.
            return m_Qualifiers.Sum();
        }
    }
}
