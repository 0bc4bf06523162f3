/*
 * Computes and checks the CRC over a failsafe module's I/O data-structure description. The
 * structure's counts are gathered in a fixed order chosen by the structure version and packed as
 * two bytes each. They then go through a bitwise 16-bit CRC for versions up to 1 or a 32-bit CRC
 * for version 2. CheckCRC7 compares the result with the stored FIOStructureDescCRC, and
 * GetAggregatedCRC7 combines it with the module's Crc7Hwcn value.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FModuleCrcLogic
        : FModuleLogicBase, IFModuleCrcLogic
    {
        public FModuleCrcLogic(IFModule fModule)
            : base(fModule) { }

        /// <summary>
        /// A version 0 or 1 structure with a stored CRC of 0 is reported as not calculated rather
        /// than compared.
        /// </summary>
        public FailsafeCRC7State CheckCRC7()
        {
            if ((DataStructure.DataStructureVersion <= 1) && (DataStructure.FIOStructureDescCRC == 0))
            {
                return FailsafeCRC7State.NotCalculated;
            }
            uint calculatedAddr = ComputeCRC7();
            if (DataStructure.FIOStructureDescCRC != calculatedAddr)
            {
                return FailsafeCRC7State.Wrong;
            }
            return FailsafeCRC7State.Ok;
        }

        /// <summary>
        /// Versions above 2 match neither branch and yield 0.
        /// </summary>
        public uint ComputeCRC7()
        {
            uint computedCRC = 0;
            var version = (int) DataStructure.DataStructureVersion;
            var crc7Values = GetCRC7AttributeValues(version);
            if (version <= 1)
            {
                var listCrcParameters = MakeByteArray(crc7Values);
                computedCRC = Crc16_4eab(listCrcParameters, (uint)listCrcParameters.Count);
            }
            if (version == 2)
            {
                var listCrcParameters = MakeByteArray(crc7Values);
                computedCRC = Crc32(listCrcParameters, (uint)listCrcParameters.Count);
            }
            return computedCRC;
        }

        public uint GetAggregatedCRC7()
        {
            uint computedCRC7 = ComputeCRC7();
            uint hwcnCRC7 = FModule.ModuleInformationExtension.Crc7Hwcn;
            return Inflate.Calc(computedCRC7, hwcnCRC7);
        }

        /// <summary>
        /// The order of the values is part of the checksum, so reordering changes the CRC. Version
        /// 1 and below use 12 values; version 2 prepends the version and adds the U8U8 and DInt
        /// counts, 17 in all.
        /// </summary>
        private List<int> GetCRC7AttributeValues(int version)
        {
            var crc7Values = new List<int>();

            if (version == 2)
            {
                crc7Values.Add((int) DataStructure.DataStructureVersion);
            }
            crc7Values.Add(DataStructure.LengthByteInWithFailsafe);
            crc7Values.Add(DataStructure.CountByteCompositeIn);
            if (version == 2)
                crc7Values.Add(DataStructure.CountByteU8U8In);
            crc7Values.Add(DataStructure.CountChannelBoolIn1v1);
            crc7Values.Add(DataStructure.CountByteBoolIn1v1);
            crc7Values.Add(DataStructure.CountChannelIntIn);
            if (version == 2)
                crc7Values.Add(DataStructure.CountChannelDIntIn);
            crc7Values.Add(DataStructure.CountChannelRealIn);
            crc7Values.Add(DataStructure.LengthByteOutWithFailsafe);
            crc7Values.Add(DataStructure.CountByteCompositeOut);
            if (version == 2)
                crc7Values.Add(DataStructure.CountByteU8U8Out);
            crc7Values.Add(DataStructure.CountChannelBoolOut);
            crc7Values.Add(DataStructure.CountByteBoolOut);
            crc7Values.Add(DataStructure.CountChannelIntOut);
            if (version == 2)
                crc7Values.Add(DataStructure.CountChannelDIntOut);
            crc7Values.Add(DataStructure.CountChannelRealOut);

            return crc7Values;
        }

        /// <summary>
        /// Each value contributes only its low 16 bits, high byte first on a little-endian host;
        /// e.g. 0x0123 becomes 0x01, 0x23, and bits above the low 16 are dropped.
        /// </summary>
        private List<byte> MakeByteArray(List<int> crc7Values)
        {
            var crcData = new List<byte>();
            foreach (var value in crc7Values)
            {
                var buffer = System.BitConverter.GetBytes(value);
                crcData.Add(buffer[1]);
                crcData.Add(buffer[0]);
            }
            return crcData;
        }

        /// <summary>
        /// Shifts the data in most significant bit first through a 16-bit register with no initial
        /// or final XOR, XOR-ing the polynomial whenever the top bit falls out. The two zero bytes
        /// fed after the data flush it through, so the register ends holding the remainder.
        /// </summary>
        private ushort Crc16_4eab(List<byte> byteList, uint len)
        {
            ushort val16 = 0;

            for (int index = 0; index < (len + 2); index++)
            {
                for (int bitIndex = 0; bitIndex < 8; bitIndex++)
                {
                    ushort buffer;
                    if (index >= len)
                    {
                        buffer = 0;
                    }
                    else
                    {
                        buffer = (ushort) ((byteList[index] >> (7 - bitIndex)) & 1);
                    }

                    if (((val16) & 0x8000) != 0x00)
                    {
                        val16 <<= 1;
                        val16 |= buffer;
                        val16 ^= 0x4eab;
                    }
                    else
                    {
                        val16 <<= 1;
                        val16 |= buffer;
                    }
                }
            }

            return val16;
        }

        /// <summary>
        /// Same scheme as the 16-bit version with a 32-bit register and four trailing zero bytes.
        /// </summary>
        private uint Crc32(List<byte> byteList, uint len)
        {
            uint val32 = 0;

            for (int index = 0; index < len + 4; index++)
            {
                for (int bitIndex = 0; bitIndex < 8; bitIndex++)
                {
                    ushort buffer;
                    if (index >= len)
                    {
                        buffer = 0;
                    }
                    else
                    {
                        buffer = (ushort)((byteList[index] >> (7 - bitIndex)) & 1);
                    }

                    if (((val32) & 0x80000000) != 0x00)
                    {
                        val32 <<= 1;
                        val32 |= buffer;
                        val32 ^= 0xf4acfb13;
                    }
                    else
                    {
                        val32 <<= 1;
                        val32 |= buffer;
                    }
                }
            }

            return val32;
        }
    }
}
