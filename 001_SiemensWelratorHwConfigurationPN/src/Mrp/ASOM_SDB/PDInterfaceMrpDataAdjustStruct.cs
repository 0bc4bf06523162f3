/*
 * Builds the version 1.0 MRP interface adjust block: a 23-byte fixed part, then the ASCII domain
 * name, zero padding, and nested sub-blocks in the order they were added. The domain name setter
 * keeps the length byte, the padding count and ParaBlockLength in step for ToByteArray to use. The
 * fixed part is registered through the base AddSubblock, while nested blocks go into this class's
 * own list.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Text;

    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    #endregion using directives

    /// <summary>
    /// P2CFG sub block structure for MRP
    /// </summary>
    class PDInterfaceMrpDataAdjustStruct : ParameterDSSubBlockStruct
    {
        byte[] m_Data;
        string m_DomainName = "";
        readonly IList<byte[]> m_ListSubBlocks = new List<byte[]>();
        int m_DomainNameNumBytesAlign; // number of bytes to align sub block from domain name to forward: 4 byte to 2 byte to 1 byte or 0 byte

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

        public int MrpRole
        {
            get { return BufferManager.Read16(m_Data, 18); }
            set { BufferManager.Write16(m_Data, 18, value); }
        }

        byte MrpLengthDomainName
        {
            get { return (byte)BufferManager.Read8(m_Data, 22); }
            set { BufferManager.Write8(m_Data, 22, value); }
        }

        public string MrpDomainName
        {
            get { return m_DomainName; }
            set
            {
                m_DomainName = value;
                // The byte cast keeps only the low eight bits. Length counts characters, which
                // matches the one byte per character that ASCII encoding writes in ToByteArray.
                MrpLengthDomainName = (byte)m_DomainName.Length;
                // The pad count is taken from ParaBlockLength plus the name length before either
                // is added. The same count decides how many zero bytes ToByteArray emits after the
                // name.
                m_DomainNameNumBytesAlign = BufferManager.Alignment(ParaBlockLength + MrpLengthDomainName, 4);
                ParaBlockLength += MrpLengthDomainName + m_DomainNameNumBytesAlign;
            }
        }

        /// <summary>
        /// Adopts the given array and name as they are. It does not set the length byte, the
        /// padding, the block type or the version, and it registers nothing with the base. A null
        /// array, or one not 23 bytes long, throws ArgumentException.
        /// </summary>
        public PDInterfaceMrpDataAdjustStruct(byte[] initData, string domainName)
        {
            if (initData != null && initData.Length == 23)
            { 
                m_Data = initData;            
                m_DomainName = domainName;
            }
            else
            {
                throw new ArgumentException("initData is not 23 bytes long");
            }
        }

        public PDInterfaceMrpDataAdjustStruct()
        {
            m_Data = new byte[23];
            ParaBlockType = (int)ParameterBlockTypes.PE_CMD_MRP_R_PR_V_1_0;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion10;
            base.AddSubblock(m_Data);
        }

        /// <see cref="ParameterDSSubBlockStruct.AddSubblock" />
        public void AddSubblock(byte[] param)
        {
            // This hides the base method, so a call through a ParameterDSSubBlockStruct reference
            // reaches the base version instead of adding to this list.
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
                buffer.AddRange(Encoding.ASCII.GetBytes(m_DomainName));                                         // write MRP domain name string 
                buffer.AddRange(new byte[m_DomainNameNumBytesAlign]);       // align with empty bytes: 4 byte to 2 byte to 1 byte or 0 byte
                foreach (byte[] subBlock in m_ListSubBlocks)
                {
                    buffer.AddRange(subBlock);
                }

                return buffer.ToArray();
            }
        }
    }
}
