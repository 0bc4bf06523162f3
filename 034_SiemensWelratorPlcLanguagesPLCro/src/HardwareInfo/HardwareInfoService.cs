/*
 * Finds the input and output tags used in the PLC software whose addresses are not backed by a
 * registered hardware IO address on a given controller. Each public entry point first stores the
 * controller in m_ControllerTarget, then runs one shared comparison. That comparison gets the
 * software tags from the ident query service and the hardware address ranges from the address
 * navigation service. Both sides are expanded into per-bit integer keys with IOAddress.Create, and
 * each software key is looked up among the hardware keys. The ident query provider is cached and
 * rebuilt only when the stored target changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.DataType;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
// The structure provider's service, not the common type system's attribute set of the same name.
using IStructureRoot = Siemens.Automation.DomainServices.StructureProvider.IStructureRoot;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.HardwareInfo
{
    internal class HardwareInfoService : AbstractDlc, IXRefConsistencyService
    {
        /// <summary>
        /// Shared state set by each public entry point before the comparison runs;
        /// IdentQueryService and GetHardwareAddresses read it, so it must be assigned first.
        /// </summary>
        private ICoreObject m_ControllerTarget;
        private IIdentQueryService m_IdentQueryService;
        /// <summary>
        /// Target the cached provider was built for, compared by reference against
        /// m_ControllerTarget.
        /// </summary>
        private ICoreObject m_IdentQueryServiceTarget;
        private IIdentQueryService IdentQueryService
        {
            get
            {
                // The provider is created for the current target and created again when the
                // target changes.
                if (m_IdentQueryService == null || m_IdentQueryServiceTarget != m_ControllerTarget)
                {
                    m_IdentQueryService = new IdentQueryServiceProvider(m_ControllerTarget);
                    m_IdentQueryServiceTarget = m_ControllerTarget;
                }
                return m_IdentQueryService;
            }
        }
        #region IXRefConsistencyService implementation 
        /// <summary>
        /// Returns true when at least one software tag misses the hardware. Passing true makes the
        /// search return as soon as the first unmatched tag is found.
        /// </summary>
        bool IXRefConsistencyService.CheckTagAddresses(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            m_ControllerTarget = controllerTarget;
            return GetTagAddressesPointToProjectedHardwareAddresses(true).Any();
        }

        /// <summary>
        /// Each result has the form "name [logicalAddress]", with one entry per distinct logical
        /// address, sorted by the logical address text.
        /// </summary>
        public IEnumerable<string> GetUnConfiguredTagAddresses(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            m_ControllerTarget = controllerTarget;
            return GetTagAddressesPointToProjectedHardwareAddresses(false);
        }
        #endregion
        #region Private Helpers

        /// <summary>
        /// Step [1]  - Get all Ios in software.
        /// Step [2]  - Get all Io addresses from hardware to build the lookup.
        /// Step [3]  - Try find a software io address in the hardware io lookup.
        /// Step [3a] - If not found, then it's a unconfigured/incorrect address in software. Collect the tag.
        /// </summary>
        private IEnumerable<string> GetTagAddressesPointToProjectedHardwareAddresses(bool breakAtFirstTag)
        {
            // Get Io addresses from software
            IDictionary<string, string> ioaddressesNotContained = new Dictionary<string, string>();
            // The software tags are enumerated twice, once by Any() and once by the loop; the
            // hardware sequence is a lazy query that runs when the lookup is built.
            IEnumerable<ICoreObject> ioAddressesSoftware = GetSoftwareReferencedTags();
            IEnumerable<IPropertyContainer> ioAddressesHardware = GetHardwareAddresses();
            PEHashSet<int> ioAddressesHardwareLookup = GetHardwareAddresses(ioAddressesHardware);
            // This exits early only when both sides are empty. With no hardware keys but some
            // software tags, every tag bit misses and every tag is reported.
            if (!ioAddressesHardwareLookup.Any() && !ioAddressesSoftware.Any())
            {
                return Enumerable.Empty<string>();
            }
            foreach (ICoreObject ioAddressCoreObject in ioAddressesSoftware)
            {
                // Extract io addresses from software address.
                ITagAddress tagAddress = ioAddressCoreObject.GetAttributeSet<ITagAddress>();
                // Holds the bit keys of this one tag; a tag wider than one bit yields several
                // keys.
                IList<int> ioAddressesSoftwareLookup = new List<int>();
                ExtractSoftwareAddresses(ioAddressesSoftwareLookup, ioAddressCoreObject);
                foreach (int ioAddressSoftwareLookup in ioAddressesSoftwareLookup)
                {
                    // Check if the software address is a hardware address. 
                    if (!ioAddressesHardwareLookup.Contains(ioAddressSoftwareLookup) && !ioaddressesNotContained.ContainsKey(tagAddress.LogicalAddress))
                    {
                        string tagWithIoAddress = String.Format("{0} [{1}]",ioAddressCoreObject.GetName(), tagAddress.LogicalAddress);
                        // Gives a list of exactly one entry, so CheckTagAddresses only needs
                        // Any().
                        if (breakAtFirstTag) return new List<string> {tagWithIoAddress};
                        ioaddressesNotContained.Add(tagAddress.LogicalAddress, tagWithIoAddress);
                    }

                }
            }
            // The keys are logical address strings, so ordering is textual, not numeric.
            return from tag in ioaddressesNotContained orderby tag.Key ascending select tag.Value;
        }
        // Read all hardware addresses from DCE.
        private IEnumerable<IPropertyContainer> GetHardwareAddresses()
        {
            IAddressNavigationService addressNavigationService = GetAddressNavigationService();
            // Asks for addresses of every IO type, grouped per object id; the groups are flattened
            // on the next line.
            IDictionary<ObjectId, IEnumerable<IPropertyContainer>> ioAdresses = addressNavigationService.GetAddressees(m_ControllerTarget, AttributeValues.IoType.All, null);
            IEnumerable<IPropertyContainer> ioAddressesHardware = ioAdresses.Values.SelectMany((addr => addr));
            // Remove unregistered from the list.
            ioAddressesHardware = ioAddressesHardware.Where((addr => (bool)addr["IsRegistered"].PropertyValue));
            ioAddressesHardware =
                ioAddressesHardware.OrderBy((addr => (int) addr["StartAddress"].PropertyValue));
            return ioAddressesHardware;
        }

        private IAddressNavigationService GetAddressNavigationService()
        {
            // Loads the address service by its type name; if the loaded object does not implement
            // IAddressServiceProvider, null is returned.
            var dlc = WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses.AddressServiceProvider");
            var addressProvider = dlc as IAddressServiceProvider;
            if (addressProvider == null)
            {
                return null;
            }
            return addressProvider.GetNavigationService();
        }

        /// <summary>
        /// Get all Input/Output and Pointer tags used in software.
        /// </summary>
        private IEnumerable<ICoreObject> GetSoftwareReferencedTags()
        {
            IEnumerable internalIoAddressesSoftwareEnumerable;
            // A false result means no tag list is available, which is treated the same as having
            // no tags.
            bool foundIoAddresses = IdentQueryService.TryGetUsedTagsOfTypeInputOutputAndPointer(
                out internalIoAddressesSoftwareEnumerable);
            if (!foundIoAddresses)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            // Cast is lazy, so an element that is not an ICoreObject fails only when it is
            // enumerated.
            return Enumerable.Cast<ICoreObject>(internalIoAddressesSoftwareEnumerable);
        }

        /// <summary>
        /// Builds one collection of bit keys covering all hardware ranges; ranges that overlap
        /// contribute the same keys.
        /// </summary>
        private PEHashSet<int> GetHardwareAddresses(IEnumerable<IPropertyContainer> addresses)
        {
            var lookUp = new PEHashSet<int>();
            foreach (IPropertyContainer adr in addresses)
            {
                ExtractHardwareAddresses(lookUp, adr);
            }
            return lookUp;
        }

        private void ExtractHardwareAddresses(ICollection<int> ioAddresses,
            IPropertyContainer addressPropertyContainer)
        {
            if (addressPropertyContainer == null)
            {
                return;
            }
            // Expands one hardware range into Length bit keys starting at BitOffset on byte
            // StartAddress. For example, StartAddress 4, BitOffset 0 and Length 16 give bit
            // numbers 0 through 15 at byte 4, the same shape as a 16-bit software tag at byte 4.
            AddBitAddressSequence(ioAddresses, (int)addressPropertyContainer["StartAddress"].PropertyValue,
                (int)addressPropertyContainer["BitOffset"].PropertyValue, (int)addressPropertyContainer["IoType"].PropertyValue,
                (int)addressPropertyContainer["Length"].PropertyValue);
        }

        private static void ExtractSoftwareAddresses(ICollection<int> ioAddresses, ICoreObject addressObject)
        {
            ITagAddress tagAddress = addressObject.GetAttributeSet<ITagAddress>();
            // Part4 gives the address range, Part6 the operand width, Part7 the byte number and
            // Part8 the bit number.
            var addressRange = (WelratorAddressRange)tagAddress.Part4;
            var addressWidth = (Ident.OperandWidth)tagAddress.Part6;
            int ioType = GetIoType(addressRange);
            int byteNumber = tagAddress.Part7;
            int bitNumber = tagAddress.Part8;
            // BOOL tags normally cover a single bit. Structured BOOL-width tags are handled
            // separately and ignore Part8.
            if (addressWidth == Ident.OperandWidth.BOOL)
            {
                if (IsStructuredTag(addressObject))
                {
                    AddStructuredTagAddress(ioAddresses, addressObject, byteNumber, ioType);
                }
                else
                {
                    AddBitAddress(ioAddresses, ioType, byteNumber, bitNumber);
                }
                return;
            }
            // For other widths, bits are counted from bit 0 of the byte, so the keys line up with
            // the hardware expansion that also starts at BitOffset.
            int size = XRefUtilities.GetBitSize(addressWidth);
            AddBitAddressSequence(ioAddresses, byteNumber, 0, ioType, size);
        }

        /// <summary>
        /// Returns true only when the tag has a structure root and its data type reports IsStruct.
        /// </summary>
        internal static bool IsStructuredTag(ICoreObject addressObject)
        {
            var structureRoot = addressObject.GetService<IStructureRoot>();
            if (structureRoot == null)
            {
                return false;
            }
            // Consider struct types.
            if ((structureRoot.DataType != null) && (structureRoot.DataType.IsStruct))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A Block_UDT tag is expanded to its full BitLength only when its linked type's
        /// TagErrorReason expando is 0. Otherwise, and for any other struct type, only bit 0 of the
        /// start byte is checked.
        /// </summary>
        private static void AddStructuredTagAddress(ICollection<int> ioAddresses, ICoreObject structuredTag, int byteNumber, int ioType)
        {
            var structureRoot = structuredTag.GetService<IStructureRoot>();
            if (structureRoot.DataType.HasCtsDataType && structureRoot.DataType.CtsDataType.Name.Equals("Block_UDT", StringComparison.InvariantCultureIgnoreCase))
            {
                // Resolve object to which DataTypeRef is pointing to.
                // This object was expected to have CoreExpandoAttributes through which
                // we may fetch information about whether the OBJECT is a TEMPLATE object or not.
                ICoreObject link = structuredTag.GetLinkedObject(StructureItem.DataTypeRef, GetLinkedObjectsFlags.VoidResolvableLinksOnly);
                // With an unresolved or TRef link no key is added, so the tag cannot be reported
                // as unconfigured.
                if (link == null || link.IsTRef)
                {
                    return;
                }
                var expandos = (IGenericAttributeSet)link.GetAttributeSet(typeof (ICoreExpandoAttributes));
                object result = expandos.GetAttribute("Siemens.Welrator.IECPL.TagErrorReason");
                // A missing attribute (null) takes the single-bit branch, the same as a nonzero
                // reason.
                if (result != null && (int) result == 0)
                {
                    AddBitAddressSequence(ioAddresses, byteNumber, 0, ioType, structureRoot.DataType.BitLength);
                }
                else
                {
                    ioAddresses.Add(IOAddress.Create(ioType, byteNumber, 0));
                }
            }
            else
            {
                ioAddresses.Add(IOAddress.Create(ioType, byteNumber, 0));
            }
        }

        /// <summary>
        /// Returns -1 for any range other than I, E, Q or A, and that value is passed into
        /// IOAddress.Create unchanged.
        /// </summary>
        private static int GetIoType(WelratorAddressRange addressRange)
        {
            int ioType = -1;
            switch (addressRange)
            {
                case WelratorAddressRange.I:
                case WelratorAddressRange.E:
                    ioType = (int)AttributeValues.IoType.Input;
                    break;
                case WelratorAddressRange.Q:
                case WelratorAddressRange.A:
                    ioType = (int)AttributeValues.IoType.Output;
                    break;
            }
            return ioType;
        }

        /// <summary>
        /// Adds the bits startBitNumber through startBitNumber+size-1; for example, start 3 and
        /// size 2 give bits 3 and 4. A size of zero or less adds nothing.
        /// </summary>
        private static void AddBitAddressSequence(ICollection<int> ioAddresses, int byteNumber, int startBitNumber, int ioType, int size)
        {
            int length = size + startBitNumber;
            for (int i = startBitNumber; i < length; i += 1)
            {
                AddBitAddress(ioAddresses, ioType, byteNumber, i);
            }
        }

        /// <summary>
        /// Both the hardware and software sides build keys through this method, so equal type, byte
        /// and bit values produce equal keys.
        /// </summary>
        private static void AddBitAddress(ICollection<int> ioAddresses, int ioType, int byteNumber, int bitNumber)
        {
            int internalAddress = IOAddress.Create(ioType, byteNumber, bitNumber);
            ioAddresses.Add(internalAddress);
        }
        #endregion
    }
}
