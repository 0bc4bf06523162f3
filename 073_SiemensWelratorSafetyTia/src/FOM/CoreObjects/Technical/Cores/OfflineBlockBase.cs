/*
 * Wraps a block's core object and exposes its header texts, names, protection, compile state,
 * library data and loadable binary, mostly by casting Block to IIECPLObject, IBlock or IBlockBase
 * and reading or writing through it. Helper objects (CPU wrapper, compile interface, block
 * interface, time stamps, block extension) are made by the factory in BlockData on first use and
 * then cached in fields. Properties backed by block info return empty or false, and setters do
 * nothing, when HasBlockInfo is false. The cached block extension is dropped when it raises
 * BlockExtensionChanged or stops being valid, and Dispose releases it before the other cached
 * helpers and then the base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Internal;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Blocks;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

internal class OfflineBlockBase<T> : CommonBlockBase<T>, IOfflineBlockBase, ICommonBlockBase, IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged, IHasUnspecificCpu where T : class, IBlock
{
    /// <summary>
    /// Set on every RegisterIdentManager call, so it holds the manager from the most recent
    /// registration.
    /// </summary>
    private IFailsafeIdentManager? m_LastRegisteredIdentManager;

    private ICompileInterface? m_CompileInterface;

    private IHasUnspecificCpu? m_CpuWrapper;

    private IBlockInterface? m_FBlockInterface;

    private IBlockTimeStamps? m_BlockTimeStamps;

    /// <summary>
    /// Cached block extension; TryGetBlockExtension fills it and DisposeBlockExtension clears it.
    /// </summary>
    private IBlockExtension? m_BlockExtensionBuffer;

    private IHasUnspecificCpu CpuWrapper
    {
        // Made on first access and kept for the object's lifetime; unlike most members, no
        // validity or disposal check runs here.
        get
        {
            if (m_CpuWrapper == null)
            {
                m_CpuWrapper = BlockData.FomTechnicalCoreObjectsBlFactory.CreateCpuWrapper(CoreObject);
            }
            return m_CpuWrapper;
        }
    }

    protected BlockData BlockData { get; }

    protected OfflineBlockBase(ICoreObject iecplBlock, BlockData blockData)
        : base(iecplBlock, blockData.FailsafeObjectFactory, blockData.IecplFacade)
    {
        BlockData = blockData;
        BlockData.CheckRequired();
    }

    protected ICoreAttributes CoreAttributes
    {
        get
        {
            // GetCoreAttributes is only reached after the object passes the validity check, so
            // every caller of CoreAttributes gets that check too.
            CheckForIsValid();
            return CoreObject.GetCoreAttributes(true);
        }
    }

    public string OriginalBlockNameStorage
    {
        // Reads the raw stored name; with no block info it is empty, so OriginalBlockName then
        // falls back to BlockName.
        get
        {
            if (HasBlockInfo)
            {
                return BlockInfo.OriginalBlockName;
            }
            return string.Empty;
        }
        set
        {
            if (HasBlockInfo)
            {
                BlockInfo.OriginalBlockName = value;
            }
        }
    }

    public string OriginalBlockName
    {
        get
        {
            // An empty stored value means no override exists, so the current block name is
            // returned instead.
            string originalBlockNameStorage = OriginalBlockNameStorage;
            if (!string.IsNullOrEmpty(originalBlockNameStorage))
            {
                return originalBlockNameStorage;
            }
            return BlockName;
        }
        set
        {
            // Null or empty is rejected here; clearing the override goes through
            // CleanOriginalBlockName, which writes the storage directly.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentOutOfRangeException("value");
            }
            OriginalBlockNameStorage = value;
        }
    }

    public void CleanOriginalBlockName()
    {
        OriginalBlockNameStorage = string.Empty;
    }

    public bool HasOverwrittenOriginalBlockName => !string.IsNullOrEmpty(OriginalBlockNameStorage);

    public string HeaderName
    {
        get
        {
            return ((IIECPLObject)Block).Header.HeaderName;
        }
        set
        {
            ((IIECPLObject)Block).Header.SetHeaderName(value);
        }
    }

    public string HeaderFamily
    {
        get
        {
            return ((IIECPLObject)Block).Header.Family;
        }
        set
        {
            ((IIECPLObject)Block).Header.SetHeaderFamily(value);
        }
    }

    public string HeaderAuthor
    {
        get
        {
            return ((IIECPLObject)Block).Header.Author;
        }
        set
        {
            ((IIECPLObject)Block).Header.SetHeaderAuthor(value);
        }
    }

    public string Comment
    {
        get
        {
            return ((IIECPLObject)Block).Header.Comment;
        }
        set
        {
            ((IIECPLObject)Block).Header.SetComment(value);
        }
    }

    public ProtectionMode ProtectionMode
    {
        get
        {
            CheckForIsValid();
            return CoreAttributes.Protection;
        }
        set
        {
            CheckForIsValid();
            CoreAttributes.Protection = value;
        }
    }

    public bool IsLocked
    {
        get
        {
            CheckForDisposed();
            // A non-zero protection mode means some protection is set; the block counts as locked
            // only if the protection service also reports that it has not been unlocked, and an
            // unprotected block is never locked.
            if (ProtectionMode != 0)
            {
                return !IecplObjectProtection.IsUnlocked;
            }
            return false;
        }
    }

    public bool IsUserKnowHowProtected
    {
        get
        {
            CheckForDisposed();
            return ProtectionMode == ProtectionMode.UserKnowHowProtected;
        }
    }

    /// <summary>
    /// With no block info the getter returns false and the setter discards the value.
    /// </summary>
    public bool UsePersistedBSignatureDescriptor
    {
        get
        {
            CheckForIsValid();
            if (!HasBlockInfo)
            {
                return false;
            }
            return BlockInfo.UsePersistedBSignatureDescriptor;
        }
        set
        {
            CheckForIsValid();
            if (HasBlockInfo)
            {
                BlockInfo.UsePersistedBSignatureDescriptor = value;
            }
        }
    }

    public IIecplObjectProtection ObjectProtection
    {
        get
        {
            return (IIecplObjectProtection)((ILanguageServiceProvider)Block).GetLanguageService(typeof(IIecplObjectProtection));
        }
    }

    public ICompileInterface CompileInterface
    {
        get
        {
            CheckForDisposed();
            // Created once per instance and reused; it is released in Dispose if it implements
            // IDisposable.
            if (m_CompileInterface == null)
            {
                m_CompileInterface = BlockData.FomTechnicalCoreObjectsBlFactory.CreateCompileInterface(this);
            }
            return m_CompileInterface;
        }
    }

    public uint Rid
    {
        get
        {
            CheckForDisposed();
            RId2 rId = ((IIECPLObject)Block).RId;
            // Each half of the runtime id is truncated to 16 bits, High goes into the upper half
            // and Low into the lower half; for example High 1 and Low 2 give 0x00010002, which is
            // 65538.
            return ((uint)(ushort)rId.High << 16) | (ushort)rId.Low;
        }
    }

    /// <summary>
    /// Does nothing without block info, because LibraryBlockComment could not store the text.
    /// </summary>
    public void MoveCommentToInvisiblePart()
    {
        if (!HasBlockInfo)
        {
            return;
        }
        // The comment is copied before the header is cleared; reversing these two steps would
        // store an empty text.
        LibraryBlockComment = ((IIECPLObject)Block).Header.Comment;
        ClearBlockComment();
    }

    public string BlockAbsoluteName
    {
        get
        {
            CheckForDisposed();
            return IecplUtilities.GetAbsoluteName((IIECPLObject)Block);
        }
        set
        {
            CheckForDisposed();
            ((IBlock)Block).SetAbsoluteName(value);
        }
    }

    public IFolder Folder
    {
        get
        {
            CheckForDisposed();
            return ModelUtilities.GetFolder(CoreObject, BlockData.FailsafeObjectFactory);
        }
    }

    public IBlockInterface BlockInterface
    {
        get
        {
            // The validity check runs only on the first call; later calls return the cached
            // instance directly.
            if (m_FBlockInterface == null)
            {
                CheckForIsValid();
                m_FBlockInterface = BlockData.FomTechnicalCoreObjectsBlFactory.CreateBlockInterface(this);
            }
            return m_FBlockInterface;
        }
    }

    /// <summary>
    /// Builds a full list at once, with a new wrapper for each compile unit on every call.
    /// </summary>
    public IEnumerable<IFCompileUnit> GetCompileUnits()
    {
        IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory = BlockData.FomTechnicalCoreObjectsBlFactory;
        List<IFCompileUnit> compileUnits = new List<IFCompileUnit>();
        foreach (ICompileUnit compileUnit in ((IBlock)Block).CompileUnits)
        {
            compileUnits.Add(fomTechnicalCoreObjectsBlFactory.CreateCompileUnit(compileUnit));
        }
        return compileUnits;
    }

    public void DeleteCompileUnitAt(int index)
    {
        ((IBlock)Block).CompileUnits.DeleteCompileUnitAt(index);
    }

    public IFCompileUnit InsertCompileUnitAt(int index, ProgrammingLanguage language)
    {
        // Returns a wrapper around the unit the block's collection has just created at that index.
        return BlockData.FomTechnicalCoreObjectsBlFactory.CreateCompileUnit(((IBlock)Block).CompileUnits.InsertNewCompileUnitAt(index, language));
    }

    public bool HasBlockExtension
    {
        get
        {
            CheckForDisposed();
            // Once a buffer exists this returns true without checking IsValid; only the
            // BlockExtension getter rebuilds an invalid buffer.
            if (m_BlockExtensionBuffer == null)
            {
                // The field is passed as the out argument, so a successful attempt also fills the
                // cache.
                return TryGetBlockExtension(out m_BlockExtensionBuffer);
            }
            return true;
        }
    }

    public IBlockExtension BlockExtension
    {
        get
        {
            CheckForDisposed();
            // A missing or invalid buffer is released first, which detaches its event handler,
            // before a new extension is requested.
            if (m_BlockExtensionBuffer == null || !m_BlockExtensionBuffer.IsValid)
            {
                DisposeBlockExtension();
                if (!TryGetBlockExtension(out m_BlockExtensionBuffer))
                {
                    // Thrown when the factory cannot create an extension; callers that only need
                    // to know whether one exists should use HasBlockExtension.
                    throw new InvalidOperationException("Error while creation of BlockExtension for block " + Name + ".");
                }
            }
            return m_BlockExtensionBuffer;
        }
    }

    public TTo GetBlockExtension<TTo>() where TTo : class, IBlockExtension
    {
        CheckForDisposed();
        // The BlockExtension getter may already throw if no extension can be created; this method
        // adds a second exception for an extension of the wrong type.
        TTo val = BlockExtension as TTo;
        if (val == null)
        {
            throw new InvalidOperationException($"Block extension is not of type {typeof(TTo)} for core object {Name}.");
        }
        return val;
    }

    public bool IsXp123CoverBlock
    {
        get
        {
            // A block without a cover module reports false for both cover checks.
            ICoverModule coverModule = GetCoverModule();
            if (coverModule != null)
            {
                return coverModule.IsXp123Module;
            }
            return false;
        }
    }

    public bool IsBaseIdCoverBlock
    {
        get
        {
            ICoverModule coverModule = GetCoverModule();
            if (coverModule != null)
            {
                return coverModule.IsBaseIdSupported;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns null when the block has no extension, the extension is not a driver schema, or the
    /// schema has no cover concept; otherwise only the first module is considered.
    /// </summary>
    private ICoverModule? GetCoverModule()
    {
        ICoverModule result = null;
        if (HasBlockExtension)
        {
            IDriverSchema driverSchema = BlockExtension as IDriverSchema;
            if (driverSchema != null)
            {
                IDriverCoverSchema driverConceptSchema = driverSchema.GetDriverConceptSchema<IDriverCoverSchema>();
                if (driverConceptSchema != null)
                {
                    result = driverConceptSchema.Modules.FirstOrDefault();
                }
            }
        }
        return result;
    }

    public IBlockTimeStamps TimeStamps
    {
        get
        {
            CheckForIsValid();
            // Created on first access and then reused; the validity check still runs on every
            // call.
            return m_BlockTimeStamps ?? (m_BlockTimeStamps = BlockData.FomTechnicalCoreObjectsBlFactory.CreateBlockTimeStamps((IBlock)Block));
        }
    }

    public bool HiddenFromUser
    {
        get
        {
            if (HasBlockInfo)
            {
                return BlockInfo.IsHiddenFromUser;
            }
            return false;
        }
        // Without block info the new value is discarded and the getter keeps returning false.
        set
        {
            if (HasBlockInfo)
            {
                BlockInfo.IsHiddenFromUser = value;
            }
        }
    }

    public string LibraryBlockComment
    {
        get
        {
            if (!HasBlockInfo)
            {
                return string.Empty;
            }
            return BlockInfo.LibraryBlockComment;
        }
        set
        {
            if (HasBlockInfo)
            {
                BlockInfo.LibraryBlockComment = value;
            }
        }
    }

    public ChangeState CompileState
    {
        get
        {
            return ((IIECPLObject)Block).CurrentChangeState;
        }
        set
        {
            ((IIECPLObject)Block).CurrentChangeState = value;
        }
    }

    public bool IsUpToDate => CompileState == ChangeState.UpToDate;

    public bool HasExternalDependencyChange
    {
        get
        {
            // True when the make level has either the external dependency flag or the SiMoNet flag
            // set.
            MakeLevel makeLevel = MakeUtilities.GetMakeLevel(base.CoreObject);
            if (!makeLevel.Has(MakeLevel.ExternalDependenciesChanged))
            {
                return makeLevel.Has(MakeLevel.SiMoNet);
            }
            return true;
        }
    }

    public bool OriginateFromSystemLibrary => ((IIECPLObject)Block).Kind == BlockKind.SystemBlock;

    public bool TryGetLibraryVersionGuid(out Guid versionGuid)
    {
        // All three conditions must hold: the block is a system block, its library info exists,
        // and that info's version guid is valid.
        if (OriginateFromSystemLibrary && ((IIECPLObject)Block).PlcLibraryInfo != null && ((IIECPLObject)Block).PlcLibraryInfo.VersionGuid.IsValid)
        {
            versionGuid = ((IIECPLObject)Block).PlcLibraryInfo.VersionGuid.Guid;
            return true;
        }
        // On failure the out value is set to the default Guid and must not be used as an id.
        versionGuid = default(Guid);
        return false;
    }

    public IFBlockLoadableBinary LoadableBinary
    {
        get
        {
            CheckForIsValid();
            // A new wrapper is created on every access and is not cached, unlike the other
            // helpers.
            return BlockData.FomTechnicalCoreObjectsBlFactory.CreateFBlockLoadableBinary((IBlock)Block, CoreObject, IsPlusBlock);
        }
    }

    public bool HasBlockLoadableBinary => ((IIECPLObject)Block).LoadableBinary != null;

    /// <summary>
    /// The manager is registered only for this lookup and is disposed by the using declaration when
    /// the method returns.
    /// </summary>
    public IIdentWrapper GetIdent(int refId)
    {
        using IFailsafeIdentManager failsafeIdentManager = RegisterIdentManager();
        return failsafeIdentManager.GetIdent(refId);
    }

    /// <summary>
    /// Every call creates and registers a new manager and returns it; the caller is responsible for
    /// disposing it, as GetIdent does.
    /// </summary>
    public IFailsafeIdentManager RegisterIdentManager(bool readjustStoredData = false)
    {
        CheckForIsValid();
        m_LastRegisteredIdentManager = BlockData.FomTechnicalCoreObjectsBlFactory.CreateFailsafeIdentManager(this);
        m_LastRegisteredIdentManager.Register(readjustStoredData);
        return m_LastRegisteredIdentManager;
    }

    public bool IsSupportedInPlc
    {
        get
        {
            CheckForIsValid();
            return ((IIECPLObject)Block).ObjectState.IsSupported;
        }
    }

    public IObjectTypeInfo TypeInfo => ((IBusinessLogicObject)Block).CoreObject.GetObjectType();

    public bool FProtection
    {
        get
        {
            return ((IBlockBase)Block).GetBlockAttribute(BlockAttribute.FProtection);
        }
        set
        {
            ((IBlockBase)Block).SetBlockAttribute(BlockAttribute.FProtection, value);
        }
    }

    public string Checksum
    {
        get
        {
            // The two binary kinds are tried in order; for any other kind, or no binary, the
            // result is empty.
            if (((IIECPLObject)Block).LoadableBinary is ILoadableBinary loadableBinary)
            {
                return loadableBinary.Checksum;
            }
            if (((IIECPLObject)Block).LoadableBinary is IPlusLoadableBinary plusLoadableBinary)
            {
                return plusLoadableBinary.Checksum;
            }
            return string.Empty;
        }
    }

    public string HeaderVersion
    {
        get
        {
            CheckForIsValid();
            return ((IIECPLObject)Block).Header.Version;
        }
        set
        {
            CheckForIsValid();
            ((IIECPLObject)Block).Header.SetHeaderVersion(value);
        }
    }

    public IFailsafeBlockInfo BlockInfo
    {
        get
        {
            // HasBlockInfo must be checked first; otherwise this throws.
            if (!HasBlockInfo)
            {
                throw new InvalidOperationException("The block has no block info. Call HasBlockInfo before.");
            }
            // The factory is asked for a new wrapper around the block info object on every access.
            return ((IAbstractFailsafeObjectFactory<ICoreObject>)BlockData.FailsafeObjectFactory).Create<IFailsafeBlockInfo>(ModelUtilities.GetBlockInfo(((IBusinessLogicObject)Block).CoreObject));
        }
    }

    public bool HasBlockInfo => ModelUtilities.HasBlockInfo(((IBusinessLogicObject)Block).CoreObject);

    public bool IsAccessibleFromOpcUa => ((IBlockBase)Block).GetBlockAttribute(BlockAttribute.IsAccessibleFromOPCUA, true);

    public IUnspecificCpu Cpu
    {
        get
        {
            CheckForDisposed();
            return CpuWrapper.Cpu;
        }
    }

    public bool UsedInFProgram
    {
        get
        {
            // The getter and the setter each create their own helper object for the block.
            return BlockData.FomTechnicalCoreObjectsBlFactory.CreateBlockUsedInFProgram((IBlock)Block).UsedInFProgram;
        }
        set
        {
            BlockData.FomTechnicalCoreObjectsBlFactory.CreateBlockUsedInFProgram((IBlock)Block).UsedInFProgram = value;
        }
    }

    private IIecplObjectProtection IecplObjectProtection
    {
        get
        {
            return (IIecplObjectProtection)((ILanguageServiceProvider)Block).GetLanguageService(typeof(IIecplObjectProtection));
        }
    }

    public bool HasLibraryEnvironment => CoreObject.GetEnvironment().IsTypeOf(typeof(LibraryMasterCopyData));

    private void ClearBlockComment()
    {
        // The keys are copied into a list before the loop because writing to the dictionary while
        // enumerating its key collection can invalidate that enumeration.
        IDictionary<CultureInfo, string> commentDictionary = ((IIECPLObject)Block).Header.CommentDictionary;
        foreach (CultureInfo item in commentDictionary.Keys.ToList())
        {
            // Every culture's text is blanked rather than removed, so the set of cultures stays
            // the same.
            commentDictionary[item] = string.Empty;
        }
        ((IIECPLObject)Block).Header.CommentDictionary = commentDictionary;
    }

    private bool TryGetBlockExtension(out IBlockExtension blockExtension)
    {
        // The subscription below goes through the field, not the out parameter; this works only
        // because both callers pass m_BlockExtensionBuffer itself as the out argument, so the
        // field is already set at that point.
        if (BlockData.FailsafeObjectFactory.TryCreate<IBlockExtension>((IFObject)this, out blockExtension))
        {
            m_BlockExtensionBuffer.BlockExtensionChanged += BlockExtensionBufferBlockExtensionChanged;
            return true;
        }
        return false;
    }

    /// <summary>
    /// When the extension reports a change, the cache is dropped so the next BlockExtension access
    /// builds a fresh one.
    /// </summary>
    private void BlockExtensionBufferBlockExtensionChanged(object? sender, EventArgs e)
    {
        DisposeBlockExtension();
    }

    private void DisposeBlockExtension()
    {
        if (m_BlockExtensionBuffer != null)
        {
            // The handler is detached first so a disposed extension can no longer clear a newer
            // cached buffer.
            m_BlockExtensionBuffer.BlockExtensionChanged -= BlockExtensionBufferBlockExtensionChanged;
        }
        IDisposable disposable = m_BlockExtensionBuffer as IDisposable;
        // The field is cleared before Dispose runs, so any re-entrant access during disposal sees
        // no buffer.
        m_BlockExtensionBuffer = null;
        disposable?.Dispose();
    }

    public override void Dispose()
    {
        try
        {
            // The block extension is released first because it also needs its event handler
            // detached.
            DisposeBlockExtension();
            // OfType skips null fields and helpers that do not implement IDisposable, so only
            // created disposable helpers are released.
            new List<object> { m_FBlockInterface, m_CompileInterface, m_BlockTimeStamps }.OfType<IDisposable>().ForEach((IDisposable t) =>
            {
                t.Dispose();
            });
        }
        finally
        {
            // Runs even if releasing a helper throws, so the base object is always disposed.
            base.Dispose();
        }
    }
}
