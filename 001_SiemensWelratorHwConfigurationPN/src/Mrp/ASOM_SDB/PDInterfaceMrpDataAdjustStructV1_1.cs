/*
 * Builds the version 1.1 MRP interface adjust block: a two-byte part whose second byte holds the
 * number of MRP instances, followed by nested sub-blocks. The base holds the two-byte part, and
 * this class's own AddSubblock collects the nested blocks and grows ParaBlockLength. ToByteArray
 * writes the header, then the two bytes, then each nested block in insertion order.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB
{
    #region using directives

    using System.Collections.Generic;

    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    #endregion using directives

    /// <summary>
    /// P2CFG sub block structure for MRP
    /// </summary>
    class PDInterfaceMrpDataAdjustStructV1_1 : ParameterDSSubBlockStruct
    {
        byte[] m_Data;
        readonly IList<byte[]> m_ListSubBlocks = new List<byte[]>();
        
        public byte NumberOfMrpInstances
        {
            get { return (byte)BufferManager.Read8(m_Data, 1); }
            set { BufferManager.Write8(m_Data, 1, value); }
        }

        /// <summary>
        /// Constructor for reading and writing
        /// </summary>
        public PDInterfaceMrpDataAdjustStructV1_1()
        {
            m_Data = new byte[2];
            ParaBlockType = (int)ParameterBlockTypes.PE_CMD_MRP_R_PR_V_1_1;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion11;
            base.AddSubblock(m_Data);
        }

        /// <summary>
        /// Constructor for reading and writing
        /// </summary>
        public PDInterfaceMrpDataAdjustStructV1_1(byte[] data)
        {
            // Copies only data[1] into a fresh buffer, so the caller's array is not kept. A null
            // array throws NullReferenceException, and one shorter than two bytes throws
            // IndexOutOfRangeException.
            m_Data = new byte[2];
            NumberOfMrpInstances = data[1];
            ParaBlockType = (int)ParameterBlockTypes.PE_CMD_MRP_R_PR_V_1_1;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion11;
            base.AddSubblock(m_Data);
        }

        /// <see cref="ParameterDSSubBlockStruct.AddSubblock" />
        public void AddSubblock(byte[] param)
        {
            // Hides the base method, so callers holding a ParameterDSSubBlockStruct reference
            // reach the base version, which cannot fill this private list.
            m_ListSubBlocks.Add(param);
            ParaBlockLength += param.Length;
        }

        /// <see cref="ParameterDSSubBlockStruct.ToByteArray" />
        public override byte[] ToByteArray
        {
            get
            {
                List<byte> buffer = new List<byte>();
                buffer.AddRange(header);
                buffer.AddRange(m_Data);
                foreach (byte[] subBlock in m_ListSubBlocks)
                {
                    buffer.AddRange(subBlock);
                }

                return buffer.ToArray();
            }
        }
    }
}
