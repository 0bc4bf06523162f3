/*
 * Finds the transfer module submodules of an interface and the relation objects below each. The
 * first method goes from the interface submodule to its virtual I-device and keeps the virtual
 * submodules whose AMCommunicationType is 20. The second method reads a submodule's child links of
 * the relation type. A null input to either method gives an empty sequence, and each result is
 * copied into a list.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    /// <summary>
    /// The transfer modules of an I-device interface: its virtual submodules of the transfer module communication type
    /// (20, as the TM extension offers it), and the transfer module relations each holds as children.
    /// </summary>
    internal class TransferModuleUtils
    {
        private const int c_TransferModuleCommunicationType = 20;
        private const string c_TransferModuleRelationTypeName = "MDD_PC-CP-IE-TransferModuleRelation_1.0";

        public IEnumerable<IConfigObject> GetVirtualTransferSubmodulesFromModule(IConfigBase interfaceSubmodule)
        {
            // A null submodule skips the navigation, and a missing virtual device then gives the
            // same empty result.
            IConfigObject virtualDevice = interfaceSubmodule == null ? null : NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            if (virtualDevice == null)
            {
                return Enumerable.Empty<IConfigObject>();
            }
            // A submodule without the attribute reads as 0 and is dropped; ToList runs the filter
            // once, when the method is called.
            return NavigationUtilities.GetVirtualSubmodules(virtualDevice)
                .Where(s => s != null && s.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", new AttributeAccessCode(), 0) == c_TransferModuleCommunicationType)
                .ToList();
        }

        public IEnumerable<IConfigObject> GetTransferRelations(IConfigObject transferSubmodule)
        {
            if (transferSubmodule == null)
            {
                return Enumerable.Empty<IConfigObject>();
            }
            // The relation type is looked up on each call, and it limits GetLinkedObjects to
            // children of that type.
            IConfigObjectTypeInfo relationType = transferSubmodule.ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(c_TransferModuleRelationTypeName, new DlcVersion(-1, -1, -1, -1));
            return transferSubmodule.ConfigObject.LinkAccess.GetLinkedObjects((int)DeviceItemData.Children, relationType).Cast<IConfigObject>().Where(r => r != null).ToList();
        }
    }
}
