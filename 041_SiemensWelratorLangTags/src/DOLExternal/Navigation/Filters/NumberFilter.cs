/*
 * Carries a list of strings standing for numbers as a leaf filter; the strings are stored unparsed
 * for a visitor to interpret.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Filter for numbers.
    /// </summary>
    internal class NumberFilter : Filter
    {
        /// <summary>
        /// Gets the strings representing numbers.
        /// </summary>
        internal IList<string> Numbers { get; private set; }

        internal NumberFilter(IList<string> numbers)
        {
            // A null list throws ArgumentNullException; an empty list is accepted as given.
            Numbers = numbers ?? throw new ArgumentNullException(nameof(numbers));
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
