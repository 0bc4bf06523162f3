using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// The MRP interconnection check record of a port (PDPortMrpIcDataCheck): what the port checks, as bits of a 32-bit
    /// word (bit 0 the manager's interconnection mode, MIM; bit 1 the domain id).
    /// </summary>
    internal class PDPortMrpIcDataCheckStruct : ParameterDSSubBlockStruct
    {
        internal const int BlockType = 0x0233;

        private readonly byte[] m_Data = new byte[4];

        public PDPortMrpIcDataCheckStruct()
        {
            ParaBlockType = BlockType;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(m_Data);
        }

        public bool MIM
        {
            get { return BufferManager.ReadBool(m_Data, 3, 0); }
            set { BufferManager.WriteBool(m_Data, 3, 0, value); }
        }

        public bool DomainID
        {
            get { return BufferManager.ReadBool(m_Data, 3, 1); }
            set { BufferManager.WriteBool(m_Data, 3, 1, value); }
        }
    }
}
