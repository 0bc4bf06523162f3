/*
 * Fills the diagnostic-address grid of a classic I-device interface with one row per address of
 * its virtual I-device. Each row pairs a name adapter, either "module \ addressee" or the
 * addressee alone, with a wrapped start-address adapter. A constructor flag can force the
 * start-address column to read-only. If the virtual I-device has addresses, each becomes a row,
 * and the address of the lowest-positioned virtual submodule is also added when no interface
 * address tagged -1 exists. If it has none, only that lowest submodule's single address is shown.
 * Rows inserted by the base class come before these.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Meta.Imp;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressDisplay;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Properties;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.DiagnosticAddressController
{
    internal sealed class AddressesViewDataClassicIDevice : DiagnosticAddressesViewDataBase
    {
        /// <summary>
        /// Set only in the constructor; it can make start addresses read-only but can never make an
        /// already read-only one editable.
        /// </summary>
        bool m_IsReadOnly;
        public AddressesViewDataClassicIDevice(IConfigBase pnInterface, bool isReadOnly = false)
            : base(pnInterface)
        {
            m_IsReadOnly = isReadOnly;
        }

        public override void GetViewData()
        {
            base.GetViewData();

            var module = WrappedObject.CoreObject.GetContainer();
            // Without a virtual I-device only the rows produced by base.GetViewData remain.
            var virtualIDevice = WrappedObject.GetVirtualIDevice();
            if(virtualIDevice == null)
            {
                return;
            }

            var addresses = AddressServiceUtility.GetDataAccessService(GeneralUtilities.GetWorkingContext(virtualIDevice.CoreObject)).GetAddresses(virtualIDevice.CoreObject).ToArray();
            if (addresses.Length > 0)
            {
                //Diagnostic address of interface module 
                var address = SdbUtility.GetAddressByTag(virtualIDevice, -1);
                // No address carries the interface-module tag -1, so the single address of the
                // first virtual submodule by position number is shown in its place.
                if (address == null)
                {
                    var sadress = GetAddressOfLowestSlotSubslotVirtualSubmodule(virtualIDevice);
                    if (sadress != null)
                    {
                        var addresseeTmp = sadress.GetAddressee(true);
                        var griditemTmp = new DiagnosticAddressesGridItemBase(GetAdapters(WrappedObject.HwcnBasicsFacade, module, addresseeTmp, sadress));
                        InsertRow(AreaDescription.TopRow, true, griditemTmp);
                    }
                }

                foreach (var tempaddress in addresses)
                {
                    // The tag picks the addressee shown in the name column: 0 means the interface
                    // itself, a positive value is a port position number, and any other value,
                    // including the default -1, leaves the containing module.
                    var tag = tempaddress.GetTag(-1);

                    ICoreObject addresseeNameObject = module;
                    if (tag == 0)
                    {
                        addresseeNameObject = WrappedObject.CoreObject;
                    }
                    else if (tag > 0)
                    {
                        // Returns null when no port has that position number, and the row is still
                        // added with that null addressee.
                        addresseeNameObject = GetPortSubSubmoduleByPositionNumber(WrappedObject.CoreObject, tag);
                    }

                    var griditem = new DiagnosticAddressesGridItemBase(GetAdapters(WrappedObject.HwcnBasicsFacade, module, addresseeNameObject, tempaddress));
                    InsertRow(AreaDescription.TopRow, true, griditem);
                }
            }
            else
            {
                //we have no interface submodule, means to take the address holder with the lowest number
                var address = GetAddressOfLowestSlotSubslotVirtualSubmodule(virtualIDevice);
                if (address != null)
                {
                    var addressee = address.GetAddressee(true);
                    var griditem = new DiagnosticAddressesGridItemBase(
                        GetAdapters(WrappedObject.HwcnBasicsFacade, module, addressee, address));
                    InsertRow(AreaDescription.TopRow, true, griditem);
                }
            }
        }

        /// <summary>
        /// Yields two adapters, for name column 1 and start-address column 2. With a module the
        /// name reads "module \ addressHolder" through the " \ " separator; without one only the
        /// holder's name is shown and is read-only.
        /// </summary>
        private IEnumerable<IPropertyAdapter> GetAdapters(IHwcnBasicsFacade facade, ICoreObject module, ICoreObject addressHolder, IPropertyContainer address)
        {
            if (module == null)
            {
                yield return new NameAdapter(facade, addressHolder) { ReadOnly = true, PropertyName = Columns[1] };
            }
            else
            {
                yield return new NameAdapter(facade, " \\ ", new[] { module, addressHolder }) { PropertyName = Columns[1] };
            }

            var startAddressAdapter = new StartAddressAdapter(facade, addressHolder, address);
            // OR-ing keeps the inner adapter's read-only state and only adds the view's own flag:
            // false|true gives true, true|false stays true.
            startAddressAdapter.ReadOnly |= m_IsReadOnly;
            startAddressAdapter.PropertyName = Columns[2];
            yield return startAddressAdapter;
        }

        /// <summary>
        /// Sorts the virtual submodules by "PositionNumber" and looks only at the first one. An
        /// address is returned only when that submodule has exactly one; zero or several addresses
        /// give null, as does an empty or null submodule list.
        /// </summary>
        private static IPropertyContainer GetAddressOfLowestSlotSubslotVirtualSubmodule(IConfigObject virtualPnDevice)
        {
            IPropertyContainer address = null;
            var virtualSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualPnDevice, "PositionNumber");
            if (virtualSubmodules != null && virtualSubmodules.Count != 0)
            {
                var submoduleAddresses = AddressServiceUtility.GetDataAccessService(GeneralUtilities.GetWorkingContext(virtualSubmodules[0].CoreObject)).GetAddresses(virtualSubmodules[0].CoreObject);
                // Reuses the result when the service already returned an array, so the sequence is
                // not enumerated twice.
                var addressArray = submoduleAddresses as IPropertyContainer[] ?? submoduleAddresses.ToArray();
                if (addressArray.Length == 1)
                {
                    address = addressArray[0];
                }
            }
            return address;
        }

        /// <summary>
        /// Returns the first port whose position number is positive and equal to posNr. A posNr of
        /// zero or less therefore never matches and gives null.
        /// </summary>
        private static ICoreObject GetPortSubSubmoduleByPositionNumber(ICoreObject interfaceSubmodule, int posNr)
        {
            ICoreObject portSubmodule = null;
            // The port collection is disposed once the search ends, including after the early
            // break.
            using (var portModules = NavigationUtilities.GetPortModulesCore(interfaceSubmodule))
            {
                if (portModules != null)
                {
                    foreach (ICoreObject portModule in portModules)
                    {
                        int positionNumber = AttributeUtilities.GetPositionNumber(portModule);
                        if (positionNumber > 0 && positionNumber == posNr)
                        {
                            portSubmodule = portModule;
                            break;
                        }
                    }
                }
            }
            return portSubmodule;
        }
    }
}
