/*
 * Serializes a system data block as a fixed header from the base class, an optional four-byte
 * parameter block header, and the raw Section1 payload. Serialize writes the base header fields in
 * BitConverter's machine byte order, then reads byte 1 of Section1 as a parameter id. Only when
 * that id is 1 or 33 does it grow the buffer and insert Id, Version and Length before Section1.
 * PblkHeaderSize computes the size of that inserted header once and caches it in m_Size.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
using System;
using Siemens.Automation.CommonServices.Diagnostics;

    internal class XdbSdb0XXX : XdbSdbVer1
    {
        /// <summary>
        /// Id, Version and Length are written only into the optional parameter block header, and
        /// only when the parameter id matches.
        /// </summary>
        private byte m_Id;
        private byte m_Version;
        private ushort m_Length;
        private byte[] m_Section1;
        /// <summary>
        /// Cache for PblkHeaderSize; zero means not yet computed.
        /// </summary>
        private int m_Size;

        #region "Properties"

        internal byte[] Section1
        {
            get
            {
                return this.m_Section1;
            }
            set
            {
                this.m_Section1 = value;
            }
        } //End of Section1

        internal byte Id
        {
            get
            {
                return this.m_Id;
            }
            set
            {
                this.m_Id = value;
            }
        } //End of Id

        internal byte Version
        {
            set
            {
                this.m_Version = value;
            }
        } //End of Version

        internal ushort Length
        {
            set
            {
                this.m_Length = value;
            }
        } //End of Length

        internal int PblkHeaderSize
        {
            get
            {
                // The first read computes 1 + 1 + 2 = 4; later reads return the cached 4.
                if (this.m_Size == 0)
                {
                    this.m_Size = Size();
                }

                return this.m_Size;
            }
        } //End of PblkHeaderSize

        public XdbSdb0XXX()
        {
            m_Id = 0;
            m_Version = 0;
            m_Length = 0;
        }

        #endregion

        public override byte[] Serialize()
        {
            // The buffer starts at header size plus Section1 length; room for the parameter block
            // header is added later, and only when it is needed.
            byte[] buffer = new byte[this.HeaderSize + this.m_Section1.Length];
            int index = 0;

            // BitConverter gives machine byte order and no reversal is applied here, unlike the
            // header fields in XdbSdbVer2.
            byte[] temp = BitConverter.GetBytes(this.BlockType);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;
            temp = BitConverter.GetBytes(this.HeaderLength);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;
            temp = BitConverter.GetBytes(this.SdbLength);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;
            temp = BitConverter.GetBytes(this.SdbNumber);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;
            temp = BitConverter.GetBytes(this.ModuleType);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;
            temp = BitConverter.GetBytes(this.SdbContent);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;
            // After these two single bytes the index is 14, the end of the base header.
            buffer[index++] = this.Reference;
            buffer[index++] = this.Reserved;

            //Check for ParameterId

            int paraId = this.GetParaIdfromSection1();

            if (paraId == 1 || paraId == 33)
            {
                // Array.Resize keeps the header bytes already written and adds 4 bytes, so
                // Section1 still fits after the inserted header; for example, a 10-byte Section1
                // gives 24 bytes, resized to 28, with Section1 starting at offset 18.
                Array.Resize(ref buffer, buffer.Length + this.PblkHeaderSize);
                buffer[index++] = this.m_Id;
                buffer[index++] = this.m_Version;
                temp = BitConverter.GetBytes(this.m_Length);
                Array.Copy(temp, 0, buffer, index, temp.Length);
                index = index + temp.Length;
            }

            if (this.Section1 != null)
            {
                temp = m_Section1;
                // Section1 lands at offset 14, or at offset 18 when the parameter block header was
                // written.
                Array.Copy(temp, 0, buffer, index, temp.Length);
            }

            return buffer;
        } //End of Serialize()


        /// <summary>
        /// Adds to m_Size rather than starting from zero, so it yields 4 only when called while
        /// m_Size is 0, as PblkHeaderSize ensures.
        /// </summary>
        private int Size()
        {
            //size +1 for id
            this.m_Size++;

            //size +1 for version
            this.m_Size++;

            //size +2 for length
            this.m_Size += 2;

            return this.m_Size;
        } //End of Size()

        /// <summary>
        /// Returns 0 for a Section1 of zero or one byte, so short payloads never get a parameter
        /// block header; otherwise it returns the second byte.
        /// </summary>
        private byte GetParaIdfromSection1()
        {
            if (this.Section1.Length <= 1)
            {
                return 0;
            }

            return this.Section1[1];
        }//End of GetParaIdfromSection1()
    }//End of XdbSdb0XXX
}//End of Siemens.Simatic.HwConfiguration.XddBusinessLogic.SystemData.Xdb
