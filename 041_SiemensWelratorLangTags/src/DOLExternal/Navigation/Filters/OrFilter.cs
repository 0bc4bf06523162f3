using System;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// It filters all objects which passes <see cref="Left"/> or (inclusive!) <see cref="Right"/>-filter.
    /// </summary>
    /// <exception cref="ArgumentNullException"><see cref="Left"/> and/or <see cref="Right"/> is <c>null</c>.</exception>
    internal class OrFilter : Filter
    {
        /// <summary>
        /// Gets the left filter.
        /// </summary>
        internal Filter Left { get; private set; }

        /// <summary>
        /// Gets the right filter.
        /// </summary>
        internal Filter Right { get; private set; }

        /// <summary>
        /// Left and right are both required; operator | reaches here through Or.
        /// </summary>
        public OrFilter(Filter left, Filter right)
        {
            Left = left ?? throw new ArgumentNullException(nameof(left));
            Right = right ?? throw new ArgumentNullException(nameof(right));
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
