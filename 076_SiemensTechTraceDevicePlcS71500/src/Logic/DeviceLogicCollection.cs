using System.Collections.ObjectModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic
{
    /// <summary>
    /// Collection of device logics, derived from the generic class KeyedCollection.
    /// </summary>
    /// <typeparam name="T">Element type.</typeparam>
    internal sealed class DeviceLogicCollection<T> : KeyedCollection<IPropertyContainer, T> where T : DeviceLogic
    {
        /// <summary>
        /// Retrieves the key of the device logic specified.
        /// </summary>
        /// <param name="item">Device logic.</param>
        /// <returns>Key of the device logic.</returns>
        protected override IPropertyContainer GetKeyForItem(T item)
        {
            // Each logic is its own key, so lookup is by instance, and adding the same logic twice
            // throws because the key already exists.
            return item;
        }
    }
}
