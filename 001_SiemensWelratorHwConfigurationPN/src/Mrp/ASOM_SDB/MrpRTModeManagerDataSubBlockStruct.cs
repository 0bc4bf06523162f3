/*
 * Holds a ten-byte MRP RT-mode manager sub-block: two 16-bit fields at offsets 0 and 2 and a
 * 32-bit mode value at offsets 6 to 9. It is registered with the base under the manager RT-mode
 * block type.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB
{
    #region using directives


    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    #endregion using directives

    /// <summary>
    /// P2CFG sub block structure for MRP
    /// </summary>
    class MrpRTModeManagerDataSubBlockStruct : ParameterDSSubBlockStruct
    {
        /// <summary>
        /// Bytes 4 and 5 are not mapped by any property and are left zero by this class.
        /// </summary>
        byte[] m_Data = new byte[10];

        public int MrrtTSTNRmax
        {
            get { return BufferManager.Read16(m_Data, 0); }
            set { BufferManager.Write16(m_Data, 0, value); }
        }

        public int MrrtTSTdefaultT
        {
            get { return BufferManager.Read16(m_Data, 2); }
            set { BufferManager.Write16(m_Data, 2, value); }
        }

        public uint MrpRTMode
        {
            get { return BufferManager.Read32(m_Data, 6); }
            set { BufferManager.Write32(m_Data, 6, value); }
        }

        public MrpRTModeManagerDataSubBlockStruct()
        {
            ParaBlockType = (int)ParameterBlockTypes.PE_CMD_MRRTMODE;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion10;
            AddSubblock(m_Data);
        }
    }
}
