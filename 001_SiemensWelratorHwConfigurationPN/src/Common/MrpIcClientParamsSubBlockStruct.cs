using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The parameter sub block of an MRP interconnection client port: its start delay and position (16 bits each).</summary>
    internal class MrpIcClientParamsSubBlockStruct : ParameterDSSubBlockStruct
    {
        internal const int BlockType = 0x0236;

        private readonly byte[] m_Data = new byte[4];

        public MrpIcClientParamsSubBlockStruct()
        {
            ParaBlockType = BlockType;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(m_Data);
        }

        public int StartDelay
        {
            get { return BufferManager.Read16(m_Data, 0); }
            set { BufferManager.Write16(m_Data, 0, value); }
        }

        /// <summary>0 the client port, 1 the test client port.</summary>
        public int Position
        {
            get { return BufferManager.Read16(m_Data, 2); }
            set { BufferManager.Write16(m_Data, 2, value); }
        }
    }
}
