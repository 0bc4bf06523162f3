/*
 * Builds the version 1.1 MRP interface check sub-block: a two-byte buffer whose second byte holds
 * the number of MRP instances, registered with the base under the 1.1 check type and version.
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
    class PDInterfaceMrpDataCheckStructV1_1 : ParameterDSSubBlockStruct
    {
        byte[] m_Data;

        public byte NumberOfMrpInstances
        {
            get { return (byte)BufferManager.Read8(m_Data, 1); }
            set { BufferManager.Write8(m_Data, 1, value); }
        }

        public PDInterfaceMrpDataCheckStructV1_1()
        {
            m_Data = new byte[2];
            ParaBlockType = (int)ParameterBlockTypes.PE_CMD_MRP_C_1_1;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion11;
            AddSubblock(m_Data);
        }

        public PDInterfaceMrpDataCheckStructV1_1(byte[] data)
        {
            m_Data = new byte[2];
            // Only data[1] is copied into a new buffer. A null array, or one shorter than two
            // bytes, throws.
            NumberOfMrpInstances = data[1];
            ParaBlockType = (int)ParameterBlockTypes.PE_CMD_MRP_C_1_1;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion11;
            AddSubblock(m_Data);
        }
    }
}
