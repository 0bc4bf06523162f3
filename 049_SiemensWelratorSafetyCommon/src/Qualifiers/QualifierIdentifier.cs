using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Common.Qualifiers
{
    /// <summary>
    /// One part of a qualified name in the coded trees (a block, member, label, constant or tag name with its array
    /// access), as the qualifier identifier factories create it. Equal parts have the same identifier, array access
    /// and type; they are ordered by these in that order, so that ordering and equality agree.
    /// The debugger display of values and parameters of the coded trees (their DebuggerDisplay attributes call it):
    /// a value shows its qualifier identifiers joined by dots.
    /// </summary>
    internal class QualifierIdentifier : IQualifierIdentifier
    {
        public QualifierIdentifier(string identifier, QualifierType type, string arrayAccess)
        {
            Identifier = identifier;
            Type = type;
            ArrayAccess = arrayAccess;
        }

        public string Identifier { get; }

        public string ArrayAccess { get; }

        public QualifierType Type { get; }

        public bool Equals(IQualifierIdentifier other)
        {
            return other != null && CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IQualifierIdentifier);
        }

        public override int GetHashCode()
        {
            return ((Identifier ?? string.Empty).GetHashCode() * 397 ^ (ArrayAccess ?? string.Empty).GetHashCode()) * 397 ^ (int)Type;
        }

        public int CompareTo(IQualifierIdentifier other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(Identifier, other.Identifier);
            if (result == 0)
            {
                result = string.CompareOrdinal(ArrayAccess, other.ArrayAccess);
            }
            return result != 0 ? result : Type.CompareTo(other.Type);
        }

        public override string ToString()
        {
            return Identifier + ArrayAccess;
        }

        public static string DebugConvertDisplay(object value)
        {
            if (value is IValue qualifiedValue && qualifiedValue.Qualifier != null)
            {
                return string.Join(".", qualifiedValue.Qualifier.Select(t => t.Identifier));
            }
            return value?.ToString() ?? "null";
        }
    }
}
