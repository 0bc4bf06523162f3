using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Filters all objects which start with one of the specified StartAddresses.
    /// </summary>
    internal class StartAddressFilter : AddressFilter
    {
        internal StartAddressFilter(IList<string> addresses) : base(addresses)
        {
        }
        internal override void Accept(IFilterVisitor visitor)
        {
            visitor.Filter(this);
        }
    }
}
