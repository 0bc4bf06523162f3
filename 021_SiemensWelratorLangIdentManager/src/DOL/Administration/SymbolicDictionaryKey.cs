using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// Key of the symbolic dictionary, composed of name and scope.
    /// </summary>
    internal sealed class SymbolicDictionaryKey : ISymbolicDictionaryKey
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Scope
        /// </summary>
        public OperandScope Scope { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scope">Scope</param>
        /// <param name="name">Name</param>
        /// <param name="ignoreCase">Ignore case</param>
        public SymbolicDictionaryKey(OperandScope scope, string name, bool ignoreCase = true)
        {
            // An empty name is rejected together with null, so every key has a non-empty name.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            Scope = scope;

            // Lower-casing here makes keys case-insensitive even though the comparer compares
            // names ordinally. Keys built with ignoreCase false match only the exact same
            // spelling.
            Name = ignoreCase ? name.ToLowerInvariant() : name;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>ToString</returns>
        public override string ToString()
        {
            return Scope + " " + Name;
        }
    }

    /// <summary>
    /// Comparer for SymbolicDictionaryKeys.
    /// </summary>
    internal sealed class SymbolicDictionaryKey_Comparer : IEqualityComparer<ISymbolicDictionaryKey>
    {
        internal static readonly IEqualityComparer<ISymbolicDictionaryKey> Instance = new SymbolicDictionaryKey_Comparer();

        private SymbolicDictionaryKey_Comparer() { }

        public bool Equals(ISymbolicDictionaryKey x, ISymbolicDictionaryKey y)
        {
            // A null key never equals anything, not even another null.
            if (x == null || y == null)
            {
                return false;
            }

            // Identical references are equal without comparing their fields.
            if (x == y)
            {
                return true;
            }

            return x.Scope == y.Scope && string.Equals(x.Name, y.Name, StringComparison.Ordinal);
        }

        public int GetHashCode(ISymbolicDictionaryKey skCmp)
        {
            if (skCmp == null)
            {
                throw new ArgumentNullException(nameof(skCmp));
            }

            // XOR of name hash code and scope.
            // string.GetHashCode (and thus skCmp.Name.GetHashCode()) is consistent with string.Equals.
            int nameHashCode = skCmp.Name.GetHashCode();
            // The shift by 4 drops the top 4 bits of the name hash, so those bits are folded into
            // the scope with XOR instead. Example: name hash 0x12345678 with scope 2 gives
            // 0x23456780 + (2 ^ 1) = 0x23456783.
            return (nameHashCode << 4) + (int)((int)skCmp.Scope ^ ((nameHashCode & 0xF0000000) >> 28));
        }
    }
}
