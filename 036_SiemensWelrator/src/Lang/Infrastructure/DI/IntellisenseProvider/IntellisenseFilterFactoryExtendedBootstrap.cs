/*
 * Builds the two base intellisense filters, each a predicate over a declaration held by one shared
 * filter class that refuses a null declaration.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Infrastructure.DI.IntellisenseProvider
{
    /// <summary>
    /// Builds the base intellisense filter factory, which the extended factory wraps: a filter that
    /// leaves out declarations of the fully qualified names given, and one that keeps only the
    /// declaration kinds given.
    /// </summary>
    internal class IntellisenseFilterFactoryExtendedBootstrap
    {
        public IIntellisenseFilterFactory CreateIntellisenseFilterFactory()
        {
            return new IntellisenseFilterFactory();
        }

        private sealed class IntellisenseFilterFactory : IIntellisenseFilterFactory
        {
            public IIntellisenseFilter CreateFullyQualifiedNameFilter(HashSet<string> notAllowedNames)
            {
                if (notAllowedNames == null)
                {
                    throw new ArgumentNullException(nameof(notAllowedNames));
                }
                // The lambda keeps a reference to the caller's set, so names added to or removed
                // from it later change what the filter lets through; an empty set lets every
                // declaration pass, and matching follows the set's own comparer.
                return new IntellisenseFilter(declaration => !notAllowedNames.Contains(declaration.FullyQualifiedName));
            }

            public IIntellisenseFilter CreateDeclarationKindFilter(HashSet<DeclarationKind> allowedKinds)
            {
                if (allowedKinds == null)
                {
                    throw new ArgumentNullException(nameof(allowedKinds));
                }
                // Here the set lists what may pass, so an empty set rejects every declaration.
                return new IntellisenseFilter(declaration => allowedKinds.Contains(declaration.Kind));
            }
        }

        private sealed class IntellisenseFilter : IIntellisenseFilter
        {
            private readonly Func<IDeclaration, bool> m_IsValidElement;

            public IntellisenseFilter(Func<IDeclaration, bool> isValidElement)
            {
                m_IsValidElement = isValidElement;
            }

            public bool IsValidElement(IDeclaration declaration)
            {
                // Null is refused here, not in the predicates, which read the declaration's
                // members without a check.
                if (declaration == null)
                {
                    throw new ArgumentNullException(nameof(declaration));
                }
                return m_IsValidElement(declaration);
            }
        }
    }
}
