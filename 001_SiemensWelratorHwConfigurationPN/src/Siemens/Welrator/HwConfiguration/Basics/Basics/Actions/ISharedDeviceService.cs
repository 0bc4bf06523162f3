/*
 * Hands back a property adapter for an item, which may be given as a core object or a config
 * object, from the adapter passed in, with an optional flag that defaults to false.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface ISharedDeviceService
    {
        IPropertyAdapter GetExtendedPropertyAdapter(ICoreObject currentItem, IPropertyAdapter propertyAdapter, bool checkIfSharedDeviceSupported = false);

        IPropertyAdapter GetExtendedPropertyAdapter(IConfigBase currentItem, IPropertyAdapter propertyAdapter, bool checkIfSharedDeviceSupported = false);
    }
}
