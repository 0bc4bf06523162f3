/*
 * Maps addresses in a failsafe module's process image to channels. Start and end addresses come
 * from the module's base addresses and data lengths. GetChannelAtAddr walks the regions in a fixed
 * order: real, bool, byte-bool, int and dint, then the trailing area up to the end address. It
 * reports the channel type and channel start found under an address. Channel mask bit numbers come
 * either from qualifier channels on CPUs whose type information reports IsPlus, or from the same
 * region layout counted in bytes; the mask tests read the module's input or output channel masks.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FModuleAddressLogic
        : FModuleLogicBase, IFModuleAddressLogic
    {
        public FModuleAddressLogic(IFModule fModule)
            : base(fModule) {}

        /// <summary>
        /// Output and ExternalOutput use the output base address; every other range, Invalid
        /// included, uses the input base. The result carries the range and sits at bit 0 of that
        /// base byte.
        /// </summary>
        public IFailsafeAddress GetStartAddress(OperandRange range)
        {
            uint startAddress = IsOperandRangeOutput(range)
                ? FModule.ModuleInformation.OutputBaseAddress
                : FModule.ModuleInformation.InputBaseAddress;

            return new FailsafeAddress(range, (int)startAddress, 0, null);
        }

        public IFailsafeAddress GetEndAddress(OperandRange range)
        {
            var startAddress = (FailsafeAddress) GetStartAddress(range);
            return GetEndAddress(range, startAddress);
        }

        /// <summary>
        /// Returns the last bit of the range's data area, inclusive, offset from baseOffset, which
        /// must be a FailsafeAddress or the cast throws. Only Input reads the input length; any
        /// other range reads the output length. Example: 6 bytes give 48 bits, minus one is 47, so
        /// an offset of byte 5 bit 7 is added to the base. A zero length adds nothing, so the end
        /// equals the base.
        /// </summary>
        public IFailsafeAddress GetEndAddress(OperandRange range, IFailsafeAddress baseOffset)
        {
            int addressLengthBit = (range == OperandRange.Input ? FModule.DataStructure.LengthByteInWithFailsafe : FModule.DataStructure.LengthByteOutWithFailsafe) * 8;
            FailsafeAddress fileRegisterBaseOffset = (FailsafeAddress) baseOffset;

            if (addressLengthBit > 0)
            {
                addressLengthBit--;
            }
            return fileRegisterBaseOffset + new FailsafeAddress(range, addressLengthBit / 8, addressLengthBit % 8, null);
        }

        /// <summary>
        /// address must be a FailsafeAddress, otherwise myAddress is null and the start lookup
        /// throws. The start comes from the address's own range, while the region counts come from
        /// range. Returns false, with channelType Byte and an Invalid start, when the address lies
        /// in none of the regions or beyond the end address.
        /// </summary>
        public bool GetChannelAtAddr(IFailsafeAddress address, OperandRange range, out FailsafeDriverChannelType channelType, out IFailsafeAddress channelStartAddress)
        {
            bool isInput = range == OperandRange.Input;
            bool found = false;
            FailsafeAddress myAddress = address as FailsafeAddress;
            channelType = FailsafeDriverChannelType.Byte;
            channelStartAddress = new FailsafeAddress(OperandRange.Invalid, 0, 0, null);

            // Both cursors begin at the region start. The helper returns (position reached, start
            // of last channel stepped over) and the caller binds that pair as (lastAddress,
            // currentAddress), so after each search lastAddress is the position and currentAddress
            // the channel start.
            FailsafeAddress currentAddress = GetStartAddress(myAddress.Range) as FailsafeAddress;
            FailsafeAddress lastAddress = currentAddress;

            // search in ChannelReal
            int channelRealCount = GetChannelRealCount(isInput);
            (lastAddress, currentAddress) = SearchAddressInChannels(channelRealCount, lastAddress, myAddress, currentAddress, 32);
            // The target is inside a real channel when it sits between the start of the last
            // 32-bit channel stepped over and the position reached. The count check matters
            // because with zero channels the helper hands back its inputs unchanged. Example: two
            // reals and a target 40 bits in step to channel starts 0 and 32 and stop at 64; 32 <=
            // 40 < 64 gives Float starting at 32.
            if (channelRealCount >= 1 && lastAddress > myAddress && currentAddress <= myAddress)
            {
                channelStartAddress = currentAddress;
                channelType = FailsafeDriverChannelType.Float;
                found = true;
            }
            else
            {
                // search in ByteBool
                FailsafeAddress boolAddress = lastAddress;
                // boolAddress keeps the end of the real region, the base from which the byte-bool
                // area's end is measured below; the 1-bit bool channels are searched from the same
                // point.
                int channelBoolCount = GetChannelBoolCount(isInput);
                currentAddress = lastAddress;
                (lastAddress, currentAddress) = SearchAddressInChannels(channelBoolCount, lastAddress, myAddress, currentAddress, 1);

                if (channelBoolCount >= 1 && lastAddress > myAddress && currentAddress <= myAddress)
                {
                    channelStartAddress = currentAddress;
                    channelType = FailsafeDriverChannelType.Bool;
                    found = true;
                }
                else
                {
                    // The byte-bool area runs from where the bool channels ended to boolAddress
                    // plus the byte-bool count in bytes, so the 1-bit channels sit inside those
                    // bytes and only the remaining bits report as Byte. Example: 3 bool channels
                    // in 1 byte leave bits 3 to 7 of that byte as Byte, with start at bit 3.
                    currentAddress = lastAddress;
                    int byteBoolCount = GetByteBoolCount(isInput);
                    // add up bool 1 oo 1 in bytes.
                    lastAddress = boolAddress + new FailsafeAddress(boolAddress.Range, 0, byteBoolCount * 8, null);

                    if (myAddress < lastAddress && myAddress >= currentAddress)
                    {
                        channelStartAddress = currentAddress;
                        channelType = FailsafeDriverChannelType.Byte;
                        found = true;
                    }
                    else
                    {
                        // Ints begin at the end of the byte-bool area. The DInt search then
                        // continues from wherever the int search stopped, which is the int area's
                        // end whenever the target lies past it.
                        currentAddress = lastAddress;
                        // search in ChannelInt
                        int channelIntCount = GetChannelIntCount(isInput);
                        (lastAddress, currentAddress) = SearchAddressInChannels(channelIntCount, lastAddress, myAddress, currentAddress, 16);
                        if (channelIntCount >= 1 && lastAddress > myAddress && currentAddress <= myAddress)
                        {
                            channelStartAddress = currentAddress;
                            channelType = FailsafeDriverChannelType.Integer16;
                            found = true;
                        }
                        else
                        {
                            // search in ChannelDInt
                            int channelDIntCount = GetChannelDIntCount(isInput);
                            (lastAddress, currentAddress) = SearchAddressInChannels(channelDIntCount, lastAddress, myAddress, currentAddress, 32);
                            if (channelDIntCount >= 1 && lastAddress > myAddress && currentAddress <= myAddress)
                            {
                                channelStartAddress = currentAddress;
                                channelType = FailsafeDriverChannelType.Integer32;
                                found = true;
                            }
                            else if (myAddress >= lastAddress)
                            {
                                if (myAddress <= GetEndAddress(isInput ? OperandRange.Input : OperandRange.Output))
                                {
                                    channelType = isInput ? GetProfisafeChannelType(myAddress) : FailsafeDriverChannelType.NoChannel;
                                    channelStartAddress = lastAddress;
                                    found = true;
                                }
                            }
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Called only for input addresses; the direction of the covering qualifier channel picks
        /// QualifierIn or QualifierOut, and no covering channel gives NoChannel.
        /// </summary>
        private FailsafeDriverChannelType GetProfisafeChannelType(FailsafeAddress targetAddress)
        {
            var channel = GetChannelForQualifierAddress(targetAddress);
            return channel != null ? (channel.IsInput ? FailsafeDriverChannelType.QualifierIn : FailsafeDriverChannelType.QualifierOut) : FailsafeDriverChannelType.NoChannel;
        }

        /// <summary>
        /// Steps a cursor forward by channelSize bits up to channelCount times, stopping once it
        /// has passed myAddress. Returns the cursor and the start of the last channel stepped over.
        /// The second parameter is the cursor; the fourth only seeds that start and is returned as
        /// is when no step runs.
        /// </summary>
        private static (FailsafeAddress currentAddress, FailsafeAddress lastAddress) SearchAddressInChannels(int channelCount, FailsafeAddress currentAddress,
            FailsafeAddress myAddress, FailsafeAddress lastAddress, int channelSize)
        {
            for (int i = 0; ((i < channelCount) && (currentAddress <= myAddress)); i++)
            {
                lastAddress = currentAddress;
                currentAddress += new FailsafeAddress(currentAddress.Range, 0, channelSize, null);
            }
            return (currentAddress, lastAddress);
        }
        private IFChannel GetChannelForQualifierAddress(IFailsafeAddress myAdr)
        {
            // Qualifier lookups apply only on CPUs whose type information reports IsPlus and on
            // modules with qualifiers; otherwise there is no channel, and callers fall back to
            // NoChannel or the value layout.
            if (!FModule.FCpu.TypeInformation.IsPlus || !FModule.HasQualifiers)
            {
                return null;
            }
            // Qualifier ranges are tested on an absolute bit number, and the first channel in
            // FChannels order whose range contains it wins.
            var bitAddress = ToBitAddress(myAdr);
            return FModule.FChannels.FirstOrDefault(fChannel => IsInQualifierRange(fChannel, bitAddress));
        }

        private bool IsInQualifierRange(IFChannel fChannel, uint bitAddress)
        {
            return fChannel.IsInQualifierRange(bitAddress);
        }

        /// <summary>
        /// For a qualifier address the bit number is the sub-channel within the matching channel,
        /// plus the sub-channel counts of every earlier channel of the same direction. That
        /// direction comes from the channel, not isInput. Example: input channels A with 2 and B
        /// with 3 sub-channels, and an address on B's sub-channel 1, give 2 + 1 = 3. Otherwise the
        /// data layout decides.
        /// </summary>
        public bool GetChannelMaskBitNrForAddress(IFailsafeAddress address, bool isInput, out int channelMaskBitNr)
        {
            var channel = GetChannelForQualifierAddress(address);
            if (channel != null)
            {
                byte subChannelNum = channel.GetSubChannelOfQualifierBitAddress(ToBitAddress(address));
                channelMaskBitNr = subChannelNum;
                var isInputChannel = channel.IsInput;
                foreach (var fChannel in FModule.FChannels.Where(t => t.IsInput == isInputChannel))
                {
                    if (fChannel.Equals(channel))
                        break;
                    channelMaskBitNr += (int)fChannel.SubChannelCount;
                        
                }
                return true;
            }

            return GetChannelMaskBitNrForAddressValue(address, isInput, out channelMaskBitNr);
        }

        /// <summary>
        /// Works in whole bytes from the logical base: 4 bytes per real channel, then the byte-bool
        /// bytes, then 2 bytes per int channel. DInts are not covered, so addresses from the int
        /// area's end on return false. Reals number from 0, each bool bit follows as the real count
        /// plus its bit offset, and ints follow after all byte-bool bits.
        /// </summary>
        private bool GetChannelMaskBitNrForAddressValue(IFailsafeAddress address, bool isInput, out int channelMaskBitNr)
        {
            channelMaskBitNr = 0;
            int logicalAddress = (int) GetLogicalAddress(isInput);
            int byteAddress = address.ByteAdr;
            int bitAddress = address.BitAdr;
            int channelRealCount = GetChannelRealCount(isInput);
            int byteBoolSizeBit = GetByteBoolCount(isInput) * 8;
            // channelRealSizeBit, channelSizeBit and channelIntSizeBit hold byte lengths (4 per
            // real, 1 per byte-bool byte, 2 per int); byteBoolSizeBit is the bit count of the
            // byte-bool area.
            int channelRealSizeBit = channelRealCount * 4;
            int channelSizeBit = GetByteBoolCount(isInput);
            int channelIntSizeBit = GetChannelIntCount(isInput) * 2;
            int baseAddressOffset = (int)GetLogicalAddress(isInput);

            int boolStartAddress = baseAddressOffset + channelRealSizeBit;
            int byteBoolStartAddress = boolStartAddress + channelSizeBit;
            int channelIntStartAddress = byteBoolStartAddress + channelIntSizeBit;

            // Example: base 10, two reals, one byte-bool byte and two ints give reals at bytes 10
            // to 17, the bool byte at 18 and ints at 19 to 22. Address 14.0 gives (14-10)/4 = 1.
            // Address 18.3 gives -(10+8)*8 + 147 + 2 = 5. Address 21.0 gives (21-19)/2 + 8 + 2 =
            // 11.
            if ((byteAddress >= baseAddressOffset) && (byteAddress < channelIntStartAddress))
            {
                int channelRelativeAddress = 0;
                // search in ChannelReal
                if ((byteAddress >= baseAddressOffset) && (byteAddress < boolStartAddress))
                {
                    channelRelativeAddress = (0-logicalAddress+byteAddress)/4;
                }

                // search in ByteBool
                if ((byteAddress >= boolStartAddress) && (byteAddress < byteBoolStartAddress))
                {
                    channelRelativeAddress = 0-(logicalAddress + channelRealSizeBit) * 8 + (byteAddress * 8 + bitAddress) + channelRealCount;
                }

                // search in ChannelInt
                if ((byteAddress >= byteBoolStartAddress) && (byteAddress < channelIntStartAddress))
                {
                    channelRelativeAddress += byteBoolSizeBit;
                    channelRelativeAddress = (0-(logicalAddress + channelRealSizeBit + channelSizeBit) + byteAddress) / 2 + byteBoolSizeBit + channelRealCount;
                }
                 
                channelMaskBitNr = channelRelativeAddress;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Absolute bit number as byte times 8 plus bit; byte 12 bit 3 becomes 99.
        /// </summary>
        private uint ToBitAddress(IFailsafeAddress myAdr)
        {
            return (uint) ((myAdr.ByteAdr*8) + myAdr.BitAdr);
        }

        public bool IsBitSetInChannelMaskIn(int bitNr)
        {
            return IsBitSetInChannelMask(bitNr, ModuleInformation.ChannelMaskIn);
        }

        public bool IsBitSetInChannelMaskOut(int bitNr)
        {
            return IsBitSetInChannelMask(bitNr, ModuleInformation.ChannelMaskOut);
        }

        private bool IsOperandRangeOutput(OperandRange range)
        {
            return ((range == OperandRange.Output) || (range == OperandRange.ExternalOutput));
        }

        private uint GetLogicalAddress(bool isInput)
        {
            return isInput ? ModuleInformation.InputBaseAddress : ModuleInformation.OutputBaseAddress;
        }

        /// <summary>
        /// Bit numbers outside 0 to 31 are never reported as set; otherwise the single bit is
        /// tested, e.g. bit 3 against mask 0x0A is set.
        /// </summary>
        private bool IsBitSetInChannelMask(int bitNr, uint channelMask)
        {
            if (bitNr >= 0 && bitNr <= 31)
            {
                uint bit2Test = 1U;
                bit2Test <<= bitNr;
                if ((bit2Test & channelMask) == bit2Test)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// These count accessors pick the input or output field of the data structure; input bools
        /// and byte-bools use the 1v1 fields.
        /// </summary>
        private int GetChannelRealCount(bool isInput)
        {
            return isInput ? DataStructure.CountChannelRealIn : DataStructure.CountChannelRealOut;
        }

        private int GetChannelBoolCount(bool isInput)
        {
            return isInput ? DataStructure.CountChannelBoolIn1v1 : DataStructure.CountChannelBoolOut;
        }

        private int GetByteBoolCount(bool isInput)
        {
            return isInput ? DataStructure.CountByteBoolIn1v1 : DataStructure.CountByteBoolOut;
        }

        private int GetChannelIntCount(bool isInput)
        {
            return isInput ? DataStructure.CountChannelIntIn : DataStructure.CountChannelIntOut;
        }
        private int GetChannelDIntCount(bool isInput)
        {
            return isInput ? DataStructure.CountChannelDIntIn : DataStructure.CountChannelDIntOut;
        }
    }
}
