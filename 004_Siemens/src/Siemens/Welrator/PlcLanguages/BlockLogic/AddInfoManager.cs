namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Globalization;
    using System.Xml;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Toolbox.Tracing;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Services;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.DevTools;
    using Siemens.Welrator.PlcLanguages.Modifieable.DOLExternal.Assistant;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Iterators;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
    using Siemens.Welrator.PlcLanguages.TisServer;
    using Siemens.Welrator.PlcLanguages.Tools;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Interfaces;
    #endregion

    /// <summary>
    /// Implements the administration of call, interface and DB lists.
    /// </summary>
    public sealed class AddInfoManager : BaseAddInfoManager, IAddInfoManagerInternal, IAddInfoManager
    {
        /// <summary>
        /// XML element name of the CalleeList entry Callee.
        /// </summary>
        private const string c_XmlElement_Callee = "Callee";

        /// <summary>
        /// XML element name of the CalleeList entry Type.
        /// </summary>
        private const string c_XmlElement_Type = "Type";

        /// <summary>
        /// XML element name of the CalleeList entry Number.
        /// </summary>
        private const string c_XmlElement_Number = "Number";

        /// <summary>
        /// XML element name of the CalleeList entry TimeStamp.
        /// </summary>
        private const string c_XmlElement_Signature = "TimeStamp";

        /// <summary>
        /// Holds the <see cref="ITisClassicServer"/> to create endian buffers.
        /// </summary>
        private readonly ITisClassicServer m_TisClassicServer;

        /// <summary>
        /// Administration of call, interface and DB lists.
        /// </summary>
        private CalleeListImpl m_CalleeList;

        /// <summary>
        /// The plus block.
        /// </summary>
        private readonly IBlockBase m_PlusBlock;

        private readonly IMethodService m_MethodService;

        /// <summary>
        /// Gets or sets the list of the <see cref="CalleeListEntry"/>.
        /// </summary>
        public IList<CalleeListEntry> CalleeList
        {
            get { return this.m_CalleeList.CalleeEntriesList; }
            set { this.m_CalleeList.CalleeEntriesList = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInfoManager"/> class.
        /// </summary>
        /// <param name="plusBlock">The plus block.</param>
        /// <param name="methodService">The method service.</param>
        /// <exception cref="System.ArgumentNullException">plusBlock</exception>
        public AddInfoManager(IBlockBase plusBlock, IMethodService methodService = null)
        {
            if (plusBlock == null)
            {
                throw new ArgumentNullException("plusBlock");
            }

            this.m_PlusBlock = plusBlock;

            // The TIS server is loaded once and shared with the callee list for all endian
            // buffers.
            this.m_TisClassicServer = plusBlock.DlcLocater().LoadDlc<ITisClassicServer>("Siemens.Simatic.PlcLanguages.TisServer");
            this.m_MethodService = methodService ?? new MethodService();

            // The original methodService argument is passed, which may be null, while
            // m_MethodService holds a default.
            this.m_CalleeList = new CalleeListImpl(this.m_PlusBlock, this.m_TisClassicServer, FindBlockByAddress, GetBlockType, GenerateException, methodService);

            // Only code blocks carry local data lengths; other blocks keep the base defaults.
            if (this.m_PlusBlock is ICodeBlock)
            {
                this.InitLStackFromCodeBlock();
            }
        }

        /// <summary>
        /// Creates the binary calleeList.
        /// </summary>
        /// <returns>Callee list binary.</returns>
        public byte[] CreateBinaryCalleeList()
        {
            return this.m_CalleeList.CreateBinaryCalleeList();
        }

        /// <summary>
        /// Initializes the LStack from the code block.
        /// </summary>
        /// <exception cref="BaseAddInfoManager.AddInfoExeption">Block was not set</exception>
        public void InitLStackFromCodeBlock()
        {
            if (this.m_PlusBlock == null)
            {
                throw new AddInfoExeption("Block was not set");
            }

            this.LocalClassicLength = ((ICodeBlock)this.m_PlusBlock).LocalClassicDataLength;
            this.LocalTypeSafeLength = ((ICodeBlock)this.m_PlusBlock).LocalTypesafeDataLength;
        }

        /// <summary>
        /// Output XML element
        /// <code>InterfaceSignature</code>
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        public void GetSignatureXML(XmlWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            uint typeSafeLocalDataLength = this.LocalTypeSafeLength;
            uint classicLocalDataLength = this.LocalClassicLength;

            // A zero length writes a commented template instead of an element, so a later import
            // keeps the interface default.
            if (classicLocalDataLength != 0)
            {
                xmlWriter.WriteStartElement("TotalClassicLStack");
                xmlWriter.WriteValue((long)classicLocalDataLength);
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteComment("Total classic lstack size in bytes in the node below. Overrides size from interface if present. Remove comments around the node.");
                xmlWriter.WriteComment(" <TotalClassicLStack>1</TotalClassicLStack>");
            }

            if (typeSafeLocalDataLength != 0)
            {
                xmlWriter.WriteStartElement("TotalTypesafeLStack");
                xmlWriter.WriteValue((long)typeSafeLocalDataLength);
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteComment("Total typesafe lstack size in bytes in the node below.Overrides size from interface if present. Remove comments around the node.");
                xmlWriter.WriteComment(" <TotalTypesafeLStack>1</TotalTypesafeLStack>");
            }

            xmlWriter.WriteStartElement("MethodCount");
            xmlWriter.WriteValue((int)this.NumberOfMethods);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LocalBit");
            xmlWriter.WriteValue(this.LocalBitCount.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LocalSlot8");
            xmlWriter.WriteValue(this.LocalSlot8Count.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LocalSlot16");
            xmlWriter.WriteValue(this.LocalSlot16Count.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LocalSlot32");
            xmlWriter.WriteValue(this.LocalSlot32Count.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LocalSlot64");
            xmlWriter.WriteValue(this.LocalSlot64Count.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LocalReal");
            xmlWriter.WriteValue(this.LocalSlotRealCount.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LocalPointer");
            xmlWriter.WriteValue(this.LocalNativePointerCount.ToString());
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Each callee is written as attributes; the signature is converted from PLC time to a UTC
        /// timestamp.
        /// </summary>
        internal void GetCalleeListXML(XmlWriter xmlWriter)
        {
            foreach (CalleeListEntry calleeListEntry in this.CalleeList)
            {
                xmlWriter.WriteStartElement(c_XmlElement_Callee);
                xmlWriter.WriteAttributeString(c_XmlElement_Type, calleeListEntry.BlockType.ToString());
                xmlWriter.WriteAttributeString(c_XmlElement_Number, calleeListEntry.BlockNumber.ToString());
                xmlWriter.WriteAttributeString(c_XmlElement_Signature, XmlConvert.ToString(DateTimeExtensions.ConvertPLCToESTime(calleeListEntry.Signature), XmlDateTimeSerializationMode.Utc));

                xmlWriter.WriteEndElement();
            }
        }

        internal byte[] GetCalleeListEntryBinary(CalleeListEntry entry)
        {
            // Big-endian buffer, matching the byte order TryDisassembleCalleeList reads.
            ITisEndianBuffer tisEndianBuffer = this.m_TisClassicServer.CreateEndianBuffer(false, 32, 32);

            CreateBinaryBasicSignature(tisEndianBuffer, GetBlockType(entry.BlockType, entry.IsCallerOwned), entry.BlockNumber, entry.Signature, true);

            return tisEndianBuffer.Buffer;
        }

        internal bool DisassembleCalleeList(byte[] calleeBinary)
        {
            IList<CalleeListEntry> callees;
            if (!TryDisassembleCalleeList(calleeBinary, out callees))
            {
                return false;
            }

            this.CalleeList = callees;

            return true;
        }

        /// <summary>
        /// Disassembles the callee list.
        /// </summary>
        /// <param name="plusCodeBlock">The PLUS block.</param>
        /// <exception cref="System.InvalidOperationException">calleeListBinary is null of + plusCodeBlock.Name</exception>
        /// <exception cref="BlockLogicException"></exception>
        /// <returns>Callee list.</returns>
        public static IList<CalleeListEntry> DisassembleCalleeList(IPlusCodeBlock plusCodeBlock)
        {
            // A binary that is not a plus code block binary yields null here and the
            // InvalidOperationException below.
            byte[] calleeListBinary = (plusCodeBlock.LoadableBinary as IPlusLoadableCodeBlockBinary)?.CalleeList;

            if (calleeListBinary == null)
                throw new System.InvalidOperationException("calleeListBinary is null of " + plusCodeBlock.Name);

            IList<CalleeListEntry> callees;
            if (!TryDisassembleCalleeList(calleeListBinary, out callees))
                throw new BlockLogicException("Disassembling of callee list did not work " + plusCodeBlock.Name);

            return callees;
        }

        /// <summary>
        /// Disassemble calleeList binary.
        /// </summary>
        /// <param name="calleeBinary">The callee list binary.</param>
        /// <param name="calleeList">The callees in a generic list.</param>
        /// <returns>Is <see langword="true"/> on success, otherwise <see langword="false"/>.</returns>
        /// <exception cref="System.ArgumentNullException">calleeBinary</exception>
        public static bool TryDisassembleCalleeList(byte[] calleeBinary, out IList<CalleeListEntry> calleeList)
        {
            if (calleeBinary == null)
            {
                throw new ArgumentNullException("calleeBinary");
            }

            calleeList = new List<CalleeListEntry>();
            // An empty array is a valid, empty callee list, not an error.
            if (calleeBinary.Length == 0)
            {
                return true;
            }

            // The first four bytes hold the byte length of the entry area as a big-endian uint;
            // entries start at offset 4.
            uint calleeLength = (uint)calleeBinary[0] << 24 | (uint)calleeBinary[1] << 16 | (uint)calleeBinary[2] << 8 | calleeBinary[3];

            // A zero length prefix means an empty list and succeeds without checking the rest of
            // the array.
            if (calleeLength == 0)
            {
                return true;
            }

            // one callee entry has 12 byte
            uint countEntries = calleeLength / 12;
            int readIndex = 4;

            for (int i = 0; i < countEntries; i++)
            {
                CalleeListEntry calleeListEntry = new CalleeListEntry();
                // type
                bool isCallerOwned;
                calleeListEntry.BlockType = GetBlockType(calleeBinary[readIndex], out isCallerOwned);
                calleeListEntry.IsCallerOwned = isCallerOwned;

                //number
                calleeListEntry.BlockNumber = (ushort)((calleeBinary[readIndex + 2] << 8) | calleeBinary[readIndex + 3]);

                // signature
                calleeListEntry.Signature = ((ulong)calleeBinary[readIndex + 4] << 56)
                                               | ((ulong)calleeBinary[readIndex + 5] << 48)
                                               | ((ulong)calleeBinary[readIndex + 6] << 40)
                                               | ((ulong)calleeBinary[readIndex + 7] << 32)
                                               | ((ulong)calleeBinary[readIndex + 8] << 24)
                                               | ((ulong)calleeBinary[readIndex + 9] << 16)
                                               | ((ulong)calleeBinary[readIndex + 10] << 8)
                                               | calleeBinary[readIndex + 11];
                // Index is the position in the binary; UpdateEntry relies on it to find the
                // entry's offset.
                calleeListEntry.Index = i;
                calleeList.Add(calleeListEntry);

                readIndex = readIndex + 12;
            }

            // The entries must end exactly at the end of the array; trailing bytes, or a length
            // not a multiple of 12, leave readIndex short and the whole list is discarded.
            // Example: length 24 needs a 28-byte array.
            if (readIndex != calleeBinary.Length)
            {
                // error
                calleeList = new List<CalleeListEntry>();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Try Assemble calleeList binary of given entries.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="calleeListEntries">The callee list entries.</param>
        /// <param name="calleeBinary">The callee list binary.</param>
        /// <returns>Is<see langword="true"/> on success, otherwise <see langword="false"/>.</returns>
        internal static bool TryAssembleCalleeList(IWorkingContext workingContext, IEnumerable<CalleeListEntry> calleeListEntries, out byte[] calleeBinary)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            if (calleeListEntries == null)
            {
                throw new ArgumentNullException("calleeListEntries");
            }

            IWorkingContextDlcFacade dlcFacade = WorkingContextExtensionFacade.Instance;
            ITisClassicServer tisClassicServer = dlcFacade.LoadDlc<ITisClassicServer>(workingContext, "Siemens.Simatic.PlcLanguages.TisServer");

            calleeBinary = CalleeListImpl.AssembleCalleeListBinary(tisClassicServer, GetBlockType, calleeListEntries);

            return calleeBinary != null;
        }

        /// <summary>
        /// Gets the CalleeListSignature with the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public ulong GetCalleeListSignature(int index)
        {
            return this.CalleeList[index].Signature;
        }

        /// <summary>
        /// Output binary Create interface.
        /// </summary>
        /// <returns>Returns binary.</returns>
        public byte[] CreateBinarySignature()
        {
            // The block's own signature is written without type and number, so the basic signature
            // here is only the 8-byte value.
            ulong signature = CalleeListImpl.GetMemorySignatureService(this.m_PlusBlock.CoreObject).CallerSignature.SignatureValue;

            ITisEndianBuffer tisEndianBuffer = this.m_TisClassicServer.CreateEndianBuffer(false, 16 * 1024, 4 * 1024);

            tisEndianBuffer.WriteUInt32(this.SignatureLength);
            CreateBinaryBasicSignature(tisEndianBuffer, 0, 0, signature, false);
            tisEndianBuffer.WriteUInt16(this.FrameLength);                  // word( 2 byte) block frame length
            tisEndianBuffer.WriteUInt16(this.NumberOfMethods);                // word( 2 byte) Number of methods/virtual functions in the block data.
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlotBitCount);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlot8Count);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlot16Count);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlot32Count);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlot64Count);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlotRealCount);
            tisEndianBuffer.WriteUInt16(this.NativeBlockPointerCount);

            ulong typeSafeLocalDataLength = this.LocalTypeSafeLength;
            // The typesafe length is rounded up to a multiple of 8 before writing, e.g. 13 becomes
            // 16; the padded value is also stored on the loadable binary below.
            if ((typeSafeLocalDataLength % 8) != 0)
                typeSafeLocalDataLength += 8 - (typeSafeLocalDataLength % 8); // pad to 8 byte alignment
            // The cast to ushort truncates lengths above 65535 bytes.
            tisEndianBuffer.WriteUInt16((ushort)typeSafeLocalDataLength); // word( 2 byte) lstack size PADDED in bytes (needed for allocating the LStack)
            tisEndianBuffer.WriteUInt16(this.LocalBitCount);            // word( 2 byte) number of LStack Bits
            tisEndianBuffer.WriteUInt16(this.LocalSlot8Count);            // word( 2 byte) number of lstack slots of 8 bit width
            tisEndianBuffer.WriteUInt16(this.LocalSlot16Count);            // word( 2 byte) number of lstack slots of 16 bit width
            tisEndianBuffer.WriteUInt16(this.LocalSlot32Count);            // word( 2 byte) number of lstack slots of 32 bit width
            tisEndianBuffer.WriteUInt16(this.LocalSlot64Count);            // word( 2 byte) number of lstack slots of 64 bit width
            tisEndianBuffer.WriteUInt16(this.LocalSlotRealCount);            // word( 2 byte) number of lstack slots of LongReal width
            tisEndianBuffer.WriteUInt16(this.LocalNativePointerCount);            // word( 2 byte) number of lstack slots of Pointer width
            ulong classicLocalDataLength = this.LocalClassicLength;
            // The classic length is rounded up to an even byte count, e.g. 7 becomes 8.
            if ((classicLocalDataLength % 2) != 0)
                ++classicLocalDataLength; // bump to word alignment
            tisEndianBuffer.WriteUInt16((ushort)classicLocalDataLength);            // word( 2 byte) length of classic local data (PADDED in bytes)

            // The padded lengths are written back to the loadable binary, so calling this method
            // changes block state, not only returns bytes; the cast of LoadableBinary depends on
            // the target context.
            if (string.Compare(this.m_PlusBlock.TargetContext, "PlusCode", true, CultureInfo.InvariantCulture) == 0)
            {
                IPlusLoadableCodeBlockBinary plusLoadableCodeBlockBinary =
                    (IPlusLoadableCodeBlockBinary)this.m_PlusBlock.LoadableBinary;
                plusLoadableCodeBlockBinary.LocalClassicDataLength = (int)classicLocalDataLength;
                plusLoadableCodeBlockBinary.LocalNenaDataLength = (int)typeSafeLocalDataLength;
            }
            else
            {
                ((IClassicLoadableBinary)this.m_PlusBlock.LoadableBinary).LocalClassicDataLength = (int)classicLocalDataLength;
            }
            return tisEndianBuffer.Buffer;
        }

        public byte[] CombineBinarySignature(byte[] localNativeBinary, bool doGenerateEnhancedOwnSignature)
        {
            // The interface is read first because SignatureLength, FrameLength and the slot counts
            // written below may be set there.
            this.InitializeSignatureFromInterface(doGenerateEnhancedOwnSignature);
            ITisEndianBuffer tisEndianBuffer = this.m_TisClassicServer.CreateEndianBuffer(false, 16 * 1024, 4 * 1024);

            tisEndianBuffer.WriteUInt32(this.SignatureLength);
            ulong signature = CalleeListImpl.GetMemorySignatureService(this.m_PlusBlock.CoreObject).CallerSignature.SignatureValue;
            CreateBinaryBasicSignature(tisEndianBuffer, 0, 0, signature, false);
            tisEndianBuffer.WriteUInt16(this.FrameLength);                  // word( 2 byte) block frame length
            tisEndianBuffer.WriteUInt16(this.NumberOfMethods);                // word( 2 byte) Number of methods/virtual functions in the block data.
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlotBitCount);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlot8Count);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlot16Count);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlot32Count);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlot64Count);
            tisEndianBuffer.WriteUInt16(this.NativeBlockSlotRealCount);
            tisEndianBuffer.WriteUInt16(this.NativeBlockPointerCount);
            // Unlike CreateBinarySignature, lengths here are written unpadded and the local slot
            // counts are replaced by the caller-provided native slot description.
            tisEndianBuffer.WriteUInt16((ushort)this.LocalTypeSafeLength);  // word( 2 byte) lstack size in bytes (needed for allocating the LStack)
            tisEndianBuffer.WriteByteArray(localNativeBinary);              // byte[] Description of native blocks' data slot in data area.
            tisEndianBuffer.WriteUInt16((ushort)this.LocalClassicLength);   // word( 2 byte) length of classic local data in bytes (needed for allocating the LStack)

            // The four extra words are written only in the enhanced form, which matches the larger
            // SignatureLength set in InitializeSignatureFromInterface.
            if (doGenerateEnhancedOwnSignature)
            {
                tisEndianBuffer.WriteUInt16(this.ClassicInstanceSize); // word(2 bytes) classic instance area size
                tisEndianBuffer.WriteUInt16(this.ReturnedPointerCount); // word(2 bytes) Returned pointer count for frame communication
                tisEndianBuffer.WriteUInt16(this.Real32SlotCount); // word(2 bytes) Real32 slot count for frame communication
                tisEndianBuffer.WriteUInt16(this.Real64SlotCount); // word( 2 byte) Real64 slot count for frame communication
            }

            return tisEndianBuffer.Buffer;
        }

        internal void InitializeSignatureFromBinary(byte[] signatureBinary)
        {
            ITisEndianBuffer tisEndianBuffer = this.m_TisClassicServer.CreateEndianBuffer(false, 16 * 1024, 4 * 1024);

            // The read order must match the write order of CreateBinarySignature exactly; the
            // block signature is read and discarded.
            tisEndianBuffer.Buffer = signatureBinary;
            // Reading assumes the array is at least as long as all fields below; no length check
            // is done.
            this.SignatureLength = tisEndianBuffer.ReadUInt32();                    // dword(4 byte) length of this interface portion (binary) datastream
            tisEndianBuffer.ReadUInt64();                                           // qword( 8 byte) signature of the block
            this.FrameLength = tisEndianBuffer.ReadUInt16();                        // word( 2 byte) block frame length
            this.NumberOfMethods = tisEndianBuffer.ReadUInt16();                    // word( 2 byte) Number of methods/virtual functions in the block data.
            this.NativeBlockSlotBitCount = tisEndianBuffer.ReadUInt16();            // word( 2 byte) number of bit outputs to be worked in the header
            this.NativeBlockSlot8Count = tisEndianBuffer.ReadUInt16();              // word( 2 byte) number of 8 bit value outputs to be worked in the header
            this.NativeBlockSlot16Count = tisEndianBuffer.ReadUInt16();             // word( 2 byte) number of 16 bit value outputs to be worked in the header
            this.NativeBlockSlot32Count = tisEndianBuffer.ReadUInt16();             // word( 2 byte) number of 32 bit value outputs to be worked in the header
            this.NativeBlockSlot64Count = tisEndianBuffer.ReadUInt16();              // word( 2 byte) number of 64 bit value outputs to be worked in the header
            this.NativeBlockSlotRealCount = tisEndianBuffer.ReadUInt16();             // word( 2 byte) number of REAL (float) value outputs to be worked in the header
            this.NativeBlockPointerCount = tisEndianBuffer.ReadUInt16();             // word( 2 byte) number of Pointer value outputs to be worked in the header
            this.LocalTypeSafeLength = tisEndianBuffer.ReadUInt16();                // word(2 bytes) lstack size in bytes (needed for allocating the LStack)
            this.LocalBitCount = tisEndianBuffer.ReadUInt16();                      // word( 2 byte) number of LStack Bits
            this.LocalSlot8Count = tisEndianBuffer.ReadUInt16();                    // word( 2 byte) number of lstack slots of 8 bit width
            this.LocalSlot16Count = tisEndianBuffer.ReadUInt16();                   // word( 2 byte) number of lstack slots of 16 bit width
            this.LocalSlot32Count = tisEndianBuffer.ReadUInt16();                   // word( 2 byte) number of lstack slots of 32 bit width
            this.LocalSlot64Count = tisEndianBuffer.ReadUInt16();                    // word( 2 byte) number of lstack slots of 64 bit width
            this.LocalSlotRealCount = tisEndianBuffer.ReadUInt16();                   // word( 2 byte) number of lstack slots of LongReal width
            this.LocalNativePointerCount = tisEndianBuffer.ReadUInt16();                   // word( 2 byte) number of lstack slots of Pointer width
            this.LocalClassicLength = tisEndianBuffer.ReadUInt16();                 // word(2 bytes) length of classic local data in bytes (needed for allocating the LStack)
        }

        /// <summary>
        /// Initializes all interface settings by XML reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="importFlags">XML import settings.</param>
        public void InitializeSignatureFromXML(XmlReader reader, ImportFlags importFlags)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // The reader must be positioned on the InterfaceSignature start element; the name
            // match ignores case.
            if (reader.Name.ToUpperInvariant() != "INTERFACESIGNATURE")
            {
                throw new AddInfoExeption("XML not correct");
            }

            // An empty element leaves every value unchanged, including the lengths, and skips the
            // interface step below.
            if (reader.IsEmptyElement)
            {
                return;
            }

            uint localStackUnpaddedSize = 0;

            // Initialize local stack size from the block interface
            IBLBlockInterface interfaceTemp = this.m_PlusBlock.BlockInterface;
            IBlockMemoryLayout layout = interfaceTemp.BlockMemoryLayout;

            // Without offsets or a local stack the default stays 0.
            if (layout.HasOffsets && layout.LocalStack != null)
            {
                localStackUnpaddedSize = (uint)layout.LocalStack.LocalStackUnpaddedSize.RoundUpByte();
            }

            // Default values, normally replaced with XML-Values
            if (this.m_PlusBlock.GetBlockAttribute(BlockAttribute.V1Interface))
            {
                // The unpadded size is in bits; dividing by 8 gives bytes. Example: 100 bits
                // rounded up to 104, then 13 bytes.
                this.LocalTypeSafeLength = (ushort)(localStackUnpaddedSize / 8u);
            }
            else
            {
                this.LocalClassicLength = (ushort)(localStackUnpaddedSize / 8u);
            }

            while (reader.Read())
            {
                reader.MoveToContent();

                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.Name.ToUpperInvariant() == "INTERFACESIGNATURE")
                    {
                        break;
                    }
                }
                else
                {
                    string tagName = reader.Name.ToUpperInvariant();
                    // The reader advances into the element's text so ReadContentAsLong reads the
                    // value.
                    reader.Read();

                    switch (tagName)
                    {
                        case "TOTALCLASSICLSTACK":
                            // A total overrides the interface default, while the ADDITIONAL tags
                            // add to whatever value is current, so their order in the XML matters.
                            this.LocalClassicLength = (ushort)reader.ReadContentAsLong();
                            break;

                        case "TOTALTYPESAFELSTACK":
                            this.LocalTypeSafeLength = (ushort)reader.ReadContentAsLong();
                            break;

                        case "ADDITIONALCLASSICLSTACK":
                            // The sum wraps when cast to ushort if it passes 65535.
                            this.LocalClassicLength = (ushort)(this.LocalClassicLength + reader.ReadContentAsLong());
                            break;

                        case "ADDITIONALTYPESAFELSTACK":
                            this.LocalTypeSafeLength = (ushort)(this.LocalTypeSafeLength + reader.ReadContentAsLong());
                            break;

                        case "METHODCOUNT":
                            this.NumberOfMethods = (ushort)reader.ReadContentAsLong();
                            break;
                        case "CALLBIT":
                            this.NativeBlockSlotBitCount = (ushort)reader.ReadContentAsLong();
                            break;
                        case "CALLSLOT8":
                            this.NativeBlockSlot8Count = (ushort)reader.ReadContentAsLong();
                            break;
                        case "CALLSLOT16":
                            this.NativeBlockSlot16Count = (ushort)reader.ReadContentAsLong();
                            break;
                        case "CALLSLOT32":
                            this.NativeBlockSlot32Count = (ushort)reader.ReadContentAsLong();
                            break;
                        case "CALLSLOT64":
                            this.NativeBlockSlot64Count = (ushort)reader.ReadContentAsLong();
                            break;
                        case "CALLREAL":
                            this.NativeBlockSlotRealCount = (ushort)reader.ReadContentAsLong();
                            break;
                        case "CALLPOINTER":
                            this.NativeBlockPointerCount = (ushort)reader.ReadContentAsLong();
                            break;
                        case "LOCALBIT":
                            this.LocalBitCount = (ushort)reader.ReadContentAsLong();
                            break;
                        case "LOCALSLOT8":
                            this.LocalSlot8Count = (ushort)reader.ReadContentAsLong();
                            break;
                        case "LOCALSLOT16":
                            this.LocalSlot16Count = (ushort)reader.ReadContentAsLong();
                            break;
                        case "LOCALSLOT32":
                            this.LocalSlot32Count = (ushort)reader.ReadContentAsLong();
                            break;
                        case "LOCALSLOT64":
                            this.LocalSlot64Count = (ushort)reader.ReadContentAsLong();
                            break;
                        case "LOCALREAL":
                            this.LocalSlotRealCount = (ushort)reader.ReadContentAsLong();
                            break;
                        case "LOCALPOINTER":
                            this.LocalNativePointerCount = (ushort)reader.ReadContentAsLong();
                            break;
                        // Any unknown element aborts the import rather than being ignored.
                        default:
                            throw new AddInfoExeption("Node not handled:" + tagName);
                    }
                }
            }

            IMemberView memberViewBuilder = MemberViewUtils.CreateMemberStructuralView(this.m_PlusBlock.CoreObject, ViewElements.MemberView);

            // check if interface offsets exist
            if (memberViewBuilder.HasOffsets)
            {
                this.InitializeSignatureFromInterface(false);
            }
            else if (importFlags.HasFlag(ImportFlags.ExecuteCheck) == true)
            {
                throw new AddInfoExeption("Interface offsets are not valid.");
            }

            ((ICodeBlock)this.m_PlusBlock).LocalClassicDataLength = this.LocalClassicLength;
            ((ICodeBlock)this.m_PlusBlock).LocalTypesafeDataLength = this.LocalTypeSafeLength;
        }

        /// <summary>
        /// Initializes the caleeList from XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void InitializeCaleeListFromXML(XmlReader reader)
        {
            this.m_CalleeList.InitializeCaleeListFromXML(reader, this.m_PlusBlock.PLC);
        }

        /// <summary>
        /// Adds the callee of IIdent.
        /// </summary>
        /// <param name="callee">The callee.</param>
        /// <exception cref="ArgumentNullException">callee</exception>
        public void AddCalleeListEntry(IBlockInterfaceInfo callee)
        {
            if (callee == null)
            {
                throw new ArgumentNullException("callee");
            }

            this.m_CalleeList.AddCalleeListEntry(callee);
        }

        /// <summary>
        /// Adds the callee to callee list.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="isCallerOwned">Caller owned slot.</param>
        /// <returns>Index in callee list or -1.</returns>
        public int AddCalleeListEntry(TypeClass blockType, ushort blockNumber, ulong signature, bool isCallerOwned = false)
        {
            return this.m_CalleeList.AddCalleeListEntry(blockType, blockNumber, -1, signature, isCallerOwned);
        }

        /// <summary>
        /// Initializes the callee list from ident manager.
        /// </summary>
        public void InitializeCalleeListFromIdentManager()
        {
            this.m_CalleeList.InitializeCalleeListFromIdentManager();
        }

        /// <summary>
        /// Adds the callee to callee list.
        /// </summary>
        /// <returns>Index in callee list or -1.</returns>
        public int AddOwnCalleeListEntry()
        {
            if (this.m_PlusBlock == null)
            {
                return -1;
            }

            // The block's own entry is marked caller owned, which changes the type byte written.
            TypeClass typeClass = TypeSystemUtilities.BlockType2OperandType(this.m_PlusBlock.Blocktype, false);
            ulong signature = CalleeListImpl.GetMemorySignatureService(this.m_PlusBlock.CoreObject).CallerSignature.SignatureValue;
            return this.AddCalleeListEntry(typeClass, (ushort)this.m_PlusBlock.Number, signature, true);
        }

        /// <summary>
        /// Add callee to callee List. Used for instance DB method calls where no interface DB is referencered.
        /// </summary>
        /// <param name="operandType">Type of the operand</param>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="classNumber">class number</param>
        /// <returns>Index in the DBList.</returns>
        public int AddCalleeListEntry(TypeClass operandType, ushort blockNumber, int classNumber)
        {
            return this.m_CalleeList.AddCalleeListEntry(operandType, blockNumber, classNumber);
        }

        /// <summary>
        /// Gets the class signature index.
        /// </summary>
        /// <param name="mthBlock">The method block.</param>
        /// <returns>The index of the signature of the classes instance DB (callee list entry).</returns>
        public int GetClassSignatureIndex(IMTHBlock mthBlock)
        {
            return GetSignatureIndex(TypeClass.fbid_sig_DB, (ushort)mthBlock.GetParentClassBlockNumber());
        }

        /// <summary>
        /// Adds the callee to callee list.
        /// </summary>
        /// <param name="signatureIdent">The signature ident.</param>
        /// <returns>Index in the callee list.</returns>
        /// <exception cref="BaseAddInfoManager.AddInfoExeption">
        /// Blocktype not valid.
        /// or
        /// Blocknumber not valid.
        /// </exception>
        public int GetSignatureIndex(IIdent signatureIdent)
        {
            int blockNumber = -1;
            int classNumber = -1;
            IDBBlock dbBlock = signatureIdent as IDBBlock;
            IBlockInterfaceInfo calleeIdent = signatureIdent as IBlockInterfaceInfo;
            // 0xff marks "no type found" and is checked after all cases.
            TypeClass tmpType = (TypeClass)0xff;
            IConstant constIdent = signatureIdent as IConstant;
            IMTHBlock mthBlock = signatureIdent as IMTHBlock;

            if (dbBlock != null)
            {
                tmpType = dbBlock.Type.TypeClass;

                // For DB idents of FC or FB block type the signature type is set to the function
                // or function block.
                if (dbBlock.BlockType == BlockClass.mtd_block_fc)
                {
                    tmpType = TypeClass.fbid_sig_FC;
                }
                else if (dbBlock.BlockType == BlockClass.mtd_block_fb)
                {
                    tmpType = TypeClass.fbid_sig_FB;
                }

                blockNumber = dbBlock.Number;
            }
            else if (calleeIdent != null)
            {
                tmpType = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.GetCalleeType(((IIECPLObject)this.m_PlusBlock).IdentManager as IIdentManager, calleeIdent);

                var typeIdent = ((IIECPLObject)this.m_PlusBlock).IdentManager.Get(calleeIdent.TypeOperandRefId);
                if (typeIdent is IMTHBlock)
                {
                    var methodProvider = new MethodInfoProvider(typeIdent as IMTHBlock, this.m_MethodService);
                    blockNumber = methodProvider.MethodIndex;
                    classNumber = methodProvider.ClassNumber;
                }
                else
                {
                    blockNumber = (int)Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.GetCalleeNumber(((IIECPLObject)this.m_PlusBlock).IdentManager as IIdentManager, calleeIdent);
                }
            }
            else if (constIdent != null)
            {
                if (constIdent.ConstantValue != null)
                {
                    blockNumber = constIdent.ConstantValue.DintVal;
                }

                // Only a positive constant is taken as an FB number; 0 keeps the "no type" marker
                // and throws.
                if (blockNumber > 0)
                {
                    tmpType = TypeClass.fbid_sig_FB;
                }
            }
            else if (mthBlock != null)
            {
                tmpType = TypeClass.ClassMethod;
                var methodProvider = new MethodInfoProvider(mthBlock, this.m_MethodService);
                blockNumber = methodProvider.MethodIndex;
                classNumber = methodProvider.ClassNumber;
            }

            if (tmpType == (TypeClass)0xff)
            {
                throw new AddInfoExeption("Blocktype not valid.");
            }

            // Numbers are cast to ushort afterwards, so only negative values are rejected here.
            if (blockNumber < 0)
            {
                throw new AddInfoExeption("Blocknumber not valid.");
            }

            return this.GetSignatureIndex(tmpType, (ushort)blockNumber, classNumber);
        }

        /// <summary>
        /// Gets the signature index.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="classNumber">Classnumber. Only set for methods.</param>
        /// <returns>Index in the callee list for given entry.</returns>
        public int GetSignatureIndex(TypeClass blockType, ushort blockNumber, int classNumber = -1)
        {
            return this.m_CalleeList.GetSignatureIndex(blockType, blockNumber, classNumber);
        }

        /// <summary>
        /// Updates a callee entry of provided blob with transfered calleeListEntry.
        /// </summary>
        /// <param name="calleeListEntry">The CalleeListEntry.</param>
        /// <param name="calleeListBlob">The CalleeList blob.</param>
        /// <exception cref="ArgumentNullException">calleeListEntry or calleeListBlob</exception>
        public void UpdateEntry(CalleeListEntry calleeListEntry, byte[] calleeListBlob)
        {
            if (calleeListEntry == null)
            {
                throw new ArgumentNullException("calleeListEntry");
            }

            if (calleeListBlob == null)
            {
                throw new ArgumentNullException("calleeListBlob");
            }

            // The replacement is written with type and number, giving the same 12-byte layout as
            // the disassembler reads: type byte, reserved byte, 2-byte number, 8-byte signature.
            byte[] newEntry = this.GetCalleeListEntryBinary(calleeListEntry);

            // Entries follow the 4-byte length prefix and are 12 bytes each, so entry 3 starts at
            // 4 + 3 * 12 = 40. The blob must already be large enough; no bounds check is made
            // here.
            int offset = 4 + (calleeListEntry.Index * 12);

            Array.Copy(newEntry, 0, calleeListBlob, offset, newEntry.Length);
        }

        /// <summary>
        /// Clears all information.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            var workingContext = this.m_PlusBlock.DlcLocater().WorkingContext;
            // While detaching, the callee list is left as is because its instance DBs may no
            // longer be reachable.
            if (workingContext.IsDetaching || workingContext.IsDetached)
            {
                // AddinfoManager was detached ==> CalleeList ( Instance Dbs ) may not be accessible any more, no need to clear them.
                return;
            }

            // The TIS server is reloaded from the working context for the new callee list.
            this.m_CalleeList = new CalleeListImpl(this.m_PlusBlock, (ITisClassicServer)workingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.TisServer"), FindBlockByAddress, GetBlockType, GenerateException, this.m_MethodService);
        }

        /// <summary>
        /// Clears the callee list.
        /// </summary>
        public void ClearCalleeList()
        {
            this.m_CalleeList.ClearCalleeList();
        }

        /// <summary>
        /// Clears the DB list.
        /// </summary>
        public void ClearDBList()
        {
            this.m_CalleeList.ClearDBList();
        }

        /// <summary>
        /// Writes the stream to a byte array.
        /// </summary>
        /// <param name="destStream">The dest stream.</param>
        /// <param name="writeIndex">Index of the write.</param>
        /// <param name="srcStream">The source stream.</param>
        /// <param name="srcIndex">Index of the source.</param>
        /// <param name="reverseBytes">Invert the byte order.</param>
        /// <returns>Returns the number of written bytes.</returns>
        protected override int WriteStream(ref byte[] destStream, int writeIndex, byte[] srcStream, int srcIndex, bool reverseBytes)
        {
            return BinaryHelper.WriteStream(ref destStream, writeIndex, srcStream, srcIndex, reverseBytes);
        }

        /// <summary>
        /// Writes the dword to a byte array.
        /// </summary>
        /// <param name="destStream">The destination stream.</param>
        /// <param name="srcValue">The source value.</param>
        /// <param name="writeIndex">Index of the write.</param>
        /// <param name="reverseBytes">Invert the byte order.</param>
        /// <returns>Returns the number of written bytes.</returns>
        protected override int WriteDWord(ref byte[] destStream, uint srcValue, int writeIndex, bool reverseBytes)
        {
            return BinaryHelper.WriteDWord(ref destStream, srcValue, writeIndex, reverseBytes);
        }

        /// <summary>
        /// Writes the offset to a byte array.
        /// </summary>
        /// <param name="binaryStream">The binary stream.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="writeIndex">Index of the write.</param>
        /// <returns>Mask.</returns>
        protected override byte WriteOffset(ref byte[] binaryStream, ulong offset, int writeIndex)
        {
            return BinaryHelper.WriteOffset(ref binaryStream, offset, writeIndex);
        }

        /// <summary>
        /// Generates the exception.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <returns>Exception</returns>
        private static Exception GenerateException(string msg)
        {
            return new AddInfoExeption(msg);
        }

        /// <summary>
        /// Initializes all signature/interface settings from associated <see cref="BlockInterface"/>.
        /// </summary>
        private void InitializeSignatureFromInterface(bool doGenerateEnhancedOwnSignature)
        {
            IBlockMemoryLayout layout = this.m_PlusBlock.BlockInterface.BlockMemoryLayout;

            if (doGenerateEnhancedOwnSignature)
            {
                // The enhanced signature has a fixed length and frame length; the real slot count
                // is forced to 0.
                this.SignatureLength = 52;
                this.FrameLength = 40;
                this.NativeBlockSlotRealCount = 0;  // suppress rounding value generated by interface
                this.ClassicInstanceSize = 0;

                // Overwrite classic instance size if provided by interface
                int classicInstanceSize = layout.Block.ClassicAreaSize;
                // Only a positive classic area size replaces the default of 0.
                if(classicInstanceSize > 0)
                {
                    this.ClassicInstanceSize = (ushort)classicInstanceSize;
                }

                this.ReturnedPointerCount = 0;
                this.Real32SlotCount = 0;
                this.Real64SlotCount = 0;
            }

            // check settings from associated block interface
            if (layout.FunctionSlots != null)
            {
                // Each count is taken from the interface only when still 0, so values from XML or
                // binary are kept.
                if (this.NativeBlockSlotBitCount == 0)
                {
                    this.NativeBlockSlotBitCount = (ushort)layout.FunctionSlots.SlotBitCount;
                }

                if (this.NativeBlockSlot8Count == 0)
                {
                    this.NativeBlockSlot8Count = (ushort)layout.FunctionSlots.Slot8Count;
                }

                if (this.NativeBlockSlot16Count == 0)
                {
                    this.NativeBlockSlot16Count = (ushort)layout.FunctionSlots.Slot16Count;
                }

                if (this.NativeBlockSlot32Count == 0)
                {
                    this.NativeBlockSlot32Count = (ushort)layout.FunctionSlots.Slot32Count;
                }

                if (this.NativeBlockSlot64Count == 0)
                {
                    this.NativeBlockSlot64Count = (ushort)layout.FunctionSlots.Slot64Count;
                }

                if (this.NativeBlockSlotRealCount == 0)
                {
                    if (doGenerateEnhancedOwnSignature)
                    {
                        this.NativeBlockSlotRealCount = 0; // suppress rounding value generated by interface
                    }
                    else
                    {
                        this.NativeBlockSlotRealCount = (ushort)layout.FunctionSlots.SlotRealCount;
                    }
                }
            }

            if (this.NativeBlockPointerCount == 0)
            {
                // The pointer count prefers the block layout over the function slots.
                if (layout.Block != null)
                {
                    this.NativeBlockPointerCount = (ushort)layout.Block.SlotPointerCount;
                }
                else if (layout.FunctionSlots != null)
                {
                    this.NativeBlockPointerCount = (ushort)layout.FunctionSlots.SlotPointerCount;
                }
            }
        }

        /// <summary>
        /// Creates the binary basic signature.
        /// </summary>
        /// <param name="endianBuffer">The endian binary.</param>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The block number.</param>
        /// <param name="signature">signature.</param>
        /// <param name="writeTypeAndNumber">Write block type/no.</param>
        internal static void CreateBinaryBasicSignature(
            ITisEndianBuffer endianBuffer, short blockType, ushort blockNumber, ulong signature, bool writeTypeAndNumber)
        {
            if (writeTypeAndNumber)
            {
                // The type is written as one signed byte; the following byte is reserved and
                // always 0.
                endianBuffer.WriteInt8((sbyte)blockType); // byte(1 byte)block type ( byte to get PLC flag right )
                endianBuffer.WriteInt8(0); // byte(1 byte) reserved
                endianBuffer.WriteUInt16(blockNumber); // word(2 byte) block no.
            }

            // The 8-byte signature is always written, with or without type and number.
            endianBuffer.WriteUInt64(signature); // qword(8 byte) signature of block for interlink consistency checks
        }

        private static List<IIECPLObject> FindBlockByAddress(VELVOTROInfo plc, BlockClass type, int number)
        {
            return plc.Lookup.FindBlocksByAddress(type, number);
        }
    }
}
