/*
 * Declares the contract for a failsafe code block by combining the block, offline, common-block
 * and code-block base interfaces into one type. Beyond name and text, it groups compile and
 * propagation signatures, switches for debug info and ENO generation, open/close, and a family of
 * members that store, read, clean and re-ident lookup tables of old block names. Many members
 * carry DigitalSignValidRange or KeyClassified attributes that tie them to platform and version
 * ranges or to protection categories. Anything that reads those attributes depends on them staying
 * attached to the right member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.BlockMemory;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.SectionInformation.LTypes;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.OfflineServices.DataLayer;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  public interface IFCodeBlock : IFBlock, IOfflineBlockBase, ICommonBlockBase, IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged, IHasUnspecificCpu, IHasFcpu, ICodeBlockBase
  {
    /// <summary>The one name of IFObject and ICodeBlockBase.</summary>
    new string Name { get; set; }

    [DigitalSignValidRange(PlatformVersion = 1)]
    [DigitalSignValidRange(PlatformVersion = 2,MinimumVersion = 1_00_02_113,InclusiveMaximumVersion = 1_01_05)]
    string SyntacticalText { get; }

    void DisableDebugInfo();

    void DisableAutoEnoGeneration();

    bool OpensWithoutCreationOfTagsForSimpleAccess { get; set; }

    ulong CompileSignature { get; set; }

    bool HasCompileSignature { get; }

    int PropagationSignature { get; set; }

    bool IecCheck { get; set; }

    [DigitalSignValidRange(MinimumVersion = 1_00_03_00)]
    uint LocalClassicDataLength { get; }

    IFeedbackContext FeedbackContext { get; set; }

    bool CodeVersion1 { get; set; }

    bool HasLibInstruction { get; }

    bool IsUnlocked { get; }

    void Open();

    void Close();

    void UpdateCompilerSettings();

    bool HasGlobalContextCorrectionBlock { get; }

    [KeyClassified(ProtectionCategory.Value)]
    IFDataBlock GlobalContextCorrectionBlock { get; set; }

    /// <summary>
    /// The default of withInvalidReferencesAsNull is compiled into each caller, so changing it here
    /// has no effect on callers that are not rebuilt.
    /// </summary>
    IDictionary<string, IOfflineBlockBase> GetOldBlockNameLookupTable(IFBlockReferences blockReferences, bool withInvalidReferencesAsNull = false);

    IDictionary<string, IOfflineBlockBase> GetOldBlockNameLookupTableFobSplitSupport(IBlockReferenceResolver blockReferenceResolver);

    /// <summary>
    /// Unlike the dictionary methods around it, this returns a collection of key/value pairs, which
    /// can hold the same name more than once.
    /// </summary>
    ICollection<KeyValuePair<string, IOfflineBlockBase>> GetOldOriginalBlockNameLookupTable(IFBlockReferences blockReferences, bool withInvalidReferencesAsNull = false);

    bool HasOldBlockNameLookupTable { get; }

    bool HasOldOriginalBlockNameLookupTable { get; }

    void StoreOldBlockNameLookupTable();

    XmlReader OldBlockNameLookupTableXmlContent { get; }

    XmlReader OldOriginalBlockNameLookupTableXmlContent { get; }

    void StoreOldOriginalBlockNameLookupTable();

    void CleanupOldBlockNameLookupTable();

    void CleanOldOriginalBlockNameLookupTable();

    void ChangeLookupTablesIdents(IDictionary<uint, uint> identMergeInfos);

    [DigitalSignValidRange(Protection = KnowHowProtectionTagType.Confidential, MinimumVersion = 1_00_05_00)]
    IEnumerable<IFailsafeAddressStorage> GetCurrentInputOutputReferences();

    [KeyClassified(ProtectionCategory.Value)]
    [DigitalSignValidRange(PlatformVersion = 2, MinimumVersion = 1_01_06)]
    IStorage<ICompilerBlockVersion> CompilerBlockVersion { get; }

    /// <summary>
    /// In both ranges the minimum equals the inclusive maximum, so each admits exactly one version
    /// of its platform.
    /// </summary>
    [DigitalSignValidRange(PlatformVersion = 2, MinimumVersion = 1_01_06, InclusiveMaximumVersion = 1_01_06)]
    [DigitalSignValidRange(PlatformVersion = 1,MinimumVersion = 1_00_05_00, InclusiveMaximumVersion = 1_00_05_00)]
    bool PatchBlock(Lang.Make.IBlockPatcher blockPatcher);

    [KeyClassified(ProtectionCategory.Value)]
    ITypeLibraryConnection TypeLibraryConnection { get; }

    IFBlockReferences InvalidBlockReferences { get; }

    void AdaptLoadMemoryLengthAndRefreshIfNeeded(long loadMemoryCorrectionValue, bool refresh);
  }
}
