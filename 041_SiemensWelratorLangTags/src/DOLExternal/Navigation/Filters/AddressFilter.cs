using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Base Filter that is related to addresses.
    /// </summary>
    internal abstract class AddressFilter : Filter
    {
        #region Internal Properties

        /// <summary>
        /// Gets the addresses.
        /// </summary>
        internal IList<string> Addresses { get; private set; }

        #endregion
        #region C'tor

        /// <summary>
        /// Instantiates a <see cref="AddressFilter"/>.
        /// </summary>
        internal AddressFilter(IList<string> addresses)
        {
            // The list is kept by reference, not copied, so later changes by the caller reach the
            // filter.
            Addresses = addresses ?? throw new ArgumentNullException(nameof(addresses));
        }
        #endregion
    }
}
