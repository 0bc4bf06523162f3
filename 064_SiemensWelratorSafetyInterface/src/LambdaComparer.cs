using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Adapts a pair of delegates into an IEqualityComparer, so that dictionaries, sets and LINQ
    /// can compare T by a custom rule.
    /// </summary>
    public class LambdaComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> m_LambdaComparer;
        private readonly Func<T, int> m_LambdaHash;

        /// <summary>
        /// Both delegates are required. Items that lambdaComparer treats as equal must get the same
        /// lambdaHash, or hash-based lookups will miss them.
        /// </summary>
        public LambdaComparer(Func<T, T, bool> lambdaComparer, Func<T, int> lambdaHash)
        {
            if (lambdaComparer == null)
                throw new ArgumentNullException("lambdaComparer");
            if (lambdaHash == null)
                throw new ArgumentNullException("lambdaHash");

            m_LambdaComparer = lambdaComparer;
            m_LambdaHash = lambdaHash;
        }

        public bool Equals(T x, T y)
        {
            return m_LambdaComparer(x, y);
        }

        public int GetHashCode(T obj)
        {
            return m_LambdaHash(obj);
        }
    }
}
