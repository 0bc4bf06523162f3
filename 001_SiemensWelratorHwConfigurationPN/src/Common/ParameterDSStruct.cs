using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{

    #region Abstract Parameter DS Record.

    /// <summary>
    /// This class implements the common ParamDS structures.
    /// </summary>
    internal class ParameterDSStruct
    {

        // every ParamDS has a header of 8 bytes.
        protected byte[] header = new byte[8];

        /// <summary>
        /// Holds the sub blocks of the ParamDS in byte array format.
        /// </summary>
        private IList<byte[]> listSubBlocks = new List<byte[]>();

        /// <summary>
        /// The stored length starts at 4 and grows by each sub block's size. For a record with only
        /// this header, the value 4 is written into a header that is 8 bytes long.
        /// </summary>
        public ParameterDSStruct()
        {
            ParaBlockLength = 4;
        }

        /// <summary>
        /// Get all the parameters of Parameter DS Structure in byte array format.
        /// </summary>
        public virtual byte[] ToByteArray
        {
            get {
                var bytes = new List<byte>();
                bytes.AddRange(header);

                foreach (var item in listSubBlocks)
                {
                    bytes.AddRange(item);
                }

                return bytes.ToArray();
            }
        }

        /// <summary>
        /// Define the type of Parameter DS.
        /// </summary>
        public int ParaBlockType
        {
            get { return BufferManager.Read16(header, 0); }
            set { BufferManager.Write16(header, 0, value); }
        }

        /// <summary>
        /// Define the length of Parameter DS in byte.
        /// </summary>
        public int ParaBlockLength
        {
            get { return BufferManager.Read16(header, 2); }
            set { BufferManager.Write16(header, 2, value); }
        }

        /// <summary>
        /// Define the version of Parameter DS.
        /// </summary>
        public int ParaBlockVersion
        {
            get { return BufferManager.Read16(header, 4); }
            set { BufferManager.Write16(header, 4, value); }
        }

        /// <summary>
        /// Define the reserved bit in Parameter DS.
        /// </summary>
        public int ParaBlockReserve
        {
            get { return BufferManager.Read16(header, 6); }
            set { BufferManager.Write16(header, 6, value); }
        }

        /// <summary>
        /// Add the subBlock parameter to existing list.
        /// </summary>
        /// <param name="param">Accepts the parameter in Byte Array.</param>
        public void AddSubblock(byte[] param)
        {
            // The array is stored by reference, so later writes through a derived class's
            // properties still appear in ToByteArray, while the length stays fixed.
            listSubBlocks.Add(param);
            // Lengths are summed without padding or range checks. A null param throws here, unlike
            // the null guard in ParameterDSSubBlockStruct.
            ParaBlockLength += param.Length;
        }
    }

    /// <summary>
    /// This class implements the common ParamDS structures based on PROFINET gModel.
    /// This contains the SubBlock mapping.
    /// </summary>
    internal class ParameterDSSubBlockStruct
    {
        /// <summary>
        /// Define the Header of ParamDS
        /// </summary>
        protected byte[] header = new byte[6];

        /// <summary>
        /// Gets the collection of parameters.
        /// </summary>
        private IList<byte[]> listSubBlocks = new List<byte[]>();

        public ParameterDSSubBlockStruct()
        {
            // This header is 6 bytes with no reserve field. The stored length starts at 2, which
            // counts the version field.
            ParaBlockLength = 2;
        }

        /// <summary>
        /// Gets the Parameters of Parameter DS  in byte array format.
        /// </summary>
        public virtual byte[] ToByteArray
        {
            get
            {
                List<byte> bytes = new List<byte>();
                bytes.AddRange(header);

                foreach (var item in listSubBlocks)
                {
                    bytes.AddRange(item);
                }

                return bytes.ToArray();
            }
        }

        /// <summary>
        /// Define the type of Parameter DS.
        /// </summary>
        public int ParaBlockType
        {
            get { return BufferManager.Read16(header, 0); }
            set { BufferManager.Write16(header, 0, value); }
        }

        /// <summary>
        /// Define the length of Parameter DS in byte.
        /// </summary>
        public int ParaBlockLength
        {
            get { return BufferManager.Read16(header, 2); }
            set { BufferManager.Write16(header, 2, value); }
        }

        /// <summary>
        /// Define the version of Parameter DS.
        /// </summary>
        public int ParaBlockVersion
        {
            get { return BufferManager.Read16(header, 4); }
            set { BufferManager.Write16(header, 4, value); }
        }

        /// <summary>
        /// Add the parameter to existing list.
        /// </summary>
        /// <param name="param">Accepts the parameter in Byte Array.</param>
        public void AddSubblock(byte[] param)
        {
            // A null sub block is ignored and the length is left unchanged.
            if (param == null)
            {
                return; //// make sure not to add invalid param -> Exception
            }

            listSubBlocks.Add(param);
            ParaBlockLength += param.Length;
        }
    }

    /// <summary>
    /// This class holds the complete ParamDS Block containing generic ParamDS header
    /// and multiple datasets.
    /// The datasets use either a short or a long header.
    /// To refer generic ParamDS structure, take a look at PN gModel.
    /// </summary>
    internal class ParameterSlotBlockStruct
    {
        /// <summary>
        /// Default length of the Header for generic ParamDS.
        /// </summary>
        private const int HeaderLength = 6;

        /// <summary>
        /// Accumulate the Total Length of Param DS once the data set is added.
        /// </summary>
        private int m_totalLength;

        /// <summary>
        /// The header of the block.
        /// </summary>
        private byte[] m_header;

        /// <summary>
        /// Holds the ParamDS data set.
        /// </summary>
        private IList<ParameterSlotDatasetStruct> m_listSubBlocks;

        /// <summary>
        /// Constructs the Parameter Slot Block.
        /// </summary>
        public ParameterSlotBlockStruct()
        {
            this.m_header = new byte[HeaderLength];
            this.m_listSubBlocks = new List<ParameterSlotDatasetStruct>();
            this.ParamBlockCount = 0;
            this.m_totalLength = HeaderLength;
        }

        /// <summary>
        /// Construct a new Instance of ParameterSlotBlockStruct.
        /// </summary>
        /// <param name="parameterSlotBlockData">ParamDS in its raw byte[].</param>
        /// <param name="useLongHeader">Whether the datasets use the long header.</param>
        public ParameterSlotBlockStruct(byte[] parameterSlotBlockData, bool useLongHeader = false)
            : this()
        {
            // Null or shorter than the 6-byte block header leaves the block in its constructed
            // state: zero datasets and total length 6.
            if (parameterSlotBlockData == null || parameterSlotBlockData.Length < HeaderLength)
            {
                return;
            }

            //// The first 6 bytes of the array are for the header of the block (the following matters are all about data sets)
            Array.Copy(parameterSlotBlockData, 0, this.m_header, 0, 6);
            // The copied header already holds a count, but AddDataset increments it for each
            // parsed dataset, so it is reset here to avoid counting twice.
            this.ParamBlockCount = 0;

            int datasetOffset = 6;
            ParameterSlotDatasetStruct bufferDataset = null;

            // The loop advances by each dataset's header plus aligned netto length, so the walk
            // stops once the summed sizes reach the input length. A block with only a header
            // yields no datasets.
            for (int byteCheckpoint_totalLength = HeaderLength; 
                byteCheckpoint_totalLength < parameterSlotBlockData.Length; 
                byteCheckpoint_totalLength += bufferDataset.TotalLength)
            {
                if (!useLongHeader)
                {
                    bufferDataset = new ParameterSlotDatasetStructShort();
                }
                else
                {
                    bufferDataset = new ParameterSlotDatasetStructLong();
                }
                // Parse reads the netto data from the position stored in the header's offset byte,
                // not from the position right after that header.
                bufferDataset.Parse(parameterSlotBlockData, datasetOffset);
                this.AddDataset(bufferDataset);
                // Dataset headers sit back to back right after the block header, so the next
                // header is one header length further on, however long the netto data is.
                datasetOffset += bufferDataset.HeaderLength;
            }
        }

        /// <summary>
        /// Gets or sets the attributes of Transfer
        /// </summary>
        public int TransferAttribute
        {
            get
            {
                // This reads a 4-bit field at bit 0 of header byte 1.
                return BufferManager.ReadBitfieldBased8(this.m_header, 1, 0, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.m_header, 1, 0, 4, value);
            }
        }

        /// <summary>
        /// Gets or sets the number of datasets Count for the entire ParamDS.
        /// </summary>
        public int ParamBlockCount
        {
            get 
            {
                // The dataset count occupies a single byte at offset 3 of the block header.
                return BufferManager.Read8(this.m_header, 3);
            }
            
            set 
            {
                BufferManager.Write8(this.m_header, 3, value);
            }
        }

        /// <summary>
        /// Gets or sets the ModuleType of the Parameterisation data.
        /// </summary>
        public int ModuleType
        {
            get
            {
                return BufferManager.Read16(this.m_header, 4);
            }

            set
            {
                BufferManager.Write16(this.m_header, 4, value);
            }
        }

        /// <summary>
        /// Gets the ParmaDS Datasets and its associated details.
        /// </summary>
        public IList<ParameterSlotDatasetStruct> Datasets
        {
            get
            {
                return this.m_listSubBlocks;
            }
        }

        /// <summary>
        /// Add dataset to the Parameter ParamDS generic structure.
        /// </summary>
        /// <param name="dataset">Parameter DataSet</param>
        public void AddDataset(ParameterSlotDatasetStruct dataset)
        {
            // The count is held in one byte of the header, so only the low 8 bits of the dataset
            // count are stored.
            this.ParamBlockCount++;
            this.m_listSubBlocks.Add(dataset);
            this.m_totalLength += dataset.TotalLength;
        }

        /// <summary>
        /// Hexa Byte Data array for the ParamDS.
        /// </summary>
        /// <returns>Array of bytes in HEX.</returns>
        public byte[] ToByteArray()
        {
            // m_totalLength is only kept current by the constructor and AddDataset. A dataset
            // whose data changes after it was added is not reflected here.
            byte[] bufferByteData = new byte[this.m_totalLength];
            Array.Copy(this.m_header, bufferByteData, 6);

            if (this.m_listSubBlocks.Count > 0)
            {
                // All headers are written first, then all netto data. The first data byte follows
                // the last header. Example: 3 short headers give 6 + 3 * 6 = 24. The size of the
                // first dataset's header is used for every dataset, so the list must not mix short
                // and long datasets.
                int bufferoffset = 6 + (this.m_listSubBlocks.Count * this.m_listSubBlocks[0].HeaderLength);
                for (int bufferDatasetCounter = 0; bufferDatasetCounter < this.m_listSubBlocks.Count; bufferDatasetCounter++)
                {
                    ParameterSlotDatasetStruct tempDataset = this.m_listSubBlocks[bufferDatasetCounter];

                    // if I don't explicitly set the offset before outputing its byte array, offset will not be updated
                    tempDataset.ParaDSOffset = bufferoffset;

                    // Copy the header first
                    Array.Copy(
                        tempDataset.HeaderByteArray, 
                        0, 
                        bufferByteData, 6 + (bufferDatasetCounter * tempDataset.HeaderLength), 
                        tempDataset.HeaderLength);

                    // Then copy the data
                    Array.Copy(
                        tempDataset.NettoDataByteArray, 
                        0, 
                        bufferByteData, 
                        bufferoffset, 
                        tempDataset.NettoLength);

                    // Netto lengths are already padded to 4 bytes, so each dataset's data starts
                    // 4-byte aligned relative to the first data byte.
                    bufferoffset += tempDataset.NettoLength;
                }
            }

            return bufferByteData;
        }
    }

    /// <summary>
    /// General Dataset structure of ParamDS.
    /// </summary>
    internal abstract class ParameterSlotDatasetStruct
    {
        /// <summary>
        /// Length of the header in bytes
        /// </summary>
        public abstract int HeaderLength { get; }

        /// <summary>
        /// Gets the ParamDS Dataset number.
        /// </summary>
        public abstract int ParaDSNumber { get; set; }

        /// <summary>
        /// Gets the ParamDS Dataset length in terms of bytes that it occupies.
        /// </summary>
        public abstract int ParaDSLength { get; set; }

        /// <summary>
        /// Gets the ParamDS Dataset by Creation Sequence of parameters.
        /// </summary>
        public abstract int ParaDSErstellungsKennung { get; set; }

        /// <summary>
        /// Parse the ParamDSSlot into its components for further usage.
        /// </summary>
        /// <param name="_parameterSlotDatasetData">ParamDS in Byte from ParameterInfo Obj.</param>
        /// <param name="headerOffset">Offset by its dataset from the sequence. </param>
        public abstract void Parse(byte[] _parameterSlotDatasetData, int headerOffset);

        /// <summary>
        /// The dataset header in bytes.
        /// </summary>
        protected byte[] m_headerByteArray;

        /// <summary>
        /// Actual netto data in bytes.
        /// </summary>
        protected byte[] m_nettoDataByteArray;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSlotDatasetStruct"/> class.
        /// </summary>
        /// <param name="headerLength">Parameter Slot's set length.</param>
        protected ParameterSlotDatasetStruct(int headerLength)
        {
            this.m_headerByteArray = new byte[headerLength];
        }

        /// <summary>
        /// Gets or sets a value indicating whether it's a static dataset.
        /// Data records with a higher index than this dataset are overwritten by ICs or OB 82 data 
        /// or if no data is supplied by ICs or OB 82, might not be correct if they are dynamic!
        /// </summary>
        public int ParaDSStaticDynamic 
        {
            get 
            {
                return BufferManager.Read8(this.m_headerByteArray, 0);
            }

            set 
            {
                BufferManager.Write8(this.m_headerByteArray, 0, value);
            }
        }

        /// <summary>
        /// Gets or sets the OFFSET of all datasets from the beginning of the block in bytes. 
        /// </summary>
        public int ParaDSOffset 
        {
            // This is one byte, so a data offset above 255 cannot be represented.
            get 
            {
                return BufferManager.Read8(this.m_headerByteArray, 1);
            }

            set 
            {
                BufferManager.Write8(this.m_headerByteArray, 1, value);
            }
        }

        /// <summary>
        /// Gets the length of this dataset in bytes
        /// </summary>
        public int NettoLength
        {
            get
            {
                return this.m_nettoDataByteArray.Length;
            }
        }

        /// <summary>
        /// Gets the length of this dataset in bytes with header included.
        /// </summary>
        public int TotalLength
        {
            get
            {
                // The netto part counts with its alignment padding included, so this is the size
                // the dataset actually occupies in the block.
                return this.m_headerByteArray.Length + this.m_nettoDataByteArray.Length;
            }
        }

        /// <summary>
        /// Gets the header byte data.
        /// </summary>
        public byte[] HeaderByteArray
        {
            get
            {
                return this.m_headerByteArray;
            }
        }

        /// <summary>
        /// Gets the byte array of netto data.
        /// </summary>
        public byte[] NettoDataByteArray
        {
            get
            {
                return this.m_nettoDataByteArray;
            }
        }

        /// <summary>
        /// Sets the data of the dataset.
        /// </summary>
        /// <param name="nettoData">The value of parameter.</param>
        /// <param name="datasetNumber">Creation Sequence of the parameter.</param>
        public void SetDataset(byte[] nettoData, int datasetNumber)
        {
            // get 4 bytes alignment
            int alignment = nettoData.Length + BufferManager.Alignment(nettoData.Length, 4);
            this.m_nettoDataByteArray = new byte[alignment];
            Array.Copy(nettoData, this.m_nettoDataByteArray, nettoData.Length);
            // ParaDSLength keeps the unpadded length, while the stored array is padded. Example: 5
            // data bytes give ParaDSLength 5 and a netto array of 8.
            this.ParaDSLength = nettoData.Length; 
            this.ParaDSNumber = datasetNumber;
        }

        /// <summary>
        /// Helps to extracts the Netto DS data from byte array format.
        /// </summary>
        /// <param name="parameterSlotDatasetData">Param DS in byte array.</param>
        /// <param name="headerOffset">Position of the nested parameter.</param>
        /// <param name="nettoDsLen">The length of the parameter.</param>
        /// <param name="nettoDsNum">The creation sequence</param>
        protected void ParseNettoData(byte[] parameterSlotDatasetData, int headerOffset, int nettoDsLen, int nettoDsNum)
        {
            byte[] nettoData = new byte[nettoDsLen];
            // The header offset byte holds an absolute position from the start of the block, not a
            // position relative to this header. Being one byte, it cannot point past byte 255.
            int sourceStartIndex = BufferManager.Read8(parameterSlotDatasetData, headerOffset + 1);;
            Array.Copy(parameterSlotDatasetData, sourceStartIndex, nettoData, 0, nettoDsLen);
            this.SetDataset(nettoData, nettoDsNum);
        }
    }

    /// <summary>
    /// Dataset structure for short header of ParamDS
    /// </summary>
    internal class ParameterSlotDatasetStructShort : ParameterSlotDatasetStruct
    {
        /// <summary>
        /// Short header length for ParamDS
        /// </summary>
        private const int c_headerLength = 6;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSlotDatasetStructShort"/> class.
        /// </summary>
        public ParameterSlotDatasetStructShort()
            : base(c_headerLength)
        {
        }

        public override int HeaderLength
        {
            get
            {
                return c_headerLength;
            }
        }

        public override int ParaDSNumber
        {
            get
            {
                return BufferManager.Read8(this.m_headerByteArray, 2);
            }

            set
            {
                BufferManager.Write8(this.m_headerByteArray, 2, value);
            }
        }

        public override int ParaDSLength
        {
            get
            {
                return BufferManager.Read8(this.m_headerByteArray, 3);
            }

            set
            {
                BufferManager.Write8(this.m_headerByteArray, 3, value);
            }
        }

        public override int ParaDSErstellungsKennung
        {
            get
            {
                return BufferManager.Read8(this.m_headerByteArray, 5); 
            }

            set
            {
                BufferManager.Write8(this.m_headerByteArray, 5, value);
            }
        }

        public override void Parse(byte[] parameterSlotDatasetData, int headerOffset)
        {
            // read the header, and delegate the reading to netto data
            int dsNumber = BufferManager.Read8(parameterSlotDatasetData, headerOffset + 2);
            int dsNettoLen = BufferManager.Read8(parameterSlotDatasetData, headerOffset + 3);
            this.ParseNettoData(parameterSlotDatasetData, headerOffset, dsNettoLen, dsNumber);
        }
    }

    /// <summary>
    /// Dataset structure for long header of ParamDS
    /// </summary>
    internal class ParameterSlotDatasetStructLong : ParameterSlotDatasetStruct
    {
        /// <summary>
        /// Long header length for ParamDS
        /// </summary>
        private const int c_headerLength = 8;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSlotDatasetStructLong"/> class.
        /// </summary>
        public ParameterSlotDatasetStructLong()
            : base(c_headerLength)
        {
        }

        public override int HeaderLength
        {
            get
            {
                return c_headerLength;
            }
        }

        public override int ParaDSNumber
        {
            get
            {
                return BufferManager.Read16(this.m_headerByteArray, 2);
            }

            set
            {
                BufferManager.Write16(this.m_headerByteArray, 2, value);
            }
        }

        public override int ParaDSLength
        {
            get
            {
                return BufferManager.Read16(this.m_headerByteArray, 4);
            }

            set
            {
                BufferManager.Write16(this.m_headerByteArray, 4, value);
            }
        }

        public override int ParaDSErstellungsKennung
        {
            get
            {
                return BufferManager.Read8(this.m_headerByteArray, 7);
            }

            set
            {
                BufferManager.Write8(this.m_headerByteArray, 7, value);
            }
        }

        public override void Parse(byte[] parameterSlotDatasetData, int headerOffset)
        {
            int dsNumber = BufferManager.Read16(parameterSlotDatasetData, headerOffset + 2);
            int dsNettoLen = BufferManager.Read16(parameterSlotDatasetData, headerOffset + 4);
            this.ParseNettoData(parameterSlotDatasetData, headerOffset, dsNettoLen, dsNumber);
        }
    }
    #endregion

    #region Parameter DS Record.

    #region Sync Domain PN Class

    /// <summary>
    /// This class implements the PROFINETIO-Record Data PDSync Data in accordance with the gModel.
    /// </summary>
    internal class PDSyncDataStruct : ParameterDSStruct
    {
        /// <summary>
        /// Record Data Holder
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Define a Domain Name
        /// </summary>
        private string domainName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDSyncDataStruct" /> class.
        /// </summary>
        public PDSyncDataStruct()
        {
            // The 45 data bytes are a 16-byte subdomain ID, the interval and timing fields up to
            // byte 43, and a one-byte name length at byte 44.
            data = new byte[45];
            this.ParaBlockType = 0x0203; // 515
            // Counts 49 bytes: 16 + 16 + 16 + 1. This is 4 more than the data actually stored
            // after the 8-byte header.
            this.ParaBlockLength = 3 * 16 + 1; // 16 header + 16 PTCPSubdomainID + 16 reserved Iterval + 1 Sync Domain Name Length
            this.ParaBlockVersion = 0x0102;
        }
        #region NORTAVEL_Adapter_2070 -->2070_SP2
        /// <summary>
        /// Initializes a new instance of the <see cref="PDSyncDataStruct"/> class.
        /// Set Data with passed parameter.
        /// </summary>
        /// <param name="syncBlock">PN Param DS Sync-Block</param>
        /// <remarks>TIA190:Just used for NortaVel flexible Adaption, also for NortaVel Advanced which based on NortaVel Flexible</remarks>
        public PDSyncDataStruct(byte[] syncBlock)
        {
            this.data = new byte[45];

            //TIA190:Sync Domain can not be supported by NortaVel w/ 2070, need adaption for it.
            #region Adapt to WICC w/o Sync Domain Support for both version base and SP2 version of WICC (WICCADVR2 DCI round trip checking)
            int consByteOffsetInParaDSForWICCVer25Values = 16;
            int consByteOffsetInParaDSForWICCBaseVersion = 8;//8 should equal to this.header's length

            int ParaDSLength = 45;
            // First the data is read behind a 16 byte header, with the sync domain name following the data.
            // If the block is too short for that, the data is read behind an 8 byte header.

            int byteOffsetInParaDS = consByteOffsetInParaDSForWICCVer25Values;
            int tmpLength = 0;
            int tmptextLength = 0;
            int domainOffsetForWICCVer25 = 61;
            int domainOffsetForBase = ParaDSLength + consByteOffsetInParaDSForWICCBaseVersion;

            bool fNoTypeLen = false;
            // The assignment in the condition records whether the first layout fits. The flag
            // stays true only if the name also fits at byte 61, which is 16 + 45.
            if (fNoTypeLen = byteOffsetInParaDS + ParaDSLength <= syncBlock.Length)
            {
                Array.Copy(syncBlock, byteOffsetInParaDS, this.data, 0, ParaDSLength);
                // Byte 44 of the data is the length of the sync domain name, and it decides how
                // many name bytes follow.
                tmpLength = (int)this.data[44];

                if (fNoTypeLen = domainOffsetForWICCVer25 + tmpLength <= syncBlock.Length)
                {
                    tmptextLength = tmpLength;
                    byte[] tmpDomainName = new byte[tmptextLength];
                    Array.Copy(syncBlock, domainOffsetForWICCVer25, tmpDomainName, 0, tmptextLength);
                    this.domainName = Encoding.ASCII.GetString(tmpDomainName);
                }
            }

            // This falls back to an 8-byte header with the name at byte 53, which is 8 + 45. The
            // lengths are not checked here, so a block too short for this layout makes Array.Copy
            // throw.
            if (!fNoTypeLen)
            {
                byteOffsetInParaDS = consByteOffsetInParaDSForWICCBaseVersion;
                Array.Copy(syncBlock, byteOffsetInParaDS, this.data, 0, ParaDSLength);
                tmpLength = (int)this.data[44];

                byte[] tmpDomainName = new byte[tmpLength];
                Array.Copy(syncBlock, domainOffsetForBase, tmpDomainName, 0, tmpLength);
                this.domainName = Encoding.ASCII.GetString(tmpDomainName);
            }
            #endregion
            this.ParaBlockType = 0x203;// 515
            // The name bytes and padding are added to the length through the SyncDomainName
            // setter below.
            this.ParaBlockLength = 3 * 16 + 1; // 16 header + 16 PTCPSubdomainID + 16 reserved Iterval + 1 Sync Domain Name Length
            this.ParaBlockVersion = 0x0102;
            this.SyncDomainName = this.domainName;

        }
        #endregion //NORTAVEL_Adapter_2070 -->2070_SP2

        /// <summary>
        /// Hex Equivalent bytes.
        /// </summary>
        public override byte[] ToByteArray
        {
            get
            {
                // The name is written as ASCII, so a non-ASCII character becomes a single '?'
                // byte.
                byte[] domainNameInBytes = Encoding.ASCII.GetBytes(this.domainName);
                List<byte> lstParamsAndValues = new List<byte>();
                lstParamsAndValues.AddRange(this.header);
                lstParamsAndValues.AddRange(this.data);
                lstParamsAndValues.AddRange(domainNameInBytes);
                // The output is padded with zeros to a multiple of 4 bytes after the name.
                // ParaBlockLength is not derived from this output and is only adjusted by the
                // SyncDomainName setter.
                int padCount4BytesAlignment =BufferManager.Alignment(lstParamsAndValues.Count,4);
                lstParamsAndValues.AddRange(new byte[padCount4BytesAlignment]);
                return lstParamsAndValues.ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the PTCP Subdomain id.
        /// </summary>
        public byte[] PTCPSubdomainID
        {
            get { return BufferManager.ReadBuffer(this.data, 0, 16); }
            set { BufferManager.WriteBuffer(this.data, 0, value); }
        }

        /// <summary>
        /// Gets or sets the reserved time interval begin.
        /// </summary>
        public uint ReservedIntervalBegin
        {
            get { return BufferManager.Read32(this.data, 16); }
            set { BufferManager.Write32(this.data, 16, value); }
        }

        /// <summary>
        /// Gets or sets the Reserved time interval end.
        /// </summary>
        public uint ReservedIntervalEnd
        {
            get { return BufferManager.Read32(this.data, 20); }
            set { BufferManager.Write32(this.data, 20, value); }
        }

        /// <summary>
        /// Gets or sets the phase locked loop window size.
        /// </summary>
        public uint PLLWindow
        {
            get { return BufferManager.Read32(this.data, 24); }
            set { BufferManager.Write32(this.data, 24, value); }
        }

        /// <summary>
        /// Gets or sets the sync send factor.
        /// </summary>
        /// <remarks>Deviation unit=31.25us.</remarks>
        public uint SyncSendFactor
        {
            get { return BufferManager.Read32(this.data, 28); }
            set { BufferManager.Write32(this.data, 28, value); }
        }

        /// <summary>
        /// Gets or sets the send clock factor.
        /// </summary>
        public int SendClockFactor
        {
            get { return BufferManager.Read16(this.data, 32); }
            set { BufferManager.Write16(this.data, 32, value); }
        }

        /// <summary>
        /// Gets or sets the PTCP timeout factor.
        /// </summary>
        public int PTCPTimeoutFactor
        {
            get { return BufferManager.Read16(this.data, 34); }
            set { BufferManager.Write16(this.data, 34, value); }
        }

        /// <summary>
        /// Gets or sets the PTCP takeover timeout factor.
        /// </summary>
        public int PTCPTakeoverTimeoutFactor
        {
            get { return BufferManager.Read16(this.data, 36); }
            set { BufferManager.Write16(this.data, 36, value); }
        }

        /// <summary>
        /// Gets or sets the PTCP startup time.
        /// </summary>
        public int PTCPMasterStartupTime
        {
            get { return BufferManager.Read16(this.data, 38); }
            set { BufferManager.Write16(this.data, 38, value);  }
        }

        /// <summary>
        /// Gets or sets the Sync Properties.
        /// </summary>
        public int SyncProperties
        {
            get { return BufferManager.Read16(this.data, 40); }
            set { BufferManager.Write16(this.data, 40, value); }
        }

        /// <summary>
        /// Gets or sets the sync role.
        /// </summary>
        public int SyncRole
        {
            // SyncRole is the low 2 bits of the same 16-bit word as SyncProperties. Writing
            // SyncProperties overwrites it.
            get { return BufferManager.ReadBitfieldBased16(this.data, 40, 0, 2); }
            set { BufferManager.WriteBitfieldBased16(this.data, 40, 0, 2, value); }
        }

        /// <summary>
        /// Gets or sets the sync id.
        /// </summary>
        public int SyncID
        {
            // SyncID is 5 bits starting at bit 8 of the SyncProperties word.
            get { return BufferManager.ReadBitfieldBased16(this.data, 40, 8, 5); }
            set { BufferManager.WriteBitfieldBased16(this.data, 40, 8, 5, value); }
        }

        /// <summary>
        /// Gets or sets the PTCP master priority 1.
        /// </summary>
        public int PTCPMasterPriority1
        {
            get { return BufferManager.Read8(this.data, 42); }
            set { BufferManager.Write8(this.data, 42, value); }
        }

        /// <summary>
        /// Gets or sets the PTCP Master priority 2.
        /// </summary>
        public int PTCPMasterPriority2
        {
            get { return BufferManager.Read8(this.data, 43); }
            set { BufferManager.Write8(this.data, 43, value); }
        }

        /// <summary>
        /// Gets or sets the Sync Domain Name Length.
        /// </summary>
        public int SyncDomainNameLength
        {
            get { return BufferManager.Read8(this.data, 44); }
            set { BufferManager.Write8(this.data, 44, value); }
        }

        /// <summary>
        /// Gets or sets the sync Domain Name.
        /// </summary>
        public string SyncDomainName
        {
            get
            {
                 return this.domainName;
            }

            set 
            {
                this.domainName = value; 
                // The length byte holds the character count, which matches the ASCII byte count
                // written by ToByteArray. Only the low 8 bits of a length over 255 are stored.
                this.SyncDomainNameLength = this.domainName.Length;
                // fixed against round-trip.
                int baseLength = 3 * 16 + 1;
                int padcountAlignment = BufferManager.Alignment(baseLength + this.SyncDomainNameLength, 4);
                this.ParaBlockLength = baseLength + this.SyncDomainNameLength + padcountAlignment; 
            }
        }
    }
    #endregion

    #region DataCheck.

    /// <summary>
    /// A Helper class for the PD_NC_DataCheck structure.
    /// </summary>
    internal class PDNCDataCheckStruct : ParameterDSStruct
    {
        /// <summary>
        /// The data lenght of its subblock.
        /// </summary>
        private byte[] data = new byte[12];
    
        /// <summary>
        /// Initializes a new instance of the <see cref="PDNCDataCheckStruct"/> class.
        /// Additional Infos about Offset, Length and Block Type. 
        /// </summary>
        public PDNCDataCheckStruct()
        {
            // The length becomes 4 + 12 = 16.
            this.ParaBlockType = 0x230;// 560;
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }

        /// <summary>
        /// Gets or Sets the integer Value regarding the Maintenance Required Drop Budget.
        /// </summary>
        public uint MaintenanceRequiredDropBudget
        {
            get
            {
                return BufferManager.Read32(this.data, 0); 
            }

            set
            {
                BufferManager.Write32(this.data, 0, value); 
            }
        }

        /// <summary>
        /// Gets or Sets the integer Value regarding the Maintenance Demanded Drop Budget.
        /// </summary>
        public uint MaintenanceDemandedDropBudget
        {
            get 
            { 
                return BufferManager.Read32(this.data, 4); 
            }

            set 
            { 
                BufferManager.Write32(this.data, 4, value); 
            }
        }

        /// <summary>
        /// Gets or Sets the integer value regarding Error Drop Budget.
        /// </summary>
        public uint ErrorDropBudget
        {
            get 
            { 
                return BufferManager.Read32(this.data, 8); 
            }

            set 
            { 
                BufferManager.Write32(this.data, 8, value); 
            }
        }
    }

    #endregion

    #region FSU Record

    /// <summary>
    /// A helper Class for the FSU Data DS.
    /// In the first Version, there are no indication about values.
    /// So, this class will only handle the Type and Version.
    /// </summary>
    internal class PDFSUDataAdjustStruct : ParameterDSStruct
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSUDataAdjustStruct"/> class.
        /// Additional Infos about Offset, Length and Block Type. 
        /// </summary>
        public PDFSUDataAdjustStruct()
        {
            // No data is added, so this record is only the 8-byte header with length 4.
            this.ParaBlockType = 0x0608;// 1544
            this.ParaBlockVersion = 0x100;
        }
    }


    /// <summary>
    /// A helper class to adjust the FSHello
    /// </summary>
    internal class FSHelloBlockStruct : ParameterDSStruct
    {
        #region Fields
        /// <summary>
        /// Holds FSHelloDataBlock.
        /// </summary>
        private byte[] data = new byte[16];
        #endregion Fields

        #region Constructor for FSHello block
        /// <summary>
        /// Initializes a new instance of the <see cref="FSHelloBlockStruct"/> class.
        /// </summary>
        public FSHelloBlockStruct()
        {
            // The ParameterDSStruct base constructor sets the length to 4. AddSubblock then adds
            // 16, giving 20.
            this.ParaBlockType = 1536;// 0x0600 
            this.ParaBlockVersion = 256;// 0x100
            this.AddSubblock(this.data);
        }
        #endregion Constructor for FSHello block

        /// <summary>
        /// Initializes a new instance of the <see cref="FSHelloBlockStruct"/> class.
        /// Set Data with passed parameter.
        /// </summary>
        /// <param name="dsBlock">dsBlock PN Param DS Fabric Adapter - FSHello</param>
        public FSHelloBlockStruct(byte[] dsBlock)
        {
            // The data is copied from behind an 8-byte header. Type and version are set to the
            // FSHello values, and the length is 4 + 16 = 20.
            this.ParaBlockType = 1536;// 0x0600 
            this.ParaBlockVersion = 256;// 0x100
            Array.Copy(dsBlock, 8, this.data, 0, 16);
            this.AddSubblock(this.data);
        }

        #region Properties for FSHelloBlock
        /// <summary>
        /// Gets or sets the FS hello mode.
        /// </summary>
        public uint FSHelloMode
        {
            get { return BufferManager.Read32(this.data, 0); }
            set { BufferManager.Write32(this.data, 0, value); }
        }

        /// <summary>
        /// Gets or sets the FS hello interval.
        /// </summary>
        public uint FSHelloInterval
        {
            get { return BufferManager.Read32(this.data, 4); }
            set { BufferManager.Write32(this.data, 4, value); }
        }

        /// <summary>
        /// Gets or sets the FS Hello Retry.
        /// </summary>
        public uint FSHelloRetry
        {
            get { return BufferManager.Read32(this.data, 8); }
            set { BufferManager.Write32(this.data, 8, value); }
        }

        /// <summary>
        /// Gets or sets the FS Hello Delay.
        /// </summary>
        public uint FSHelloDelay
        {
            get { return BufferManager.Read32(this.data, 12); }
            set { BufferManager.Write32(this.data, 12, value); }
        }
        #endregion Properties for FSHelloBlock
    }
    #endregion FSU Record

    #region Port FiberOptic related Records

    /// <summary>
    /// Port Fiber Optic Data Set.
    /// </summary>
    internal class PDPortFODataAdjustStruct : ParameterDSStruct
    {
        /// <summary>
        /// Holds the data to Port Fiber Optic Data Set.
        /// </summary>
        private byte[] data = new byte[8];

        /// <summary>
        /// Initializes a new instance of the <see cref="PDPortFODataAdjustStruct"/> class.
        /// Additional Infos about Offset, Length and Block Type. 
        /// </summary>
        public PDPortFODataAdjustStruct()
        {
            // The length becomes 4 + 8 = 12.
            this.ParaBlockType = 0x0222;// 546;
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }

        /// <summary>
        /// Gets or sets the FiberOptic Type.
        /// More detail about the function definition please refer to the 
        /// Record Data Fiber optic Port DS, BelInfo, at gmodel. 
        /// </summary>
        public uint FiberOpticType
        {
            get { return BufferManager.Read32(this.data, 0);  }
            set { BufferManager.Write32(this.data, 0, value); }
        }

        /// <summary>
        /// Gets or sets the FiberOpticCableType.
        /// More detail about the function definition please refer to the 
        /// Record Data Fiber optic Port DS, BelInfo, at gmodel. 
        /// </summary>
        public uint FiberOpticCableType
        {
            get { return BufferManager.Read32(this.data, 4); }
            set { BufferManager.Write32(this.data, 4, value); }
        }
    }
        
    /// <summary>
    /// Port Fiber Optic Data Check Parameter DS.
    /// </summary>
    internal class PDPortFODataCheckStruct : ParameterDSStruct
    {
        /// <summary>
        /// Defines its stored Data for the Port Fibre Optics.
        /// </summary>
        private byte[] data = new byte[12]; 

        /// <summary>
        /// Initializes a new instance of the <see cref="PDPortFODataCheckStruct"/> class.
        /// </summary>
        public PDPortFODataCheckStruct()
        {
            this.ParaBlockType = 0x0223;// 547;
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }
        
        /// <summary>
        /// Gets or sets the Maintainence Required Power Budget.
        /// </summary>
        public uint MaintenanceRequiredPowerBudget
        {
            get { return BufferManager.Read32(this.data, 0);  }
            set { BufferManager.Write32(this.data, 0, value); }
        }

        /// <summary>
        /// Gets or sets the Maintainance Demanded Power Budget.
        /// </summary>
        public uint MaintenanceDemandedPowerBudget
        {
            get { return BufferManager.Read32(this.data, 4); }
            set { BufferManager.Write32(this.data, 4, value); }
        }

        /// <summary>
        /// Gets or sets the Error Power Budget.
        /// </summary>
        public uint ErrorPowerBudget
        {
            get { return BufferManager.Read32(this.data, 8); }
            set { BufferManager.Write32(this.data, 8, value); }
        }
    }

    /// <summary>
    /// Implements the PD Port SFP Data Check Class.
    /// </summary>
    internal class PDPortSFPDataCheckStruct : ParameterDSStruct
    {
        /// <summary>
        /// Holds the details and its associated value.
        /// </summary>
        private byte[] data = new byte[8];

        /// <summary>
        /// Initializes a new instance of the <see cref="PDPortSFPDataCheckStruct"/> class.
        /// </summary>
        public PDPortSFPDataCheckStruct()
        {
            this.ParaBlockType = 0x022E;// 0x22E = 558
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }

        /// <summary>
        /// Gets or sets the maintainence demanded administrative status.
        /// </summary>
        public uint MaintenanceDemandedAdminStatus
        {
            get { return BufferManager.Read32(this.data, 0); }
            set { BufferManager.Write32(this.data, 0, value); }
        }

        /// <summary>
        /// Gets or sets the Error Admin status.
        /// </summary>
        public uint ErrorAdminStatus
        {
            get { return BufferManager.Read32(this.data, 4); }
            set { BufferManager.Write32(this.data, 4, value); }
        }
    }
    #endregion

    #region Check and Adjust Port Properties

    /// <summary>
    /// The Helper Class to handle TLV Param SubBlock.
    /// Additional Defining of Version and visibility level.
    /// </summary>
    internal class TLVParamSubBlockStruct : ParameterDSStruct
    {     
        #region data definition
        /// <summary>
        /// Holds the data about the parameter sub block.
        /// </summary>
        private byte[] data = new byte[4];
        #endregion data definition

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TLVParamSubBlockStruct"/> class.
        /// </summary>
        /// <remarks>
        /// Base class constructor function will be invoked before the current branch,
        /// in which the param block length will be initialized.
        /// </remarks>
        public TLVParamSubBlockStruct()
        {
            // There is no block type here, so callers must set ParaBlockType. The length becomes 4
            // + 4 = 8.
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }
        #endregion

        /// <summary>
        /// Gets or Sets the Slot Number for the TLV Parameter.
        /// </summary>
        public int TLVParamSlotNumber
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        /// <summary>
        /// Gets or Sets the SubSlot Number for the TLV Parameter.
        /// </summary>
        public int TLVParamSubSlotNumber
        {
            get { return BufferManager.Read16(this.data, 2); }
            set { BufferManager.Write16(this.data, 2, value); }
        }
    }

    #region Check Line Delay

    /// <summary>
    /// Helper class to Check the line delay.
    /// </summary>
    internal class CheckLineDelaySubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Variables

        /// <summary>
        /// Holds the Data Sub-Block
        /// </summary>
        private byte[] data = new byte[6]; 

        #endregion

        #region Constructor of CheckLineDelaySubBlock

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckLineDelaySubBlockStruct"/> class.
        /// Standard Constructor.
        /// </summary>
        public CheckLineDelaySubBlockStruct()
        {
            // The length becomes 2 + 6 = 8. LineDelay starts at byte 2 of the data, so it is not
            // 4-byte aligned within the data.
            this.ParaBlockType = 0x020B;// 523,
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }
        #endregion

        #region Properties of CheckLineDelaySubBlock

        /// <summary>
        /// Gets or sets the Padding.
        /// </summary>
        public int Padding
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        /// <summary>
        /// Gets or sets the Line Delay.
        /// </summary>
        public uint LineDelay
        {
            get { return BufferManager.Read32(this.data, 2); }
            set { BufferManager.Write32(this.data, 2, value); }
        }
        #endregion
    }

    /// <summary>
    /// Helper class to Check the Peers.
    /// </summary>
    internal class CheckPeersSubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Variables

        /// <summary>
        /// Holds the data 
        /// </summary>
        private byte[] data = new byte[1]; 

        #endregion

        #region Constructor of CheckPeersSubBlock

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckPeersSubBlockStruct"/> class.
        /// </summary>
        public CheckPeersSubBlockStruct()
        {
            // The length becomes 2 + 1 = 3, and no padding is added.
            this.ParaBlockType = 0x20A;// 522;
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }
        #endregion

        #region Properties of CheckPeersSubBlock

        /// <summary>
        /// Gets or sets the number of peer ports.
        /// </summary>
        public int NumberOfPeerPorts
        {
            get { return BufferManager.Read8(this.data, 0); }
            set { BufferManager.Write8(this.data, 0, value); }
        }

        #endregion
    }
    #endregion

    #region CheckMAUType

    /// <summary>
    /// Helper class for handling the MAU Check Type Information.
    /// </summary>
    internal class CheckMAUTypeSubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Variable

        /// <summary>
        /// Holds the data for the SubBlock.
        /// </summary>
        private byte[] data = new byte[2];

        #endregion

        #region Constructor of CheckMAUTypeSubBlock

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckMAUTypeSubBlockStruct"/> class.
        /// </summary>
        public CheckMAUTypeSubBlockStruct()
        {
            // No block type is set here, so callers must assign ParaBlockType before serialising.
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }

        #endregion

        #region Properties CheckMAUTypeSubBlock

        /// <summary>
        /// Gets or sets the MAU type.
        /// </summary>
        public int MAUType
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        #endregion
    }

    #endregion

    #region LLDPAdjustSyncDifference

    /// <summary>
    /// Helper class for handling the Check Sync Difference.
    /// </summary>
    internal class CheckSyncDifferenceSubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Variable of Check Sync Sub-Block

        /// <summary>
        /// Hold the data field.
        /// </summary>
        private byte[] data = new byte[2]; 

        #endregion

        #region Constructor of Check Sync Difference Sub-Block

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckSyncDifferenceSubBlockStruct"/> class.
        /// </summary>
        public CheckSyncDifferenceSubBlockStruct()
        {
            this.ParaBlockType = 0x21E;// 542;
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }
        #endregion

        #region Methods of Check Sync Difference Sub-Block
        
        /// <summary>
        /// Sets the cable delay flag.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetCableDelay(int value)
        {
            // Bit 0 of byte 1, in the second byte of the 2-byte data.
            BufferManager.WriteBit(this.data, 1, 0, value);
        }

        /// <summary>
        /// Sets the Sync Master flag.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetSyncMaster(int value)
        {
            // Bit 1 of byte 1. Setting this does not touch the cable delay bit.
            BufferManager.WriteBit(this.data, 1, 1, value);
        }
        #endregion
    }

    #endregion

    #region AdjustMAUType

    /// <summary>
    /// Helper Class to hanlde the MAU Type Form LLDP.
    /// </summary>
    internal class AdjustMAUTypeSubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Variable

        /// <summary>
        /// Holds the data.
        /// </summary>
        private byte[] data = new byte[6]; 

        #endregion

        #region Constructor of AdjustMAUTypeSubBlockStruct

        /// <summary>
        /// Initializes a new instance of the <see cref="AdjustMAUTypeSubBlockStruct"/> class.
        /// </summary>
        public AdjustMAUTypeSubBlockStruct()
        {
            // No block type is set here either. The length is 2 + 6 = 8.
            this.ParaBlockVersion = 0x100;
            this.AddSubblock(this.data);
        }
        #endregion

        #region Properties of AdjustMAUTypeSubBlockStruct

        /// <summary>
        /// Gets or sets the Padding.
        /// </summary>
        public int Padding
        {
            get { return BufferManager.Read16(this.data, 0); }
            set { BufferManager.Write16(this.data, 0, value); }
        }

        /// <summary>
        /// Gets or sets the MAU Type.
        /// </summary>
        public int MAUType
        {
            get { return BufferManager.Read16(this.data, 2); }
            set { BufferManager.Write16(this.data, 2, value); }
        }

        /// <summary>
        /// Gets or sets the adjust properties.
        /// </summary>
        public int AdjustProperties
        {
            get { return BufferManager.Read16(this.data, 4); }
            set { BufferManager.Write16(this.data, 4, value); }
        } 
        #endregion
    } 
    #endregion Adjust MAU Type
    #endregion
    #endregion
}
