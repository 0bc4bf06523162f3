using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// Adds a client's own property adapters to the address mapping's property container.
    /// </summary>
    public delegate void AddCustomPropertyAdaptersCallback(IConfigPropertyContainer propertyContainer);
}
