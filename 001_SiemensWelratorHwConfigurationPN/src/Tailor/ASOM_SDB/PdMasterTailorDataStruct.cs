using System;

using System.Collections.Generic;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB
{
    /// <summary>
    /// Serialises the PD master tailor header followed by one subblock per port tailor info.
    /// </summary>
    internal class PdMasterTailorDataStruct : ParameterDSSubBlockStruct
    {
        private const Int32 s_Index = 0x17081;

        #region Members
        private BlockDataWrapper<PdMasterTailorDataStructEnum, UInt16> m_BlockDataWrapper;
        private List<BlockDataWrapper<PortMasterTailorDataEnum, UInt16>> m_PortMasterTailorData = new List<BlockDataWrapper<PortMasterTailorDataEnum, UInt16>>();
        private Boolean m_SubblockAdded;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the index low.
        /// </summary>
        /// <value>The index low.</value>
        public int IndexLow
        {
            // IndexLow and IndexHigh are the low and high 16 bits of s_Index: 0x17081 splits into
            // 0x7081 and 0x1.
            get { return 0x7081; }
        }
        /// <summary>
        /// Gets the index high.
        /// </summary>
        /// <value>The index high.</value>
        public int IndexHigh
        {
            get { return 0x1; }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PdMasterTailorDataStruct"/> class.
        /// </summary>
        public PdMasterTailorDataStruct()
        {
            this.m_BlockDataWrapper = new BlockDataWrapper<PdMasterTailorDataStructEnum, UInt16>((Int32)PdMasterTailorDataStructEnum.__EnumCount);

            this.ParaBlockType = 0x7081;
            this.ParaBlockVersion = 0x0100;
            // Every header element is serialised as a 16-bit word.
            this.ParaBlockLength = (UInt16)2;
        }
        #endregion

        /// <summary>
        /// Gets the block element.
        /// </summary>
        /// <param name="portMasterTailorDataElement">The port master tailor data element.</param>
        /// <returns>PdMasterTailorDataStructEnum element</returns>
        public UInt16 GetBlockElement(PdMasterTailorDataStructEnum portMasterTailorDataElement)
        {
            return m_BlockDataWrapper.GetBlockElement(portMasterTailorDataElement);
        }

        /// <summary>
        /// Sets the block element.
        /// </summary>
        /// <param name="portMasterTailorDataElement">The port master tailor data element.</param>
        /// <param name="valueToSet">The value to set.</param>
        public void SetBlockElement(PdMasterTailorDataStructEnum portMasterTailorDataElement, UInt16 valueToSet)
        {
            m_BlockDataWrapper.SetBlockElement(portMasterTailorDataElement, valueToSet);
        }

        /// <summary>
        /// Adds the port tailor data.
        /// </summary>
        /// <param name="portMasterTailorData">The port master tailor data.</param>
        public void AddPortMasterTailorData(BlockDataWrapper<PortMasterTailorDataEnum, UInt16> portMasterTailorData)
        {
            m_PortMasterTailorData.Add(portMasterTailorData);
        }

        #region overrides

        /// <summary>
        /// Converts to byte array.
        /// </summary>
        /// <value>To byte array.</value>
        public override byte[] ToByteArray
        {
            get
            {
                // The flag keeps repeated reads from appending the subblocks again, because
                // AddSubblock adds to the base buffer each time it is called.
                if (!m_SubblockAdded)
                {
                    byte[] pdMasterTailorData = m_BlockDataWrapper.ToByteArray();

                    if (pdMasterTailorData != null)
                    {
                        // The header subblock must come before the port subblocks, matching the
                        // order the receiver expects in the block.
                        AddSubblock(pdMasterTailorData);
                        m_SubblockAdded = true;
                    }

                    foreach (BlockDataWrapper<PortMasterTailorDataEnum, UInt16> portMasterTailorData in m_PortMasterTailorData)
                    {
                        if (portMasterTailorData != null)
                        {
                            AddSubblock(portMasterTailorData.ToByteArray());
                            m_SubblockAdded = true;
                        }
                    }
                }
                // If nothing was added, for example with an empty header array and no ports, the
                // flag stays false and a later read will try again.
                return base.ToByteArray;
            }
        }
        #endregion
    }
}
