using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The parameter sub block of an MRP interconnection manager port: its start delay (16 bits, then 2 bytes padding).</summary>
    internal class MrpIcManagerParamsSubBlockStruct : ParameterDSSubBlockStruct
    {
        internal const int BlockType = 0x0235;

        private readonly byte[] m_Data = new byte[4];

        public MrpIcManagerParamsSubBlockStruct()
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
    }
}
