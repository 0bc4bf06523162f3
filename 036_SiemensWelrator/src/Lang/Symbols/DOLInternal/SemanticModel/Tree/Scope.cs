using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Tree
{
    /// <summary>
    /// A scope of the semantic tree. Names are compared without regard to case, as the PLC languages read them. A name
    /// is looked up in this scope; with CheckParentScopes, where this scope has none of that name, in the scopes around
    /// it, the nearest first, so that an inner declaration hides an outer one of the same name; with Global, in every
    /// scope of the program.
    /// </summary>
    internal class Scope : IScope
    {
        private readonly List<IDeclaration> m_Declarations = new List<IDeclaration>();
        private readonly Func<IEnumerable<IDeclaration>> m_Fill;
        private bool m_Filled;

        public Scope(IScopeGivingDeclaration owner, IScope parentScope, Func<IEnumerable<IDeclaration>> fill = null)
        {
            ScopeGivingDeclaration = owner;
            ParentScope = parentScope;
            m_Fill = fill;
            m_Filled = fill == null;
        }

        public IScope ParentScope { get; }

        public IScopeGivingDeclaration ScopeGivingDeclaration { get; }

        internal void Add(IDeclaration declaration)
        {
            m_Declarations.Add(declaration);
        }

        private IEnumerable<IDeclaration> Declarations
        {
            get
            {
                if (!m_Filled)
                {
                    m_Filled = true;
                    m_Declarations.AddRange(m_Fill());
                }
                return m_Declarations;
            }
        }

        public string GetUniqueNameInScope(string name)
        {
            string unique = name;
            for (int i = 1; LookupDeclaration<IDeclaration>(unique, LookupStrategy.Local) != null; i++)
            {
                unique = name + "_" + i;
            }
            return unique;
        }

        public T LookupDeclaration<T>(string name, LookupStrategy strategy) where T : class
        {
            return LookupDeclarations<T>(name, strategy).FirstOrDefault();
        }

        public IEnumerable<T> LookupDeclarations<T>(string name, LookupStrategy strategy) where T : class
        {
            if ((strategy & LookupStrategy.Global) != 0)
            {
                return AllScopes(Root).SelectMany(s => s.Named<T>(name)).ToList();
            }
            for (IScope scope = this; scope != null; scope = scope.ParentScope)
            {
                List<T> found = ((Scope)scope).Named<T>(name).ToList();
                if (found.Count > 0 || (strategy & LookupStrategy.CheckParentScopes) == 0)
                {
                    return found;
                }
            }
            return new List<T>();
        }

        public IEnumerable<IDeclaration> GetDeclarations(LookupStrategy strategy)
        {
            return (strategy & LookupStrategy.Global) != 0 ? AllScopes(Root).SelectMany(s => s.Declarations).ToList() : Declarations.ToList();
        }

        private IEnumerable<T> Named<T>(string name) where T : class
        {
            return Declarations.Where(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)).OfType<T>();
        }

        private Scope Root
        {
            get
            {
                IScope scope = this;
                while (scope.ParentScope != null)
                {
                    scope = scope.ParentScope;
                }
                return (Scope)scope;
            }
        }

        /// <summary>The scope and those of its namespaces, inner ones after it (entities' content is not opened).</summary>
        private static IEnumerable<Scope> AllScopes(Scope scope)
        {
            yield return scope;
            foreach (NamespaceDeclaration inner in scope.m_Declarations.OfType<NamespaceDeclaration>())
            {
                foreach (Scope s in AllScopes(inner.Scope))
                {
                    yield return s;
                }
            }
        }
    }
}
