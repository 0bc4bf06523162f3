/*
 * Delegate for a factory that builds an IPropertyAdapter from a shared object, its owner, the
 * shared CPU, a sharing-capability flag and a head module.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI
{
    internal delegate IPropertyAdapter CreateSharedIoAssignmentPropertyAdapterCallback(ICoreObject sharedObject,
        object owner,
        ICoreObject sharedCPU,
        bool sharedCapable,
        IConfigObject headModule);
}
