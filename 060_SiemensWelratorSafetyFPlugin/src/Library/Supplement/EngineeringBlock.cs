/*
 * Wraps a failsafe object as an IEngineeringBlock supplement. Nearly every member forwards to the
 * IOfflineBlockBase given at construction. The exceptions are HasExternalDependencyChange, which
 * is fixed at false, and a version guid that this class keeps itself. That guid is stored as a
 * generic expando attribute on the underlying core object under one fixed attribute name, read by
 * HasVersionGuid and the VersionGuid getter, and written by its setter. FEngineeringBlockBuilder
 * creates instances from the block base it resolves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.ReadOnly;
using Siemens.Welrator.Safety.Interface.Util;

namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
  [SuppressMessage("ReSharper", "ClassWithVirtualMembersNeverInherited.Global")]
  internal class EngineeringBlock : FailsafeSupplementObjectBase<IFObject>, IEngineeringBlock
  {
    /// <summary>
    /// Single key shared by the getter, the setter and HasVersionGuid. Changing it hides guids
    /// already stored under the old name.
    /// </summary>
    private const string VersionGuidAttributeName = "Siemens.Welrator.FPlus.FEngine.PlugIn.VersionGuidOfEngineeringBlock";

    /// <summary>
    /// Target of all forwarded members. The constructor does not check it for null.
    /// </summary>
    private IOfflineBlockBase BlockBase { get; }

    /// <summary>
    /// Kept separately from the block base's own library version guid, which
    /// TryGetLibraryVersionGuid reads instead.
    /// </summary>
    public Guid VersionGuid
    {
      get
      {
        // Callers must test HasVersionGuid first, because reading a missing guid throws instead of
        // returning Guid.Empty.
        if (!HasVersionGuid)
        {
          throw new InvalidOperationException("There is not version guid extension available. Call HasVersionGuid before accessing it.");
        }

        // Unboxes the stored value, which the setter below writes as a Guid.
        return (Guid) GetGenericAttributeSet.GetAttribute(VersionGuidAttributeName);
      }
      // Writes without checking HasVersionGuid, so an existing guid is overwritten.
      // EnabledLibraryClientHook guards against mismatches before calling this.
      set
      {
        GetGenericAttributeSet.SetAttribute(VersionGuidAttributeName, value);
      }
    }

    /// <summary>
    /// Scans all attribute names with an exact, case-sensitive comparison against the key.
    /// </summary>
    public bool HasVersionGuid => GetGenericAttributeSet.Names.Cast<string>().Any(t => t.Equals(VersionGuidAttributeName));

    public EngineeringBlock(IFObject baseObject, IOfflineBlockBase blockBase) : base(baseObject)
    {
      BlockBase = blockBase;
    }

    public IUnspecificCpu Cpu => BlockBase.Cpu;

    public bool HasBlockExtension => BlockBase.HasBlockExtension;

    public IBlockExtension BlockExtension => BlockBase.BlockExtension;

    public T GetBlockExtension<T>() where T : class, IBlockExtension => BlockBase.GetBlockExtension<T>();

    public bool IsXp123CoverBlock => BlockBase.IsXp123CoverBlock;

    public bool IsBaseIdCoverBlock => BlockBase.IsBaseIdCoverBlock;

    public IBlockTimeStamps TimeStamps => BlockBase.TimeStamps;

    public string BlockName => BlockBase.BlockName;

    public void SetEntityName(string entityName) => BlockBase.SetEntityName(entityName);

    public string OriginalBlockName
    {
      get { return BlockBase.OriginalBlockName; }
      set { BlockBase.OriginalBlockName = value; }
    }

    public string OriginalBlockNameStorage => BlockBase.OriginalBlockNameStorage;

    public void CleanOriginalBlockName() => BlockBase.CleanOriginalBlockName();

    public bool HasOverwrittenOriginalBlockName => BlockBase.HasOverwrittenOriginalBlockName;

    public Automation.Basics.MultiLanguageString GetExtendedName() => BlockBase.GetExtendedName();

    public string HeaderName
    {
      get { return BlockBase.HeaderName; }
      set { BlockBase.HeaderName = value; }
    }

    public string HeaderAuthor
    {
      get { return BlockBase.HeaderAuthor; }
      set { BlockBase.HeaderAuthor = value; }
    }

    public string Comment
    {
      get { return BlockBase.Comment; }
      set { BlockBase.Comment = value; }
    }

    public string HeaderFamily
    {
      get { return BlockBase.HeaderFamily; }
      set { BlockBase.HeaderFamily = value; }
    }

    public void MoveCommentToInvisiblePart() => BlockBase.MoveCommentToInvisiblePart();

    public string BlockAbsoluteName
    {
      get { return BlockBase.BlockAbsoluteName; }
      set { BlockBase.BlockAbsoluteName = value; }
    }

    public T ExtractEncapsulatedBlock<T>() where T : class, IBlock => BlockBase.ExtractEncapsulatedBlock<T>();

    public int BlockNumber
    {
      get { return BlockBase.BlockNumber; }
      set { BlockBase.BlockNumber = value; }
    }

    public IFolder Folder => BlockBase.Folder;

    public BlockClass BlockType => BlockBase.BlockType;

    public ProgrammingLanguage Language => BlockBase.Language;

    public IEnumerable<IFCompileUnit> GetCompileUnits() => BlockBase.GetCompileUnits();

    public void DeleteCompileUnitAt(int index) => BlockBase.DeleteCompileUnitAt(index);

    public IFCompileUnit InsertCompileUnitAt(int index, ProgrammingLanguage language) => BlockBase.InsertCompileUnitAt(index, language);

    public uint Rid => BlockBase.Rid;

    public bool UsedInFProgram
    {
      get { return BlockBase.UsedInFProgram; }
      set { BlockBase.UsedInFProgram = value; }
    }

    public bool HiddenFromUser
    {
      get { return BlockBase.HiddenFromUser; }
      set { BlockBase.HiddenFromUser = value; }
    }

    public string LibraryBlockComment
    {
      get { return BlockBase.LibraryBlockComment; }
      set { BlockBase.LibraryBlockComment = value; }
    }

    public ChangeState CompileState
    {
      get { return BlockBase.CompileState; }
      set { BlockBase.CompileState = value; }
    }

    public bool OriginateFromSystemLibrary => BlockBase.OriginateFromSystemLibrary;

    /// <summary>
    /// Reads the block base's library version guid and is independent of the VersionGuid property
    /// above.
    /// </summary>
    public bool TryGetLibraryVersionGuid(out Guid versionGuid) => BlockBase.TryGetLibraryVersionGuid(out versionGuid);

    public IFBlockLoadableBinary LoadableBinary => BlockBase.LoadableBinary;

    public bool HasBlockLoadableBinary => BlockBase.HasBlockLoadableBinary;

    public Interface.Common.Idents.IIdentWrapper GetIdent(int refId) => BlockBase.GetIdent(refId);

    /// <summary>
    /// Passes readjustStoredData through unchanged, defaulting to false.
    /// </summary>
    public IFailsafeIdentManager RegisterIdentManager(bool readjustStoredData = false) => BlockBase.RegisterIdentManager(readjustStoredData);

    public bool IsPlusBlock => BlockBase.IsPlusBlock;

    public string OriginalPartName => BlockBase.OriginalPartName;

    public bool OnlySymbolicAccess
    {
      get { return BlockBase.OnlySymbolicAccess; }
      set { BlockBase.OnlySymbolicAccess = value; }
    }

    public bool IsSupportedInPlc => BlockBase.IsSupportedInPlc;

    public bool IsUserKnowHowProtected => BlockBase.IsUserKnowHowProtected;

    public Automation.ObjectFrame.Meta.IObjectTypeInfo TypeInfo => BlockBase.TypeInfo;

    public bool FProtection
    {
      get { return BlockBase.FProtection; }
      set { BlockBase.FProtection = value; }
    }

    public string Checksum => BlockBase.Checksum;

    public string HeaderVersion
    {
      get { return BlockBase.HeaderVersion; }
      set { BlockBase.HeaderVersion = value; }
    }

    public IFailsafeBlockInfo BlockInfo => BlockBase.BlockInfo;

    public bool HasBlockInfo => BlockBase.HasBlockInfo;

    public IBlockInterface BlockInterface => BlockBase.BlockInterface;

    public Interface.CompileInterface.ICompileInterface CompileInterface => BlockBase.CompileInterface;

    public ChangeState CompileNeededFor
    {
      get { return BlockBase.CompileState; }
      set { BlockBase.CompileState = value; }
    }

    /// <summary>
    /// Constant rather than forwarded, so callers always see no external dependency change.
    /// </summary>
    public bool HasExternalDependencyChange => false;

    public ProtectionMode ProtectionMode
    {
      get { return BlockBase.ProtectionMode; }
      set { BlockBase.ProtectionMode = value; }
    }

    public bool IsLocked => BlockBase.IsLocked;

    public bool UsePersistedBSignatureDescriptor
    {
      get { return BlockBase.UsePersistedBSignatureDescriptor; }
      set { BlockBase.UsePersistedBSignatureDescriptor = value; }
    }

    public bool HasLibraryEnvironment => BlockBase.HasLibraryEnvironment;

    public IIecplObjectProtection ObjectProtection => BlockBase.ObjectProtection;

    public bool IsUpToDate => BlockBase.IsUpToDate;

    /// <summary>
    /// Comes from the block base, whereas the version guid is read through GetGenericAttributeSet
    /// on CoreObject.
    /// </summary>
    public IGenericAttributeSet ExpandoInformationData => BlockBase.ExpandoInformationData;

    /// <summary>
    /// Resolved again from CoreObject on every access instead of being cached.
    /// </summary>
    private IGenericAttributeSet GetGenericAttributeSet => Interface.CoreObjectExtensions.GetGenericAttributeSet<ICoreExpandoAttributes>(CoreObject, true);
  }
}
