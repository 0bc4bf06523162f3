/*
 * Maps a 22-byte MRP interface check sub-block: the instance at byte 1, the domain UUID at bytes 2
 * to 17, and two check flags in the 16-bit word at offset 20. Built empty, it registers its buffer
 * under the check block type. Built from an array, it only wraps that array.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB
{
    #region using directives

    using System;

    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    #endregion using directives

    /// <summary>
    /// P2CFG sub block structure for MRP
    /// </summary>
    class PDInterfaceMrpDataCheckStruct : ParameterDSSubBlockStruct
    {
        byte[] m_Data;

        public byte MrpInstance
        {
            get { return (byte)BufferManager.Read8(m_Data, 1); }
            set { BufferManager.Write8(m_Data, 1, value); }
        }

        public byte[] MrpDomainUUID
        {
            get { return BufferManager.ReadBuffer(m_Data, 2, 16); }
            set { BufferManager.WriteBuffer(m_Data, 2, value); }
        }

        /// <summary>
        /// Both flags share the word at offset 20 with a one-bit mask and differ only in the third
        /// argument. Convert reads a 0 bit as false and anything else as true, and writes true as
        /// 1.
        /// </summary>
        public bool MrpCheckMediaRedundancyManager
        {
            get { return Convert.ToBoolean(BufferManager.ReadBitfieldBased16(m_Data, 20, 0x0000, 0x0001)); }
            set { BufferManager.WriteBitfieldBased16(m_Data, 20, 0x0000, 0x0001, Convert.ToInt32(value)); }
        }

        public bool MrpCheckMrpDomainUUID
        {
            get { return Convert.ToBoolean(BufferManager.ReadBitfieldBased16(m_Data, 20, 0x0001, 0x0001)); }
            set { BufferManager.WriteBitfieldBased16(m_Data, 20, 0x0001, 0x0001, Convert.ToInt32(value)); }
        }

        /// <summary>
        /// Keeps the caller's array, not a copy. Anything but a non-null 22-byte array throws
        /// ArgumentException.
        /// </summary>
        public PDInterfaceMrpDataCheckStruct(byte[] initData)
        {
            if (initData != null && initData.Length == 22)
            {
                m_Data = initData;
            }
            else
            {
                throw new ArgumentException("initData is not 22 bytes long");
            }
        }

        public PDInterfaceMrpDataCheckStruct()
        {
            m_Data = new byte[22];
            ParaBlockType = (int)ParameterBlockTypes.PE_CMD_MRP_C_1_0;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion10;
            AddSubblock(m_Data);
        }
    }
}
