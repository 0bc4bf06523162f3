/*
 * Wraps a fully qualified name so it can serve as a dictionary key. Equality and hashing both go
 * through that one string, compared ordinally. So identifiers built from a whole name or from
 * entity and namespace match when their joined text is the same.
 */
using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel
{
    /// <summary>
    /// Names an element of the system library by its fully qualified name ("namespace.entity", or the
    /// entity alone when it has no namespace).
    /// </summary>
    public sealed class LibraryIdentifier : IEquatable<LibraryIdentifier>
    {
        public LibraryIdentifier(string fullyQualifiedName)
        {
            FullyQualifiedName = fullyQualifiedName ?? throw new ArgumentNullException(nameof(fullyQualifiedName));
        }

        /// <summary>
        /// A null or empty namespace yields the entity name alone; entity "Max" with namespace
        /// "Lib" gives "Lib.Max", and with namespace "" gives "Max".
        /// </summary>
        public LibraryIdentifier(string entityName, string @namespace)
            : this(string.IsNullOrEmpty(@namespace) ? entityName : @namespace + "." + entityName)
        {
        }

        public string FullyQualifiedName { get; }

        public bool Equals(LibraryIdentifier other)
        {
            return other != null && string.Equals(other.FullyQualifiedName, FullyQualifiedName, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LibraryIdentifier);
        }

        public override int GetHashCode()
        {
            return FullyQualifiedName.GetHashCode();
        }

        public override string ToString()
        {
            return FullyQualifiedName;
        }
    }
}
