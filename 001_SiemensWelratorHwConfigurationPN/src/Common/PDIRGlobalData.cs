/*
 * Builds a parameter record with a 24-byte fixed body (a 16-byte identifier, BridgeDelay and
 * PortCount) followed by one per-port entry for each AddPortData call. Each AddPortData overload
 * appends an 8- or 16-byte entry, increments PortCount in the body and grows ParaBlockLength by
 * the entry size. ToByteArray emits the header, the body and the entries in that order.
 * ByteArrayToStruct loads the header and body from an existing byte array.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

	using Siemens.Welrator.HwConfiguration.Basics.Utilities;

	[SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "StyleCop bug 11560")]
    internal class PDIRGlobalData : ParameterDSStruct
    {
        private byte[] data = new byte[24];
        /// <summary>
        /// Per-port entries are kept in call order; entries of both sizes can be mixed, and each
        /// one counts as one port.
        /// </summary>
        private IList<byte[]> listRecordData = new List<byte[]>();

        public PDIRGlobalData()
        {
            ParaBlockLength = 28;
            ParaBlockType = 0x206;
            ParaBlockVersion = 0x101;
        }

        public override byte[] ToByteArray
        {
            get
            {
                List<byte> ret = new List<byte>();

                ret.AddRange(header);
                ret.AddRange(data);

                foreach (var bytesData in listRecordData)
                {
                    ret.AddRange(bytesData);
                }

                return ret.ToArray();
            }
        }

        /// <summary>
        /// The getter returns the 16 bytes at offset 0, which sit directly before BridgeDelay at
        /// 16.
        /// </summary>
        public byte[] IRDataID
        {
            get
            {
                return BufferManager.ReadBuffer(data, 0, 16);
            }

            set
            {
                BufferManager.WriteBuffer(data, 0, value);
            }
        }

        public uint BridgeDelay
        {
            get
            {
                return BufferManager.Read32(data, 16);
            }

            set
            {
                BufferManager.Write32(data, 16, value);
            }
        }

        public uint PortCount
        {
            get
            {
                return BufferManager.Read32(data, 20);
            }

            set
            {
                BufferManager.Write32(data, 20, value);
            }
        }

        public void AddPortData(uint maxPortTxDelay, uint maxPortRxDelay)
        {
            byte[] portData = new byte[8];

            BufferManager.Write32(portData, 0, maxPortTxDelay);
            BufferManager.Write32(portData, 4, maxPortRxDelay);

            this.listRecordData.Add(portData);

            // Reads, increments and rewrites the 32-bit PortCount at body offset 20. On a fresh
            // instance the first call takes it from 0 to 1 and ParaBlockLength from 28 to 36.
            ++this.PortCount;
            this.ParaBlockLength += 8;
        }

        public void GetPortData(int index, out int maxPortTxDelay, out int maxPortRxDelay)
        {
            // Returns zeros when the 8 bytes starting at index do not fit in the body. Otherwise
            // Convert.ToInt32 throws OverflowException for any stored value above int.MaxValue.
            if (index + 8 > this.data.Length)
            {
                maxPortTxDelay = 0;
                maxPortRxDelay = 0;
                return;
            }

            maxPortTxDelay = System.Convert.ToInt32(BufferManager.Read32(this.data, index));
            maxPortRxDelay = System.Convert.ToInt32(BufferManager.Read32(this.data, index + 4));
        }

        /*
        PortCurrentData ::= STRUCT
            GlobalPortData           :  PortDelay,
            MaxLineRxDelay           :  DWORD,
            YellowTime               :  DWORD;

        GlobalPortData ::= STRUCT
            MaxPortTxDelay           :  DWORD,
            MaxPortRxDelay           :  DWORD;
        */
        public void AddPortData(uint maxPortTxDelay, uint maxPortRxDelay, uint maxLineRxDelay, uint yellowTime)
        {
            byte[] portData = new byte[8 + 4 + 4];

            BufferManager.Write32(portData, 0, maxPortTxDelay);
            BufferManager.Write32(portData, 4, maxPortRxDelay);

            BufferManager.Write32(portData, 8, maxLineRxDelay);
            BufferManager.Write32(portData, 12, yellowTime);

            this.listRecordData.Add(portData);

            ++this.PortCount;
            // Each entry is 16 bytes, so the first call on a fresh instance takes ParaBlockLength
            // from 28 to 44.
            this.ParaBlockLength += 16;
        }

        public void ByteArrayToStruct(byte[] byteArray)
        {
            // Everything after the header length becomes the body, whatever its size, and the
            // leading bytes overwrite the existing header array in place. An input shorter than
            // the header gives a negative array size and throws.
            data = new byte[byteArray.Length - this.header.Length];
            System.Array.Copy(byteArray, this.header.Length, data, 0, byteArray.Length - this.header.Length);
            System.Array.Copy(byteArray, 0, this.header, 0, this.header.Length);
        }
    }
}
