using System;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// It filters all objects which passes <see cref="Left"/> and <see cref="Right"/>-filter.
    /// </summary>
    /// <exception cref="ArgumentNullException"><see cref="Left"/> and/or <see cref="Right"/> is <c>null</c>.</exception>
    internal class AndFilter : Filter
    {
        /// <summary>
        /// The left filter.
        /// </summary>
        internal Filter Left { get; private set; }

        /// <summary>
        /// The right filter.
        /// </summary>
        internal Filter Right { get; private set; }

        /// <summary>
        /// Both operands are required; a composed filter never holds a null child.
        /// </summary>
        internal AndFilter(Filter left, Filter right)
        {
            // Operator & reaches here through And, so "a & null" throws ArgumentNullException.
            Left = left ?? throw new ArgumentNullException(nameof(left));
            Right = right ?? throw new ArgumentNullException(nameof(right));
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
