// Stands in for the host framework's Siemens.Automation.Basics.Browsing.Wrappers class ReadOnlyBrowsableCollectionWrapperFactory:
// wraps a grid's browsable collection so that its rows are read only, always or as a read-only state provider tells.
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.Basics.Browsing.Wrappers
{
    public static class ReadOnlyBrowsableCollectionWrapperFactory
    {
        public static IBrowsableCollection CreateAlwaysReadOnly(IBrowsableCollection collection)
        {
            return new ReadOnlyBrowsableCollectionWrapper(collection, null);
        }

        public static IBrowsableCollection CreateReadOnlyStateProviderBased(IBrowsableCollection collection, IReadOnlyStateProvider readOnlyStateProvider)
        {
            return new ReadOnlyBrowsableCollectionWrapper(collection, readOnlyStateProvider);
        }
    }
}
