/*
 * Computes I/O channel addresses from the channel's address properties and tag addresses from
 * their logical address descriptors, and checks whether a tag sits exactly on a channel. Every
 * channel position derives from one absolute bit position. That position is split into a byte and
 * a bit using s_ByteLength and then shown as a float of the form byte.bit. A tag is valid for a
 * channel only when its operand width, byte address and bit address all match the channel's.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    internal static class ChannelHelper
    {
        /// <summary>
        /// Returns false when the tag has no logical address descriptor; otherwise the three checks
        /// run in order and stop at the first mismatch.
        /// </summary>
        internal static bool IsValidSingleTag(IBLTag tag, IIoChannel channel)
        {
            IAddressDescriptor logicalAddressDescriptor = tag.LogicalAddressDescriptor;
            if (logicalAddressDescriptor == null)
            {
                return false;
            }
            // One address service provider, taken from the channel's device item, serves both the
            // byte check and the bit check.
            IAddressServiceProvider addressServiceProvider = AddressServiceUtility.GetAddressServiceProvider(channel.DeviceItem);

            return IsValidOperandType(logicalAddressDescriptor, channel) &&
                IsValidByteAddress(logicalAddressDescriptor, channel, addressServiceProvider) &&
                IsValidBitAddress(logicalAddressDescriptor, channel, addressServiceProvider);
        }

        /// <summary>
        /// Absolute bit position = StartAddress * s_ByteLength + BitOffset + the channel's relative
        /// bit address; with a byte length of 8, start address 4, bit offset 0 and relative bit 10
        /// give 42. Returns -1 when no address container is found for the channel's I/O type.
        /// </summary>
        private static int BitStartAddress(IIoChannel channel, IAddressServiceProvider addressService)
        {
            var propertyContainer = GetAddressPropertyContainers(channel, addressService);
            if (propertyContainer == null)
            {
                return -1;
            }

            return (int)propertyContainer["StartAddress"].PropertyValue * TagConstants.s_ByteLength +
                (int)propertyContainer["BitOffset"].PropertyValue + channel.IoChannelIdProperty.RelativeBitAddress;
        }

        private static Automation.Basics.DataBinding.IPropertyContainer GetAddressPropertyContainers(IIoChannel channel, IAddressServiceProvider addressService)
        {
            return AddressDataAccessServiceUtility.GetAddress(addressService.GetDataAccessService(), channel.DeviceItem, channel.IoChannelIdProperty.IoType);
        }

        /// <summary>
        /// Compares the descriptor's operand type number with the numeric value of the width
        /// derived from the channel's bit length, so the result depends on the enum values below
        /// matching the descriptor's numbering.
        /// </summary>
        private static bool IsValidOperandType(IAddressDescriptor logicalAddressDescriptor, IIoChannel channel)
        {
            int operandType = logicalAddressDescriptor.GetDecimalValueByCategory(TagConstants.s_AddressDescriptorOperandTypeName);
            return (int)WidthOperandTypeProperty(channel) == operandType;
        }

        /// <summary>
        /// Integer division of the bit position. A missing address container (-1) gives byte 0,
        /// because C# division truncates toward zero.
        /// </summary>
        internal static int ByteAddress(IIoChannel channel, IAddressServiceProvider addressService)
        {
            return BitStartAddress(channel, addressService) / TagConstants.s_ByteLength;
        }

        /// <summary>
        /// Remainder of the bit position; for example, 42 with a byte length of 8 gives bit 2. A
        /// missing container (-1) gives -1, which GetAddress and GetRawBitAddress then ignore.
        /// </summary>
        internal static int BitAddress(IIoChannel channel, IAddressServiceProvider addressService)
        {
            return BitStartAddress(channel, addressService) % TagConstants.s_ByteLength;
        }

        /// <summary>
        /// End = start bit position + BitLength - 1. With byte length 8, a start of byte 5 bit 2
        /// (bit 42) and a 16-bit channel give bit 57, which is byte 7 bit 1 and returns 7.1.
        /// </summary>
        internal static float GetChannelEndAddress(IIoChannel channel, IAddressServiceProvider addressService)
        {
            int bitAddress = GetRawBitAddress(ByteAddress(channel, addressService), BitAddress(channel, addressService)) + channel.IoChannelIdProperty.BitLength - 1;
            int endByteAddress = bitAddress / TagConstants.s_ByteLength;
            int endBitAddress = bitAddress % TagConstants.s_ByteLength;

            return GetAddress(endByteAddress, endBitAddress);
        }

        private enum WidthOperandType
        {
            None = 0,
            Bit = 1,
            Byte = 2,
            Word = 3,
            DWord = 4
        }

        /// <summary>
        /// Checks run from narrowest to widest and the first match wins. A length equal to
        /// s_BitLength is Bit; otherwise a length up to a byte, word or double word becomes Byte,
        /// Word or DWord, and any longer length gives None.
        /// </summary>
        private static WidthOperandType WidthOperandTypeProperty(IIoChannel channel)
        {
            if (channel.IoChannelIdProperty.BitLength == TagConstants.s_BitLength)
            {
                return WidthOperandType.Bit;
            }

            if (channel.IoChannelIdProperty.BitLength <= TagConstants.s_ByteLength)
            {
                return WidthOperandType.Byte;
            }

            if (channel.IoChannelIdProperty.BitLength <= TagConstants.s_WordLength)
            {
                return WidthOperandType.Word;
            }

            if (channel.IoChannelIdProperty.BitLength <= TagConstants.s_DoubleWordLength)
            {
                return WidthOperandType.DWord;
            }

            return WidthOperandType.None;
        }

        /// <summary>
        /// Converts byte and bit into one bit position, counting a negative part as 0, so byte 3
        /// with bit -1 gives 3 * s_ByteLength.
        /// </summary>
        private static int GetRawBitAddress(int byteAddress, int bitAddress)
        {
            int rawBitAddress = 0;
            if (byteAddress >= 0)
            {
                rawBitAddress += byteAddress * TagConstants.s_ByteLength;
            }

            if (bitAddress >= 0)
            {
                rawBitAddress += bitAddress;
            }
            return rawBitAddress;
        }

        /// <summary>
        /// Builds the tag's start from its descriptor's byte and bit values, takes its Length
        /// attribute as a bit count and derives the end the same way as for a channel. Returns null
        /// when there is no descriptor, and stores a null logical address as an empty string.
        /// </summary>
        internal static AddressDetails? GetTagAddressDetails(IBLTag blTag)
        {
            IAddressDescriptor logicalAddressDescriptor = blTag.LogicalAddressDescriptor;
            if (logicalAddressDescriptor == null)
            {
                return null;
            }
            AddressDetails addressDetails = new AddressDetails
            {
                StartByteAddress = logicalAddressDescriptor.GetDecimalValueByCategory(TagConstants.s_AddressDescriptorAddressName),
                StartBitAddress = logicalAddressDescriptor.GetDecimalValueByCategory(TagConstants.s_AddressDescriptorBitAddressName)
            };

            int rawBitAddress = GetRawBitAddress(addressDetails.StartByteAddress, addressDetails.StartBitAddress);
            addressDetails.Length = (int)blTag.GetAttribute("Length");

            int endBitAddress = rawBitAddress + addressDetails.Length - 1;
            addressDetails.EndByteAddress = endBitAddress / TagConstants.s_ByteLength;
            addressDetails.EndBitAddress = endBitAddress % TagConstants.s_ByteLength;

            addressDetails.StartAddress = GetAddress(addressDetails.StartByteAddress, addressDetails.StartBitAddress);
            addressDetails.EndAddress = GetAddress(addressDetails.EndByteAddress, addressDetails.EndBitAddress);
            addressDetails.LogicalAddress = blTag.LogicalAddress ?? string.Empty;

            return addressDetails;
        }

        /// <summary>
        /// Mirrors the tag calculation for a channel but leaves Length and LogicalAddress unset.
        /// Each of the two address calls below looks up the channel's address container again.
        /// </summary>
        internal static AddressDetails? GetChannelAddressDetails(IIoChannel channel, IAddressServiceProvider addressService)
        {
            if (channel == null)
            {
                return null;
            }

            int bitStartAddress = BitAddress(channel, addressService);
            int startByteAddress = ByteAddress(channel, addressService);

            AddressDetails addressDetails = new AddressDetails
            {
                StartByteAddress = startByteAddress,
                StartBitAddress = bitStartAddress,
                StartAddress = GetAddress(startByteAddress, bitStartAddress)
            };

            int bitAddress = GetRawBitAddress(addressDetails.StartByteAddress, bitStartAddress) + channel.IoChannelIdProperty.BitLength - 1;
            int endByteAddress = bitAddress / TagConstants.s_ByteLength;
            int endBitAddress = bitAddress % TagConstants.s_ByteLength;

            addressDetails.EndByteAddress = endByteAddress;
            addressDetails.EndBitAddress = endBitAddress;

            addressDetails.EndAddress = GetAddress(endByteAddress, endBitAddress);

            return addressDetails;
        }

        /// <summary>
        /// Formats byte and bit as byte + bit / 10, so byte 5 and bit 2 give 5.2. Negative parts
        /// are left out, so byte 5 with bit -1 gives 5.
        /// </summary>
        internal static float GetAddress(int byteAddress, int bitAddress)
        {
            float address = 0;
            if (byteAddress >= 0)
            {
                address += byteAddress;
            }

            if (bitAddress >= 0)
            {
                address = (float)(address + bitAddress * 0.1);
            }

            return address;
        }

        private static bool IsValidByteAddress(IAddressDescriptor logicalAddressDescriptor, IIoChannel channel, IAddressServiceProvider addressService)
        {
            int byteAddress = logicalAddressDescriptor.GetDecimalValueByCategory(TagConstants.s_AddressDescriptorAddressName);
            return ByteAddress(channel, addressService) == byteAddress;
        }

        private static bool IsValidBitAddress(IAddressDescriptor logicalAddressDescriptor, IIoChannel channel, IAddressServiceProvider addressService)
        {
            int bitAddress = logicalAddressDescriptor.GetDecimalValueByCategory(TagConstants.s_AddressDescriptorBitAddressName);
            // For a channel whose signal type is SignedIntNoChannelType, the tag is expected to
            // carry s_InvalidBitAddress rather than a computed bit.
            int refBitAddress = channel.IoChannelIdProperty.SignalType == BusinessLogic.Constants.AttributeValues.SignalType.SignedIntNoChannelType ? TagConstants.s_InvalidBitAddress : BitAddress(channel, addressService);
            return refBitAddress == bitAddress;
        }

        /// <summary>
        /// Reads the descriptor's operand range number; a null descriptor gives Invalid.
        /// </summary>
        internal static BusinessLogic.Constants.AttributeValues.IoType GetOperatingTagRange(IAddressDescriptor logicalAddressDescriptor)
        {
            IAddressDescriptor addressDescriptor = logicalAddressDescriptor;
            if (addressDescriptor == null)
            {
                return BusinessLogic.Constants.AttributeValues.IoType.Invalid;
            }

            return GetIoType(addressDescriptor.GetDecimalValueByCategory(TagConstants.s_AddressDescriptorOperandRangeName));
        }

        /// <summary>
        /// Only 1 maps to Input and 2 to Output; every other number is Invalid.
        /// </summary>
        private static BusinessLogic.Constants.AttributeValues.IoType GetIoType(int operatingRange)
        {
            switch (operatingRange)
            {
                case 1:
                    return BusinessLogic.Constants.AttributeValues.IoType.Input;
                case 2:
                    return BusinessLogic.Constants.AttributeValues.IoType.Output;
                default:
                    return BusinessLogic.Constants.AttributeValues.IoType.Invalid;
            }
        }
    }
}
