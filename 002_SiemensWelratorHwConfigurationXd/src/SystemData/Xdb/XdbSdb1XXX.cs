/*
 * Serializes a system data block as the base class's 14-byte header followed directly by the
 * Section1 bytes, with no parameter block header. The header fields are written in BitConverter's
 * machine byte order, in the same sequence as the base class's Size sums them.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
using System;
using Siemens.Automation.CommonServices.Diagnostics;

    internal class XdbSdb1XXX : XdbSdbVer1
    {
        private byte[] m_Section1;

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

        #endregion

        public XdbSdb1XXX() : base()
        {

        }

        public override byte[] Serialize()
        {
            // The buffer is sized exactly as header plus Section1, so Section1 must be set before
            // Serialize is called.
            byte[] buffer = new byte[this.HeaderSize + this.Section1.Length];

            byte[] temp = null;
            int index = 0;

            temp = BitConverter.GetBytes(this.BlockType);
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
            // Reference and Reserved close the header at index 14, where Section1 begins.
            buffer[index++] = this.Reference;
            buffer[index++] = this.Reserved;

            // When Section1 is present it fills the rest of the buffer exactly, because the buffer
            // was sized from its length.
            if (this.Section1 != null)
            {
                temp = m_Section1;
                Array.Copy(temp, 0, buffer, index, temp.Length);
            }

            return buffer;
        } //End of Serialize()
    }//End of XdbSdb1XXX
}//End of Siemens.Simatic.HwConfiguration.XddBusinessLogic.SystemData.Xdb
