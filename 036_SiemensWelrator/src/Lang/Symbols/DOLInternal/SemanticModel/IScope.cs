using System.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// A scope of the semantic model: the declarations that a declaration (program, namespace, named
    /// value type ...) holds, looked up by name. Implemented by the PLC languages.
    /// </summary>
    public interface IScope
    {
        /// <summary>The scope around this one; null for the program's root scope.</summary>
        IScope ParentScope { get; }

        /// <summary>The declaration that gives this scope.</summary>
        IScopeGivingDeclaration ScopeGivingDeclaration { get; }

        /// <summary>A name made from <paramref name="name"/> that no declaration of this scope has yet.</summary>
        string GetUniqueNameInScope(string name);

        /// <summary>The first declaration of type T named <paramref name="name"/>, after the strategy; null if none.</summary>
        T LookupDeclaration<T>(string name, LookupStrategy strategy) where T : class;

        /// <summary>Every declaration of type T named <paramref name="name"/>, after the strategy.</summary>
        IEnumerable<T> LookupDeclarations<T>(string name, LookupStrategy strategy) where T : class;

        /// <summary>The declarations of this scope, after the strategy.</summary>
        IEnumerable<IDeclaration> GetDeclarations(LookupStrategy strategy);
    }
}
