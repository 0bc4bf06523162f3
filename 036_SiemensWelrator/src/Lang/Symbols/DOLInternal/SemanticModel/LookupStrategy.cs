using System;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>How a scope looks declarations up; the flags combine.</summary>
    [Flags]
    public enum LookupStrategy
    {
        /// <summary>This scope only.</summary>
        Local = 0,
        /// <summary>Declarations of the current block only.</summary>
        CurrentBlockOnly = 1,
        /// <summary>All scopes of the program.</summary>
        Global = 2,
        /// <summary>Namespaces are looked through like folders.</summary>
        KindOfFolder = 4,
        /// <summary>A name not found here is looked up in the scopes around.</summary>
        CheckParentScopes = 8,
    }
}
