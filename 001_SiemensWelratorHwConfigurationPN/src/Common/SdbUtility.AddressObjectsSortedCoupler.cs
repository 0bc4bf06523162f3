using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Logging;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal static partial class SdbUtility
    {
        #region GetAddressObjectsSortedCoupler

        /// <summary>
        /// Is called by SDD and GetAddressObjectsSorted()
        /// </summary>
        /// <param name="module"></param>
        /// <param name="sortOrder"></param>
        /// <param name="isPdevParametrizationDecentral"></param>
        /// <param name="sortingChecker"></param>
        /// <returns></returns>
        internal static List<IPropertyContainer> GetAddressObjectsSortedCoupler(
            IConfigObject module,
            SortOrder sortOrder,
            bool isPdevParametrizationDecentral,
            Func<IoType, SortOrder, SortOrder> sortingChecker)
        {
            // Collects the module's address objects and orders them by the sort order that
            // sortingChecker returns for the module's IoType and the requested order; the result
            // may be empty but is never null.
            List<IPropertyContainer> addressObjects = new List<IPropertyContainer>();

            // Get always the address object IO-Address
            // Memo: Valid are only I- and Q- addresses !
            IoType ioType = (IoType) module.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);

            if (ioType == IoType.Unknown)
            {
                // An interface submodule or port with unknown IoType is treated as having both
                // directions only when it is a system HMI; otherwise it stays Unknown and takes
                // the general path below.
                if (DeviceItemType.IsInterfaceSubmodule(module) ||
                    DeviceItemType.IsPort(module))
                {
                    ioType = Subtype.IsSystemHMI(module) ? IoType.Both : IoType.Unknown;
                }
            }
            if (ioType == IoType.Both)
            {
                // coupler modules other than IE_FC Standard get input and output addresses

                // 1. for virtual sub modules this all func is not called because this module is not part of a coupler device
                // 2. ports are IoType Both, but we can't have a port as module in this function
                bool isConnectedToAndVirtual =  DeviceItemType.IsVirtual(module) && DeviceItemType.IsSubModule(module);

                // NOTE: This code only works for IE/PB-LINK PN to IO-Devices.

                if (isPdevParametrizationDecentral && !isConnectedToAndVirtual)
                {
                    // Decentral parametrization returns at most one coupler address, unsorted; if
                    // none is found, the method falls through to sorting an empty list.
                    IPropertyContainer propertyContainer = GetAddressForCouplerModules(module.ConfigObject);
                    if (propertyContainer != null)
                    {
                        addressObjects.Add(propertyContainer);
                        return addressObjects;
                    }
                }
                else
                {
                    // in this case, the addresses are always returned sorted
                    IEnumerable<IPropertyContainer> addresses = AddressUtility.GetAllAddresses(module.ConfigObject.CoreObject);
                    // Returning early skips the sort step, which has nothing to order when the
                    // module has no addresses.
                    if (addresses.Count() == 0)
                    {
                        return addressObjects;
                    }

                    // Only addresses starting at bit offset 0 are kept, so bit-level entries
                    // inside a byte do not become separate address objects.
                    addressObjects.AddRange(addresses.Where(item => item.GetBitOffset(0) == 0));

                    //addresses that are part of an arrayorstructure are not represented by an address object
                    //thus the icu gui fails to match these items with the existing addressobjects
                }
            }
            else
            {
                IEnumerable<IPropertyContainer> addresses = AddressUtility.GetAllAddresses(module.ConfigObject.CoreObject);
                if (addresses.Count() == 0)
                {
                    return addressObjects;
                }

                // Same bit-offset filter as the coupler path, so both paths yield comparable
                // lists.
                addressObjects.AddRange(addresses.Where(item => item.GetBitOffset(0) == 0));
            }

            // Sort the addresses if we have any
            switch (sortingChecker.Invoke(ioType, sortOrder))
            {
                // Any order returned by sortingChecker other than these three leaves the list in
                // the order AddressUtility produced.
                case SortOrder.APDU:
                    addressObjects.Sort((IPropertyContainer a, IPropertyContainer b) => ApduComparer(a, b, SortDirection.Ascending));
                    break;
                case SortOrder.IO:
                    addressObjects.Sort((IPropertyContainer a, IPropertyContainer b) => IoComparer(a, b, SortDirection.Ascending));
                    break;
                case SortOrder.OI:
                    // OI reuses the IO comparer with the direction reversed instead of a separate
                    // comparer.
                    addressObjects.Sort((IPropertyContainer a, IPropertyContainer b) => IoComparer(a, b, SortDirection.Descending));
                    break;
            }

            return addressObjects;
        }

        #endregion

        #region PD_GetPeersStateAndStationAlarms

        /// <summary>
        /// Bit flags, so several sub-blocks can be combined in SubBlockToGenerate.
        /// </summary>
        internal enum PDSubBlocks
        {
            CheckPeersSubBlock = 0x0001,
            CheckLineDelaySubBlock = 0x0002,
            CheckMAUTypeSubBlock = 0x0004,
            CheckLinkStateSubBlock = 0x0008,
            CheckSyncDiffSubBlock = 0x0010,
            CheckMAUTypeDiffSubBlock = 0x0020,
        }

        internal class PDPortData
        {
            public int MAUType { get; set; }

            public int CableDelay { get; set; }

            public int SyncMaster { get; set; }
            
            public PDSubBlocks SubBlockToGenerate { get; set; }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The values are +1 and -1, so a direction can act as a sign factor on a comparison
        /// result.
        /// </summary>
        private enum SortDirection
        {
            Ascending = 1,
            Descending = -1
        }

        #endregion

    }
}
