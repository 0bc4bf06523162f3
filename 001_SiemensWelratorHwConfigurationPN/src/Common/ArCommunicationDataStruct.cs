using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// AR Communication Data Record Struct 0x3100 DR
    /// </summary>
    internal class ArCommunicationDataStruct : DataRecordStruct
    {
        /// <summary>
        /// The header's BlockLength of 28 counts the two version bytes, the two Reserved bytes and
        /// the 24-byte data block (4 + 24), not the type and length words.
        /// </summary>
        public ArCommunicationDataStruct()
        {
            BlockType = 0x3100;
            BlockLength = 28;
            BlockVersion = 0x100;
            Reserved = 0;
            // Data layout: version at 0, ARType at 2, the 16-byte UUID at 4 to 19, and the 32-bit
            // ARProperties at 20 to 23.
            m_DataBlock = new byte[24];
        }

        /// <summary>
        /// UINT16: 0x0101
        /// </summary>
        public int ARBlockVersion
        {
            get { return Transformator.Read16(m_DataBlock, 0); }
            set { Transformator.Write16(m_DataBlock, 0, (ushort)value); }
        }

        /// <summary>
        /// UINT16: 0x0001
        /// </summary>
        public int ARType
        {
            get { return Transformator.Read16(m_DataBlock, 2); }
            set { Transformator.Write16(m_DataBlock, 2, (ushort)value); }
        }

        /// <summary>
        /// UUID: This parameter shall indicate the UUID used by the device to uniquely identify this AR.
        /// </summary>
        public byte[] ARUuid
        {
            // Always returns 16 bytes. The setter copies whatever length it is given, so a value
            // that is not 16 bytes would either spill past the UUID into ARProperties or leave
            // part of the UUID unchanged.
            get { return BufferManager.ReadBuffer(m_DataBlock, 4, 16); }
            set { BufferManager.WriteBuffer(m_DataBlock, 4, value); }
        }

        /// <summary>
        /// UINT32: This parameter shall indicate whether the IO Controller wants to activate or deactivate the
        /// pulling of modules after parameter end reception of an IO Device.
        /// </summary>
        public uint ARProperties
        {
            // The named bit properties below read and write single bits or bit fields within bytes
            // 20 to 23. Setting the whole word overwrites all of them at once.
            get { return BufferManager.Read32(m_DataBlock, 20); }
            set { BufferManager.Write32(m_DataBlock, 20, value); }
        }

        /// <summary>
        /// BOOLEAN: if true the pulling of modules is allowed after parameter end reception of an IO device.
        /// </summary>
        public bool PullModuleAlarmAllowed
        {
            // Shares byte 20 with StartUpMode (bit 6), TimeAwareSystem (bit 4) and
            // RejectDCPsetRequests (bit 3). Each accessor changes only its own bit.
            get { return BufferManager.ReadBool(m_DataBlock, 20, 7); }
            set { BufferManager.WriteBool(m_DataBlock, 20, 7, value); }
        }

        /// <summary>
        /// Bit 6. 0x0000	 Legacy - Advanced 0x0001	 Legacy - Explicit 0x0002 UCI
        /// </summary>
        public int StartUpMode
        {
            get { return BufferManager.ReadBit(m_DataBlock, 20, 6); }
            set { BufferManager.WriteBit(m_DataBlock, 20, 6, value); }
        }

        /// <summary>
        /// If true, the AR operates in Time Aware Systems mode. This bit has no meaning for AR type
        /// 0x0001...0x000F and shall be zero for other than AR type 0x0010 - IOCAR (see Table 40).
        /// </summary>
        public bool TimeAwareSystem
        {
            get { return BufferManager.ReadBool(m_DataBlock, 20, 4); }
            set { BufferManager.WriteBool(m_DataBlock, 20, 4, value); }
        }

        /// <summary>
        /// BOOLEAN: if true, DCP set requests with the UseSDEV bit shall be rejected. This bit has no meaning
        /// for AR types 0x0001...0x000F and 0x0010 - IOCAR (see Table 40).
        /// </summary>
        public bool RejectDCPsetRequests
        {
            get { return BufferManager.ReadBool(m_DataBlock, 20, 3); }
            set { BufferManager.WriteBool(m_DataBlock, 20, 3, value); }
        }

        /// <summary>
        /// Bit 3: This bit shall be set to zero by the IO Controller for AR types 0x0001...0x000F and 0x0010 - IOCAR (see Table 40). This paragraph applies to a RT_CLASS_3 IO Controller and / or a Supervisor that wants to acknowledge the participation in the CompanionAR as shown in the Table below. Otherwise this bit shall be ignored.
        /// </summary>
        public int AcknowledgeCompanionAR
        {
            get { return BufferManager.ReadBit(m_DataBlock, 22, 3); }
            set { BufferManager.WriteBit(m_DataBlock, 22, 3, value); }
        }

        /// <summary>
        /// This parameter shall indicate how the IO Controller participates in a joint Companion AR.
        /// </summary>
        public int CompanionAR
        {
            // Bit field of width 2 starting at bit 1 of byte 22, which sits between DeviceAccess
            // at bit 0 and AcknowledgeCompanionAR at bit 3.
            get { return BufferManager.ReadBitfieldBased8(m_DataBlock, 22, 1, 2); }
            set { BufferManager.WriteBitfieldBased8(m_DataBlock, 22, 1, 2, value); }
        }

        /// <summary>
        /// Bit 0: If DeviceAccess=1 then access via the “Backplane” port is allowed. This bit has no effect if startUpMode is the active
        /// </summary>
        public int DeviceAccess
        {
            get { return BufferManager.ReadBit(m_DataBlock, 22, 0); }
            set { BufferManager.WriteBit(m_DataBlock, 22, 0, value); }
        }

        /// <summary>
        /// Parameterization server - I Controller requests a device not to accept real time parameterization
        /// </summary>
        public int ParameterizationServer
        {
            get { return BufferManager.ReadBit(m_DataBlock, 23, 4); }
            set { BufferManager.WriteBit(m_DataBlock, 23, 4, value); }
        }

        /// <summary>
        /// Supervisor - I Controller is allowed, in the event of outage or fault, to take over the function of the I Controller
        /// </summary>
        public bool SupervisorTakeoverAllowed
        {
            get { return BufferManager.ReadBool(m_DataBlock, 23, 3); }
            set { BufferManager.WriteBool(m_DataBlock, 23, 3, value); }
        }

        /// <summary>
        /// This state communicates if and how the I Controller influences parameterization.
        /// </summary>
        public int ARInitState
        {
            // Bit field of width 3 starting at bit 0 of byte 23, so it lies just below
            // SupervisorTakeoverAllowed at bit 3.
            get { return BufferManager.ReadBitfieldBased8(m_DataBlock, 23, 0, 3); }
            set { BufferManager.WriteBitfieldBased8(m_DataBlock, 23, 0, 3, value); }
        }
    }
}
