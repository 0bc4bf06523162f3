/*
 * Computes where one fail-safe channel's value bits and qualifier bits lie in the module's address
 * space. Value positions come from the module's input or output base address plus the bit lengths
 * of the cover channel criteria that precede the channel in its direction; bit length and offset
 * are resolved once and cached through the base class. Qualifier positions are always counted from
 * the input base address, after all input value bits, by adding sub-channel counts of preceding
 * criteria. Qualifier members throw when the module has no qualifiers, except IsInQualifierRange,
 * which returns false.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class FChannelAddressing : ChannelExtensionBase, IFChannelAddressing
    {
        private uint m_BitLength;
        private uint m_OffSetForBitStartAddress;

        public FChannelAddressing(IFChannel fChannel)
            : base(fChannel)
        {
        }

        public uint BitLength
        {
            get
            {
                SingleResolveAndCheckForIsValid();
                return m_BitLength;
            }
        }

        public byte GetSubChannelOfQualifierBitAddress(uint qualifierAddress)
        {
            CheckForValidAndQualifiers();
            CheckIsMyQualifierAddress(qualifierAddress);
            // With one sub-channel the answer is 0; otherwise it is the bit's position within its
            // byte, for example address 21 gives 21 % 8 = 5. Earlier, InvalidOperationException is
            // thrown if the module has no qualifiers or the address is outside this channel's
            // qualifier range.
            if (FChannel.SubChannelCount == 1)
            {
                return 0;
            }

            return Convert.ToByte(qualifierAddress % 8);
        }

        /// <summary>
        /// Bit address starting at 0 (only valid for direct inputs and direct outputs!). For dp on we need an extension.
        /// </summary>
        public virtual uint QualifierBitStartAddress
        {
            get
            {
                CheckForValidAndQualifiers();
                return GetQualifierBitStartAddressOfChannel(FChannel);
            }
        }

        public uint QualifierBitLength
        {
            get
            {
                CheckForValidAndQualifiers();
                // One qualifier bit for zero or one sub-channel, a full byte of 8 bits for more.
                if (FChannel.SubChannelCount <= 1)
                {
                    return 1;
                }

                return 8;
            }
        }

        public uint QualifierCount
        {
            get
            {
                CheckForValidAndQualifiers();
                return FChannel.SubChannelCount;
            }
        }

        public bool IsInQualifierRange(uint bitAddress)
        {
            // A module without qualifiers yields false here instead of an exception;
            // QualifierBitStartAddress is virtual, so a derived class's start is used.
            CheckForIsValid();
            if (!HasQualifiers)
            {
                return false;
            }

            return IsInRange(QualifierBitStartAddress, QualifierBitLength, bitAddress);
        }

        public bool IsInValueRange(uint bitAddress)
        {
            return IsInRange(BitStartAddress, BitLength, bitAddress);
        }

        /// <summary>
        /// Bit address starting at 0 (only valid for direct inputs and direct outputs!). For dp on we need an extension.
        /// </summary>
        public virtual uint BitStartAddress
        {
            get
            {
                SingleResolveAndCheckForIsValid();
                // Example: output base byte 4 and 16 bits of preceding output criteria give 4 * 8
                // + 16 = 48.
                return ((GetByteStartAddress() * 8) + m_OffSetForBitStartAddress);
            }
        }

        protected override void ResolveIt()
        {
            ResolveBitLength();
            ResolveOffsetForStartAddress();
        }

        private bool HasQualifiers
        {
            get
            {
                return FModule.HasQualifiers;
            }
        }

        /// <summary>
        /// Starts after all input value bits, then adds the sub-channel count of every input
        /// criterion before the channel's own. An output channel finds no match among inputs, so it
        /// adds all of them, is padded to a byte boundary if the module is also an input, then adds
        /// the counts of outputs before its own. Example: input base 2 and input bit lengths 8 and
        /// 8 give 32; input counts 2 and 1 give 35; padding gives 40; a preceding output with 2
        /// sub-channels gives 42.
        /// </summary>
        private uint GetQualifierBitStartAddressOfChannel(IFChannel fChannel)
        {
            var myCoverChannelCriteria = fChannel.GetDriverConceptChannel().CoverChannelCriteria;
            var allCriterias = fChannel.FModule.GetDriverConceptModule<ICoverModule>().CoverCriterias.SelectMany(t => t.GetAllCoverChannelCriterias()).ToArray();
            var qualifierBitStartAddressOfChannel = GetQualifierBitStartAddressOfModule(fChannel, allCriterias);
            foreach (var coverChannelCriteria in allCriterias.Where(t => t.Direction == Direction.Input))
            {
                if (coverChannelCriteria.Equals(myCoverChannelCriteria))
                {
                    break;
                }

                qualifierBitStartAddressOfChannel += coverChannelCriteria.SubChannelCount;
            }

            if (myCoverChannelCriteria.Direction == Direction.Output)
            {
                var bitAddressEndOfInputsWasAddressed = false;
                foreach (var coverChannelCriteria in allCriterias.Where(t => t.Direction == Direction.Output))
                {
                    // The flag limits padding to one time, before the first output criterion.
                    if (fChannel.FModule.IsInput && !bitAddressEndOfInputsWasAddressed)
                    {
                        bitAddressEndOfInputsWasAddressed = true;
                        qualifierBitStartAddressOfChannel = PaddUpIfNeeded(qualifierBitStartAddressOfChannel);
                    }

                    if (coverChannelCriteria.Equals(myCoverChannelCriteria))
                    {
                        break;
                    }

                    qualifierBitStartAddressOfChannel += coverChannelCriteria.SubChannelCount;
                }
            }

            return qualifierBitStartAddressOfChannel;
        }

        /// <summary>
        /// Rounds up to the next multiple of 8: 35 becomes 35 + (8 - 3) = 40, while 40 stays 40.
        /// </summary>
        private uint PaddUpIfNeeded(uint qualifierBitStartAddressOfChannel)
        {
            if (qualifierBitStartAddressOfChannel % 8 == 0)
            {
                return qualifierBitStartAddressOfChannel;
            }

            return qualifierBitStartAddressOfChannel + (8 - qualifierBitStartAddressOfChannel % 8);
        }

        private uint GetQualifierBitStartAddressOfModule(IFChannel fChannel, ICoverChannelCriteria[] allCriterias)
        {
            var result = fChannel.FModule.ModuleInformation.InputBaseAddress * 8;
            foreach (var coverChannelCriteria in allCriterias.Where(t => t.Direction == Direction.Input))
            {
                result += coverChannelCriteria.BitLength;
            }

            return result;
        }

        private void CheckIsMyQualifierAddress(uint qualifierAddress)
        {
            if (IsInQualifierRange(qualifierAddress) == false)
            {
                throw new InvalidOperationException("The qualifierAddress " + qualifierAddress + " is not in range of the channel!");
            }
        }

        private void ResolveBitLength()
        {
            var dataType = FChannel.DataType;
            m_BitLength = ProfisafeConstants.GetBitLengthFor(dataType);
        }

        private void ResolveOffsetForStartAddress()
        {
            var coverChannelCriteria = FChannel.GetDriverConceptChannel().CoverChannelCriteria;
            // Single throws InvalidOperationException unless exactly one cover criterion has this
            // channel's direction. Bit lengths of the criteria before the channel's own are
            // summed, or all of them if its own is not found; the field is added to and never
            // reset, so this relies on running once through SingleResolveAndCheckForIsValid.
            foreach (var channelCriteria in FModule.GetDriverConceptModule<ICoverModule>().CoverCriterias.Single(t => t.Direction == coverChannelCriteria.Direction).GetAllCoverChannelCriterias())
            {
                if (channelCriteria.Equals(coverChannelCriteria))
                {
                    break;
                }

                m_OffSetForBitStartAddress += channelCriteria.BitLength;
            }
        }

        private uint GetByteStartAddress()
        {
            if (FChannel.IsOutput)
            {
                return ModuleInformation.OutputBaseAddress;
            }

            return ModuleInformation.InputBaseAddress;
        }

        private void CheckForValidAndQualifiers()
        {
            CheckForIsValid();
            if (!HasQualifiers)
            {
                throw new InvalidOperationException("This channel has no qualifiers. Please ask HasQuailifers before!");
            }
        }

        private bool IsInRange(uint bitRangeStart, uint bitLength, uint overallBitAddress)
        {
            // The range is half-open: with start 16 and length 8, addresses 16 to 23 are inside
            // and 24 is not.
            var bitRangeEnd = bitRangeStart + bitLength;
            return (overallBitAddress >= bitRangeStart) && (overallBitAddress < bitRangeEnd);
        }
    }
}
