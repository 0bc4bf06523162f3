/*
 * Builds the bit-level diversity map for every F-periphery of one F-CPU. Determine clears the
 * shared IModifiableDiverseModuleBitAddresses and registers a defect placeholder for each invalid
 * periphery. For each valid one it reads the hardware attributes and lays out channel values and
 * qualifiers in the process image and the PROFIsafe array. It then computes lengths, end addresses
 * and the Crc7 checksum, and registers every used and reserved bit. Attribute reads go through
 * GetValueFor, which throws when a value can't be read, so one unreadable module aborts the whole
 * Determine call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    class DiverseModuleDeterminer : IDiverseModuleDeterminer
    {
        private readonly ICoreObject m_FCpu;
        private readonly IHwcnInfo m_HwcnInfo;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Injected, filled and returned by Determine, so any other holder of this object sees it
        /// cleared and refilled on each call.
        /// </summary>
        private readonly IModifiableDiverseModuleBitAddresses m_ModifiableDiverseModuleBitAddresses;

        public DiverseModuleDeterminer(ICoreObject fCpu, IModifiableDiverseModuleBitAddresses modifiableDiverseModuleBitAddresses,
            IHwcnInfo hwcnInfo, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FCpu = fCpu;
            m_ModifiableDiverseModuleBitAddresses = modifiableDiverseModuleBitAddresses;
            m_HwcnInfo = hwcnInfo;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public IDiverseModuleBitAddresses Determine()
        {
            // Needed before refilling: Add throws on duplicate keys, so entries left from an
            // earlier run would make the first repeated module fail.
            m_ModifiableDiverseModuleBitAddresses.Clear();

            var fPeripheries = m_HwcnInfo.GetAllFPeripheries(m_FCpu);
            foreach (var periphery in fPeripheries)
            {
                // Invalid modules still get an entry keyed by id, so Diversify can resolve them.
                if (m_HwcnInfo.IsValidModule(periphery))
                {
                    AddPeriphery(periphery);
                }
                else
                {
                    AddDefectPeriphery(periphery);
                }
            }

            return m_ModifiableDiverseModuleBitAddresses;
        }

        private void AddPeriphery(ICoreObject periphery)
        {
            var diverseFModuleDto = FDiverseFModuleDto.CreateNew();

            // The seed flag selects which CRC attribute is read.
            diverseFModuleDto.FCrcSeedSupported = GetCrcSupported(periphery);
            diverseFModuleDto.ModuleCrc = diverseFModuleDto.FCrcSeedSupported
                ? GetValueFor<uint>(periphery, "Failsafe_F_Par_CRC_Plus")
                : GetValueFor<uint>(periphery, "Failsafe_F_Par_CRC");

            diverseFModuleDto.ChannelPassivationSetting = GetValueFor<int>(periphery, "Failsafe_Channel_Passivation");

            var diverseModuleDataStructure = CreateDiverseModuleDataStructure(periphery);

            diverseFModuleDto.HasQualifiers = diverseModuleDataStructure.HasQualifiers;
            diverseFModuleDto.HasInputChannels = diverseModuleDataStructure.HasInputChannels;
            diverseFModuleDto.HasOutputChannels = diverseModuleDataStructure.HasOutputChannels;

            diverseFModuleDto.NonDiverseFModule = m_FailsafeObjectFactory.Create<IFModule>(periphery);

            var channels = new List<FDiverseFChannelDto>();
            diverseFModuleDto.DiverseFChannels = channels;

            // Bit addresses are the base byte address times 8. Example: base byte 100 gives bit
            // 800, and dividing by 8 gives start address 100 again.
            var currInputAdress = diverseModuleDataStructure.InputStartBitStartAdress;
            var currOutputAdress = diverseModuleDataStructure.OutputStartBitStartAdress;
            diverseFModuleDto.InputStartAddress = currInputAdress/8;
            diverseFModuleDto.OutputStartAddress = currOutputAdress/8;


            var channelIterator = new ChannelIterator(
                diverseModuleDataStructure.HasQualifiers ? diverseModuleDataStructure.InputValueBitLength : 0,
                currInputAdress,
                currOutputAdress);

            var channelStructure = diverseModuleDataStructure.ChannelStructure;

            // Stays true until the first output channel with qualifiers appears in a module that
            // has input channels, and triggers the one-time byte alignment below.
            var firstInputOfMixedModule = diverseFModuleDto.HasInputChannels;

            foreach (var channelDataStructureElement in channelStructure)
            {
                // Channel numbers run on across all structure elements, in the order the structure
                // lists them.
                for (var i = 0; i < channelDataStructureElement.ChannelCount; i++)
                {
                    var diverseFChannelDto = FDiverseFChannelDto.CreateNew();
                    diverseFChannelDto.DiverseFModule = diverseFModuleDto;
                    diverseFChannelDto.ChannelIsInput = channelDataStructureElement.IsInput;
                    diverseFChannelDto.ProfisafeDataType = channelDataStructureElement.ProfisafeDataType;
                    diverseFChannelDto.ChannelNumber = channelIterator.ChannelNumber;
                    // A 2-byte channel occupies 16 bits.
                    diverseFChannelDto.BitLengthInProcessImage = (channelDataStructureElement.ChannelByteLength)*8;
                    diverseFChannelDto.BitAddressInProcessImage = channelIterator.GetCurrBitAddressFor(channelDataStructureElement.IsInput);
                    // One PROFIsafe byte index for each channel byte, starting at the current
                    // value byte for this direction.
                    diverseFChannelDto.ByteIndicesForValuesInProfisafeArray = GetByteIndicesForValuesInProfisafeArrayFor(channelIterator.GetCurrValueByteFor(channelDataStructureElement.IsInput),channelDataStructureElement.ChannelByteLength);
                    diverseFChannelDto.HasQualifiersInProcessImage = channelDataStructureElement.HasQualifiers;

                    if (channelDataStructureElement.HasQualifiers)
                    {
                        // Output qualifiers of a mixed module start on a fresh byte. Example: a
                        // running offset of 13 becomes (13/8 + 1)·8 = 16; an offset of 16 stays
                        // 16.
                        if (firstInputOfMixedModule && !channelDataStructureElement.IsInput)
                        {
                            firstInputOfMixedModule = false;
                            if (channelIterator.CurrQualifierBitAdress%8 != 0)
                            {
                                channelIterator.CurrQualifierBitAdress = (channelIterator.CurrQualifierBitAdress/8 + 1)*8;
                            }
                        }

                        diverseFChannelDto.BitLengthOfQualifiersInProcessImage = channelDataStructureElement.QualifierBitlength;
                        // The running offset is split into byte and bit: offset 13 gives byte 1,
                        // bit 5.
                        diverseFChannelDto.ByteIndexForQualifiersInProfisafeArray = channelIterator.CurrQualifierBitAdress/8;
                        diverseFChannelDto.BitIndexForQualifiersInProfisafeArray = channelIterator.CurrQualifierBitAdress%8;
                        // The process-image address is the input start bit plus the running
                        // qualifier offset. Example: input start bit 800 with offset 16 gives bit
                        // 816.
                        diverseFChannelDto.BitAddressOfQualifiersInProcessImage = channelIterator.GetBitStartAdressFor(true) + channelIterator.CurrQualifierBitAdress;

                        // Advance so that the next channel's qualifiers follow directly after
                        // these.
                        channelIterator.CurrQualifierBitAdress += diverseFChannelDto.BitLengthOfQualifiersInProcessImage;
                    }

                    channelIterator.AddValueBytesFor(channelDataStructureElement.IsInput, channelDataStructureElement.ChannelByteLength);
                    channelIterator.ChannelNumber++;


                    channels.Add(diverseFChannelDto);
                }
            }

            // Input length in bytes is value bytes plus qualifier bytes plus trailer. Example: 4
            // value bytes, 1 qualifier byte and a 4-byte trailer give 9.
            var inputByteLength = channelIterator.GetCurrValueByteFor(true) + channelIterator.QualifierByteLength + diverseModuleDataStructure.TrailerLength;
            // Without F-passivation, a qualifier module with any Int or DInt channel is accepted
            // only if it has no other channel type. Its qualifiers are then left out of the input
            // length, so the example above drops to 8.
            if (diverseModuleDataStructure.HasQualifiers && !diverseModuleDataStructure.FPassivation)
            {
                if (diverseModuleDataStructure.IntInputChannels > 0 || diverseModuleDataStructure.DIntInputChannels > 0 ||
                    diverseModuleDataStructure.IntOutputChannels > 0 || diverseModuleDataStructure.DIntOutputChannels > 0)
                {
                    if (diverseModuleDataStructure.BoolInputChannels > 0 || diverseModuleDataStructure.RealInputChannels > 0 || diverseModuleDataStructure.U8U8InputBytes > 0 || diverseModuleDataStructure.CompositeInputBytes > 0 ||
                        diverseModuleDataStructure.BoolOutputChannels > 0 || diverseModuleDataStructure.RealOutputChannels > 0 || diverseModuleDataStructure.U8U8OutputBytes > 0 || diverseModuleDataStructure.CompositeOutputBytes > 0)
                    {
                        throw new InvalidOperationException("We just support Int-SQ-Modules with Qualifiers in Trailerarea");
                    }

                    inputByteLength = channelIterator.GetCurrValueByteFor(true) + diverseModuleDataStructure.TrailerLength;
                }
            }

            // Output length counts values and trailer only, with no qualifier bytes.
            var outputByteLength = channelIterator.GetCurrValueByteFor(false) + diverseModuleDataStructure.TrailerLength;

            // Inclusive end byte: start 100 with 9 bytes ends at 108.
            diverseFModuleDto.OutputEndAddress = diverseFModuleDto.OutputStartAddress + outputByteLength - 1;
            diverseFModuleDto.InputEndAddress = diverseFModuleDto.InputStartAddress + inputByteLength - 1;

            // The checksum uses the full byte lengths, trailer included.
            diverseFModuleDto.Crc7 = CalculateCRC7Over(diverseModuleDataStructure, inputByteLength, outputByteLength);

            // Channel bits are registered first because the reserved ranges begin right after the
            // last channel or qualifier bit; any overlap would throw from Add.
            FillAddresses(true, channels);
            FillAddresses(false, channels);

            FillReservedInputs(inputByteLength * 8,
                channels, NeedsReservedBitsForQualifiers(channelStructure), currInputAdress);
            FillReservedOutputs(outputByteLength * 8, channels, currOutputAdress);
            // The module entry is added only after all its bits, so an exception above leaves bits
            // behind without a module entry.
            m_ModifiableDiverseModuleBitAddresses.Add(periphery.Id, diverseFModuleDto);

            // The trailer is excluded. Example: 20 input bytes, 8 output bytes and a 4-byte
            // trailer give 16, which is above 13, so UseXp123 is set.
            var maxLength = Math.Max(inputByteLength, outputByteLength) - diverseModuleDataStructure.TrailerLength;

            diverseFModuleDto.UseXp123 = maxLength > 13;
            // Needs a readable CPU attribute and an address type equal to 3. Because &&
            // short-circuits, the address type is read, and can throw, only when the CPU check
            // passes.
            diverseFModuleDto.UseBaseId = CpuExpectsBaseId() && GetValueFor<uint>(periphery, "Failsafe_ProfisafeAddressType") == 3;
        }

        private bool CpuExpectsBaseId()
        {
            // Only the success code is tested; the attribute's value is discarded, so any readable
            // value counts.
            var successCode = default(SuccessCode);
            m_HwcnInfo.GetCpuAttribute("Failsafe_F_BaseId", m_FCpu, ref successCode, string.Empty);

            return successCode == SuccessCode.Success;
        }

        private void AddDefectPeriphery(ICoreObject periphery)
        {
            // Defect modules get no bit entries, so their addresses never report an overlap.
            m_ModifiableDiverseModuleBitAddresses.Add(periphery.Id, FDiverseFModuleDto.CreateNewDefect());
        }

        private bool NeedsReservedBitsForQualifiers(IEnumerable<IChannelStructureElement> channelStructure)
        {
            // True only if some element with qualifiers contributes channels; FillReservedInputs
            // relies on this to find a channel carrying qualifiers.
            return channelStructure.Any(t => t.HasQualifiers && t.ChannelCount != 0);
        }

        private IDiverseModuleDataStructure CreateDiverseModuleDataStructure(ICoreObject periphery)
        {
            // Maps the attribute code to a CRC byte count: 0 → 3, 2 → 4, 1 → 2; any other code is
            // rejected.
            const uint crcLength3 = 0;
            const uint crcLength4 = 2;
            const uint crcLength2 = 1;

            var dmds = new DiverseModuleDataStructure();
            dmds.FIoStructureDescVersion = GetValueFor<uint>(periphery, "Failsafe_F_IO_StructureDescVersion");

            var crcLength = GetValueFor<uint>(periphery, "Failsafe_F_CRC_Length");

            if (crcLength == crcLength3)
            {
                dmds.CRCLength = 3;
            }
            else if (crcLength == crcLength4)
            {
                dmds.CRCLength = 4;
            }
            else if (crcLength == crcLength2)
            {
                dmds.CRCLength = 2;
            }
            else
            {
                throw new NotSupportedException("With plus we just support 3Byte- and 4Byte-CRC; older modules " +
                                                "with V1 mode and 2Byte-CRC can be plugged");
            }

            var channelPassivationSupported = GetValueFor<bool>(periphery, "Failsafe_ChannelPassivationSupported");
            var fPassivation = GetValueFor<bool>(periphery, "Failsafe_F_Passivation");
            // Either passivation flag enables qualifiers; FPassivation is kept separately for the
            // Int-only trailer rule in AddPeriphery.
            dmds.HasQualifiers = channelPassivationSupported || fPassivation;
            dmds.FPassivation = fPassivation;

            // Converted from byte addresses to bit addresses.
            dmds.InputStartBitStartAdress = GetValueFor<uint>(periphery, "InputBaseAddress") * 8;
            dmds.OutputStartBitStartAdress = GetValueFor<uint>(periphery, "OutputBaseAddress") * 8;

            // Each count goes through GetValueFor, so a missing attribute throws instead of
            // defaulting to zero.
            dmds.BoolInputChannels = GetValueFor<uint>(periphery, "Failsafe_CountPSInputChannelsBoolMax");
            dmds.BoolInputBytes = GetValueFor<uint>(periphery, "Failsafe_CountPSInputBytesBoolMax");

            dmds.IntInputChannels = GetValueFor<uint>(periphery, "Failsafe_CountPSInputChannelsInt");
            dmds.DIntInputChannels = GetValueFor<uint>(periphery, "Failsafe_CountPSInputChannels_D_Int");

            dmds.CompositeInputBytes = GetValueFor<uint>(periphery, "Failsafe_CountPSInputBytesComposite");
            dmds.U8U8InputBytes = GetValueFor<uint>(periphery, "Failsafe_CountPSInputBytes_U8_U8");
            dmds.RealInputChannels = GetValueFor<uint>(periphery, "Failsafe_CountPSInputChannelsReal");

            dmds.BoolOutputChannels = GetValueFor<uint>(periphery, "Failsafe_CountPSOutputChannelsBool");
            dmds.BoolOutputBytes = GetValueFor<uint>(periphery, "Failsafe_CountPSOutputBytesBool");

            dmds.IntOutputChannels = GetValueFor<uint>(periphery, "Failsafe_CountPSOutputChannelsInt");
            dmds.DIntOutputChannels = GetValueFor<uint>(periphery, "Failsafe_CountPSOutputChannels_D_Int");

            dmds.CompositeOutputBytes = GetValueFor<uint>(periphery, "Failsafe_CountPSOutputBytesComposite");
            dmds.U8U8OutputBytes = GetValueFor<uint>(periphery, "Failsafe_CountPSOutputBytes_U8_U8");
            dmds.RealOutputChannels = GetValueFor<uint>(periphery, "Failsafe_CountPSOutputChannelsReal");

            return dmds;
        }

        /// <summary>
        /// Serialises the structure description as 16-bit values in a fixed field order and
        /// checksums the result; changing the order or the set of fields changes the checksum.
        /// Version 2 also includes the version itself and the U8U8 and DInt counts, and uses Crc32.
        /// Versions 0 and 1 use Crc16.Calc_4EAB with 0 as the second argument.
        /// </summary>
        private uint CalculateCRC7Over(IDiverseModuleDataStructure diverseModuleDataStructure, uint inAdressRange, uint outAdressRange)
        {
            // Only versions up to 2 are handled.
            if (diverseModuleDataStructure.FIoStructureDescVersion > 2)
            {
                throw new NotImplementedException("At least we just support fIoStrucutreVersion 2");
            }

            var bytesForCrc = new List<byte>();

            if (diverseModuleDataStructure.FIoStructureDescVersion == 2)
            {
                bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.FIoStructureDescVersion));
            }

            // Both range arguments are byte lengths, trailer included.
            bytesForCrc.AddRange(GetBytesOf(inAdressRange));

            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.CompositeInputBytes));
            if (diverseModuleDataStructure.FIoStructureDescVersion == 2)
            {
                bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.U8U8InputBytes));
            }

            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.BoolInputChannels));
            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.BoolInputBytes));

            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.IntInputChannels));
            if (diverseModuleDataStructure.FIoStructureDescVersion == 2)
            {
                bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.DIntInputChannels));
            }

            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.RealInputChannels));

            bytesForCrc.AddRange(GetBytesOf(outAdressRange));

            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.CompositeOutputBytes));
            if (diverseModuleDataStructure.FIoStructureDescVersion == 2)
            {
                bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.U8U8OutputBytes));
            }

            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.BoolOutputChannels));
            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.BoolOutputBytes));

            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.IntOutputChannels));
            if (diverseModuleDataStructure.FIoStructureDescVersion == 2)
            {
                bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.DIntOutputChannels));
            }
           
            bytesForCrc.AddRange(GetBytesOf(diverseModuleDataStructure.RealOutputChannels));

            var bytes = bytesForCrc.ToArray();

            return diverseModuleDataStructure.FIoStructureDescVersion > 1 ? Crc32.Calc(bytes) : Crc16.Calc_4EAB(bytes, 0);
        }

        private IEnumerable<byte> GetBytesOf(uint value)
        {
            // BitConverter uses machine byte order. On little-endian systems this emits bits 8–15,
            // then bits 0–7, so 0x0109 becomes 01 09. Bits above 16 are dropped, so 0x10001
            // becomes 00 01.
            var bytes = BitConverter.GetBytes(value);

            return new[] {bytes[1], bytes[0]};
        }

        /// <summary>
        /// Reads one attribute as int, uint or bool, and any other T throws
        /// ArgumentOutOfRangeException. A failed read throws InvalidOperationException naming the
        /// attribute, so the fallback values passed in are never returned.
        /// </summary>
        private T GetValueFor<T>(ICoreObject periphery, string attributeName)
        {
            var typeOfT = typeof (T);
            var successCode = SuccessCode.Undefined;

            if (typeOfT == typeof (int))
            {
                var result = m_HwcnInfo.GetPeripheryInt32Attribute(
                    attributeName,
                    m_FCpu,
                    periphery,
                    ref successCode,
                    Int32.MaxValue);

                if (successCode == SuccessCode.Success)
                {
                    return (T) (object) result;
                }
            }
            else if (typeOfT == typeof (uint))
            {
                var result = m_HwcnInfo.GetPeripheryUInt32Attribute(
                    attributeName,
                    m_FCpu,
                    periphery,
                    ref successCode,
                    UInt32.MaxValue);

                if (successCode == SuccessCode.Success)
                {
                    return (T) (object) result;
                }
            }
            else if (typeOfT == typeof (bool))
            {
                var result = m_HwcnInfo.GetPeripheryBooleanAttribute(
                attributeName,
                m_FCpu,
                periphery,
                ref successCode,
                false);

                if (successCode == SuccessCode.Success)
                {
                    return (T)(object)result;
                }
                else
                {
                    // If the bool read fails, the attribute is read again as uint and accepted
                    // only when it is 0 or 1; a value of 2 or a failed read falls through to the
                    // exception.
                    var result2 = m_HwcnInfo.GetPeripheryUInt32Attribute(
                        attributeName,
                        m_FCpu,
                        periphery,
                        ref successCode,
                        UInt32.MaxValue);

                    var boolast = Convert.ToBoolean(result2);

                    if (successCode == SuccessCode.Success && (result2 == 0 || result2 == 1))
                    {
                        return (T)(object)boolast;
                    }  
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(string.Format("Getting values of type {0} is not implemented", typeOfT));
            }

            throw new InvalidOperationException("Couldn't get the attribute: " + attributeName + " of a module.");
        }

        /// <summary>
        /// Uses the same bool-then-uint fallback as GetValueFor, but an unreadable or out-of-range
        /// value yields false instead of throwing, so such modules use the plain CRC attribute.
        /// </summary>
        private bool GetCrcSupported(ICoreObject periphery)
        {
            var successCode = default(SuccessCode);

            var result = m_HwcnInfo.GetPeripheryBooleanAttribute(
                "Failsafe_F_CRC_Seed_Supported",
                m_FCpu, 
                periphery, 
                ref successCode, 
                false);

            if (successCode == SuccessCode.Success)
            {
                return (bool)result;
            }

            var result2 = m_HwcnInfo.GetPeripheryUInt32Attribute(
                        "Failsafe_F_CRC_Seed_Supported",
                        m_FCpu,
                        periphery,
                        ref successCode,
                        UInt32.MaxValue);

            var boolast = Convert.ToBoolean(result2);

            if (successCode == SuccessCode.Success)
            {
                if (result2 == 0 || result2 == 1) return (bool)boolast;
            }

            return false;
        }

        /// <summary>
        /// Consecutive indices from the start: start 4 with length 3 gives 4, 5, 6; length 0 gives
        /// an empty list.
        /// </summary>
        private IEnumerable<uint> GetByteIndicesForValuesInProfisafeArrayFor(uint startIndex, uint byteLength)
        {
            var indices = new List<uint>();

            for (uint i = 0; i < byteLength; i++)
            {
                indices.Add(startIndex);
                startIndex++;
            }

            return indices;
        }

        /// <summary>
        /// Registers every bit of each channel of one direction. Example: a channel at bit 800 with
        /// length 16 adds bits 800–815.
        /// </summary>
        private void FillAddresses(bool isInput, IEnumerable<FDiverseFChannelDto> diverseFChannels)
        {
            var correctChannels = diverseFChannels.Where(t => t.ChannelIsInput == isInput).ToList();

            foreach (var diverseFChannel in correctChannels)
            {
                for (uint i = 0; i < diverseFChannel.BitLengthInProcessImage; i++)
                {
                    var currAbsoluteBitAddress = diverseFChannel.BitAddressInProcessImage + i;
                    m_ModifiableDiverseModuleBitAddresses.Add(
                        new DiverseModuleBitAddress(currAbsoluteBitAddress, isInput),
                        CreateInfo(currAbsoluteBitAddress, i, diverseFChannel, false));
                }

                if (!diverseFChannel.HasQualifiersInProcessImage)
                    continue;

                // Qualifier bits are always registered as input bits, even for output channels,
                // matching their address computed from the input start in AddPeriphery.
                for (uint i = 0; i < diverseFChannel.BitLengthOfQualifiersInProcessImage; i++)
                {
                    var currAbsoluteBitAddress = diverseFChannel.BitAddressOfQualifiersInProcessImage + i;
                    m_ModifiableDiverseModuleBitAddresses.Add(
                        new DiverseModuleBitAddress(currAbsoluteBitAddress, true),
                        CreateInfo(currAbsoluteBitAddress, i, diverseFChannel, true));
                }
            }
        }

        /// <summary>
        /// Marks as reserved every input bit from the end of the used area to the end of the
        /// module's input range.
        /// </summary>
        private void FillReservedInputs(uint inputBitLength, List<FDiverseFChannelDto> channels, bool supportsQualifiers,
            uint inputStartBitStartAdress)
        {
            uint firstReservedBitAdress;

            // With qualifiers, the used area ends after the qualifiers of the last channel that
            // has them. Otherwise it ends after the last input value, or at the input start when
            // the module has no inputs.
            if (supportsQualifiers)
            {
                FillReservedAdressesBetweenInAndOutQualifiersForMixedModule(channels);
                var lastInputChannel = channels.Last(t => t.HasQualifiersInProcessImage);
                firstReservedBitAdress = lastInputChannel.BitAddressOfQualifiersInProcessImage +
                                         lastInputChannel.BitLengthOfQualifiersInProcessImage;
            }
            else
            {
                var lastValueWithAddress = channels.LastOrDefault(t => t.ChannelIsInput);
                firstReservedBitAdress = lastValueWithAddress == null
                    ? inputStartBitStartAdress
                    : lastValueWithAddress.BitAddressInProcessImage + lastValueWithAddress.BitLengthInProcessImage;
            }


            // Example: 72 input bits from start 800, with the first reserved bit at 856, give 16
            // reserved bits, 856–871.
            var reservedBitLength = inputBitLength + inputStartBitStartAdress - firstReservedBitAdress;

            FillReservedAddresses(reservedBitLength, firstReservedBitAdress, true);
        }

        private void FillReservedAdressesBetweenInAndOutQualifiersForMixedModule(List<FDiverseFChannelDto> channels)
        {
            // Only mixed modules have this gap. The list is non-empty here because the caller has
            // already checked that some channel has qualifiers.
            if (channels.First().DiverseFModule.HasInputChannels && channels.First().DiverseFModule.HasOutputChannels)
            {
                var lastInputChannel = channels.Last(t => t.HasQualifiersInProcessImage && t.ChannelIsInput);
                var firstOutputChannel = channels.First(t => t.HasQualifiersInProcessImage && !t.ChannelIsInput);

                var firstReservedBitAdress = lastInputChannel.BitAddressOfQualifiersInProcessImage + lastInputChannel.BitLengthOfQualifiersInProcessImage;
                // Example: input qualifiers ending at bit 810 and output qualifiers aligned to bit
                // 816 reserve bits 810–815.
                FillReservedAddresses(firstOutputChannel.BitAddressOfQualifiersInProcessImage - firstReservedBitAdress, firstReservedBitAdress, true);
            }
        }

        private void FillReservedOutputs(uint outputBitLength, IEnumerable<FDiverseFChannelDto> channels,
            uint outputStartBitStartAdress)
        {
            var lastValueWithAddress = channels.LastOrDefault(t => !t.ChannelIsInput);

            // A module without output channels reserves its whole output range.
            if (lastValueWithAddress == null)
            {
                FillReservedAddresses(outputBitLength, outputStartBitStartAdress, false);
                return;
            }

            var firstReservedBitAdress = lastValueWithAddress.BitAddressInProcessImage + lastValueWithAddress.BitLengthInProcessImage;
            var reservedBitLength = outputBitLength + outputStartBitStartAdress - firstReservedBitAdress;

            FillReservedAddresses(reservedBitLength, firstReservedBitAdress, false);
        }

        /// <summary>
        /// Covers the half-open range [first, first + length), so a length of 0 adds nothing.
        /// </summary>
        private void FillReservedAddresses(uint reservedBitLength, uint firstReservedBitAddress, bool isInput)
        {
            for (var currentBitAddress = firstReservedBitAddress;
                currentBitAddress < firstReservedBitAddress + reservedBitLength;
                currentBitAddress++)
            {
                var diverseModuleBitAddress = new DiverseModuleBitAddress(currentBitAddress, isInput);

                m_ModifiableDiverseModuleBitAddresses.Add(diverseModuleBitAddress, CreateInfo(currentBitAddress));
            }
        }

        private IDiverseModuleBitAddressInfo CreateInfo(uint currentAbsoluteBitAddress)
        {
            return new DiverseModuleBitAddressInfoDto
            {
                BitAddressInProcessImage = currentAbsoluteBitAddress,
                IsQualifier = false,
                IsReserved = true
            };
        }

        /// <summary>
        /// For Bool channels the sub-channel is the bit's offset within the channel, otherwise 0;
        /// the byte cast keeps only the low 8 bits.
        /// </summary>
        private IDiverseModuleBitAddressInfo CreateInfo(uint currentAbsoluteBitAddress, uint relativeBitOffSetInChannel, IDiverseFChannel diverseFChannel, bool isQualifer)
        {
            return new DiverseModuleBitAddressInfoDto
            {
                BitAddressInProcessImage = currentAbsoluteBitAddress,
                DiverseFChannel = diverseFChannel,
                DiverseFModule = diverseFChannel.DiverseFModule,
                IsQualifier = isQualifer,
                IsReserved = false,
                SubChannelNumber =
                    diverseFChannel.ProfisafeDataType == ProfisafeDataType.Bool
                        ? (byte) relativeBitOffSetInChannel
                        : (byte) 0
            };
        }
    }
}
