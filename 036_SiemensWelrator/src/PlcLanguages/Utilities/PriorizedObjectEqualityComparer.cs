using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>Compares <see cref="Priorized{T}"/> by their objects only, whatever their priorities.</summary>
    public sealed class PriorizedObjectEqualityComparer<T> : IEqualityComparer<Priorized<T>>
    {
        private readonly IEqualityComparer<T> m_ObjectComparer;

        public PriorizedObjectEqualityComparer()
            : this(null)
        {
        }

        /// <summary>Compares the objects with the given comparer (the default one where it is null).</summary>
        public PriorizedObjectEqualityComparer(IEqualityComparer<T> objectComparer)
        {
            m_ObjectComparer = objectComparer ?? EqualityComparer<T>.Default;
        }

        public bool Equals(Priorized<T> x, Priorized<T> y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            return x != null && y != null && m_ObjectComparer.Equals(x.PriorizedObject, y.PriorizedObject);
        }

        public int GetHashCode(Priorized<T> obj)
        {
            return obj == null ? 0 : m_ObjectComparer.GetHashCode(obj.PriorizedObject);
        }
    }
}
