/*
 * Holds a six-byte MRP RT-mode client sub-block. Its only mapped field is a 32-bit value at
 * offsets 2 to 5, and it is registered with the base under the client RT-mode block type.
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
    class MrpRTModeClientDataSubBlockStruct : ParameterDSSubBlockStruct
    {
        byte[] m_Data = new byte[6];

        /// <summary>
        /// Nothing in this class writes bytes 0 and 1, so they stay zero.
        /// </summary>
        public uint MrpRTMode
        {
            get { return BufferManager.Read32(m_Data, 2); }
            set { BufferManager.Write32(m_Data, 2, value); }
        }

        public MrpRTModeClientDataSubBlockStruct()
        {
            ParaBlockType = (int)ParameterBlockTypes.PE_ECA_MRRTMODE;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion10;
            AddSubblock(m_Data);
        }
    }
}
