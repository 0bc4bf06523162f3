using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// The MRP interconnection adjust record of a port (PDPortMrpIcDataAdjust): the domain id and role, then the
    /// domain name (length byte, name, padded to 4 bytes), then the role's parameter sub block.
    /// </summary>
    internal class PDPortMrpIcDataAdjustStruct : ParameterDSSubBlockStruct
    {
        /// <summary>The block type of the record.</summary>
        internal const int BlockType = 0x0232;

        /// <summary>Domain id at offset 0, role at offset 2 (16 bits each).</summary>
        private readonly byte[] m_Data = new byte[4];
        private bool m_NameAdded;

        public PDPortMrpIcDataAdjustStruct()
        {
            ParaBlockType = BlockType;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(m_Data);
        }

        public int MrpIcDomainId
        {
            get { return BufferManager.Read16(m_Data, 0); }
            set { BufferManager.Write16(m_Data, 0, value); }
        }

        /// <summary>1 client, 2 manager (with fallback); 0 none.</summary>
        public int MrpIcRole
        {
            get { return BufferManager.Read16(m_Data, 2); }
            set { BufferManager.Write16(m_Data, 2, value); }
        }

        /// <summary>The domain name, added once, after the id and role and before the parameter sub block.</summary>
        public string MrpIcDomainName
        {
            set
            {
                if (m_NameAdded)
                {
                    return;
                }
                byte[] name = Encoding.ASCII.GetBytes(value ?? string.Empty);
                int length = 1 + name.Length;
                byte[] block = new byte[length + BufferManager.Alignment(length, 4)];
                block[0] = (byte)name.Length;
                name.CopyTo(block, 1);
                AddSubblock(block);
                m_NameAdded = true;
            }
        }
    }
}
