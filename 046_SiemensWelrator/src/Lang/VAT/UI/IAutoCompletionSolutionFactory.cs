/*
 * Declares a factory that builds one IAutoCompleteSolution from an INamedValue and the set of
 * AutoCompleteSolutionColumn values the solution is given.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.VAT.UI
{
    internal interface IAutoCompletionSolutionFactory
    {
        IAutoCompleteSolution Create(
            INamedValue namedValue,
            IEnumerable<AutoCompleteSolutionColumn> solutionColumns);
    }
}
