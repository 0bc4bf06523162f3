/*
 * A delegate that builds a property adapter for a shared object and its owner. Head module and
 * property container default to null, so two arguments are enough.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Adapter;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    internal delegate IPropertyAdapter CreateSharedIoAssignmentPropertyAdapterCallback(ICoreObject sharedObject, object owner, ICoreObject headModule = null,
        IConfigPropertyContainer propertyContainer = null);
}
