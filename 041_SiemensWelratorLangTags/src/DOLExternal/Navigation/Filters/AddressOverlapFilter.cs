using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Filter that indicates an overlap of addresses.
    /// </summary>
    internal class AddressOverlapFilter : AddressFilter
    {
        public AddressOverlapFilter(IList<string> addresses) : base(addresses)
        {
        }

        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
