using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.PlcLanguages.HWCN
{
    /// <summary>
    /// Class encapsulating methods to provide a HWCN device.
    /// </summary>
    public class HwcnDeviceProvider : IHwcnDeviceProvider
    {
        /// <summary>
        /// The working context.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Initialize an new instance of <see cref="HwcnDeviceProvider"/>.
        /// </summary>
        /// <param name="workingContext">the working context.</param>
        /// <exception cref="ArgumentNullException">thrown when <see paramref="workingContext"/> is null.</exception>
        public HwcnDeviceProvider(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            m_WorkingContext = workingContext;
        }

        /// <inheritdoc/>
        public ICoreObject TryGetDeviceFromTag(ICoreObject coreObject)
        {
            // Tags without an address attribute set return null instead of throwing, so callers
            // can pass any object.
            if (coreObject == null || !(coreObject.TryGetAttributeSet(typeof(ITagAddress), false) is ITagAddress tagAddress))
            {
                return null;
            }

            // Only process-image and peripheral input or output tags have a device item; every
            // other address area returns null.
            switch (tagAddress.Part4)
            {
                case 1: // TagAddressPart4 "1": input process image
                case 2: // TagAddressPart4 "2": output process image
                case 7: // TagAddressPart4 "7": peripheral input
                case 8: // TagAddressPart4 "8": peripheral output
                    {
                        // The address service provider is loaded only temporarily, so the lookup
                        // has to finish inside this using block before the provider is released.
                        using (m_WorkingContext.DlcManager.LoadTemporaryByDlcId(DlcIds.Hwcn.AddressServiceProvider, out IAddressServiceProvider addressServiceProvider))
                        {
                            return FindDeviceItem(addressServiceProvider, coreObject);
                        }
                    }

                default: return null;
            }
        }

        /// <summary>
        /// Find the device item for the given tag.
        /// </summary>
        /// <param name="addressServiceProvider">the address service provider.</param>
        /// <param name="tag">the tag.</param>
        /// <returns>the device item or <see langword="null"/>.</returns>
        private ICoreObject FindDeviceItem(IAddressServiceProvider addressServiceProvider, ICoreObject tag)
        {
            if (addressServiceProvider == null)
            {
                return null;
            }

            var device = tag.GetTarget();
            // Only tags whose target is a controller are resolved, and anything else returns null.
            if (device == null || !device.IsTypeOf(ControllerTargetData.FullName))
            {
                return null;
            }

            var addressNavigationService = addressServiceProvider.GetNavigationService();
            if (addressNavigationService == null)
            {
                return null;
            }

            var tagAddress = tag.GetAttributeSet<ITagAddress>();
            // Part7 is compared with device item start addresses as a byte address.
            var startAddress = tagAddress.Part7;
            var ioType = GetIoType(tagAddress);
            // Inputs and outputs are looked up separately, so the io type has to match the tag's
            // area, or the wrong addressee set is searched.
            var addressees = addressNavigationService.GetAddressees(device, ioType, null);
            if (addressees == null)
            {
                return null;
            }

            return GetDeviceItemCoreObject(addressees, startAddress);
        }

        /// <summary>
        /// Returns the device item's <see cref="ICoreObject"/> from the given <paramref name="addressees"/>, if the given <paramref name="startAddress"/> corresponds to the start address of the device item.
        /// </summary>
        /// <param name="addressees">The addressees from the <see cref="IAddressNavigationService"/>.</param>
        /// <param name="startAddress">The start address of the tag.</param>
        /// <returns>The device item <see cref="ICoreObject"/> if the given <paramref name="startAddress"/> corresponds to the start address of the device item. Otherwise <see langword="null"/>.</returns>
        private static ICoreObject GetDeviceItemCoreObject(IDictionary<ObjectId, IEnumerable<IPropertyContainer>> addressees, int startAddress)
        {
            foreach (var addressee in addressees)
            {
                foreach (var propContainer in addressee.Value.ExcludeNull())
                {
                    // The "StartAddress" and "Length" properties are cast straight to int, so a
                    // container without them, or holding another type, throws.
                    var startAddressDeviceItem = (int)propContainer["StartAddress"].PropertyValue;
                    // The length is in bits, so the connected device item length is determined by the division with 8.
                    var lengthDeviceItem = (int)propContainer["Length"].PropertyValue / 8;
                    // The end address is exclusive: start 10 with length 16 bits gives 2 bytes, so
                    // the end is 12 and only addresses 10 and 11 match.
                    var endAddressDeviceItem = startAddressDeviceItem + lengthDeviceItem;
                    // An exact start match is tested separately, so a zero-length item still
                    // matches its own start address.
                    if (startAddressDeviceItem == startAddress || (endAddressDeviceItem > startAddress && startAddressDeviceItem < startAddress))
                    {
                        // The first match in dictionary order wins, and a non-core-object
                        // addressee yields null without trying further items.
                        return propContainer["Addressee"].PropertyValue as ICoreObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get the io type.
        /// </summary>
        /// <param name="tagAddress">the tag address.</param>
        /// <returns>the io type.</returns>
        private static IoType GetIoType(ITagAddress tagAddress)
        {
            switch (tagAddress.Part4)
            {
                // Parts 1 and 7 are the input areas; every other value, including 2 and 8, is
                // treated as output.
                case 1:
                case 7:
                    return IoType.Input;
                default:
                    return IoType.Output;
            }
        }
    }
}
