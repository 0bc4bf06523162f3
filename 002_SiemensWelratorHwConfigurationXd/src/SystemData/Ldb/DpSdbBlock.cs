/*
 * Builds the block for a DP master system: a five-byte header with marker 0x80 and a 37-byte
 * parameter block whose timing fields come from subnet, master and head-module attributes.
 * GetDPParameterBlock first stores the master and the head-module collection in fields, which
 * GetMaximumMinSlaveInterval then reads. It then reads the baud index and the watchdog in bit
 * times from the subnet, turns the watchdog into milliseconds, splits it into two byte factors and
 * fills the nested parameter block before serializing it. The header and the parameter block each
 * keep one buffer per instance, so every call rewrites and returns the same array, and the
 * header's length grows with each positive length passed in.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Ldb
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    public class DpSdbBlock
    {
        /// <summary>
        /// Set by GetDPParameterBlock and read by GetMaximumMinSlaveInterval, so that method
        /// depends on the fields having been stored first.
        /// </summary>
        IConfigObjectCollection m_HeadModules;
        IConfigBase m_MasterSystem;

        private byte m_BlockIndent;
        private int m_BlockLength;
        private int m_Size;
        /// <summary>
        /// One parameter block per instance whose fields persist between GetDPParameterBlock calls;
        /// as a field initializer it exists before the constructor body reads its SizeOf.
        /// </summary>
        private DPSDBParameterBlock m_Dpprameter = new DPSDBParameterBlock();
        private byte[] m_Buffer;

        internal int SizeOf
        {
            get
            {
                if (this.m_Size == 0)
                {
                    this.m_Size = this.Size();
                }
                return this.m_Size;
            }
        }

        /// <summary>
        /// Fixed 37-byte parameter block with marker 0x01 and version 0; its 16-bit length field
        /// counts the whole block, marker and length included.
        /// </summary>
        private class DPSDBParameterBlock
        {
            private byte m_BlockIndent;
            private byte m_BlockVersion;
            private short m_BlockLength;
            private byte m_CtrPollToResetStatLst;
            private ushort m_DataControlTime;
            private ushort m_MasterPollTimeout;
            private ushort m_Master2PollTimeout;
            private byte[] m_MasterGsdFile = new byte[14];
            private ushort m_ReservedWdTimeout;
            private byte m_ClearDP;
            private byte m_ZyklGlobalCtrlGrpIndent;
            private ushort m_MaxminslvInterval;
            private short m_DpDelayTime;
            private short m_NotNormSlaveCnt;
            private short m_NormSlaveCnt;
            private byte[] m_Buffer;
            private int m_Size;

            public DPSDBParameterBlock()
            {
                this.m_BlockIndent = 0x01;
                this.m_BlockVersion = 0x00;
                this.m_CtrPollToResetStatLst = 0x01;
                // The second poll timeout is fixed at 200, while the other timing fields stay zero
                // until GetDPParameterBlock sets them.
                this.m_Master2PollTimeout = 200;

                string strMasterGsdFile = "CP5412A2.GSD";
                int intLen = strMasterGsdFile.Length;
                // The 12-character ASCII name fills bytes 0 to 11 of the 14-byte field, and bytes
                // 12 and 13 stay zero.
                System.Text.Encoding.ASCII.GetBytes(strMasterGsdFile, 0, intLen, this.m_MasterGsdFile, this.m_MasterGsdFile.GetLowerBound(0));
                this.m_ZyklGlobalCtrlGrpIndent = 0x00;
                this.m_DpDelayTime = 0;
                this.m_NotNormSlaveCnt = 0;

                // SizeOf is 37 here because the name array already has its 14 bytes; the same
                // value sizes the buffer.
                this.m_BlockLength = Convert.ToInt16(this.SizeOf);
                this.m_Buffer = new byte[this.m_BlockLength];

            }

            internal ushort DataControlTime
            {
                get
                {
                    return this.m_DataControlTime;
                }
                set
                {
                    this.m_DataControlTime = value;
                }
            }

            internal ushort MasterPollTimeout
            {
                get
                {
                    return this.m_MasterPollTimeout;
                }
                set
                {
                    this.m_MasterPollTimeout = value;
                }
            }

            internal ushort ReservedWdTimeout
            {
                get
                {
                    return this.m_ReservedWdTimeout;
                }
                set
                {
                    this.m_ReservedWdTimeout = value;
                }
            }

            internal byte ClearDP
            {
                get
                {
                    return this.m_ClearDP;
                }
                set
                {
                    this.m_ClearDP = value;
                }
            }

            internal ushort MaxminslvInterval
            {
                get
                {
                    return this.m_MaxminslvInterval;
                }
                set
                {
                    this.m_MaxminslvInterval = value;
                }
            }

            internal short NormSlaveCnt
            {
                get
                {
                    return this.m_NormSlaveCnt;
                }
                set
                {
                    this.m_NormSlaveCnt = value;
                }
            }

            internal int SizeOf
            {
                get
                {
                    if (this.m_Size == 0)
                    {
                        this.m_Size = this.Size();
                    }
                    return this.m_Size;
                }
            }

            /// <summary>
            /// Writes the fields in the same order as Size counts them and returns the block's
            /// single buffer, so each call overwrites the bytes a caller kept from the previous
            /// one. Multi-byte values come from BitConverter in the machine's byte order.
            /// </summary>
            internal byte[] Serialize()
            {
                byte[] apintdata = null;
                int apnintmove = 0;

                this.m_Buffer[apnintmove++] = this.m_BlockIndent;
                this.m_Buffer[apnintmove++] = this.m_BlockVersion;
                // m_BlockLength is a short, so two bytes are written here.
                apintdata = System.BitConverter.GetBytes(this.m_BlockLength);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                this.m_Buffer[apnintmove++] = this.m_CtrPollToResetStatLst;

                apintdata = System.BitConverter.GetBytes(this.m_DataControlTime);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = System.BitConverter.GetBytes(this.m_MasterPollTimeout);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = System.BitConverter.GetBytes(this.m_Master2PollTimeout);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = this.m_MasterGsdFile;
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = System.BitConverter.GetBytes(this.m_ReservedWdTimeout);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                this.m_Buffer[apnintmove++] = this.m_ClearDP;
                // The global-control byte is always 0x00, and so are the delay time and the
                // non-norm slave count written below, since nothing assigns them.
                this.m_Buffer[apnintmove++] = this.m_ZyklGlobalCtrlGrpIndent;

                apintdata = System.BitConverter.GetBytes(this.m_MaxminslvInterval);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = System.BitConverter.GetBytes(this.m_DpDelayTime);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = System.BitConverter.GetBytes(this.m_NotNormSlaveCnt);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = System.BitConverter.GetBytes(this.m_NormSlaveCnt);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                return this.m_Buffer;
            }

            /// <summary>
            /// 1+1+2 for marker, version and length, 1+2+2+2 for the counter and three timeouts, 14
            /// for the name, then 2+1+1+2 and three 2-byte counts: 37 in all.
            /// </summary>
            private int Size()
            {
                return sizeof(Byte) + sizeof(Byte) + sizeof(UInt16)
                       + sizeof(Byte) + sizeof(UInt16) + sizeof(UInt16) + sizeof(UInt16)
                       + this.m_MasterGsdFile.Length
                       + sizeof(UInt16) + sizeof(Byte) + sizeof(Byte) + sizeof(UInt16)
                       + sizeof(Int16) + sizeof(Int16) + sizeof(Int16);
            }

        }


        public DpSdbBlock()
        {
            // The header is marker 0x80 plus an Int32 length that starts at the parameter block's
            // 37 bytes.
            this.m_BlockIndent = 0x80;
            this.m_BlockLength = m_Dpprameter.SizeOf;
            this.m_Buffer = new byte[this.SizeOf];
        }

        /// <summary>
        /// A positive length is added to the running block length, so on a fresh instance 100 gives
        /// 137 and a second call with 100 gives 237. Zero or a negative value replaces the length
        /// outright. The same five-byte buffer is returned each time.
        /// </summary>
        public byte[] GetDpSDBHeader(int length)
        {
            byte[] apintdata = null;
            int apnintmove = 0;

            this.m_Buffer[apnintmove++] = this.m_BlockIndent;

            if (length > 0)
            {
                this.m_BlockLength += length;
            }
            else
            {
                this.m_BlockLength = length;
            }
            apintdata = System.BitConverter.GetBytes(this.m_BlockLength);

            System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
            apnintmove += apintdata.Length;

            return this.m_Buffer;

        }

        /// <summary>
        /// Returns null if any argument is null; otherwise it returns the serialized parameter
        /// block.
        /// </summary>
        public byte[] GetDPParameterBlock(IConfigObjectCollection headModule, IConfigBase master, IConfigBase subnet)
        {
            if (headModule == null) return null;
            if (master == null) return null;
            if (subnet == null) return null;

            // GetMaximumMinSlaveInterval reads these two fields, so they must be set before the
            // call on the next line.
            this.m_MasterSystem = master;
            this.m_HeadModules = headModule;

            int intMaxMinSlaveInt = this.GetMaximumMinSlaveInterval();

            AttributeAccessCode ac = new AttributeAccessCode();
            // A missing baud index reads as 0, which GetBaudrateFromBaudIndex maps to 9600.
            byte bytBaudIndex = subnet.AttributeAccess.GetAnyAttribute<byte>("NetBaudrate", ac, 0);
            int intBaudRate = this.GetBaudrateFromBaudIndex(bytBaudIndex);

            // A missing watchdog reads as -1, and GetWatchdogTimeMsFromTBit then clamps the result
            // to 1 ms.
            long netwatchdogTBit = this.GetInt64Attribute(subnet, "NetWatchdog");
            double dblWDTimeMs = this.GetWatchdogTimeMsFromTBit(netwatchdogTBit, intBaudRate);
            // The reserved watchdog timeout is a tenth of the watchdog time. It is raised to at
            // least 1 here and to at least 10 further down, so only the later floor can show in
            // the result.
            double dblReservedWDTimeoutMs = dblWDTimeMs / 10.0;
            if (dblReservedWDTimeoutMs < 1)
            {
                dblReservedWDTimeoutMs = 1;
            }

            // Rounds up to whole tens, e.g. 25 becomes 3 and 30 stays 3.
            int intMaxMinSlaveInt30msec = (intMaxMinSlaveInt + 9) / 10;

            byte bytStatus = 0x00;
            byte bytFactor1 = 0;
            byte bytFactor2 = 0;
            // Status goes in as 0 and CalcWDFactor never assigns it, so the time is divided by 10
            // before factoring and both status checks below take their zero path.
            this.CalcWDFactor(dblWDTimeMs, ref bytFactor1, ref bytFactor2, ref bytStatus);

            // The data control time is factor1 * factor2 * 6, e.g. factors 5 and 6 give 180; it is
            // divided by 10 only for a non-zero status.
            UInt16 dataControlTime = bytFactor1;
            dataControlTime *= bytFactor2;
            dataControlTime *= 6;
            if (bytStatus != 0x00)
            {
                dataControlTime /= 10;
            }
            this.m_Dpprameter.DataControlTime = dataControlTime;

            // With status 0 the product is scaled by 10 and reduced by one, e.g. 5 and 6 give 299.
            // The product is computed in 64 bits, so the clamp below limits it to 0xFFFF.
            UInt64 masterPollTimeout = bytFactor1;
            masterPollTimeout *= bytFactor2;
            if (bytStatus == 0x00)
            {
                masterPollTimeout *= 10;
            }
            masterPollTimeout--;
            if (masterPollTimeout > 0xffFFUL)
            {
                masterPollTimeout = 0xffFF;
            }
            this.m_Dpprameter.MasterPollTimeout = (UInt16)masterPollTimeout;

            // Here the floor is 10, e.g. a 40 ms watchdog gives 4, which is raised to 10.
            // Convert.ToUInt16 rounds the double to the nearest integer, ties to even, and throws
            // OverflowException above 65535.
            if (dblReservedWDTimeoutMs < 10)
            {
                dblReservedWDTimeoutMs = 10;
            }
            this.m_Dpprameter.ReservedWdTimeout = Convert.ToUInt16(dblReservedWDTimeoutMs);

            // A missing attribute reads as -1, so like any value other than 1 it selects 0x08.
            int intPcDpAutoclear = this.GetInt32Attribute(master, "PcDpAutoclear");
            if (intPcDpAutoclear == 0x01)
            {
                this.m_Dpprameter.ClearDP = 0x09;
            }
            else
            {
                this.m_Dpprameter.ClearDP = 0x08;
            }

            // Convert.ToUInt16 throws OverflowException if the rounded-up interval is negative or
            // above 65535.
            this.m_Dpprameter.MaxminslvInterval = Convert.ToUInt16(intMaxMinSlaveInt30msec);

            // The norm slave count is the number of head modules; Convert.ToInt16 throws
            // OverflowException above 32767.
            this.m_Dpprameter.NormSlaveCnt = Convert.ToInt16(headModule.Count);

            return this.m_Dpprameter.Serialize();
        }

        /// <summary>
        /// Marker byte plus Int32 length: five bytes.
        /// </summary>
        private int Size()
        {
            return sizeof(Byte) + sizeof(Int32);
        }

        /// <summary>
        /// Passes -1 as the default, which the callers here treat as no value:
        /// GetMaximumMinSlaveInterval replaces it for head modules and the autoclear check falls to
        /// 0x08.
        /// </summary>
        private int GetInt32Attribute(IConfigBase configobj, string attributeName)
        {
            AttributeAccessCode ac = new AttributeAccessCode();
            int intValue = configobj.AttributeAccess.GetAnyAttribute<int>(attributeName, ac, -1);

            return intValue;
        }

        private long GetInt64Attribute(IConfigBase configobj, string attributeName)
        {
            AttributeAccessCode ac = new AttributeAccessCode();
            long lngValue = configobj.AttributeAccess.GetAnyAttribute<long>(attributeName, ac, -1);

            return lngValue;
        }

        /// <summary>
        /// Reads the value as uint with default 0 and narrows it; Convert.ToByte throws
        /// OverflowException above 255.
        /// </summary>
        private byte GetByteAttribute(IConfigBase configobj, string attributeName)
        {
            AttributeAccessCode ac = new AttributeAccessCode();
            return Convert.ToByte(configobj.AttributeAccess.GetAnyAttribute<uint>(attributeName, ac, 0));
        }

        /// <summary>
        /// Splits the scaled watchdog time into two byte factors whose product is the smallest of
        /// four candidates near its square root that is at or above it. With status 0 the time is
        /// first divided by 10, e.g. 300 ms becomes 30, root 5.48, base 5. The candidates 5*5, 5*6,
        /// 5*7 and 6*6 differ from 30 by -5, 0, 5 and 6, so 5 and 6 are chosen.
        /// </summary>
        private void CalcWDFactor(double wdTimeMs, ref byte fact1, ref byte fact2, ref byte status)
        {
            double rImsProMs;
            double dblWdTimeBool;
            int intRoundBase;

            int intFactL;
            short i;
            int[,] imiFact = new int[4, 2];
            double[] arrdUnbalance = new double[4];


            byte byteMinFactor = 1;
            byte byteMaxFactor = 255;

            if (status == 0x01)
            {
                rImsProMs = 1.0;
            }
            else
            {
                rImsProMs = 10.0;
            }

            wdTimeMs /= rImsProMs;
            dblWdTimeBool = Math.Sqrt(wdTimeMs);

            // If byMaxFactor is too small for encoding:
            if (byteMaxFactor <= (byte)dblWdTimeBool)
            {
                // A root at or above 255 saturates both factors at 255.
                fact1 = fact2 = byteMaxFactor;
                return;
            }
            intRoundBase = (short)dblWdTimeBool;
            imiFact[0, 0] = intRoundBase;
            imiFact[0, 1] = intRoundBase;

            imiFact[1, 0] = intRoundBase;
            imiFact[1, 1] = intRoundBase + 1;

            // With base 254, base + 2 would not fit a byte, so the third candidate becomes 255 *
            // 255, the same as the fourth.
            if (byteMaxFactor - 1 == intRoundBase)
            {
                imiFact[2, 0] = intRoundBase + 1;
                imiFact[2, 1] = intRoundBase + 1;
            }
            else
            {
                imiFact[2, 0] = intRoundBase;
                imiFact[2, 1] = intRoundBase + 2;
            }

            imiFact[3, 0] = intRoundBase + 1;
            imiFact[3, 1] = intRoundBase + 1;

            for (i = 0; i < 4; i++)
            {
                intFactL = imiFact[i, 0] * imiFact[i, 1];

                arrdUnbalance[i] = intFactL - wdTimeMs;
            }

            // The candidates are in ascending order of product, and because the base is the
            // truncated root, (base+1)^2 always exceeds the time, so the loop always finds a pair.
            for (i = 0; i < 4; i++)
            {
                if (arrdUnbalance[i] >= 0)
                {
                    fact1 = (byte)imiFact[i, 0];
                    fact2 = (byte)imiFact[i, 1];
                    break;
                }
            }

            // A 1 * 1 result is widened to 1 * 2. For example, the minimum 1 ms becomes 0.1 with
            // base 0, and only 1 * 1 reaches it, so 1 and 2 are returned.
            if (byteMinFactor == fact1 && byteMinFactor == fact2)
            {
                fact1 = byteMinFactor;
                fact2 = Convert.ToByte(byteMinFactor + 1);
            }
        }

        /// <summary>
        /// Starts from the master's own value, which stays -1 if it is missing, and keeps the
        /// largest head-module value, where a missing or negative one counts as 10. For example,
        /// master 20 with modules 15 and missing gives 20.
        /// </summary>
        private int GetMaximumMinSlaveInterval()
        {
            int intMaxValue = 0;
            int intValue = 0;

            intMaxValue = this.GetInt32Attribute(this.m_MasterSystem, "MinSlaveInterval");

            foreach (IConfigBase headmodule in this.m_HeadModules)
            {
                intValue = this.GetInt32Attribute(headmodule, "MinSlaveInterval");
                if (intValue < 0)
                {
                    intValue = 10;
                }

                if (intMaxValue < intValue)
                {
                    intMaxValue = intValue;
                }
            }

            return intMaxValue;
        }

        /// <summary>
        /// Index 0x05 and anything above 0x0B are not in the table and give -1.
        /// </summary>
        private int GetBaudrateFromBaudIndex(byte baudIndex)
        {

            int intBaudrate = -1;
            switch (baudIndex)
            {
                case 0x00: intBaudrate = 9600;
                    break;
                case 0x01: intBaudrate = 19200;
                    break;
                case 0x02: intBaudrate = 93750;
                    break;
                case 0x03: intBaudrate = 187500;
                    break;
                case 0x04: intBaudrate = 500000;
                    break;
                case 0x06: intBaudrate = 1500000;
                    break;
                case 0x07: intBaudrate = 3000000;
                    break;
                case 0x08: intBaudrate = 6000000;
                    break;
                case 0x09: intBaudrate = 12000000;
                    break;
                case 0x0A: intBaudrate = 31250;
                    break;
                case 0x0B: intBaudrate = 45450;
                    break;

            }

            return intBaudrate;
        }

        /// <summary>
        /// Divides bit times by bits per millisecond, using the largest of 1000, 100 or 10 that
        /// divides the rate so that the divisor stays whole. For example, 1500000 divides by 1500,
        /// 187500 divides by 1875 and then multiplies by 10, and 93750 divides by 9375 and then
        /// multiplies by 100, so 9375 bit times become 100 ms. Integer division drops the remainder
        /// before the scaling.
        /// </summary>
        private long GetWatchdogTimeMsFromTBit(long wdTimeTBit, int baudRate)
        {
            long wdTimeMs = 0;
            // Rates below 1000, including -1 for an unknown index, are treated as 1000, so the
            // millisecond count equals the bit times.
            if (baudRate < 1000)// With Slow Baudrates use 1000 for Rounding
                baudRate = 1000;

            if (baudRate % 1000 == 0)
            {
                wdTimeMs = wdTimeTBit / (baudRate / 1000); // Baudrate / 1000
            }
            else if (baudRate % 100 == 0)
            {
                wdTimeMs = wdTimeTBit / (baudRate / 100); //  Baudrate / 100
                wdTimeMs *= 10;
            }
            else
            {
                wdTimeMs = wdTimeTBit / (baudRate / 10); // Baudrate / 10
                wdTimeMs *= 100;
            }

            // Catches both results below one millisecond and negative input such as the -1 default
            // for a missing watchdog.
            if (wdTimeMs < 1)
            {
                // Keep wdTime >= 1
                wdTimeMs = 1;
            }

            return wdTimeMs;
        }
    }
}
