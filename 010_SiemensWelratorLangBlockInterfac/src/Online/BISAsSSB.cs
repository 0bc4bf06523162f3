/*
 * Rebuilds a block's interface declaration from an uploaded binary interface description made of a
 * 7-byte header, a type list and then initial values. The static entry points prepare storage and
 * then either copy the interface of an instance DB's still-consistent source block, or create a
 * parser instance. That parser walks the type list recursively into a tree of nodes, reads each
 * flagged node's initial value from the bytes after the type list, and hands the tree to
 * BISAsSSBRegenerator to create the lines. Both cursors move strictly in parse order, so each
 * initial value must be read right after its node's type record. A separate path replaces a CPU
 * data block's interface with one static byte array sized from an MC7 length.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Online {

/// <summary>
/// Instances are created only by the static RegenerateFromAsSSB and are used for one parse: the
/// fields below hold that parse's cursors and results.
/// </summary>
internal sealed class BISAsSSB {
    /// <summary>
    /// One attribute byte decoded by RegenerateAsssbAttribute: bits 0 to 2 give the section, bit 3
    /// says an initial value follows in the initial-value area, and bit 4 says one extra type-list
    /// byte follows.
    /// </summary>
    public struct AsSSBAttribute {
        public Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section Section;
        public bool InitialValue;
        public bool IgnoreNextByte;
    }

    /// <summary>
    /// Header fields in the order they are read: one byte, then three 16-bit values, 7 bytes in all
    /// before the type list starts.
    /// </summary>
    internal struct AsSSBHeader {
        public byte BlockType;
        public ushort Number;
        public ushort TypeSize;
        public ushort InitialSize;
    }

    /// <summary>
    /// One parsed type record. Arrays get one child for their element type, structs get one child
    /// per member, and multi-instances get one struct child; InitialValue holds formatted values,
    /// one per element for arrays, or null when none was formatted.
    /// </summary>
    public struct AsSSBNode {
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass OperandType;
        public AsSSBAttribute Attribute;
        public byte StringLength;
        public byte DimensionCount;
        public short[] LowerBound;
        public short[] UpperBound;
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass SubType;
        public System.Collections.Generic.List<AsSSBNode> Children;
        public ushort MultiinstanzBlockNumber;
        public System.Collections.Generic.List<string> InitialValue;
    }

    private readonly Siemens.Welrator.Lang.BlockInterface.IDeclaration m_Declaration;
    /// <summary>
    /// Reader over a copy of just the type-list bytes, so type parsing cannot run into the
    /// initial-value area; running past its end raises EndOfStreamException.
    /// </summary>
    private System.IO.BinaryReader m_TypeListData;
    /// <summary>
    /// Cursor over the whole input buffer, placed just after the type list; every initial-value
    /// read advances it, and type parsing must consume records in the same order the values are
    /// stored.
    /// </summary>
    private Siemens.Welrator.PlcLanguages.TisServer.EndianBuffer m_InitialData;
    private BISAsSSB.AsSSBHeader m_AsSSBHeader;
    /// <summary>
    /// Type-list bytes consumed so far; RegenerateBISLines loops while it is below the header's
    /// TypeSize, so every read from m_TypeListData has to add its byte count here or shrink
    /// TypeSize instead.
    /// </summary>
    private int m_TypeListCounter;
    /// <summary>
    /// Element count of the array whose initial values are being decoded, set by
    /// RegenerateArrayInitialValues before any value of that array is read and checked by
    /// CheckArrayValueCount.
    /// </summary>
    private long m_ArrayElementLimit;
    /// <summary>
    /// Top-level nodes in type-list order, passed as a whole to the line regenerator once the type
    /// list is consumed.
    /// </summary>
    private System.Collections.Generic.List<AsSSBNode> m_AsSSBTree;
    /// <summary>
    /// Loads the formatter factory on first use and keeps one STL formatter for all values of this
    /// parse.
    /// </summary>
    private Siemens.Welrator.Lang.ValueFormatting.IValueFormatter ValueFormatter {
        get {
            if (m_ValueFormatter == null) {
                var factory = (Siemens.Welrator.Lang.ValueFormatting.IValueFormatterFactory)
                    m_Declaration.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.ValueFormatting.ValueFormatter");
                m_ValueFormatter = factory.CreateValueFormatter(Siemens.Automation.DomainModel.Mnemonic.STL);
            }
            return m_ValueFormatter;
        }
    }

    private Siemens.Welrator.Lang.ValueFormatting.IValueFormatter m_ValueFormatter;

    private BISAsSSB(Siemens.Welrator.Lang.BlockInterface.IDeclaration decl) {
        if (decl == null)
            throw new System.ArgumentNullException("decl");

        m_Declaration = decl;
    }

    /// <summary>
    /// Replaces the interface of a CPU data block with one static byte array covering mc7Length
    /// bytes. It returns false without changes when the root has other than exactly one child
    /// section, and otherwise returns whether the update reported no errors.
    /// </summary>
    public static bool RegenerateCpuDbFromMc7(Siemens.Welrator.Lang.BlockInterface.IDeclaration decl, uint mc7Length) {
        if (decl == null)
            throw new System.ArgumentNullException("decl");

        var storageMgr = decl.StorageManager;
        storageMgr.SetupStorage(null, true);

        if (storageMgr.BlockTimestamps.OffsetsValid)
            decl.InvalidateOffsets(false, false);

        var root = decl.CreateStructuralView(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ViewElements.RootMember);
        if (root.ChildrenCount != 1) {
            // afnDB uploaded classic
            return false;
        }

        // The bounds start at short.MinValue so the array has mc7Length elements; for mc7Length
        // 100 the type is array[-32768..-32669] of byte.
        int upperBoundarySignedShort = short.MinValue + ((int)mc7Length - 1);
        string typeString = string.Format("array[{0}..{1}] of byte", short.MinValue, upperBoundarySignedShort);
        ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer)root.Children[0]).Children.Add(new Siemens.Welrator.PlcLanguages.Public.BlockInterface.CreationParameters("Static_1", typeString));
        var messages = decl.Update(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.Type, false);
        return !messages.HasErrors;
    }

    /// <summary>
    /// Returns false for a null or empty buffer and after an inconsistent description was reported,
    /// and true otherwise. An instance DB whose source block passes GetSourceBlock takes the
    /// source's storage and timestamps and never parses the buffer; every other block is parsed
    /// from the buffer.
    /// </summary>
    public static bool RegenerateFromAsSSB(Siemens.Welrator.Lang.BlockInterface.IDeclaration decl, byte[] asssb) {
        if (decl == null)
            throw new System.ArgumentNullException("decl");

        if (asssb == null || asssb.Length == 0)
            return false;

        var storageMgr = decl.StorageManager;
        Siemens.Automation.ObjectFrame.ICoreObject originalBlock = null;
        if (!decl.IsInstanceDB) {
            storageMgr.SetupStorage(null, true);
        }
        else {
            // Only in the case of IDB's a special treatment is needed.
            originalBlock = GetSourceBlock(decl);

            // An instance DB without a usable source block is prepared for a classic upload and
            // then falls through to parsing the buffer like any other block.
            if (originalBlock == null)
                storageMgr.SetupIDBduringClassicUpload();
        }

        bool success = true;
        if (originalBlock != null) {
            storageMgr.SetupStorage(originalBlock, true);
            CopyOffsetTimestampsToIDB(decl, originalBlock);
        }
        else {
            // Offsets computed for the old interface no longer match once the members are rebuilt,
            // so they are invalidated first.
            if (storageMgr.BlockTimestamps.OffsetsValid)
                decl.InvalidateOffsets(false, false);

            using (decl.Transaction())
            using (decl.UnlockReadonly()) {
                // Only InconsistentAsssbException is turned into a reported warning and a false
                // result; other exceptions, such as a BlockInterfaceException from value
                // formatting, leave this method through the using blocks.
                try {
                    var regenerator = new BISAsSSB(decl);
                    regenerator.RegenerateFromAsSSB(asssb);
                }
                catch (InconsistentAsssbException) {
                    ReportError(decl);
                    success = false;
                }
            }

            // Runs even when parsing failed, so the declaration is updated with whatever lines
            // were created before the failure.
            decl.Update(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.Type, false);

            // An instance DB rebuilt from the buffer is marked constant because no source block
            // backs it.
            if (decl.IsInstanceDB) {
                Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetCoreAttributes(decl.RootPart.PartCoreObject).IsConstant = true;
            }
        }

        // Both paths end here, so listeners receive one structure-change notification with cause
        // Revert whichever path was taken.
        decl.UpdateStructureChangeVersion();
        decl.EventBroker.RaiseChangedEvent(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberID.Root, Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.ChildCount, Siemens.Welrator.PlcLanguages.Public.BlockInterface.EventCause.Revert);
        // Keeps the storage manager reachable until every call above has finished.
        System.GC.KeepAlive(storageMgr);

        return success;
    }

    /// <summary>
    /// Refreshes the offsets flag first and then copies the offset and interface timestamps from
    /// the source block while the timestamp lockout is suspended.
    /// </summary>
    private static void CopyOffsetTimestampsToIDB(Siemens.Welrator.Lang.BlockInterface.IDeclaration decl, Siemens.Automation.ObjectFrame.ICoreObject sourceBlock) {
        Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLTimeStamps timestamps = decl.BlockTimestamps;
        decl.RefreshOffsetsFlag();

        using (timestamps.SuspendLockout()) {
            timestamps.Copy(Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(sourceBlock), Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.Offsets | Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.BlockInterface);
        }
    }

    /// <summary>
    /// Reports an inconsistent description as a warning. Without a feedback context on the storage
    /// manager it falls back to the service's default context, except under unit tests, where it
    /// logs nothing.
    /// </summary>
    private static void ReportError(Siemens.Welrator.Lang.BlockInterface.IDeclaration decl) {
        var context = decl.StorageManager.FeedbackContext;

        if (context == null && !Siemens.Welrator.Lang.BlockInterface.BlockInterfaceContext.NUnitTest) {
            var service = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcExtensions.GetService<Siemens.Automation.CommonServices.IFeedbackService>(decl);
            context = service.DefaultContext;
        }

        if (context != null) {
            // IDB-Description not consistent to FB-Description
            var text = Utilities.GetFeedbackString("MsgInconsistentInterfaceDescription");
            var message = context.LogDirect(Siemens.Automation.CommonServices.MessageClass.Warning, 0, 0, text, null, true, null);
            // Background, because of possible (unnecessary) vdlgd compile warning.
            context.FlushDelayed(message, Siemens.Automation.CommonServices.DisplayStrategy.Background);
        }
    }

    /// <summary>
    /// Returns the instance DB's source block only when it still exists, has a root part and has an
    /// interface timestamp equal to this block's within online precision. A null result makes the
    /// caller parse the buffer instead.
    /// </summary>
    private static Siemens.Automation.ObjectFrame.ICoreObject GetSourceBlock(Siemens.Welrator.Lang.BlockInterface.IDeclaration decl) {
        var originalBlock = decl.SourceBlockOfIDB;

        if (originalBlock == null || originalBlock.IsTRef) {
            // no IDB or the block does not exist anymore
            return null;
        }

        // Refreshes the source block's dependency before its root part is inspected.
        Utilities.RegenerateDependency(Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(originalBlock));

        // RootPart is null, if blockstub is loaded via IProtectedBlockLogicCoreAttributes
        if (Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetRootPart(originalBlock) == null) {
            // Regeneration not necessary, because a IDB has no XRef.
            return null;
        }

        Siemens.Welrator.Lang.BlockInterface.IDeclaration originalDecl = Utilities.GetDeclaration(originalBlock);
        // For single-instances, we want to read out the original block type! In case of multi-instances, we consider the actual case by (IsInstanceDB = true).
        if (originalDecl != null && decl.IsLibraryBlockOrIDB != originalDecl.IsLibraryBlockOrIDB) {
            // see WI WI_IECPL-1346: ASSSB durch IDB überschreibt Eigenschaften des UDB-Recover-Snapshot.
            Siemens.Welrator.PlcLanguages.BlockLogic.InstanceDBUtil.UpdateDatablockTypeInformations((Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock)decl.BlockLogicObject, originalDecl.BlockLogicObject);
            // The block-type information was just overwritten from the source, so cached flags
            // derived from it are recomputed.
            decl.RefreshCachedFlags();
        }

        Siemens.Welrator.Lang.Model.Structures.ITimestampData originalTimestamps = Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetAttributeSet<Siemens.Welrator.Lang.Model.Structures.ITimestampData>(originalBlock);
        // A source whose interface was changed after this instance DB would give a wrong
        // interface, so the buffer is parsed instead.
        if (!Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.CompareTimeStampsWithOnlinePrecision(originalTimestamps.InterfaceModified, decl.BlockTimestamps.InterfaceModified, decl.IsPlusPLC)) {
            // IDB is not consistent to UDB anymore
            return null;
        }

        return originalBlock;
    }

    /// <summary>
    /// Reads the header, copies the type list into its own reader, places the initial-value cursor
    /// after it and parses. A type list shorter than announced and an early end of either stream
    /// both become InconsistentAsssbException.
    /// </summary>
    private void RegenerateFromAsSSB(byte[] asssb) {
        // SFC17 is handled separately because ASSSB is wrong (WI WI_IECPL-1361)
        if (m_Declaration.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.AS_SFC && m_Declaration.BlockLogicObject.Number == 17) {
            // FixSFC17 returns a corrected copy or the original array, so the caller's buffer is
            // never modified.
            asssb = FixSFC17(asssb);
        }

        // We expect at least Header plus 1 byte of TypeList
        if (asssb.Length < 7)
            return;

        // Input shorter than 7 bytes returns before this point without creating lines.
        var stream = new System.IO.MemoryStream(asssb);
        var reader = new System.IO.BinaryReader(stream);

        m_AsSSBHeader = new AsSSBHeader();
        m_AsSSBHeader.BlockType = reader.ReadByte();
        m_AsSSBHeader.Number = reader.ReadUInt16();
        m_AsSSBHeader.TypeSize = reader.ReadUInt16();
        m_AsSSBHeader.InitialSize = reader.ReadUInt16();

        // Checked before the type list is read, so a mismatching block type fails without parsing
        // anything.
        CheckAsssbHeader();

        // TypeSize comes from the buffer, so the copy is at most 65535 bytes; fewer bytes
        // available makes Read return less and the check throw.
        var typeListData = new byte[m_AsSSBHeader.TypeSize];
        if (reader.Read(typeListData, 0, m_AsSSBHeader.TypeSize) != m_AsSSBHeader.TypeSize)
            throw new InconsistentAsssbException("ASSSB inconsistent, type list shorter than announced in header.");
        var typeListStream = new System.IO.MemoryStream(typeListData);
        m_TypeListData = new System.IO.BinaryReader(typeListStream);

        m_InitialData = Siemens.Welrator.PlcLanguages.TisServer.EndianBuffer.CreateBuffer(true);
        m_InitialData.Buffer = asssb;
        // After the type list the stream sits at 7 + TypeSize; the cursor is set one byte before
        // that and the single ReadUInt8 moves it onto that offset.
        m_InitialData.Pos = (int)reader.BaseStream.Position - 1;

        m_InitialData.ReadUInt8();

        // Only the header reader is closed; the type-list reader and the initial-value buffer stay
        // open for parsing.
        reader.Close();

        try {
            m_AsSSBTree = new System.Collections.Generic.List<AsSSBNode>(32);
            RegenerateBISLines();
        }
        catch (System.IO.EndOfStreamException) {
            string message = "Unexpected end of stream found while regenerating " + m_Declaration.Name;
            throw new InconsistentAsssbException(message);
        }
    }

    /// <summary>
    /// Code blocks require header block type 1; data blocks of type DB, IDB, LADB or ILADB require
    /// the header byte to equal the numeric data block type; types NONE, NONE_PRESERVE, UDT and SDB
    /// are rejected; any other block class passes unchecked.
    /// </summary>
    private void CheckAsssbHeader() {
        switch (m_Declaration.BlockType) {
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.AS_FC:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.AS_FB:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.AS_SFB:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.AS_SFC:
                if (m_AsSSBHeader.BlockType != 1) {
                    throw new InconsistentAsssbException(string.Format("ASSSB inconsistent, BlockType {0} not expected.", m_Declaration.BlockType));
                }

                break;

            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB:
                var datablockType = ((Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock)m_Declaration.BlockLogicObject).DatablockType.Type;
                switch (datablockType) {
                    case Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.DB:
                    case Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.IDB:
                    case Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.LADB:
                    case Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.ILADB:
                        if ((int)datablockType != m_AsSSBHeader.BlockType)
                            throw new InconsistentAsssbException(string.Format("ASSSB inconsistent, DataBlockType {0} not expected.", datablockType));
                        
                        break;

                    case Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.NONE:
                    case Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.NONE_PRESERVE:
                        throw new InconsistentAsssbException(string.Format("ASSSB Regeneration for {0} impossible", datablockType));

                    default:
                        break;
                }

                break;

            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SDB:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.NONE:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.NONE_PRESERVE:
                throw new InconsistentAsssbException(string.Format("ASSSB Regeneration for {0} impossible", m_Declaration.BlockType));

            default:
                break;
        }
    }

    /// <summary>
    /// Reads top-level records until the consumed byte count reaches TypeSize, reads each flagged
    /// record's initial value right after its type record, and then creates the lines from the
    /// finished tree.
    /// </summary>
    private void RegenerateBISLines() {
        m_TypeListCounter = 0;

        if (m_Declaration.IsDB && (
            m_Declaration.DatablockType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.LADB ||
            m_Declaration.DatablockType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.ILADB)) {
            // These data blocks carry a prefix that is consumed here and removed from TypeSize
            // rather than counted, so the loop below runs over the remaining records only.
            SkipSharedDBStartSequence();
        }

        while (m_TypeListCounter < m_AsSSBHeader.TypeSize) {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)m_TypeListData.ReadByte();
            m_TypeListCounter++;

            AsSSBNode current;
            switch (opType) {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRING:
                    current = RegenerateString();
                    break;
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ARRAY:
                    current = RegenerateArray();
                    break;
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRUCT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ANY_CONTAINER:
                    current = RegenerateStruct();
                    break;
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBFB:
                    // Top-level multi-instances are accepted only in function-block declarations;
                    // anywhere else the description counts as inconsistent.
                    if (m_Declaration.BlockTypeFamily != Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily.FunctionBlock)
                        throw new InconsistentAsssbException(string.Format("Blocktype {0} cannot contain multiinstances.", m_Declaration.BlockType));
                    current = RegenerateMultiinstanz(opType);
                    break;
                default:
                    current = RegenerateElementaryType(opType);
                    break;
            }

            // Must follow the type record directly, because the initial-value cursor expects this
            // node's value next.
            if (current.Attribute.InitialValue) {
                current = RegenerateInitialValue(current);
            }

            m_AsSSBTree.Add(current);
        }

        var regenerator = new BISAsSSBRegenerator(m_Declaration);
        regenerator.CreateLines(m_AsSSBTree, null);
    }

    /// <summary>
    /// Example: attribute byte 0x1A gives section 2, an initial value and one extra byte. The extra
    /// byte is read but, instead of being added to the counter, reduces TypeSize, which has the
    /// same effect on the loop bound.
    /// </summary>
    private AsSSBAttribute RegenerateAsssbAttribute() {
        AsSSBAttribute attr = new AsSSBAttribute();
        var sectionByte = m_TypeListData.ReadByte();
        m_TypeListCounter++;

        var sectionInt = (int)(sectionByte & 0x7);
        var section = (Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section)sectionInt;
        attr.Section = section;

        var initialValue = (sectionByte >> 3) & 0x1;
        attr.InitialValue = (initialValue != 0);

        var ignoreNextByte = (sectionByte >> 4) & 1;
        attr.IgnoreNextByte = (ignoreNextByte != 0);

        if (attr.IgnoreNextByte) {
            m_TypeListData.ReadByte(); //Pseudononaccessible
            m_AsSSBHeader.TypeSize -= 1;
        }

        return attr;
    }

    /// <summary>
    /// Every node built here reads its attribute byte straight after the type byte the caller has
    /// already consumed.
    /// </summary>
    private AsSSBNode CreateNode(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType) {
        AsSSBNode node = new AsSSBNode();
        node.OperandType = opType;
        node.Attribute = RegenerateAsssbAttribute();
        return node;
    }

    private AsSSBNode RegenerateElementaryType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType) {
        return CreateNode(opType);
    }

    /// <summary>
    /// Record layout: type byte, attribute byte, then one length byte.
    /// </summary>
    private AsSSBNode RegenerateString() {
        AsSSBNode node = CreateNode(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRING);
        var stringLen = m_TypeListData.ReadByte();
        m_TypeListCounter++;
        node.StringLength = stringLen;
        return node;
    }

    /// <summary>
    /// Record layout: type byte, attribute byte, dimension count, a 16-bit lower and upper bound
    /// per dimension, an element type byte and that type's own record. Two dimensions thus take 10
    /// bytes plus the element record.
    /// </summary>
    private AsSSBNode RegenerateArray() {
        AsSSBNode node = CreateNode(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ARRAY);
        var dimCount = m_TypeListData.ReadByte();
        m_TypeListCounter++;

        node.DimensionCount = dimCount;
        node.LowerBound = new short[dimCount];
        node.UpperBound = new short[dimCount];
        for (int i = 0; i < dimCount; i++) {
            var bound = m_TypeListData.ReadInt16();
            m_TypeListCounter += 2;
            node.LowerBound[i] = bound;
            bound = m_TypeListData.ReadInt16();
            m_TypeListCounter += 2;
            node.UpperBound[i] = bound;
        }

        var subTypeByte = m_TypeListData.ReadByte();
        var subType = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)subTypeByte;
        m_TypeListCounter++;

        node.SubType = subType;

        AsSSBNode subNode;
        // The element type is dispatched to string, struct or multi-instance parsing, and every
        // other type byte is parsed as an elementary record.
        switch (subType) {
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRING:
                subNode = RegenerateString();
                break;
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRUCT:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ANY_CONTAINER:
                subNode = RegenerateStruct();
                break;
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBFB:
                subNode = RegenerateMultiinstanz(subType);
                break;
            default:
                subNode = RegenerateElementaryType(subType);
                break;
        }

        // Element initial values are not read here; the array node's own attribute decides whether
        // RegenerateArrayInitialValues runs for the whole array.
        node.Children = new System.Collections.Generic.List<AsSSBNode>() { subNode };
        return node;
    }

    /// <summary>
    /// ANY_CONTAINER records are stored as STRUCT nodes as well. A member count of 255 is followed
    /// by the real count as a 16-bit value, which allows structs with 255 members or more.
    /// </summary>
    private AsSSBNode RegenerateStruct() {
        AsSSBNode node = CreateNode(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRUCT);
        ushort innerCount = m_TypeListData.ReadByte();
        m_TypeListCounter++;

        if (innerCount == 255) {
            innerCount = m_TypeListData.ReadUInt16();
            m_TypeListCounter += 2;
        }

        node = ParseInternalStructure(node, innerCount);
        return node;
    }

    /// <summary>
    /// Members are parsed in order, and each member's initial value is read right after its type
    /// record, as at top level.
    /// </summary>
    private AsSSBNode ParseInternalStructure(AsSSBNode currentNode, ushort elemCount) {
        currentNode.Children = new System.Collections.Generic.List<AsSSBNode>();
        for (int i = 0; i < elemCount; i++) {
            var opByte = m_TypeListData.ReadByte();
            var op = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)opByte;
            m_TypeListCounter++;

            AsSSBNode subNode;
            switch (op) {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRING:
                    subNode = RegenerateString();
                    break;
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ARRAY:
                    subNode = RegenerateArray();
                    break;
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRUCT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ANY_CONTAINER:
                    subNode = RegenerateStruct();
                    break;
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBFB:
                    subNode = RegenerateMultiinstanz(op);
                    // A multi-instance and the struct it embeds count as two entries of elemCount,
                    // so one pass uses up two of them.
                    i++; //Struct following...
                    break;
                default:
                    subNode = RegenerateElementaryType(op);
                    break;
            }

            if (subNode.Attribute.InitialValue) {
                subNode = RegenerateInitialValue(subNode);
            }

            currentNode.Children.Add(subNode);
        }

        return currentNode;
    }

    /// <summary>
    /// Record layout after the type byte: 16-bit block number, one skipped byte, then a struct
    /// record. The node itself gets no attribute byte, so its InitialValue flag stays false and no
    /// initial value is read for it.
    /// </summary>
    private AsSSBNode RegenerateMultiinstanz(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType) {
        var blockNo = m_TypeListData.ReadUInt16();
        m_TypeListCounter += 2;

        AsSSBNode node = new AsSSBNode();
        node.OperandType = opType;
        node.MultiinstanzBlockNumber = blockNo;

        m_TypeListData.ReadByte(); //Skip additional Byte for Structtype 
        m_TypeListCounter++;
        AsSSBNode subNode = RegenerateStruct();

        node.Children = new System.Collections.Generic.List<AsSSBNode>() { subNode };
        return node;
    }

    /// <summary>
    /// POINTER and ANY_POINTER values are consumed to keep the cursor aligned but stored as null.
    /// Arrays are decoded element-wise, and every other type is formatted as one value.
    /// </summary>
    private AsSSBNode RegenerateInitialValue(AsSSBNode theNode) {
        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType = theNode.OperandType;
        switch (opType) {
            //Pointer
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.POINTER: {
                    // A POINTER value takes 6 bytes: a 16-bit DB number followed by a 32-bit
                    // pointer.
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7Pointer tmp = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7Pointer();

                    tmp.DbNumber = m_InitialData.ReadUInt16();
                    tmp.Ptr = m_InitialData.ReadUInt32();

                    theNode.InitialValue = null;
                }
                break;

            //Any
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ANY_POINTER: {
                    // An ANY_POINTER value takes 10 bytes: two single bytes, a 16-bit count and a
                    // 6-byte pointer.
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7Any tmp = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7Any();

                    tmp.syntax_id = m_InitialData.ReadUInt8();
                    tmp.datatyp = m_InitialData.ReadUInt8();
                    tmp.count = m_InitialData.ReadUInt16();

                    tmp.pointer_val.DbNumber = m_InitialData.ReadUInt16();
                    tmp.pointer_val.Ptr = m_InitialData.ReadUInt32();

                    theNode.InitialValue = null;
                }
                break;

            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ARRAY:
                theNode = RegenerateArrayInitialValues(theNode);
                break;

            default:
                string strTmp = RegenerateInitialValue(opType);
                theNode.InitialValue = strTmp != null ? new System.Collections.Generic.List<string>() { strTmp } : null;
                break;
        }

        return theNode;
    }

    /// <summary>
    /// Formats the value at the cursor and checks that formatting moved the cursor exactly past it.
    /// Example: an INT at Pos 20 spans bits 160 to 175, so Pos must be 22 afterwards.
    /// </summary>
    private string RegenerateInitialValue(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType) {
        int initialBufferBitOffset = m_InitialData.Pos * 8;
        int valueBitSize = GetValueBitSizeInInitialBuffer(opType);

        var valueReader = new ValueReader(m_InitialData);
        valueReader.SetToValue(initialBufferBitOffset, valueBitSize);

        // ValueFormatter is evaluated as the call target before the arguments, so m_ValueFormatter
        // is already created when GetDefaultFormat is called on it.
        string ret = ValueFormatter.Format(valueReader, opType, m_ValueFormatter.GetDefaultFormat(opType), Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags.None);

        if (m_InitialData.Pos != (initialBufferBitOffset + valueBitSize) / 8)
            throw new Siemens.Welrator.Lang.BlockInterface.BlockInterfaceException("The initial value cursor has not been moved to the next value during value formatting.");

        return ret;
    }

    /// <summary>
    /// Returns the value's size in bits within the initial-value area without moving the cursor.
    /// BOOL occupies a whole byte there.
    /// </summary>
    private int GetValueBitSizeInInitialBuffer(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType) {
        if (opType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL)
            return 8;
        if (opType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRING) {
            // Reads the byte after the first one of the string value and restores the cursor. A
            // value of 10 there gives 10 * 8 + 16 = 96 bits, that is 12 bytes.
            m_InitialData.Pos++;
            byte strLenMax = m_InitialData.ReadUInt8();
            m_InitialData.Pos -= 2;
            return (strLenMax) * 8 + 16;
        }

        var t = Siemens.Welrator.Lang.BlockInterface.Common.PredefinedType.GetType(opType);
        if (t == null) {
            throw new Siemens.Welrator.Lang.BlockInterface.BlockInterfaceException("Predefined type not found for OperandType " + opType.ToString());
        }

        // Types missing from PredefinedType raise BlockInterfaceException, which the outer static
        // method does not catch.
        return (int)t.BitSize;
    }

    /// <summary>
    /// Arrays of structs and multi-instances read no initial values and have their flag cleared;
    /// other arrays read a 16-bit entry count and decode that many entries.
    /// </summary>
    private AsSSBNode RegenerateArrayInitialValues(AsSSBNode arrayNode) {
        switch (arrayNode.SubType) {
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBFB:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB:
            case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRUCT:
                arrayNode.Attribute.InitialValue = false;
                return arrayNode;
        }

        // The element count is the product of all dimension spans, with negative spans counted as
        // 0 and the product capped at int.MaxValue. Example: [1..10, 0..2] gives 10 * 3 = 30.
        long elementCount = 1;
        for (int d = 0; d < arrayNode.DimensionCount; d++) {
            elementCount *= System.Math.Max(0, arrayNode.UpperBound[d] - arrayNode.LowerBound[d] + 1);
            elementCount = System.Math.Min(elementCount, int.MaxValue);
        }
        m_ArrayElementLimit = elementCount;

        short count = m_InitialData.ReadInt16();
        System.Collections.Generic.List<string> strValues;
        RegenerateArrayInitialValueParts(arrayNode.SubType, count, out strValues);
        arrayNode.InitialValue = strValues;
        return arrayNode;
    }

    /// <summary>
    /// Decodes count entries. Tag 0 starts a run of single values that counts as numberOfItems
    /// entries; any other tag starts a repeated group that counts as one entry. The returned text
    /// is the nested list form, for example "2(5, 7), "; the caller keeps only the flat list.
    /// </summary>
    private string RegenerateArrayInitialValueParts(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass subType, short count, out System.Collections.Generic.List<string> strValues) {
        string valueString = null;
        strValues = new System.Collections.Generic.List<string>();

        try {
            // Repeated groups recurse once per nesting level, so deep nesting in the input ends as
            // an inconsistency instead of a stack overflow.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        }
        catch (System.InsufficientExecutionStackException) {
            throw new InconsistentAsssbException("ASSSB inconsistent, initial value nesting too deep.");
        }

        for (int i = 0; i < count;) {
            byte tmp = m_InitialData.ReadUInt8();

            if (tmp == 0) {
                byte numberOfItems = m_InitialData.ReadUInt8();
                System.Collections.Generic.List<string> strSamples;
                valueString = SimpleCoding(subType, valueString, numberOfItems, out strSamples);
                CheckArrayValueCount((long)strValues.Count + strSamples.Count);
                strValues.AddRange(strSamples);
                i += numberOfItems;
            }
            else {
                short repeatCount = m_InitialData.ReadInt16();

                valueString = valueString + repeatCount.ToString() + "(";

                short innerCount = m_InitialData.ReadInt16();
                System.Collections.Generic.List<string> strOnePeriod;
                var innerContent = RegenerateArrayInitialValueParts(subType, innerCount, out strOnePeriod);

                // Checked before the copies are added; the long arithmetic keeps large repeat
                // counts from overflowing. A repeat count of 0 or less adds nothing.
                if (repeatCount > 0)
                    CheckArrayValueCount((long)strOnePeriod.Count * repeatCount + strValues.Count);

                for (int z = 0; z < repeatCount; z++) {
                    strValues.AddRange(strOnePeriod);
                }
                // Removes the trailing separator of the inner text so the group reads "3(1, 2), "
                // rather than "3(1, 2, ), ".
                if (innerContent != null && innerContent.EndsWith(", ")) innerContent = innerContent.Remove(innerContent.Length - 2);

                valueString = valueString + innerContent + "), ";
                i += 1;
            }
        }

        return valueString;
    }

    /// <summary>
    /// Each item is a 16-bit repeat count and one value. Example: (3, 5) and (1, 7) append "3(5),
    /// 7, " and produce the values 5, 5, 5, 7. A repeat count of 0 or less keeps the text but adds
    /// no values.
    /// </summary>
    private string SimpleCoding(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass opType, string valueString, byte count, out System.Collections.Generic.List<string> values) {
        values = new System.Collections.Generic.List<string>();

        for (int i = 0; i < count; i++) {
            short tmpRepeats = m_InitialData.ReadInt16();
            string tmpValue = RegenerateInitialValue(opType);
            if (tmpRepeats != 1) {
                valueString = valueString + tmpRepeats.ToString() + "(" + tmpValue + "), ";
            }
            else {
                valueString = valueString + tmpValue + ", ";
            }

            if (tmpRepeats > 0)
                CheckArrayValueCount((long)values.Count + tmpRepeats);

            for (int j = 0; j < tmpRepeats; j++)
                values.Add(tmpValue);
        }

        return valueString;
    }

    /// <summary>
    /// Compares against the limit of the array currently being decoded; counts are passed as long
    /// so that sums and products of 16-bit counts cannot wrap.
    /// </summary>
    private void CheckArrayValueCount(long valueCount) {
        if (valueCount > m_ArrayElementLimit)
            throw new InconsistentAsssbException("ASSSB inconsistent, more initial values than array elements.");
    }

    /// <summary>
    /// Only an 18-byte input matching both checked bytes is changed, and only byte 14 of a fresh
    /// copy is set to 1.
    /// </summary>
    private static byte[] FixSFC17(byte[] asssb) {
        byte[] fixedAsssb = asssb;

        // SFC17 has wrong entries in ASSSB
        bool isFix = true;

        isFix &= (asssb.Length == 18);

        // BDT_ARRAY
        isFix = isFix && (asssb[13] == 22);
        // SFC17: CHAR(3) 
        isFix = isFix && (asssb[14] == 3);

        if (isFix) {
            fixedAsssb = new byte[asssb.Length];
            System.Array.Copy(asssb, fixedAsssb, asssb.Length);

            // fix SFC17 to CHAR(1)
            fixedAsssb[14] = 0x01;
        }

        return fixedAsssb;
    }

    /// <summary>
    /// Consumes 3 bytes, or 5 when the third byte is 255, and removes that many from TypeSize
    /// instead of advancing the counter. Example: TypeSize 40 becomes 37, or 35. The initial-value
    /// cursor was placed from the original TypeSize and stays where it is.
    /// </summary>
    private void SkipSharedDBStartSequence() {
        short skipBytes = 3;

        // Init Data Pos for initially saved gBlocks in TypeList
        ushort initialTypeSize = m_AsSSBHeader.TypeSize;
        m_TypeListData.ReadBytes(2);

        byte strLenOfGBlock = m_TypeListData.ReadByte();

        if (strLenOfGBlock == 255) {
            m_TypeListData.ReadInt16();
            skipBytes += 2;
        }

        m_AsSSBHeader.TypeSize = (ushort)(initialTypeSize - skipBytes); // resets the TypeSize for the current regeneration
    }
}

}
