using System;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Filter for <see cref="ITag.Name"/>-Filtering.
    /// </summary>
    internal class NameFilter : Filter
    {
        /// <summary>
        /// Gets the name of the Tag.
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// Gets the mode of the string comparison.
        /// </summary>
        internal StringFilterMode Mode { get; private set; }

        /// <summary>
        /// Instantiates a <see cref="NameFilter"/>.
        /// </summary>
        public NameFilter(string tagName, StringFilterMode filterMode)
        {
            // Null is rejected; an empty name is accepted.
            this.Name = tagName ?? throw new ArgumentNullException(nameof(tagName));
            this.Mode = filterMode;
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
