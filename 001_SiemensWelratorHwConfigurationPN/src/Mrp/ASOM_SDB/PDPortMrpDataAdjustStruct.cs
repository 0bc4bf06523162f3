/*
 * Maps an 18-byte MRP port adjust sub-block, with the instance at byte 1 and the 16-byte domain
 * UUID at bytes 2 to 17, and registers it with the base on construction.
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
    class PDPortMrpDataAdjustStruct : ParameterDSSubBlockStruct
    {
        /// <summary>
        /// Byte 0 is not mapped and stays zero in this class.
        /// </summary>
        byte[] data = new byte[18];

        public byte MrpInstance
        {
            get { return (byte)BufferManager.Read8(data, 1); }
            set { BufferManager.Write8(data, 1, value); }
        }

        public byte[] MrpDomainUUID
        {
            get { return BufferManager.ReadBuffer(data, 2, 16); }
            set { BufferManager.WriteBuffer(data, 2, value); }
        }

        public PDPortMrpDataAdjustStruct()
        {
            ParaBlockType = (int)ParameterBlockTypes.PE_CMD_MRP_R_PRP_1_0;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion11;
            AddSubblock(data);
        }
    }
}
