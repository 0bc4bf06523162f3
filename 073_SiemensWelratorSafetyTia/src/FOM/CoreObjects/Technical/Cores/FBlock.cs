/*
 * Wraps an offline PLC block core object and adds the failsafe data kept for it. Most properties
 * pass through to an attribute set of a failsafe block info object. The factory's
 * TryGetOrCreateFBlockInfo fetches or creates that info object on every access, and an
 * InvalidOperationException is thrown when it can't. The CRC and know-how protection storage
 * objects are made by the factory on first read and then reused. Compiling, debug information and
 * the loadable binary go straight to the wrapped Block. Dispose releases the know-how storage
 * before the base class disposes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BlobStorage;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugData;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using System;
using System.IO;
using System.Xml;

using IFailsafeBlockInfo = Siemens.Welrator.Safety.Interface.FOM.IFailsafeBlockInfo;
using ILibraryBlockInfo = Siemens.Welrator.Safety.Model.ILibraryBlockInfo;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CommandQuery.Block;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CommandQuery.FBlock;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.VariableTable;
using Siemens.Welrator.Safety.Tia.FOM.DataHandler.Static;
using IFBlock = Siemens.Welrator.Safety.Interface.FOM.IFBlock;
using IDebugInfoXmlAccess = Siemens.Welrator.PlcLanguages.BlockLogic.IDebugInfoXmlAccess;
using IOfflineBlockBase = Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase;
using IFCpu = Siemens.Welrator.Safety.Interface.FOM.IFCpu;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// T must be a reference type implementing IBlock. Subclasses can change behaviour through
    /// OnGetIfrHashCode, IsFob, GetIsValidCached and the two library GUID methods.
    /// </summary>
    internal abstract class FBlock<T> : OfflineBlockBase<T>, IFBlock where T : class, IBlock
    {
        #region Fields
        /// <summary>
        /// Stays null until KnowHowProtectionStorage is first read. Dispose resets it to null, so a
        /// read after that creates a new instance.
        /// </summary>
        private IKnowHowProtectionStorage m_KnowHowProtectionStorage;

        /// <summary>
        /// Filled on the first read of BlockCrc and never reset or disposed in this class.
        /// </summary>
        private IBlockCrc m_BlockCrc;
        #endregion

        #region Methods

        public bool Compile()
        {
            // The ident manager scope covers the whole CompileMake call and is disposed even when
            // compiling throws.
            using (RegisterIdentManager(false))
            {
                return Block.CompileMake();
            }
        }
        #endregion

        #region Properties

        #region Dispatchers

        /// <summary>
        /// Assigned once in the constructor. UsedReferences delegates all reference queries to it.
        /// </summary>
        protected IBlockReferenceDispatcher BlockReferenceDispatcher { get; }

        #endregion

        #region Objects

        /// <summary>
        /// The first read passes this instance to the factory. Every later read returns that same
        /// object.
        /// </summary>
        public IBlockCrc BlockCrc => m_BlockCrc ?? (m_BlockCrc = BlockData.FomTechnicalCoreObjectsBlFactory.CreateBlockCrc(this));

        public IKnowHowProtectionStorage KnowHowProtectionStorage => m_KnowHowProtectionStorage ?? (m_KnowHowProtectionStorage = BlockData.FomTechnicalCoreObjectsBlFactory.CreateKnowHowProtectionStorage(this));

        #endregion

        #region Security

        /// <summary>
        /// The value lives on BlockInfo, not on this object, so all holders of that info object see
        /// the same length.
        /// </summary>
        public int BufferLenForCrcCalculation
        {
            get => BlockInfo.BufferLenForCrcCalculation;
            set => BlockInfo.BufferLenForCrcCalculation = value;
        }
        #endregion

        #region IFBlock

        protected FBlock(ICoreObject iecplBlock, BlockData blockData) : base(iecplBlock, blockData)
        {
            // Runs after the base constructor, so the factory receives an instance whose base
            // state is already set up.
            BlockReferenceDispatcher = blockData.FomTechnicalCoreObjectsBlFactory.CreateBlockReferenceDispatcher(this);
        }

        public void SetKeepKnowHowProtection(bool enable)
        {
            // Writes the attribute on Block without the CheckForIsValid call that SetPassword
            // makes.
            Block.SetBlockAttribute(BlockAttribute.KeepKnowHow, enable);
        }

        public void SetPassword(string passwordHash)
        {
            CheckForIsValid();
            // The string is stored as given. The caller supplies the hash, and nothing is hashed
            // here.
            CoreAttributes.Password = passwordHash;
        }

        public bool IsKnowHowProtected
        {
            get
            {
                CheckForIsValid();
                // For a plus block the answer comes only from ProtectionMode. Either of the two
                // know-how modes counts as protected, with or without write protection.
                if (IsPlusBlock)
                    return ProtectionMode == ProtectionMode.KnowHowProtected ||
                           ProtectionMode == ProtectionMode.KnowHowProtectWithWriteProtection;
                return CoreAttributes.IsKnowHowProtected;
            }

            set
            {
                CheckForIsValid();
                // The setter always writes the core attribute, even for a plus block whose getter
                // reads ProtectionMode instead.
                CoreAttributes.IsKnowHowProtected = value;
            }
        }

        /// <summary>
        /// Direct casts: an extension or CPU of another type raises InvalidCastException rather
        /// than returning null.
        /// </summary>
        public IFBlockExtension FBlockExtension => (IFBlockExtension)BlockExtension;

        public IFCpu FCpu => (IFCpu)Cpu;

        public TTo GetFBlockExtension<TTo>() where TTo : class, IFBlockExtension => this.GetBlockExtension<TTo>();

        #endregion

        #region BRIVOBEX Interface
        public bool HasDebugInfo
        {
            get
            {
                var block = this.Block as ICodeBlock;
                // False when Block is not an ICodeBlock, when it has no debug information object,
                // or when that object is empty.
                return block?.DebugBlockInformation != null && !block.DebugBlockInformation.IsEmpty;
            }
        }

        public XmlDocument DebugInformation
        {
            // Casts Block directly, so unlike HasDebugInfo this throws for a block that is not a
            // code block.
            get => ((ICodeBlock)Block).DebugBlockInformation.ReadFromXmlDocument();
            // Writing stamps the XML with the debug information version taken from the block's
            // model access.
            set => ((ICodeBlock)Block).DebugBlockInformation.WriteFromXmlDocument(value, DebugInformationVersion);
        }

        private Version DebugInformationVersion
        {
            get
            {
                // Looked up again on every write through the loadable code block data access for
                // the block's core object.
                return Siemens.Welrator.Lang.ModelAccess.Blocks.LoadableCodeBlockDataAccess.FromCodeBlock(((ICodeBlock)Block).CoreObject).ModelAccess.BlockDebugInformationVersion;
            }
        }

        public IBaseLoadableBinary LoadableBlockBinary => Block.LoadableBinary;

        #region IFBlockModifyPropsAccessor

        public void CheckIfExistsCreateAndUpdateBlockInfoFromBlock()
        {
            CheckForIsValid();
            // Ensures the info object exists before its header attributes are copied from the
            // block.
            var blockInfo = GetOrCreateFBlockInfo();
            if (blockInfo != null)
            {
                UpdateBlockInfoAttributes(blockInfo);
            }
        }

        /// <summary>
        /// readjustStoredData is passed unchanged to the dispatcher.
        /// </summary>
        public IFBlockReferences UsedReferences(BlockReferenceType blockReferenceTypes, bool readjustStoredData = false) => BlockReferenceDispatcher.UsedReferences(blockReferenceTypes, readjustStoredData);

        #endregion

        #region Unstructured
        
        public bool RelevantForCertification
        {
            // Inverse of IsNotUserCompareRelevant: setting true clears that flag, and setting
            // false sets it.
            get => !IsNotUserCompareRelevant;
            set => IsNotUserCompareRelevant = !value;
        }

        public virtual bool TryGetVersionGuidOfLibraryBlock(out Guid guid)
        {
            // With no library extension the out value is Guid.Empty and the result is false. A
            // stored empty GUID also returns false.
            var blockExtension = GetAsLibraryBlockExtension();
            guid = blockExtension?.VersionGuid ?? Guid.Empty;
            return !guid.Equals(Guid.Empty);
        }

        public virtual bool TryGetTypeGuidOfLibraryBlock(out Guid guid)
        {
            var blockExtension = GetAsLibraryBlockExtension();
            // Same rule as the version GUID, applied to the library type GUID.
            guid = blockExtension?.TypeGuid ?? Guid.Empty;
            return !guid.Equals(Guid.Empty);
        }

        #endregion
        #endregion

        #region Extended Compiler Information

        /// <summary>
        /// FHWS value
        /// </summary>
        public uint FhwsConvert
        {
            get
            {
                // Reading or writing can create the info object as a side effect. It throws if no
                // info object can be obtained.
                return GetFBlockInfoExtension().FailsafeHardwareSignatureConvert;
            }
            set
            {
                GetFBlockInfoExtension().FailsafeHardwareSignatureConvert = value;
            }
        }

        public int GetIfrHashCode()
        {
            CheckForIsValid();
            // XOR combines the CRC hash, the F-program usage hash and the functional signature
            // hash, so their order doesn't matter. Equal parts cancel: 5 ^ 3 ^ 6 = 6 ^ 6 = 0. The
            // default OnGetIfrHashCode returns the combined value unchanged.
            var fBlockIfrHash = BlockCrc.Crc.GetHashCode() ^ UsedInFProgram.GetHashCode() ^ GetFBlockInfoExtension().FunctionalSignature.GetHashCode();
            return OnGetIfrHashCode(fBlockIfrHash);
        }
        #endregion

        #region FOB
        /// <summary>
        /// False here. Subclasses override it to report true.
        /// </summary>
        public virtual bool IsFob => false;

        #region IFBlockExtendedCompilerInformation

        //KHP - Obfuscation

        public bool KhpStoreConsistent
        {
            // Each access fetches the compile storage again through GetCompileStorage, which may
            // create the info object.
            get { return GetCompileStorage().KhpStoreConsistent; }
            set { GetCompileStorage().KhpStoreConsistent = value; }
        }

        public DateTime KhpCompileTimeOfPlain
        {
            get { return GetCompileStorage().KhpCompileTimeOfPlain; }
            set { GetCompileStorage().KhpCompileTimeOfPlain = value; }
        }

        #endregion
        #endregion

        #region IFBlock : ICompileStorage

        /// <summary>
        /// Stored in the compile storage attribute set, like the other properties in this region.
        /// </summary>
        public uint LocalDataByteSize
        {
            get { return GetCompileStorage().LocalDataByteSize; }
            set { GetCompileStorage().LocalDataByteSize = value; }
        }


        public ulong CompileStorageFailsafeCompileSignature64
        {
            get { return GetCompileStorage().FailsafeCompileSignature64; }
            set { GetCompileStorage().FailsafeCompileSignature64 = value; }
        }

        
        public uint BlockFingerprintChecksum
        {
            // The fingerprint keeps an int. In an unchecked context the casts reinterpret the
            // bits, so a stored -1 reads as 4294967295 and writing 4294967295 stores -1.
            get { return (uint)GetFBlockFingerprint().BlockChecksum; }
            set { GetFBlockFingerprint().BlockChecksum = (int)value; }
        }

        public int BlockFingerprintBlockGroup
        {
            get { return GetFBlockFingerprint().BlockGroup; }
            set { GetFBlockFingerprint().BlockGroup = value; }
        }
        
        public int BlockFingerprintBlockMainRole
        {
            get { return GetFBlockFingerprint().BlockMainRole; }
            set { GetFBlockFingerprint().BlockMainRole = value; }
        }
        
        public int BlockFingerprintBlockNameType
        {
            get { return GetFBlockFingerprint().BlockNameType; }
            set { GetFBlockFingerprint().BlockNameType = value; }
        }
        
        public int BlockFingerprintBlockOrigin
        {
            get { return GetFBlockFingerprint().BlockOrigin; }
            set { GetFBlockFingerprint().BlockOrigin = value; }
        }
        #endregion

        #region IFBlock : ILibraryBlockInfo

        /// <summary>
        /// Backed by IsTypeLibElementWithCoded of the library block info attribute set.
        /// </summary>
        public bool LibraryBlockInfoIsTypeLibElementithCoded
        {
            get
            {
                return GetFBlockLibraryBlockInfo().IsTypeLibElementWithCoded;
            }
            set
            {
                GetFBlockLibraryBlockInfo().IsTypeLibElementWithCoded = value;
            }
        }

        public string CompileStorageBSignaturePersistence
        {
            // A null blob reads as null. Otherwise the whole blob stream is read as text.
            get { return GetStringFromCoreXmlBlob(GetCompileStorage().BSignaturePersistence); }
            // Every write wraps the string in a new CoreXmlBlob.
            set { GetCompileStorage().BSignaturePersistence = GetCoreXmlBlobFromString(value); }
        }

        public CoreXmlBlob CompileStoragePlainTreeStorage
        {
            get { return GetCompileStorage().PlainTreeStorage; }
            set { GetCompileStorage().PlainTreeStorage = value; }
        }

        public CoreXmlBlob CompileStorageFunctionalSignatureStorage
        {
            get { return GetCompileStorage().FunctionalSignatureStorage; }
            set { GetCompileStorage().FunctionalSignatureStorage = value; }
        }

        public CoreXmlBlob CompileStorageFunctionalSignatureCompensationStorage
        {
            get 
            {
                // Unlike its neighbours, this value is not in the compile storage. It sits in the
                // IFBlockInfoExpando attribute set, fetched with the create flag true, under the
                // generic attribute "FunctionalSignatureCompensationDataExpando". The getter
                // returns null if the set isn't an IGenericAttributeSet or the attribute isn't a
                // CoreXmlBlob.
                if (BlockData.FomTechnicalCoreObjectsBlFactory.TryGetOrCreateFBlockInfo(this.CoreObject, out var fblockinfo))
                {
                    return (fblockinfo.GetAttributeSet(typeof(IFBlockInfoExpando), true) as IGenericAttributeSet)?.GetAttribute("FunctionalSignatureCompensationDataExpando") as CoreXmlBlob;
                }
                throw new InvalidOperationException($"The fblock '{Name}' can´t get a fblockinfo object");
            }
            set 
            {
                // If the attribute set isn't an IGenericAttributeSet, the value is dropped without
                // an error. The method still returns normally.
                if (BlockData.FomTechnicalCoreObjectsBlFactory.TryGetOrCreateFBlockInfo(this.CoreObject, out var fblockinfo))
                {
                    (fblockinfo.GetAttributeSet(typeof(IFBlockInfoExpando), true) as IGenericAttributeSet)?.SetAttribute("FunctionalSignatureCompensationDataExpando", value);
                    return;
                }
                throw new InvalidOperationException($"The fblock '{Name}' can´t get a fblockinfo object");
            }
        }

        public CoreXmlBlob CompileStorageCodedTreeStorage
        {
            get { return GetCompileStorage().CodedTreeStorage; }
            set { GetCompileStorage().CodedTreeStorage = value; }
        }

        public CoreXmlBlob CompileStorageCompilerBlockVersion
        {
            get { return GetCompileStorage().CompilerBlockVersion; }
            set { GetCompileStorage().CompilerBlockVersion = value; }
        }


        #endregion

        #endregion

        #region IEquatable<IFObject>

        #region IDisposable

        public override void Dispose()
        {
            try
            {
                // The storage is disposed only if it implements IDisposable. BlockCrc is left
                // alone.
                if (m_KnowHowProtectionStorage != null)
                {
                    (m_KnowHowProtectionStorage as IDisposable)?.Dispose();
                    m_KnowHowProtectionStorage = null;
                }
            }
            finally
            {
                // The finally block makes the base disposal run even when disposing the storage
                // throws.
                base.Dispose();
            }
        }
        #endregion
        #endregion

        #region Virtual Functions

        //Hook for possible interfaces to change behavior.
        protected virtual int OnGetIfrHashCode(int fBlockIfrHash) => fBlockIfrHash;

        #endregion

        #region Helper methods

        public IFBlockInfoExtension GetFBlockInfoExtension()
        {
            // The four Get helpers below follow the same pattern and differ only in the attribute
            // set type and the exception message.
            if (BlockData.FomTechnicalCoreObjectsBlFactory.TryGetOrCreateFBlockInfo(this.CoreObject, out var fblockinfo))
            {
                return fblockinfo.GetAttributeSet<IFBlockInfoExtension>();
            }
            throw new InvalidOperationException($"The fblock '{Name}' can´t get a fblockinfo object");
        }

        protected ICompileStorage GetCompileStorage()
        {
            // Backs every compile storage property, so each of those accesses can create the info
            // object.
            if (BlockData.FomTechnicalCoreObjectsBlFactory.TryGetOrCreateFBlockInfo(this.CoreObject, out var fblockinfo))
            {
                return fblockinfo.GetAttributeSet<ICompileStorage>();
            }
            throw new InvalidOperationException($"The fblock '{Name}' can´t get a compilestorage object");
        }

        protected IFBlockFingerprint GetFBlockFingerprint()
        {
            if (BlockData.FomTechnicalCoreObjectsBlFactory.TryGetOrCreateFBlockInfo(this.CoreObject, out var fblockinfo))
            {
                return fblockinfo.GetAttributeSet<IFBlockFingerprint>();
            }
            throw new InvalidOperationException($"The fblock '{Name}' can´t get a fblockfingerprint object");
        }

        protected ILibraryBlockInfo GetFBlockLibraryBlockInfo()
        {
            if (BlockData.FomTechnicalCoreObjectsBlFactory.TryGetOrCreateFBlockInfo(this.CoreObject, out var fblockinfo))
            {
                return fblockinfo.GetAttributeSet<ILibraryBlockInfo>();
            }
            throw new InvalidOperationException($"The fblock '{Name}' can´t get a ILibraryBlockInfo object");
        }
        
        protected IFailsafeBlockInfo GetOrCreateFBlockInfo()
        {
            //Create will be done by getter
            GetFBlockInfoExtension();
            // GetFBlockInfoExtension is called only so the info object gets created. The return
            // value is BlockInfo, not the object the factory produced.
            return BlockInfo;
        }

        protected void UpdateBlockInfoAttributes(IFailsafeBlockInfo blockInfo)
        {
            // Values are copied from the block the info object points to, not from this instance.
            IOfflineBlockBase fBlock = blockInfo.Block;
            blockInfo.ClassicSymbolicName = fBlock.Name;
            blockInfo.Family = fBlock.HeaderFamily;
            blockInfo.FAttribut = fBlock.UsedInFProgram;
            blockInfo.HeaderName = fBlock.HeaderName;
            blockInfo.BlockLanguage = (short)fBlock.Language;
            // Reset to 0 first, so it stays 0 when there is no ILoadableBinary, no checksum, or
            // the converter returns null.
            blockInfo.BlockMC7Signature = (ushort)0;
            // The as cast gives null when the loadable binary is not an ILoadableBinary, and the
            // signature update is then skipped.
            var linaryBinary = fBlock.ExtractEncapsulatedBlock<IBlock>().LoadableBinary as ILoadableBinary;
            if (linaryBinary != null)
            {
                var checksum = linaryBinary.Checksum;
                if (checksum != null)
                {
                    var conterver = new Interface.TypeConverter.SignatureConverter();
                    var value = conterver.ConvertFromString(checksum);
                    if (value != null)
                    {
                        // The unboxing throws InvalidCastException unless the converter returned a
                        // boxed int. The ushort cast keeps only the low 16 bits, so 0x12345
                        // becomes 0x2345.
                        var tempMc7Signature = (int)value;
                        blockInfo.BlockMC7Signature = (ushort)tempMc7Signature;
                    }
                }
            }

            //the name of the IEC-block
            blockInfo.Name = fBlock.Name;
            // BlockNumber is cast to uint and BlockType to short to fit the info object's field
            // types.
            blockInfo.BlockNumber = (uint)fBlock.BlockNumber;
            blockInfo.BlockType = (short)fBlock.BlockType;
            blockInfo.BlockVersion = fBlock.HeaderVersion;
            blockInfo.InterfaceTimestamp = fBlock.TimeStamps.InterfaceModificationTime;
        }

        private IFLibraryBlock GetAsLibraryBlockExtension()
        {
            // Returns null for an invalid core object or a block without extension. It also
            // returns null when the extension is not an IFLibraryBlock.
            if (!CoreObject.IsValid || !HasBlockExtension)
                return null;
            return GetFBlockExtension<IFBlockExtension>() as IFLibraryBlock;
        }

        /// <summary>
        /// Absoluter Name des FBlocks / FBs
        /// </summary>
        public new string AbsoluteName => IecplUtilities.GetAbsoluteName(Block);

        private string GetStringFromCoreXmlBlob(CoreXmlBlob blob)
        {
            if (blob == null) { return null; }

            // The reader disposes the read-only blob stream when reading finishes.
            using (StreamReader sr = new StreamReader(blob.GetStream(BlobMode.ReadOnly)))
            {
                return sr.ReadToEnd();
            }
        }

        private CoreXmlBlob GetCoreXmlBlobFromString(string value)
        {
            return new CoreXmlBlob(value);
        }

        /// <summary>
        /// Recomputed on every read through the virtual GetIsValidCached. No value is stored.
        /// </summary>
        public bool IsValidCached => GetIsValidCached();

        protected virtual bool GetIsValidCached()
        {
            // By default, true only when the core object is a safety subtype.
            return CommonUtilities.IsSafetySubtype(CoreObject);
        }

        #endregion
    }
}
