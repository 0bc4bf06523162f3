/*
 * Builds byte images of a module's input PDU with the qualifier bits from the hardware
 * configuration copied in. Each public method first stores the module in a field through
 * CheckAndSet, and every private helper reads that field, so the helpers must run only after it.
 * GetInitializedPduFor returns a zero-filled buffer of the input length minus the CRC length.
 * GetInitializedPduForCrc2CalcFor adds four leading bytes holding a big-endian start value read
 * from a driver data member, and shifts the qualifier copy past those 32 bits.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using System;
    using System.IO;
    using System.Linq;

    using Interface.Common;
    using Interface.CompileInterface;
    using Interface.FOM;
    using Interface.FOM.Supplements.DriverConcepts.F_COVER;
    using Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;
    using IDataMemberResolver = global::Siemens.Welrator.Safety.Interface.Common.IDataMemberResolver;
    using IFModule = global::Siemens.Welrator.Safety.Interface.FOM.IFModule;
    using IFModuleInformationExtension = global::Siemens.Welrator.Safety.Interface.FOM.IFModuleInformationExtension;

    /// <summary>
    /// Service for calculating pdu values.
    /// </summary>
    internal class PduCalculation : IPduCalculation
    {
        private const String MNRD = "dwMNR_D";
        private const String ConsNrD = "dwVCONSNR_D";
        /// <summary>
        /// Size in bytes of the leading start value; also the CRC length when F_CRC_Seed is 1.
        /// </summary>
        private const Int32 LengthOfVConsNr = 4;
        /// <summary>
        /// Bit position just past the four-byte start value, so the qualifiers land after it.
        /// </summary>
        private const UInt32 PduBitStartAddressWithConsNr = 32;

        /// <summary>
        /// Overwritten by every public call; the helpers work on whichever module was set last.
        /// </summary>
        private IFModule m_Module;
        private readonly IDataMemberResolver m_DataMemberResolver;

        public PduCalculation(IDataMemberResolver dataMemberResolver)
        {
            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException(nameof(dataMemberResolver));
            }

            m_DataMemberResolver = dataMemberResolver;
        }

        /// <inheritdoc />
        public Byte[] GetInitializedPduFor(IFModule fModule)
        {
            this.CheckAndSet(fModule);

            var pdu = this.GetByteArray();
            this.InitProfisafeDataIn(pdu, 0);
            return pdu;
        }

        /// <inheritdoc />
        public Byte[] GetInitializedPduForCrc2CalcFor(IFModule fModule)
        {
            this.CheckAndSet(fModule);

            var pdu = this.GetByteArrayWithStartInit();
            this.InitProfisafeDataIn(pdu, PduBitStartAddressWithConsNr);
            return pdu;
        }

        private void CheckAndSet(IFModule fModule)
        {
            if (fModule == null)
            {
                throw new ArgumentNullException(nameof(fModule));
            }

            m_Module = fModule;
        }

        private Byte[] GetByteArray()
        {
            // For example, LengthByteInWithFailsafe 9 with F_CRC_Seed 0 gives 9 - 3 = 6 bytes, all
            // zero unless qualifiers are copied in.
            return new Byte[m_Module.DataStructure.LengthByteInWithFailsafe - this.CrcLength];
        }

        private Byte[] GetByteArrayWithStartInit()
        {
            var initValue = this.GetInitValue();

            var length = LengthOfVConsNr + m_Module.DataStructure.LengthByteInWithFailsafe - this.CrcLength;
            Byte[] arrayWithStartInit;
            using (MemoryStream memoryStream = new MemoryStream(length))
            {
                // SetLength zero-fills the whole buffer, so ToArray returns the full length and
                // not just the four bytes written.
                memoryStream.SetLength(length);
                BinaryWriter writer = new BinaryWriter(memoryStream);
                // Writes at position 0, so bytes 0 to 3 hold the start value with its most
                // significant byte first.
                writer.Write(this.ToBigEndian(initValue));

                writer.Flush();
                arrayWithStartInit = memoryStream.ToArray();
            }

            return arrayWithStartInit;
        }

        private String GetDataMemberNameForInitValue(IFModuleInformationExtension moduleInformationExtension)
        {
            // A seed of 1 reads the dwMNR_D member; any other value reads dwVCONSNR_D.
            if (moduleInformationExtension.F_CRC_Seed == 1)
            {
                return MNRD;
            }
            return ConsNrD;
        }

        private UInt32 GetInitValue()
        {
            // The cast throws InvalidCastException if the cover module's user-relevant instance
            // does not implement IDriverCoverResolve.
            var driverCoverCompileInterface = (IDriverCoverResolve) m_Module.GetDriverConceptModule<ICoverModule>().UserRelevantInstance;
            var csharpSide = driverCoverCompileInterface.GetModuleDriverInstance(SchemaType.UDT);
            var dataMemberName = GetDataMemberNameForInitValue(m_Module.ModuleInformationExtension);
            var mnrCifChild = csharpSide.GetChildByNameOrDefault(dataMemberName);
            if (mnrCifChild == null)
            {
                throw new InvalidOperationException("The instance data block has no " + dataMemberName + " data member!");
            }
            var cifDataMember = m_DataMemberResolver.ResolveDataMember(mnrCifChild);
            var genericValue = cifDataMember.GetValue<UInt32>();
            return genericValue;
        }

        private Byte[] ToBigEndian(UInt32 value)
        {
            var result = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                // The bytes are reversed on little-endian hosts, so 0x01020304 becomes 01 02 03 04
                // on any host.
                return Enumerable.Reverse(result).ToArray();
            }
            return result;
        }

        private void InitProfisafeDataIn(Byte[] byteArray, UInt32 pduBitStartAddress)
        {
            // Without qualifiers the buffer is returned as built, zero-filled apart from any start
            // value.
            if (this.m_Module.HasQualifiers)
            {
                this.InitProfisafeQualifiersFromHwcn(pduBitStartAddress, byteArray);
            }
        }

        private void InitProfisafeQualifiersFromHwcn(UInt32 pduBitStartAddress, Byte[] byteArray)
        {
            // The offset is in bits, so start bit 32 plus a qualifier offset of 16 gives start
            // byte 6; any remainder of bits is dropped by integer division.
            var startByte = (pduBitStartAddress + this.SmallestQualifierOffset()) / 8;
            // Array.Copy throws if QualiBits is shorter than the count or if the target range runs
            // past the end of the buffer.
            Array.Copy(
                m_Module.ModuleInformationExtension.QualiBits,
                0,
                byteArray,
                startByte,
                this.GetCountOfBytesToBeCopied());
        }

        private UInt32 GetCountOfBytesToBeCopied()
        {
            UInt32 numberOfBytesForPassivationChannels = 0;
            UInt32 numberOfInputByteBitsForPassivationChannels = 0;
            UInt32 numberOfOutputByteBitsForPassivationChannels = 0;

            // Each Bool channel counts as a whole byte. Other channels count as one bit for their
            // direction only when F_Passivation is 1, and are ignored otherwise.
            foreach (var fChannel in m_Module.FChannels)
            {
                if (fChannel.DataType == ProfisafeDataType.Bool)
                {
                    numberOfBytesForPassivationChannels++;
                }
                else if (m_Module.ModuleInformationExtension.F_Passivation == 1)
                {
                    if (fChannel.IsInput)
                    {
                        numberOfInputByteBitsForPassivationChannels++;
                    }
                    else if (fChannel.IsOutput)
                    {
                        numberOfOutputByteBitsForPassivationChannels++;
                    }
                }
            }

            // Bits are rounded up for each direction, so 2 Bool channels plus 9 non-Bool inputs
            // give 2 + 2 = 4 bytes.
            numberOfBytesForPassivationChannels += this.GetNumberOfBytesFor(numberOfInputByteBitsForPassivationChannels);
            numberOfBytesForPassivationChannels += this.GetNumberOfBytesFor(numberOfOutputByteBitsForPassivationChannels);
            return numberOfBytesForPassivationChannels;
        }

        private UInt32 GetNumberOfBytesFor(UInt32 bits)
        {
            var numberOfBytes = bits / 8;
            if (bits % 8 != 0)
            {
                numberOfBytes++;
            }
            return numberOfBytes;
        }

        private UInt32 SmallestQualifierOffset()
        {
            // Only the first channel is used, and First throws when the module has no channels.
            var q0 = m_Module.FChannels.First();
            return q0.QualifierBitStartAddress - q0.BitStartAddress;
        }

        private Int32 CrcLength
        {
            get
            {
                // The null check lets the property be read before any module is set, and it
                // returns 3 in that case.
                if (m_Module != null && m_Module.ModuleInformationExtension.F_CRC_Seed == 1)
                {
                    return LengthOfVConsNr;
                }

                return LengthOfVConsNr - 1;
            }
        }
    }
}
