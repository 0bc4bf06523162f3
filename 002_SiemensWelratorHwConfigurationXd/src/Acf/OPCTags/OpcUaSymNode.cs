using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// Node class for OpcUa tags
    /// </summary>
    class OpcUaSymNode
    {
        // trace level for symbols
        private const int s_TraceLevel = 9999;

        private const string s_SettingOnlyLoadSpecificSymbolsOpcUA = "Hwcn-XddBusinessLogic/OpcUa/OnlyLoadSpecificSymbols";
        private static bool? m_OnlyLoadSpecificSymbolsOpcUA;

        private byte m_CDecl;
        private byte m_CLevel;
        private uint m_LOffset;
        private string m_SymAddress = string.Empty;
        private bool IsRootTag => Parent == null;
        private ushort m_WCount;
        /// <summary>
        /// Gets or sets the configuration object.
        /// </summary>
        /// <value>
        /// The configuration object.
        /// </value>
        public IConfigObject Cp { get; private set; }
        public string TreeNodeName { get; set; }
        public override string ToString()
        {
            return GetSymbolname();
        }

        private OpcUaSymNode Parent;

        private string GetSymbolname()
        {
            if (IsRootTag)
            {
                return TreeNodeName;
            }
            return Parent.GetSymbolname() + "\\" + TreeNodeName;
        }

        /// <summary>
        /// Gets or sets the symbolic address. It is a string containing an integer value.
        /// If it starts with a '%', it is an absolute address (offset) from the begin of the byte table.
        /// e.g. %256
        /// </summary>
        /// <value>
        /// The symbolic address.
        /// </value>
        public string SymAddress
        {
            get
            {
                return m_SymAddress;
            }

            set
            {
                var removePercentage = value;
                // Only a single leading '%' is stripped. The stored address is just the numeric
                // offset.
                if (removePercentage.StartsWith(s_Percentage))
                {
                    removePercentage = removePercentage.Remove(0, 1);
                }
                m_SymAddress = removePercentage;
            }
        }

        /// <summary>
        /// Gets or sets the data type of the symbol tag.
        /// </summary>
        /// <value>
        /// The data typ.
        /// </value>
        public byte CDataTyp { get; set; }

        /// <summary>
        /// value indicating whether the symbol is visible 
        /// 1=symbol is  visible
        /// 0=symbol is NOT visible
        /// </summary>
        /// <value>
        /// The visibility flag.
        /// </value>
        public int BIsVisible { get; set; }//The visiblity attributes

        /// <summary>
        /// Gets or sets the access rights.
        /// </summary>
        /// <value>
        /// The access rights.
        /// </value>
        public BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.AccessRights AccessRights { get; set; }//Only this is relevant because it represents the Accesibility of a tag

        /// <summary>
        /// Gets or sets the db member collection for referencing sub elements.
        /// </summary>
        /// <value>
        /// The db member collection.
        /// </value>
        public IReadOnlyList<StructureItemWrapper> DBMemberCollection { get; set; }

        /// <summary>
        /// Gets or sets the end of structure address needed to analyze the boundaries of a structure.
        /// </summary>
        /// <value>
        /// The end of the structure.
        /// </value>
        public int EndStructValue { get; set; }

        /// <summary>
        /// Contains the information of the db number.
        /// </summary>
        public int BlockNumber { get; set; }

        /// <summary>
        /// Gets or sets the type save db tag address.
        /// </summary>
        /// <value>
        /// The type safe db tag address.
        /// </value>
        public uint[] TypeSafeDBTagAddress { get; set; }

        /// <summary>
        /// Gets or sets the cursor of the root tag to have an access of all db members
        /// </summary>
        /// <value>
        /// The root tag cursor.
        /// </value>
        public Automation.ObjectFrame.ICoreObject RootTagCoreObject { get; set; }

        /// <summary>
        /// Internal child list
        /// </summary>
        internal IList<OpcUaSymNode> ListChild = new List<OpcUaSymNode>();

        internal bool OnlyLoadSpecificSymbolsOpcUA
        {
            get
            {
                // This setting is read once and cached in a static field. It is shared by all
                // nodes and never reread for another Cp.
                if (!m_OnlyLoadSpecificSymbolsOpcUA.HasValue)
                {
                    var onlyLoadSpecificSymbolsOpcUA = false;
                    OpcUaUtils.GetSetting(Cp.ConfigObject.CoreObject, s_SettingOnlyLoadSpecificSymbolsOpcUA, ref onlyLoadSpecificSymbolsOpcUA);
                    m_OnlyLoadSpecificSymbolsOpcUA = onlyLoadSpecificSymbolsOpcUA;
                }

                return m_OnlyLoadSpecificSymbolsOpcUA.HasValue && m_OnlyLoadSpecificSymbolsOpcUA.Value;
            }
        }

        private bool OpcUaMapMultiFbToStructId => Cp.AttributeAccess.GetAnyAttribute<bool>("OpcUaMapMultiFbIdToStructId", new AttributeAccessCode(), false);

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaSymNode"/> class.
        /// </summary>
        /// <param name="cp">The configuration object.</param>
        /// <param name="parent">The parent of this node.</param>
        public OpcUaSymNode(IConfigObject cp, OpcUaSymNode parent)
        {
            Cp = cp;
            Parent = parent;
        }

        /// <summary>
        /// Gets the size of the array.
        /// </summary>
        /// <returns></returns>
        private int GetArraySize()
        {
            var size = 1;
            // DimArr is only set by FillUpDefaultArrayInformation. For a node of array type that
            // never passed through it, this loop would hit a null list.
            foreach (var dim1 in m_DetailOfArray.DimArr)
            {
                // Each dimension contributes upper - lower + 1 elements. For example, [0..3, 1..2]
                // gives 4 * 2 = 8.
                size *= (dim1.SEnd - dim1.SBegin) + 1;
            }
            return size;
        }


        /// <summary>
        /// This method calculates recursively the number of leaf symbols of this recursive tag.
        /// For bits the value is increased by 1 because this path is not used for concatenating the multiplicators
        /// </summary>
        /// <param name="depth">hierarchy depth of symbol</param>
        /// <param name="traceFile">optional trace file</param>
        /// <returns>number of leaf symbols</returns>
        public int GetLeafSymbolCount(int depth, StreamWriter traceFile)
        {
            var arraySize = 1;//arraysize: single element if not array type
            if (CDataTyp == s_DatatypeIdArray)//C_D_TYP==C_T_ARRAY
            {
                arraySize = GetArraySize();
            }
            StringBuilder sb = null;
            if (traceFile != null)
            {
                sb = new StringBuilder();
                for (var i = 0; i < depth; i++)
                    sb.Append('\t');
                sb.Append(TreeNodeName);
                sb.Append(" : ");
            }
            if (ListChild.Count > 0)
            {
                var sum = 0;
                foreach (var child in ListChild)
                {
                    // A struct contributes the sum over its children, multiplied by the array size
                    // when it is an array of structs. A leaf counts 1 whatever its array size.
                    sum += child.GetLeafSymbolCount(depth + 1, traceFile);
                }
                if (traceFile != null)
                {
                    sb.Append((arraySize * sum).ToString());
                    // Nodes deeper than s_TraceLevel are counted but not written to the trace.
                    if (depth < s_TraceLevel)
                    {
                        traceFile.WriteLine(sb.ToString());
                    }
                }
                return arraySize * sum;
            }
            if (traceFile != null)
            {
                sb.Append(1.ToString());
                if (depth < s_TraceLevel)
                {
                    traceFile.WriteLine(sb.ToString());
                }
            }
            return 1;
        }


        /// <summary>
        /// Formats the size of a bit array.
        /// </summary>
        /// <param name="bits">number of bits</param>
        /// <returns></returns>
        public string FormatSizeInBits(int bits)
        {
            // The size is shown as bytes.bits. For example, 17 bits is shown as "2.1" and 16 bits
            // as "2".
            var lowbits = bits & 0x7;
            var highbits = bits >> 3;
            if ((lowbits & 0x7) == 0)
            {
                return highbits.ToString();
            }
            else
            {
                return string.Format("{0}.{1}", highbits.ToString(), lowbits.ToString());
            }
        }

        /// <summary>
        /// This method calculates recursively the bit length of this recursive tag.
        /// For bits the value is increased by 1 because this path is not used for concatenating the multiplicators
        /// </summary>
        ///<param name="depth">hierarchy depth of symbol</param>
        ///<param name="traceFile">optional trace file</param>
        /// <returns></returns>
        public int GetSymbolSizeInBits(int depth, StreamWriter traceFile)
        {
            var arraySize = 1;//arraysize: single element if not array type
            var dataType = CDataTyp;
            if (dataType == s_DatatypeIdArray)//C_D_TYP==C_T_ARRAY
            {
                arraySize = GetArraySize();
                // For arrays the element type gives the per-element size, so a leaf array's size
                // is its element count times the element size.
                dataType = m_DetailOfArray.DataTyp;//only S7 elementary data types are supported for arrays
            }
            StringBuilder sb = null;
            if (traceFile != null)
            {
                sb = new StringBuilder();
                for (var i = 0; i < depth; i++)
                    sb.Append('\t');
                sb.Append(TreeNodeName);
                sb.Append(" : ");
            }
            if (ListChild.Count > 0)
            {
                var sum = 0;
                foreach (var child in ListChild)
                {
                    sum += child.GetSymbolSizeInBits(depth + 1, traceFile);
                }
                if (traceFile != null)
                {
                    sb.Append(FormatSizeInBits(arraySize * sum));
                    if (depth < s_TraceLevel)
                    {
                        traceFile.WriteLine(sb.ToString());
                    }
                }
                return arraySize * sum;
            }
            else
            {
                if (traceFile != null)
                {
                    sb.Append(FormatSizeInBits(arraySize * GetSizeByDataType(dataType)));
                    if (depth < s_TraceLevel)
                    {
                        traceFile.WriteLine(sb.ToString());
                    }
                }
                return arraySize * GetSizeByDataType(dataType);
            }
        }

        /// <summary>
        /// Gets the size by data type.
        /// </summary>
        /// <param name="dataType">the datatype from OpcUA</param>
        /// <returns>the size of the datatype in bits</returns>
        public int GetSizeByDataType(byte dataType)
        {
            switch (dataType)
            {
                case 1: return 1;
                case 2: return 8;
                case 3: return 8;
                case 4: return 16;
                case 5: return 16;
                case 6: return 32;
                case 7: return 32;
                case 8: return 32;
                case 9: return 16;
                case 10: return 32;
                case 11: return 32;
                case 12: return 16;
                case 14: return 64;
                case s_DatatypeIdArray: return 0;
                case s_DatatypeIdString:
                    // For an array of STRING, the per-element count stored in the array detail is
                    // used instead of the node's own count.
                    if (CDataTyp == s_DatatypeIdArray)
                    {
                        return m_DetailOfArray.WCount * 8;
                    }
                    return m_WCount * 8;
                case 28: return 16;
                case 29: return 16;
                // Container and unknown types count 0 bits. Their size comes only from their
                // children.
                case 17: return 0;
                case 25: return 0;
                case 37: return 0;
                default: return 0;
            }
        }

        /// <summary>
        /// Fetchs the db member tags.
        /// </summary>
        /// <param name="invalidTagNames">The invalid tag names.</param>
        /// <param name="supportedDataTypes">List of supported data types.</param>
        /// <param name="onlyConfiguredTags">OPC server should only provide configured DB tags.</param>
        public void FetchDBMemberTag(ref IList<string> invalidTagNames, IList<string> supportedDataTypes, bool onlyConfiguredTags)
        {
            var usesTypesafeAddress = false;
            if (RootTagCoreObject != null)
            {
                var tag = RootTagCoreObject.GetService<Automation.DomainServices.IBLTag>();
                var structureItem = StructureItemWrapper.GetStructureItemFromIBLTag(tag);
                // When the block has no valid generic addresses, no children are fetched and this
                // node stays a leaf.
                if ((tag != null) && (structureItem != null) && !structureItem.Root.DescendantsAddressState.HasValidGenericAdresses)
                {
                    return;
                }
                // Type-safe addressing is used only when generic addressing is explicitly
                // unsupported. A null structure item leaves it false.
                usesTypesafeAddress = structureItem?.AbsoluteAddress.SupportsGenericAddressing == false;
            }
            foreach (var dbMemberStructureItem in DBMemberCollection)
            {
                if (!OpcUaUtils.IsDbTagSupportedByOpcUa(dbMemberStructureItem, supportedDataTypes))
                {
                    continue;
                }
                var sNode = CreateSymbolicNode(dbMemberStructureItem, usesTypesafeAddress, RootTagCoreObject, onlyConfiguredTags);
                if (sNode == null)
                {
                    continue;
                }
                if ((invalidTagNames != null) && !UtilityClass.IsTagNameValidOpcUa(dbMemberStructureItem.Name))
                {
                    invalidTagNames.Add(dbMemberStructureItem.Name);
                }

                ListChild.Add(sNode);//second & following elements
                // Arrays take their layout and element struct from their first child. Structs
                // recurse through their own members.
                if (dbMemberStructureItem != null && dbMemberStructureItem.IsArray)
                {
                    FillUpDefaultArrayInformation(dbMemberStructureItem, sNode, ref invalidTagNames, supportedDataTypes, onlyConfiguredTags);
                }
                else if (dbMemberStructureItem.IsStruct)
                {
                    HandleStructuredTags(dbMemberStructureItem, sNode);
                    sNode.FetchDBMemberTag(ref invalidTagNames, supportedDataTypes, onlyConfiguredTags);
                }
            }
        }

        private struct DimT
        {
            public short SBegin;
            public short SEnd;
        };

        private struct DetailOfArrayT
        {
            public List<DimT> DimArr;
            public byte DataTyp;
            public ushort Number;
            public ushort WCount;
        };

        private DetailOfArrayT m_DetailOfArray;

        /// <summary>
        /// Data type Id for array data type.
        /// </summary>
        private const int s_DatatypeIdArray = 0x10;

        /// <summary>
        /// Data type Id for string data type.
        /// </summary>
        private const int s_DatatypeIdString = 19;

        /// <summary>
        /// Data type Id for wide string data type.
        /// </summary>
        private const int s_DatatypeIdWString = 62;

        private const string s_OperandRange = "OperandRange";
        private const string s_DBNumber = "DBNumber";
        private const string s_Percentage = "%";

        /// <summary>
        /// Serializes the tags of the current node recursively into the binary representation.
        /// </summary>
        /// <param name="blobCreator">The BLOB creator.</param>
        /// <param name="checkData">The check data.</param>
        public int Serialize(BlobCreator blobCreator, ICheckConsistencyMethodData checkData)
        {
            if (BIsVisible == 0)//TAGs marked with S7_server_visible=false, will not be downloaded
            {
                return 0;
            }

            // Types 17, 25 and 37 are containers with no size of their own (see
            // GetSizeByDataType). When such a node has no children it is skipped and counts as 0.
            if (CDataTyp == 17 || CDataTyp == 37 || CDataTyp == 25)
            {
                if (ListChild.Count == 0)
                {
                    return 0;
                }
            }

            // Record layout for one tag: name, a 0xFFFFFFFF marker, address,
            // decl/level/offset/count, mapped type, block number, size, optional array detail,
            // visibility, address kind, access, two empty strings, type-safe address, child count,
            // then the children. The reader expects this exact field order.
            OpcUaUtils.SerializeString(blobCreator, TreeNodeName);
            blobCreator.SerializeUInt(uint.MaxValue);
            OpcUaUtils.SerializeString(blobCreator, SymAddress);//does NOT contain a byte at the beginning

            blobCreator.SerializeByte(m_CDecl);
            blobCreator.SerializeByte(m_CLevel);
            blobCreator.SerializeUInt(m_LOffset);
            blobCreator.SerializeUShort(m_WCount);

            // From this point CDataTyp holds the mapped value, so the array check below compares
            // the mapped type. Calling Serialize twice on the same node would map the type twice.
            CDataTyp = UtilityClass.PeInternalMappingToScCiSdbMapping(CDataTyp);

            blobCreator.SerializeByte(CDataTyp);

            blobCreator.SerializeInt(BlockNumber);
            // A root tag with children stores its total bit size. Every other node stores
            // EndStructValue, which is the struct bit length or 0.
            if (ListChild.Count > 0 && IsRootTag)
            {
                blobCreator.SerializeInt(GetSymbolSizeInBits(0, null));
            }
            else
            {
                blobCreator.SerializeInt(EndStructValue);
            }

            if (CDataTyp == s_DatatypeIdArray)//C_D_TYP == C_T_ARRAY
            {
                if (m_DetailOfArray.DimArr != null)
                {
                    blobCreator.SerializeInt(m_DetailOfArray.DimArr.Count);//number of dimensions
                    foreach (var oneDim in m_DetailOfArray.DimArr)
                    {
                        blobCreator.SerializeShort(oneDim.SBegin);
                        blobCreator.SerializeShort(oneDim.SEnd);
                    }
                    blobCreator.SerializeByte(UtilityClass.PeInternalMappingToScCiSdbMapping(m_DetailOfArray.DataTyp));
                    blobCreator.SerializeUShort(m_DetailOfArray.Number);
                    blobCreator.SerializeUShort(m_DetailOfArray.WCount);
                }
            }

            blobCreator.SerializeInt(BIsVisible);
            // 0x8000 flags the record as a type-safe address, and the three-word address follows
            // after the access rights.
            blobCreator.SerializeInt(TypeSafeDBTagAddress == null ? 0 : 0x8000);

            if ((AccessRights == BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.AccessRights.ReadWrite) && //check consistency between data type and access rights (an array of bit may not be writeable)
                (CDataTyp == s_DatatypeIdArray) && (m_DetailOfArray.DataTyp == 1))
            {
                // A bit array is kept read-write only when its element count is a whole number of
                // bytes. For example, 16 bits stays writable, while 10 bits is downgraded to
                // read-only and a warning is raised.
                if ((GetArraySize() & 7) == 0)
                {
                    blobCreator.SerializeInt((int)AccessRights);
                }
                else
                {
                    blobCreator.SerializeInt((int)BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.AccessRights.ReadOnly);
                    AcfCpOpcUa.SetConsistencyFeedbackMessage(checkData, "CC_WARNING_INVALID_WRITE_ACCESS", ActionReturnCode.Warning, GetSymbolname());
                }
            }
            else
            {
                blobCreator.SerializeInt((int)AccessRights);//only used for connections
            }
            OpcUaUtils.SerializeStringAsArray(blobCreator, string.Empty);//CONFIGUREDSYECTION; not used anymore when created by PRIO. Still used in Prio for backwards compaitbility
            OpcUaUtils.SerializeStringAsArray(blobCreator, string.Empty);//MLFB

            if (TypeSafeDBTagAddress != null)
            {
                // Convert.ToUInt16 throws on a length above 65535. In practice CreateSymbolicNode
                // always builds a length of 3.
                var length = Convert.ToUInt16(TypeSafeDBTagAddress.Length);
                blobCreator.SerializeUShort(length);
                for (var i = 0; i < length; i++)
                {
                    blobCreator.SerializeUInt(TypeSafeDBTagAddress[i]);
                }
            }
            else
            {
                blobCreator.SerializeUShort(0);
            }
            var expectedChildCount = ListChild.Count;
            // The child count is written before the children are serialized, so its position is
            // remembered here. It is overwritten afterwards when invisible or empty children
            // return 0 and the actual count is smaller.
            var index = blobCreator.Index;
            blobCreator.SerializeUInt((uint)expectedChildCount);//dummy uint is replaced after loop below

            var actualChildCount = 0;
            foreach (var child in ListChild)
            {
                // Each child returns 1 if it wrote a record and 0 if it was skipped, so this sum
                // counts only the records that were actually written.
                actualChildCount += child.Serialize(blobCreator, checkData); //TAGs not marked visibile are not serialized and not counted as children
            }
            if (actualChildCount != expectedChildCount)
            {
                blobCreator.SerializeUInt((uint)actualChildCount, index);//replace number of children serialized
            }
            return 1;
        }

        /// <summary>
        /// Gets the w count.
        /// </summary>
        /// <param name="tag">The structure representation tag.</param>
        /// <returns></returns>
        private ushort GetWCount(StructureItemWrapper tag)
        {
            ushort wcount = 0;
            if (tag.DataType != null)
            {
                if (tag.GetOperandType() == s_DatatypeIdString)
                {
                    // STRING reserves 2 extra bytes beyond the characters. For example, a STRING
                    // of 254 characters gives 256, which is 2048 bits in GetSizeByDataType.
                    wcount = (ushort)(tag.DataType.String.CharacterCount + 2);
                }
                else if (tag.GetOperandType() == s_DatatypeIdWString)
                {
                    // WSTRING count is its bit length divided by 16.
                    wcount = (ushort)(tag.DataType.BitLength / 16);
                }
            }
            return wcount;
        }

        /// <summary>
        /// Check if this block attribute object has the keyword for OPC (from LCT).
        /// </summary>
        private bool ContainsOpc(IMLString comment)
        {
            foreach (var culture in comment.SupportedCultures)
            {
                // Every supported culture is checked. With no cultures the result is false.
                if (comment[culture].Contains("%OPC%"))
                {
                    return true;
                }
            }
            return false;
        }

        private OpcUaSymNode CreateSymbolicNode(StructureItemWrapper tag, bool isTypeSafeTag, Automation.ObjectFrame.ICoreObject rootTagCoreObject, bool onlyConfiguredTags)
        {
            var access = tag.Access[Consumer.PeripheralAccess];
            // When only configured tags are wanted, a tag without the Visibility flag produces no
            // node at all. Otherwise every tag gets a node and is marked visible.
            if (!access.HasFlag(Accessiblity.Visibility) && onlyConfiguredTags)
            {
                return null;
            }

            var node = new OpcUaSymNode(Cp, this);

            node.TreeNodeName = tag.Name;
            if (isTypeSafeTag)
            {
                node.SymAddress = "0";
                node.m_LOffset = 0;
                // The type-safe address is three words: the fixed value 0x10a, the CRC, and the
                // low 24 bits of the last LID. When the address is not valid, the CRC and LID
                // words stay 0.
                uint[] arrayPositions = new uint[3];
                arrayPositions[0] = 0x10a;
                if (tag.AbsoluteAddress.SupportsTypeSafeAddressing && tag.AbsoluteAddress.IsValidTypeSafeAddress && (tag.AbsoluteAddress.TypeSafeAddress != null))
                {
                    arrayPositions[1] = tag.AbsoluteAddress.TypeSafeAddress.CRC;
                    var lidPath = tag.AbsoluteAddress.TypeSafeAddress.LidPath;
                    // Indexing with Count - 1 assumes LidPath is non-empty. An empty path would
                    // throw here.
                    arrayPositions[2] = lidPath[lidPath.Count - 1] & 0xffffff;//=0,1 is used for arrays of structs
                }
                node.TypeSafeDBTagAddress = arrayPositions;
            }
            else
            {
                node.SymAddress = string.Empty;
                node.m_LOffset = tag.AddressOffset;
            }

            var operandType = (tag.DataType != null) ? (byte)tag.GetOperandType() : (byte)0;
            node.CDataTyp = OpcUaMapDataTypes(operandType);
            IReadOnlyDictionary<string, object> addressDesc = tag.GetAddressDescriptor();
            if (addressDesc != null)
            {
                byte operandRange = 0;
                // OperandRange is kept only when it parses as a byte, and m_CDecl stays 0
                // otherwise. The DBNumber conversion throws if the value is not numeric.
                if (byte.TryParse(addressDesc[s_OperandRange].ToString(), out operandRange))
                {
                    node.m_CDecl = operandRange;
                }
                node.BlockNumber = Convert.ToInt32(addressDesc[s_DBNumber]);
            }

            node.m_CLevel = SymNode.GetLevelOfStructureItem(tag);
            node.m_WCount = GetWCount(tag);
            node.RootTagCoreObject = rootTagCoreObject;
            node.EndStructValue = 0;
            if (onlyConfiguredTags == true)
            {
                // The Monitoring flag means read-only, and its absence means read-write.
                node.AccessRights = access.HasFlag(Accessiblity.Monitoring) ? BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.AccessRights.ReadOnly : BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.AccessRights.ReadWrite;
                node.BIsVisible = access.HasFlag(Accessiblity.Visibility) ? 1 : 0;
            }
            else
            {
                node.AccessRights = BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.AccessRights.ReadWrite;
                node.BIsVisible = 1;
            }
            if (node.BIsVisible != 0)//from LCT meta element
            {
                // The comment filter is applied to leaf tags only. A tag hidden here still gets a
                // node, but Serialize skips it.
                if (OnlyLoadSpecificSymbolsOpcUA && !tag.IsStruct && !tag.IsArray)//If the tag is an array or a structure the OPC symbol comment might be in a child tag. Therefore we have to ignore it.
                {
                    if (!ContainsOpc(tag.Comment))
                    {
                        node.BIsVisible = 0;
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// In the case of a struct we need the start and end address of the structure to determine its boundaries and the data type.
        /// </summary>
        /// <param name="dbMemberStructureItem">The db member structure item.</param>
        /// <param name="sNode">The s node.</param>
        private void HandleStructuredTags(StructureItemWrapper dbMemberStructureItem, OpcUaSymNode sNode)
        {
            if (dbMemberStructureItem.IsStruct)
            {
                sNode.DBMemberCollection = dbMemberStructureItem.Children;
                sNode.EndStructValue = dbMemberStructureItem.DataType.BitLength;
            }
        }

        /// <summary>
        /// Fill up information... the child element of this array.
        /// </summary>
        /// <param name="dbMemberStructureItem">The db member structure item.</param>
        /// <param name="sNode">The s node.</param>
        /// <param name="invalidTagNames">Names of the invalid tags.</param>
        /// <param name="supportedDataTypes">List of supported data types.</param>
        /// <param name="onlyConfiguredTags">OPC server should only provide configured DB tags</param>
        private void FillUpDefaultArrayInformation(StructureItemWrapper dbMemberStructureItem, OpcUaSymNode sNode, ref IList<string> invalidTagNames, IList<string> supportedDataTypes, bool onlyConfiguredTags)
        {
            sNode.m_DetailOfArray = default(DetailOfArrayT);
            sNode.m_DetailOfArray.DimArr = new List<DimT>();

            for (var i = 0; i < dbMemberStructureItem.ArrayBounds.Count; i++)
            {
                var dim = default(DimT);
                ArrayRankBound arrayRankBound = dbMemberStructureItem.ArrayBounds[i];
                // Bounds are truncated to short. Bounds outside the short range would wrap around.
                dim.SBegin = (short)arrayRankBound.Lower;
                dim.SEnd = (short)arrayRankBound.Upper;
                sNode.m_DetailOfArray.DimArr.Add(dim);
            }

            // The dimensions are recorded before this check, so an array without children still
            // has bounds but keeps DataTyp 0.
            if (dbMemberStructureItem == null || dbMemberStructureItem.Children.Count == 0)
            {
                return;
            }

            // 1st element of an array 
            StructureItemWrapper baseDMemberDescr = dbMemberStructureItem.Children[0];
            sNode.m_DetailOfArray.DataTyp = (byte)baseDMemberDescr.GetOperandType();
            sNode.m_DetailOfArray.Number = (ushort)sNode.BlockNumber;
            sNode.m_DetailOfArray.WCount = (ushort)((baseDMemberDescr.GetOperandType() == s_DatatypeIdString || baseDMemberDescr.GetOperandType() == s_DatatypeIdWString) ? GetWCount(baseDMemberDescr) : 0);

            if (baseDMemberDescr.IsStruct)
            {
                sNode.DBMemberCollection = baseDMemberDescr.Children;
                sNode.EndStructValue = baseDMemberDescr.DataType.BitLength;

                sNode.FetchDBMemberTag(ref invalidTagNames, supportedDataTypes, onlyConfiguredTags);
            }
        }

        /// <summary>
        /// Maps the multiple FB data type to the struct data type if configured.
        /// </summary>
        /// <param name="dataTyp">The data type.</param>
        private byte OpcUaMapDataTypes(byte dataTyp)
        {
            // Type 21 is reported as 17 (the struct id) only when the OpcUaMapMultiFbIdToStructId
            // attribute is set.
            if (dataTyp.Equals((byte)21) && OpcUaMapMultiFbToStructId)
            {
                return 17;
            }

            return dataTyp;
        }
    }
}
