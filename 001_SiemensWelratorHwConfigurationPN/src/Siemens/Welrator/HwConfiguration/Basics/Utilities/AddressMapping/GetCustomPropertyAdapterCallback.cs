using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// Gives a client's own adapter of an address mapping cell for the local and remote address of the row,
    /// or null where the grid's own adapter is to be used.
    /// </summary>
    public delegate IPropertyAdapter GetCustomPropertyAdapterCallback(AddressMapColumnSetup.ColumnIds columnId, IPropertyContainer localAddressInterface, IPropertyContainer remoteAddressInterface);
}
