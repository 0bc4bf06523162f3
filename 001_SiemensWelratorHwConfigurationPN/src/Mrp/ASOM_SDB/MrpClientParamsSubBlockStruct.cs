/*
 * Lays out a six-byte parameter sub-block as three 16-bit fields at offsets 0, 2 and 4, and
 * registers that buffer with the base block under fixed type and version values on construction.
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
    class MrpClientParamsSubBlockStruct : ParameterDSSubBlockStruct
    {
        /// <summary>
        /// Fixed six-byte payload shared by all three properties; nothing in this class resizes it.
        /// </summary>
        byte[] m_Data = new byte[6];

        public int MrpLNKdownT
        {
            get { return BufferManager.Read16(m_Data, 0); }
            set { BufferManager.Write16(m_Data, 0, value); }
        }

        public int MrpLNKupT
        {
            get { return BufferManager.Read16(m_Data, 2); }
            set { BufferManager.Write16(m_Data, 2, value); }
        }

        public int MrpLNKNRmax
        {
            get { return BufferManager.Read16(m_Data, 4); }
            set { BufferManager.Write16(m_Data, 4, value); }
        }

        /// <summary>
        /// This is the only constructor, and it sets type and version before handing m_Data to the
        /// base.
        /// </summary>
        public MrpClientParamsSubBlockStruct()
        {
            ParaBlockType = 535;
            ParaBlockVersion = (int)IoParaVersions.IoParaVersion10;
            AddSubblock(m_Data);
        }
    }
}
