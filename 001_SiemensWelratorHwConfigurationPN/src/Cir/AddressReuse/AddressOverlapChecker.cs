/*
 * Compares the byte ranges of a module's found addresses with maps of already occupied input and
 * output bytes, and sorts each clash into an error or a warning list per direction.
 * CheckAddressOverlap checks its arguments and creates the four result lists. It then sends each
 * found address, by its I/O type, to AddOverlappingAddressesToList. That helper walks the range
 * byte by byte, returns the clashes that count as errors and appends warnings straight into the
 * list it is given. A clash is only a warning when the new module is a DP/PA module and the
 * occupant agrees with it in I/O system, station and module ident number.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Addresses;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// Implementation for the address overlap checker.
    /// </summary>
    internal class AddressOverlapChecker : IAddressOverlapChecker
    {
        #region methods

        /// <summary>
        /// Finds and returns the overlapping and possibly overlapping addresses.
        /// </summary>
        /// <param name="foundAddressList">Parameter to be checked.</param>
        /// <param name="newId">The new address information.</param>
        /// <param name="inAddressList">The input address list.</param>
        /// <param name="outAddressList">The output address list.</param>
        /// <param name="overlappingInAddressList">List of overlapping input addresses.</param>
        /// <param name="overlappingOutAddressList">List of overlapping output addresses.</param>
        /// <param name="possiblyOverlappingInAddressList">List of possibly overlapping input addresses.</param>
        /// <param name="possiblyOverlappingOutAddressList">List of possibly overlapping output addresses.</param>
        public void CheckAddressOverlap(
            IEnumerable<IPropertyContainer> foundAddressList,
            ModuleId newId,
            Dictionary<uint, ModuleId> inAddressList,
            Dictionary<uint, ModuleId> outAddressList,
            out IList<int> overlappingInAddressList,
            out IList<int> overlappingOutAddressList,
            out IList<int> possiblyOverlappingInAddressList,
            out IList<int> possiblyOverlappingOutAddressList)
        {
            if (foundAddressList == null)
            {
                throw new ArgumentNullException(nameof(foundAddressList));
            }

            if (newId == null)
            {
                throw new ArgumentNullException(nameof(newId));
            }

            if (inAddressList == null)
            {
                throw new ArgumentNullException(nameof(inAddressList));
            }

            if (outAddressList == null)
            {
                throw new ArgumentNullException(nameof(outAddressList));
            }

            // The results are created as List<int> so that the casts in the switch below can call
            // AddRange on them, and errors from several found addresses add up in the same list.
            overlappingInAddressList = new List<int>();
            overlappingOutAddressList = new List<int>();
            possiblyOverlappingInAddressList = new List<int>();
            possiblyOverlappingOutAddressList = new List<int>();

            foreach (var address in foundAddressList)
            {
                // Address types other than input, output and diagnostics match no case and are
                // left unchecked.
                var ioType = address.GetIoType(null);
                switch (ioType)
                {
                    case IoType.Input:
                        // Errors and warnings accumulate across all found addresses.
                        ((List<int>)overlappingInAddressList).AddRange(
                            AddOverlappingAddressesToList(
                                address.GetStartAddress(null),
                                address.GetLengthInByte(null),
                                inAddressList,
                                newId,
                                possiblyOverlappingInAddressList));
                        break;

                    case IoType.Output:
                        ((List<int>)overlappingOutAddressList).AddRange(
                            AddOverlappingAddressesToList(
                                address.GetStartAddress(null),
                                address.GetLengthInByte(null),
                                outAddressList,
                                newId,
                                possiblyOverlappingOutAddressList));
                        break;

                    // A diagnostics address is checked as a single byte at its start address
                    // against the input map, so its clashes land in the input lists.
                    case IoType.Diagnostics:
                        ((List<int>)overlappingInAddressList).AddRange(
                            AddOverlappingAddressesToList(address.GetStartAddress(null), 1, inAddressList, newId, possiblyOverlappingInAddressList));
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the error bytes and appends the warning bytes to warningList, so one call fills
        /// both. Example: start 10 and length 4 check bytes 10 to 13; if byte 11 belongs to another
        /// module, 11 is returned as an error unless the DP/PA rule below makes it a warning. A
        /// length of 0 or less checks nothing.
        /// </summary>
        private IList<int> AddOverlappingAddressesToList(
            int addrStart, int addrLength, IDictionary<uint, ModuleId> addressList, ModuleId newId, IList<int> warningList)
        {
            IList<int> errorList = new List<int>();

            for (int i = addrStart; i < addrStart + addrLength; i++)
            {
                // Free bytes and bytes already owned by newId itself are no clash, so a module is
                // not reported against its own addresses.
                if (!addressList.ContainsKey((uint)i) || addressList[(uint)i].Equals(newId) == true)
                {
                    continue;
                }

                // Check whether the addresses are compatible for DP/PA coupler
                if (newId.IsDpPaModule && AreMatchingExceptSlotNumber(newId, addressList[(uint)i]))
                {
                    warningList.Add(i);
                }
                else
                {
                    errorList.Add(i);
                }
            }

            return errorList;
        }

        /// <summary>
        /// Fields other than these three, such as Slot, are not compared, which lets modules in
        /// different slots of the same station and module type match.
        /// </summary>
        private bool AreMatchingExceptSlotNumber(ModuleId newId, ModuleId oldId)
        {
            return (newId.IoSystemNumber == oldId.IoSystemNumber) &&
                   (newId.StationNumber == oldId.StationNumber) &&
                   (newId.ModuleIdentNumber == oldId.ModuleIdentNumber);
        }

        #endregion
    }
}
