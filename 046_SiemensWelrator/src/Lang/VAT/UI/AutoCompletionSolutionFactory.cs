/*
 * Creates auto-completion entries for named values through one shared static instance. Each new
 * AutoCompletionSolution is wired to the shared GridColumnPropertyAdapterFactory. Both arguments
 * are checked for null before the entry is built.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.VAT.UI.PropertyAdapter;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.VAT.UI
{
    /// <summary>
    /// Encapsulates the creation of <see cref="IAutoCompleteSolution"/>.
    /// </summary>
    internal class AutoCompletionSolutionFactory : IAutoCompletionSolutionFactory
    {
        public static IAutoCompletionSolutionFactory Instance { get; }

        static AutoCompletionSolutionFactory()
        {
            Instance = new AutoCompletionSolutionFactory();
        }

        public IAutoCompleteSolution Create(INamedValue namedValue, IEnumerable<AutoCompleteSolutionColumn> solutionColumns)
        {
            if (namedValue == null)
            {
                throw new ArgumentNullException(nameof(namedValue));
            }
            if (solutionColumns == null)
            {
                throw new ArgumentNullException(nameof(solutionColumns));
            }
            // A new entry is returned on every call, so equal inputs never yield the same object.
            return new AutoCompletionSolution(namedValue, solutionColumns, GridColumnPropertyAdapterFactory.Instance);
        }
    }
}
