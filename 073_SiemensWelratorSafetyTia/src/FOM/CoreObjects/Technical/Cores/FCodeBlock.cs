/*
 * Wraps a failsafe code block so callers can read and change its compiler settings, block
 * attributes and signatures, link it to a global-context correction block, and keep two XML lookup
 * tables of old block names in the block's attribute set. The compiler version storage, type
 * library connection and correction link logic are built lazily from the factories given to the
 * constructor. The Store methods build the lookup tables from the block's references. GetXmlReader
 * reads them back, and the tables are rewritten in place when idents are merged. Some members act
 * only on plus code blocks, and for classic blocks they either do nothing or throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Common.XmlSupport;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using DOLExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// Abstract base for failsafe code blocks; members mostly delegate to the wrapped code block
    /// exposed as Block by FBlock&lt;ICodeBlock&gt;.
    /// </summary>
    internal abstract class FCodeBlock : FBlock<ICodeBlock>, IFCodeBlock
    {
        /// <summary>
        /// Not cached: every access fetches the attribute set again from the core object
        /// encapsulated in BlockInfo, so reads and writes through it always use the stored
        /// attributes.
        /// </summary>
        private IFBlockInfo FBlockInfo
        {
            get { return BlockInfo.ExtractEncapsulatedCoreObject().GetAttributeSet<IFBlockInfo>(); }
        }

        #region Constructors and the Factory

        /// <summary>
        /// Lazy, so that each of these three helpers is only created when a member that needs it is
        /// first used.
        /// </summary>
        private readonly Lazy<IStorage<ICompilerBlockVersion>> m_CompilerBlockVersionStorage;
        /// <summary>
        /// The factory lambdas capture this, and deferring them means they receive the instance
        /// only after construction has finished.
        /// </summary>
        private readonly Lazy<ITypeLibraryConnection> m_TypeLibraryConnection;
        private readonly Lazy<ICodedCorrectionLinkLogic> m_CodedCorrectionLinkLogic;

        /// <summary>
        /// Builds, reads and rewrites the XML of both lookup tables; it is given this block on
        /// every call instead of holding it.
        /// </summary>
        private readonly IBlocknameLookupStorage m_BlocknameLookupStorage;       

        protected FCodeBlock(ICoreObject iecplBlock, BlockData blockData, IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase> converter, IInterfaceCommonFactory commonFactory, IBlocknameLookupStorage blocknameLookupStorage)
            : base(iecplBlock, blockData)
        {
            m_CompilerBlockVersionStorage = new Lazy<IStorage<ICompilerBlockVersion>>(() => commonFactory.CreateDataContractCompilerBlockVersionStorage(converter, this));
            m_TypeLibraryConnection = new Lazy<ITypeLibraryConnection>(() => blockData.FomTechnicalCoreObjectsBlFactory.CreateTypeLibraryConnection(this));
            // Passed as a method group, because the correction link logic does not depend on this
            // instance and receives the block on each call instead.
            m_CodedCorrectionLinkLogic = new Lazy<ICodedCorrectionLinkLogic>(commonFactory.CreateCodedCorrectionLinkLogic);
            m_BlocknameLookupStorage = blocknameLookupStorage;
        }

        #endregion

        #region IFCodeBlock Members

        /// <summary>
        /// Validates the block before reading its text, as PropagationSignature does for both get
        /// and set.
        /// </summary>
        public string SyntacticalText
        {
            get
            {
                CheckForIsValid();
                return Block.SyntacticalText;
            }
        }

        /// <summary>
        /// Only plus code blocks have a debug switch; for any other block this is a no-op.
        /// </summary>
        public void DisableDebugInfo()
        {
            var plusBlock = Block as IPlusCodeBlock;
            if (plusBlock != null)
            {
                plusBlock.DebugSwitch = DebugSwitch.Off;
            }
        }

        /// <summary>
        /// The comparison is an exact, case-sensitive match on "true". A missing setting (null) or
        /// any other text leaves the setting unchanged.
        /// </summary>
        public void DisableAutoEnoGeneration()
        {
            var value = Block.GetCompilerSettings().Get("BRIVOBEX.SetFlagAutomatically");
            if (value != null && value.Equals("true"))
            {
                Block.GetCompilerSettings().Set("BRIVOBEX.SetFlagAutomatically", "false");
            }
        }

        /// <summary>
        /// Both get and set throw FomException for classic blocks, so callers must check
        /// IsPlusBlock before using this property.
        /// </summary>
        public bool OpensWithoutCreationOfTagsForSimpleAccess
        {
            get
            {
                if (!IsPlusBlock)
                    throw new FomException("The property OpensWithoutCreationOfTagsForSimpleAccess is not supported for classic blocks!");

                return FBlockInfo.OpensWithoutCreationOfTagsForSimpleAccess;
            }
            set
            {
                if (!IsPlusBlock)
                    throw new FomException("The property OpensWithoutCreationOfTagsForSimpleAccess is not supported for classic blocks!");

                FBlockInfo.OpensWithoutCreationOfTagsForSimpleAccess = value;
            }
        }

        /// <summary>
        /// Passes straight through to the 64-bit failsafe compile signature held in the base
        /// class's compile storage.
        /// </summary>
        public ulong CompileSignature
        {
            get { return CompileStorageFailsafeCompileSignature64; }
            set { CompileStorageFailsafeCompileSignature64 = value; }
        }

        /// <summary>
        /// A signature of 0 is taken to mean the block has none.
        /// </summary>
        public bool HasCompileSignature
        {
            get { return CompileSignature != 0; }
        }

        public int PropagationSignature
        {
            get
            {
                CheckForIsValid();
                return GetFBlockInfoExtension().PropagationSignature;
            }
            set
            {
                CheckForIsValid();
                GetFBlockInfoExtension().PropagationSignature = value;
            }
        }

        /// <summary>
        /// Writes only when the value differs, so assigning the current value leaves the block
        /// attribute untouched; CodeVersion1 follows the same pattern.
        /// </summary>
        public bool IecCheck
        {
            get { return Block.GetBlockAttribute(BlockAttribute.IecCheck); }
            set
            {
                if (Block.GetBlockAttribute(BlockAttribute.IecCheck) != value)
                {
                    Block.SetBlockAttribute(BlockAttribute.IecCheck, value);
                }
            }
        }

        public uint LocalClassicDataLength
        {
            get { return Block.LocalClassicDataLength; }
        }

        public IFeedbackContext FeedbackContext
        {
            get { return Block.FeedbackContext; }
            set { Block.FeedbackContext = value; }
        }

        public bool CodeVersion1
        {
            get { return Block.GetBlockAttribute(BlockAttribute.CodeVersion1); }
            set
            {
                if (Block.GetBlockAttribute(BlockAttribute.CodeVersion1) != value)
                {
                    Block.SetBlockAttribute(BlockAttribute.CodeVersion1, value);
                }
            }
        }

        /// <summary>
        /// A library instruction is reported exactly when the block carries PLC library info.
        /// </summary>
        public bool HasLibInstruction
        {
            get { return (Block.PlcLibraryInfo != null); }
        }

        /// <summary>
        /// Reads the unlock state from the block's object protection language service.
        /// </summary>
        public bool IsUnlocked
        {
            get { return ((IIecplObjectProtection)Block.GetLanguageService(typeof(IIecplObjectProtection))).IsUnlocked; }
        }

        public void Open()
        {
            Block.Open();
        }

        public void Close()
        {
            Block.Close();
        }

        /// <summary>
        /// Settings are updated only when CheckSettings reports them out of date.
        /// </summary>
        public void UpdateCompilerSettings()
        {
            ICompilerSettingsBlockLogic settingsBlockLogic = Block.GetCompilerSettingsBlockLogic();

            if (!settingsBlockLogic.CheckSettings())
            {
                settingsBlockLogic.UpdateSettings();
            }
        }


        #endregion

        #region IFCodeBlockBase Members

        public bool HasGlobalContextCorrectionBlock
        {
            get { return m_CodedCorrectionLinkLogic.Value.HasLinkedCorrectionElements(this); }
        }

        /// <summary>
        /// Throws unless a link exists and the link logic can return it. Single() also throws if
        /// the link logic returns zero or several elements, so exactly one correction block is
        /// expected.
        /// </summary>
        public IFDataBlock GlobalContextCorrectionBlock
        {
            get
            {
                IReadOnlyList<IFDataBlock> correctionElements;
                if (!HasGlobalContextCorrectionBlock || !m_CodedCorrectionLinkLogic.Value.TryGetLinkedCorrectionElements(this, out correctionElements))
                {
                    throw new InvalidOperationException("The code block has no GlobalCorrectionBlock linked! Ask HasGlobalContextCorrectionBlock!");
                }
                return correctionElements.Single();
            }

            // A correction block can be linked only once: a second assignment throws, and there is
            // no unlinking here.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (HasGlobalContextCorrectionBlock)
                {
                    throw new InvalidOperationException("The code block has already a GlobalCorrectionBlock linked!");
                }

                m_CodedCorrectionLinkLogic.Value.AddLinkToCorrectionElement(this, value);
            }
        }



        /// <summary>
        /// OldBlockNameLookupTableXmlContent throws when no table is stored, so callers should ask
        /// HasOldBlockNameLookupTable first. The reader is disposed once the storage has parsed it.
        /// </summary>
        public IDictionary<string, IOfflineBlockBase> GetOldBlockNameLookupTable(IFBlockReferences blockReferences, bool withInvalidReferencesAsNull = false)
        {
            if (blockReferences == null)
            {
                throw new ArgumentNullException("blockReferences");
            }

            using (var xmlReader = OldBlockNameLookupTableXmlContent)
            {
                return m_BlocknameLookupStorage.ReadOldLookupTable(this, blockReferences, withInvalidReferencesAsNull, xmlReader);
            }
        }


        /// <summary>
        /// For a FOB, the old-name tables of the other F code blocks found in this block's table
        /// are merged in, and each entry overwrites any existing key. For example, if this table
        /// maps "A" to X and a referenced block maps "A" to Y, the result maps "A" to Y. Only one
        /// level is expanded, so blocks brought in by the merged tables are not read themselves.
        /// </summary>
        public IDictionary<string, IOfflineBlockBase> GetOldBlockNameLookupTableFobSplitSupport(IBlockReferenceResolver blockReferenceResolver)
        {
            if (blockReferenceResolver == null)
            {
                throw new ArgumentNullException("blockReferenceResolver");
            }

            var lookup = GetOldBlockNameLookupTable(blockReferenceResolver.GetBlockReferencesFor(this, BlockReferenceType.Block), false);

            if (IsFob)
            {
                // ToList takes a snapshot, because lookup is written inside the loop and
                // enumerating its Values directly would throw. Excluding this block avoids reading
                // its own table a second time.
                foreach (var fCodeBlock in lookup.Values.OfType<IFCodeBlock>().Where(x => !x.Equals(this)).ToList())
                {
                    foreach (var interfaceItem in fCodeBlock.GetOldBlockNameLookupTable(blockReferenceResolver.GetBlockReferencesFor(fCodeBlock, BlockReferenceType.Block)))
                    {
                        lookup[interfaceItem.Key] = interfaceItem.Value;
                    }
                }
            }

            return lookup;
        }

        public ICollection<KeyValuePair<string, IOfflineBlockBase>> GetOldOriginalBlockNameLookupTable(IFBlockReferences blockReferences, bool withInvalidReferencesAsNull = false)
        {
            if (blockReferences == null)
            {
                throw new ArgumentNullException("blockReferences");
            }

            using (var xmlReader = OldOriginalBlockNameLookupTableXmlContent)
            {
                return m_BlocknameLookupStorage.ReadOldOriginalBlocknameList(this, blockReferences, withInvalidReferencesAsNull, xmlReader);
            }
        }

        /// <summary>
        /// Accepts the two forms the stored attribute can have, a CoreXmlBlob or a raw XML string.
        /// Strings are parsed with DTD processing ignored and no XmlResolver. Any other value
        /// throws PersistenceException, and for null the message begins with an empty type name.
        /// </summary>
        private XmlReader GetXmlReader(object value)
        {
            var coreXmlBlob = value as CoreXmlBlob;
            if (coreXmlBlob != null)
            {
                return coreXmlBlob.GetXmlReader();
            }

            var xmlText = value as string;
            if (xmlText != null)
            {
                return new XmlTextReader(new StringReader(xmlText)) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            }

            throw new PersistenceException(value?.GetType().FullName + " can not be used as xml input.");
        }

        /// <summary>
        /// A stored value with length 0 counts the same as no table.
        /// </summary>
        public bool HasOldBlockNameLookupTable
        {
            get
            {
                var xmlContent = FBlockInfo.OldBlockNameLookupTable;
                return xmlContent != null && xmlContent.Length > 0;
            }
        }

        public bool HasOldOriginalBlockNameLookupTable
        {
            get
            {
                var xmlContent = FBlockInfo.OldOriginalBlockNameLookupTable;
                return xmlContent != null && xmlContent.Length > 0;
            }
        }

        /// <summary>
        /// Builds the table from UsedReferences called with true, while
        /// StoreOldOriginalBlockNameLookupTable passes false.
        /// </summary>
        public void StoreOldBlockNameLookupTable()
        {
            IFBlockReferences currentReferences = UsedReferences(BlockReferenceType.Block, true);
            FBlockInfo.OldBlockNameLookupTable = new CoreXmlBlob(m_BlocknameLookupStorage.CreateOldBlockNameLookupTable(this, currentReferences));
        }

        /// <summary>
        /// The caller owns the returned reader and must dispose it, as GetOldBlockNameLookupTable
        /// does with a using block.
        /// </summary>
        public XmlReader OldBlockNameLookupTableXmlContent
        {
            get
            {
                CheckForDisposed();
                if (!HasOldBlockNameLookupTable)
                {
                    throw new InvalidOperationException("Has no HasOldBlockNameLookupTable");
                }
                return GetXmlReader(FBlockInfo.OldBlockNameLookupTable);
            }
        }

        public XmlReader OldOriginalBlockNameLookupTableXmlContent
        {
            get
            {
                CheckForDisposed();
                if (!HasOldOriginalBlockNameLookupTable)
                {
                    throw new InvalidOperationException("Has no HasOldOriginalBlockNameLookupTable");
                }
                return GetXmlReader(FBlockInfo.OldOriginalBlockNameLookupTable);
            }
        }

        public void StoreOldOriginalBlockNameLookupTable()
        {
            var originalReferences = UsedReferences(BlockReferenceType.Block, false);
            FBlockInfo.OldOriginalBlockNameLookupTable = new CoreXmlBlob(m_BlocknameLookupStorage.CreateOriginalBlocknameList(this, originalReferences));
        }

        public void CleanOldOriginalBlockNameLookupTable()
        {
            FBlockInfo.OldOriginalBlockNameLookupTable = new CoreXmlBlob();
        }

        /// <summary>
        /// Each table is rewritten only if it is present, so an absent table is left as it is and
        /// never passed to GetXmlReader.
        /// </summary>
        public void ChangeLookupTablesIdents(IDictionary<uint, uint> identMergeInfos)
        {
            if (HasOldBlockNameLookupTable)
            {
                ChangeOldBlockNameLookupTablesIdents(identMergeInfos);
            }
            if (HasOldOriginalBlockNameLookupTable)
            {
                ChangeOldOriginalBlockNameLookupTablesIdents(identMergeInfos);
            }
        }

        public void CleanupOldBlockNameLookupTable()
        {
            FBlockInfo.OldBlockNameLookupTable = new CoreXmlBlob();
        }

        /// <summary>
        /// Yields lazily: the ident manager stays registered until enumeration ends or the
        /// enumerator is disposed, because the using block runs inside the iterator. Only INPUT and
        /// OUTPUT simple accesses produce addresses. A UDT access yields one address per elementary
        /// member, and any other access yields its own offset.
        /// </summary>
        public IEnumerable<IFailsafeAddressStorage> GetCurrentInputOutputReferences()
        {
            using (var identManager = RegisterIdentManager(false))
            {
                foreach (var simpleAccess in identManager.GetIdentsByType(typeof(DOLExternal.Ident.ISimpleAccess), true, Interface.IdentManagerConstants.DefaultIdentSearchMode).
                    Cast<ISimpleAccessWrapper>().Where(t => t.Range == DOLExternal.Ident.OperandRange.INPUT || t.Range == DOLExternal.Ident.OperandRange.OUTPUT))
                {
                    
                    if (simpleAccess.HasUdt)
                    {
                        var baseOffset = simpleAccess.AbsOffset;
                        foreach (var member in simpleAccess.Udt.TypeInterface.AllElementaryMembers)
                        {
                            uint memberOffset, absoluteOffset = 0;

                            //AbsoluteOffset of UDT Member can be a negative value.. We need the value in unsigned for ast, isa and Failsafe-Checkingtool!
                            memberOffset = (uint)(member.AbsoluteOffset);
                            // uint addition wraps modulo 2^32 in an unchecked context. For
                            // example, base 16 plus member offset 4 gives 20, and base 16 plus a
                            // member offset of -4 (cast to 4294967292) gives 12.
                            absoluteOffset = baseOffset + memberOffset;

                                yield return new FailsafeAddressStorage(absoluteOffset, simpleAccess.Range);
                            
                        }
                    }
                    else
                    {
                        yield return new FailsafeAddressStorage(simpleAccess.AbsOffset, simpleAccess.Range);
                    }
                }
            }
        }

        #endregion

        #region FBlock Related Stuff

        /// <summary>
        /// Created on first access through the common factory with the converter passed to the
        /// constructor.
        /// </summary>
        public IStorage<ICompilerBlockVersion> CompilerBlockVersion
        {
            get { return m_CompilerBlockVersionStorage.Value; }
        }

        #endregion

        #region IFCodeBlockEx

        /// <summary>
        /// Keeps an ident manager registered while the patcher runs. The patcher gets the
        /// encapsulated IBlock, null as its second argument and a null result list. Any results it
        /// puts in that list are thrown away, and only its boolean result is returned.
        /// </summary>
        public bool PatchBlock(Siemens.Welrator.Lang.Make.IBlockPatcher blockPatcher)
        {
            if (blockPatcher == null)
                throw new ArgumentNullException("blockPatcher");


            using (RegisterIdentManager(false))
            {
                IList<DOLExternal.Workflow.IdentCheckResult> dummy = null;
                return blockPatcher.PatchBlock(this.ExtractEncapsulatedBlock<IBlock>(), null, ref dummy);
            }
        }

        public ITypeLibraryConnection TypeLibraryConnection
        {
            get { return m_TypeLibraryConnection.Value; }
        }

        /// <summary>
        /// Taken from the base class's reference dispatcher each time it is read.
        /// </summary>
        public IFBlockReferences InvalidBlockReferences
        {
            get { return BlockReferenceDispatcher.GetInvalidBlockReferences(); }
        }

        #endregion

        #region IFBlockWithLoadMemoryLengthCorrection Members

        /// <summary>
        /// Throws for non-plus blocks. The correction value is always stored, but the load memory
        /// length is recalculated only when refresh is true.
        /// </summary>
        public void AdaptLoadMemoryLengthAndRefreshIfNeeded(long loadMemoryCorrectionValue, bool refresh)
        {
            var block = Block as IPlusCodeBlock;
            if (block == null)
                throw new InvalidOperationException("AdaptLoadMemoryLengthAndRefreshIfNeeded can just be called for PlusCodeBlocks!");

            block.LoadMemoryCorrectionValue = loadMemoryCorrectionValue;
            if (refresh)
            {
                block.RefreshLoadMemoryLength();
            }
        }

        #endregion

        #region Private Support

        /// <summary>
        /// Reads the stored table, remaps its idents through identMergeInfos, and replaces the
        /// attribute with the new XML. The reader is disposed after the rewrite.
        /// </summary>
        private void ChangeOldBlockNameLookupTablesIdents(IDictionary<uint, uint> identMergeInfos)
        {
            using (var xmlReader = GetXmlReader(FBlockInfo.OldBlockNameLookupTable))
            {
                FBlockInfo.OldBlockNameLookupTable = new CoreXmlBlob(m_BlocknameLookupStorage.ChangeIdents(xmlReader, identMergeInfos));
            }
        }

        private void ChangeOldOriginalBlockNameLookupTablesIdents(IDictionary<uint, uint> identMergeInfos)
        {
            using (var xmlReader = GetXmlReader(FBlockInfo.OldOriginalBlockNameLookupTable))
            {
                FBlockInfo.OldOriginalBlockNameLookupTable = new CoreXmlBlob(m_BlocknameLookupStorage.ChangeIdents(xmlReader, identMergeInfos));
            }
        }

        #endregion

    }
}
