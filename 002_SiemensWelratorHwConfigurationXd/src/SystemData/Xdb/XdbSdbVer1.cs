/*
 * Holds the header fields that both XdbSdb0XXX and XdbSdb1XXX serialize ahead of their payloads.
 * BlockType is fixed at 11 and Reserved at 0 by the constructor, and neither can be set.
 * HeaderSize reports the header's byte count, computed once by Size and cached. The derived
 * Serialize methods write the fields in the order Size lists them, so changing a field's type here
 * shifts every later offset.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
using Siemens.Automation.CommonServices.Diagnostics;

    internal class XdbSdbVer1 : XdbSdb
    {
        private ushort m_BlockType;
        private ushort m_HeaderLength;
        private ushort m_SdbLength;
        private ushort m_SdbNumber;
        private ushort m_ModuleType;
        private ushort m_SdbContent;
        private byte m_Reference;
        private byte m_Reserved;
        /// <summary>
        /// Cache for HeaderSize; zero means not yet computed.
        /// </summary>
        private int m_Size;

        #region Constructor

        public XdbSdbVer1() : base()
        {
            // BlockType has only a getter, so every instance of these classes writes 11 as its
            // block type.
            this.m_BlockType = 11;
            this.m_Reserved = 0;
        } //End of XdbSdbVer1()


        #endregion

        #region Properties

        internal ushort BlockType
        {
            get
            {
                return this.m_BlockType;
            }
        }//End of BlockType

        internal ushort HeaderLength
        {
            get
            {
                return this.m_HeaderLength;
            }

            set
            {
                this.m_HeaderLength = value;
            }
        } //End of HeaderLength

        internal ushort SdbLength
        {
            get
            {
                return this.m_SdbLength;
            }
            set
            {
                this.m_SdbLength = value;
            }
        } //End of SdbLength

        internal ushort SdbNumber
        {
            get
            {
                return this.m_SdbNumber;
            }
            set
            {
                this.m_SdbNumber = value;
            }
        } //End of SdbNumber

        internal ushort ModuleType
        {
            get
            {
                return this.m_ModuleType;
            }
            set
            {
                this.m_ModuleType = value;
            }
        } //End of ModuleType

        internal ushort SdbContent
        {
            get
            {
                return this.m_SdbContent;
            }
            set
            {
                this.m_SdbContent = value;
            }
        } //End of SdbContent

        internal byte Reference
        {
            get
            {
                return this.m_Reference;
            }
            set
            {
                this.m_Reference = value;
            }
        } //End of Reference

        internal byte Reserved
        {
            get
            {
                return this.m_Reserved;
            }
        } //End of Reserved

        /// <summary>
        /// Computes the value on the first read and reuses it after that; because Size always
        /// returns 14, the cache never goes stale.
        /// </summary>
        internal int HeaderSize
        {
            get
            {
                if (this.m_Size == 0)
                {
                    this.m_Size = Size();
                }

                return this.m_Size;
            }
        } //End of HeaderSize

        #endregion

        #region "Public Functions"

        /// <summary>
        /// Six ushort fields at 2 bytes each plus two single bytes: 12 + 2 = 14. This must match
        /// the field order and sizes written by the derived Serialize methods.
        /// </summary>
        public int Size()
        {
            return (2 + //ushort BlockType
                2 + //ushort HeaderLength
                2 + //ushort SdbLength
                2 + //ushort SdbNumber
                2 + //ushort ModuleType
                2 + //ushort SdbContent
                1 + //byte Reference
                1); //byte Reserved
        }

        #endregion
    }//End of XdbSdbVer1

}//End of Siemens.Simatic.HwConfiguration.XddBusinessLogic.SystemData.Xdb
