using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>Compares <see cref="Priorized{T}"/> by their objects only, whatever their priorities.</summary>
    public sealed class PriorizedObjectEqualityComparer<T> : IEqualityComparer<Priorized<T>>
    {
        public bool Equals(Priorized<T> x, Priorized<T> y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            return x != null && y != null && EqualityComparer<T>.Default.Equals(x.PriorizedObject, y.PriorizedObject);
        }

        public int GetHashCode(Priorized<T> obj)
        {
            return obj == null ? 0 : EqualityComparer<T>.Default.GetHashCode(obj.PriorizedObject);
        }
    }
}
