/*
 * Holds one tag address area as a leaf filter; Accept passes it to the visitor's AreaFilter
 * overload, which decides how the area is matched.
 */
using Siemens.Welrator.Lang.Tags.DOLExternal.Address;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Filter for <see cref="TagAddressArea"/>s.
    /// </summary>
    internal class AreaFilter : Filter
    {
        /// <summary>
        /// The <see cref="TagAddressArea"/>.
        /// </summary>
        internal TagAddressArea AddressArea { get; }

        public AreaFilter(TagAddressArea area)
        {
            this.AddressArea = area;
        }

        /// <summary>
        /// The overload is picked from the static type of this.
        /// </summary>
        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
