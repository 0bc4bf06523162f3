/*
 * Describes a 14-byte MRP manager parameter sub-block holding six 16-bit fields at the even
 * offsets 0 through 10. Built empty, it gets its block type and version and registers its buffer
 * with the base. Built from an existing 14-byte array, it only reads and writes those fields in
 * that array.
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
    class MrpManagerParamsSubBlockStruct : ParameterDSSubBlockStruct
    {
        /// <summary>
        /// Bytes 12 and 13 are part of the buffer, but no property maps them.
        /// </summary>
        byte[] m_Data;

        public int MrpPrio
        {
            get { return BufferManager.Read16(m_Data, 0); }
            set { BufferManager.Write16(m_Data, 0, value); }
        }

        public int MrpTOPchgT
        {
            get { return BufferManager.Read16(m_Data, 2); }
            set { BufferManager.Write16(m_Data, 2, value); }
        }

        public int MrpTOPNRmax
        {
            get { return BufferManager.Read16(m_Data, 4); }
            set { BufferManager.Write16(m_Data, 4, value); }
        }

        public int MrpTSTshortT
        {
            get { return BufferManager.Read16(m_Data, 6); }
            set { BufferManager.Write16(m_Data, 6, value); }
        }

        public int MrpTSTdefaultT
        {
            get { return BufferManager.Read16(m_Data, 8); }
            set { BufferManager.Write16(m_Data, 8, value); }
        }

        public int MrpTSTNRmax
        {
            get { return BufferManager.Read16(m_Data, 10); }
            set { BufferManager.Write16(m_Data, 10, value); }
        }

        /// <summary>
        /// Adopts the caller's array itself, not a copy, so property setters change that array. It
        /// sets no block type or version and registers nothing with the base. A null array, or any
        /// length other than 14, throws ArgumentException.
        /// </summary>
        public MrpManagerParamsSubBlockStruct(byte[] initData)
        {
            if (initData != null && initData.Length == 14)
            {
                m_Data = initData;
            }
            else
            {
                throw new ArgumentException("initData is not 14 bytes long");
            }
        }

        public MrpManagerParamsSubBlockStruct()
        {
            m_Data = new byte[14];
            ParaBlockType = 534;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion10;
            AddSubblock(m_Data);
        }
    }
}
