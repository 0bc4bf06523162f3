/*
 * Represents a call to a library instruction and finds the failsafe library blocks that belong to
 * it in the PLC's failsafe program. The instruction ident leads to its linked library proxy, the
 * proxy to target info and so to the controller and PLC library, and a lookup of the call's exact
 * version in that library yields a type GUID. Every failsafe library code block in the program
 * with that type GUID is cached as a versioned block of the instruction. DerivedFBlocks filters
 * that cache, and CalledFPlainBlocks asks the library service which further blocks each derived
 * block needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal partial class FInstructionReference : 
    FBlockReferenceBase<IFInstructionReference>,
    IFInstructionReference,
    IFBlockReference,
    IEquatable<IFBlockReference>
  {
    private readonly VELVOTROLibraryService m_PlcLibraryService;
    private readonly IIecplTargetPublicFacade m_TargetFacade;
    /// <summary>
    /// Set by GetPlc on first use and not refreshed afterwards.
    /// </summary>
    private IFCpu m_FCpu;
    /// <summary>
    /// Version GUID of the library call at the last cache rebuild; a different current version
    /// forces a rebuild.
    /// </summary>
    private Guid m_InitiallyReferencedVersionGuid;
    private IList<IFLibraryBlock> m_AllVersionedLibBlocksOfInstruction;

    public FInstructionReference(
      IIdentWrapper ident,
      IFailsafeObjectFactory failsafeObjectFactory,
      VELVOTROLibraryService plcLibraryService,
      IIecplTargetPublicFacade targetFacade)
      : base(ident, failsafeObjectFactory)
    {
      if (plcLibraryService == null)
        throw new ArgumentNullException(nameof (plcLibraryService));
      if (targetFacade == null)
        throw new ArgumentNullException(nameof (targetFacade));
      m_PlcLibraryService = plcLibraryService;
      m_TargetFacade = targetFacade;
    }

    protected override bool EqualsInternal(IFInstructionReference other)
    {
      if (other == null)
        throw new ArgumentNullException(nameof (other));
      return GenericInterface.Equals(other.GenericInterface);
    }

    protected override int GetHashCodeInternal() => GenericInterface.GetHashCode();

    public IEnumerable<IFBlock> DerivedFBlocks
    {
      get
      {
        // With exactly two versioned blocks where one is a blLibSm block of a version other than
        // the current call's, no derived blocks are returned. Otherwise the result holds the
        // non-coded library blocks and the coded ones that have a plain block, as distinct
        // IFBlocks. Example: versions A (current) and B, with B a blLibSm block, give an empty
        // list; with three versions the filter applies instead.
        return AllVersionedLibBlocksOfInstruction.Count<IFLibraryBlock>() == 2 && AllVersionedLibBlocksOfInstruction.Any<IFLibraryBlock>((System.Func<IFLibraryBlock, bool>) (t => t.FBlock.BlockType == BlockClass.blLibSm && !t.VersionGuid.Equals(GetLibBlockCall().VersionGuid))) ? (IEnumerable<IFBlock>) new List<IFBlock>() : AllVersionedLibBlocksOfInstruction.Where<IFLibraryBlock>(new System.Func<IFLibraryBlock, bool>(IsPlainOrHasRelationToPlainBlock)).Select<IFLibraryBlock, IFBlock>((System.Func<IFLibraryBlock, IFBlock>) (t => t.GetFBlock<IFBlock>())).Distinct();
      }
    }

    public IEnumerable<IFPlainBlock> DerivedFPlainBlocks => DerivedFBlocks.Select<IFBlock, IFBlockExtension>((System.Func<IFBlock, IFBlockExtension>) (t => t.FBlockExtension)).OfType<IFPlainBlock>();

    public IEnumerable<IFCodedBlock> DerivedCodedBlocks => DerivedFBlocks.Select<IFBlock, IFBlockExtension>((System.Func<IFBlock, IFBlockExtension>) (t => t.FBlockExtension)).OfType<IFCodedBlock>();

    public IInstruction GenericInterface => Ident.IecplIdent as IInstruction;

    public IEnumerable<IFPlainBlock> CalledFPlainBlocks => FailsafeObjectFactory.TryCreateList<IFBlock>(GetReferencedInstructionBlocks()).OfType<IFPlainBlock>();

    private IEnumerable<IFLibraryBlock> AllVersionedLibBlocksOfInstruction
    {
      get
      {
        // Rebuilds when nothing is cached yet, when the call now refers to another version GUID,
        // or when any cached block is no longer valid; short-circuiting means the validity check
        // runs only once a cache exists.
        if (m_AllVersionedLibBlocksOfInstruction == null || !GetLibBlockCall().VersionGuid.Equals(m_InitiallyReferencedVersionGuid) || IsAnyLibBlockInvalid())
        {
          // Stored before the rebuild so the next access compares against the version this cache
          // was built for.
          m_InitiallyReferencedVersionGuid = GetLibBlockCall().VersionGuid;
          IEnumerable<IFLibraryBlock> source = GetPlc().FailsafeProgram.GetAllFBlocks().OfType<IFCodeBlock>().Select<IFCodeBlock, IFBlockExtension>((System.Func<IFCodeBlock, IFBlockExtension>) (t => t.FBlockExtension)).OfType<IFLibraryBlock>().ToList<IFLibraryBlock>();
          Guid typeGuid;
          // If the program has no library blocks or no valid type GUID is found, the cache becomes
          // an empty list, which is kept until the call's version changes.
          if (source.Any<IFLibraryBlock>() && this.TryGetTypeGuid(out typeGuid))
            m_AllVersionedLibBlocksOfInstruction = source.Where<IFLibraryBlock>((System.Func<IFLibraryBlock, bool>) (t => t.TypeGuid.Equals(typeGuid))).ToList<IFLibraryBlock>();
          else
            m_AllVersionedLibBlocksOfInstruction = Enumerable.Empty<IFLibraryBlock>().ToList<IFLibraryBlock>();
        }
        return (IEnumerable<IFLibraryBlock>) m_AllVersionedLibBlocksOfInstruction;
      }
    }

    private bool IsAnyLibBlockInvalid() => m_AllVersionedLibBlocksOfInstruction.Any<IFLibraryBlock>((System.Func<IFLibraryBlock, bool>) (t => !t.IsValid));

    /// <summary>
    /// Resolves the controller from the target info once and keeps it in m_FCpu.
    /// </summary>
    private IFCpu GetPlc() => m_FCpu ?? (m_FCpu = FailsafeObjectFactory.Create<IFCpu>(GetPlcInfo().ControllerTarget));

    /// <summary>
    /// The library proxy the instruction ident links to (its target knows the PLC); none is an error, as for the target info.
    /// </summary>
    private ICoreObject GetIecplInstructionProxyData() => (GenericInterface as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal)?.GetLinkedLibraryProxy() ?? throw new InvalidOperationException("No instruction proxy found!");

    /// <summary>
    /// Target info of any other type throws instead of returning null.
    /// </summary>
    private VELVOTROInfo GetPlcInfo() => m_TargetFacade.GetTargetInfo(GetIecplInstructionProxyData()) is VELVOTROInfo targetInfo ? targetInfo : throw new InvalidOperationException("Unkown target info data!");

    private bool TryGetTypeGuid(out Guid guid)
    {
      // Looks up exactly the call's version; a missing or non-instruction entry, or an invalid
      // type GUID, makes the method return false.
      VelvoTroLibInstruction plcLibEntry = GetPlcInfo().PlcLibrary.LookupInLibrary((LookupCriteria) new LookupExactVersion(new PlcLibElementVersionId(GetLibBlockCall().VersionGuid)), (LookupContext) null) as VelvoTroLibInstruction;
      if (plcLibEntry != null && plcLibEntry.TypeGuid.IsValid)
      {
        guid = plcLibEntry.TypeGuid.Guid;
        return true;
      }
      guid = new Guid();
      return false;
    }

    private ILibBlockCallWrapper GetLibBlockCall() => Ident is ILibBlockCallWrapper ident ? ident : throw new InvalidOperationException("No library call found!");

    /// <summary>
    /// Each derived block is passed to the library service as its encapsulated core object, and the
    /// needed blocks of all of them are joined into one sequence.
    /// </summary>
    private IEnumerable<ICoreObject> GetReferencedInstructionBlocks() => DerivedFBlocks.SelectMany<IFBlock, ICoreObject>((System.Func<IFBlock, IEnumerable<ICoreObject>>) (t => this.m_PlcLibraryService.GetNeededFxInPnv(t.ExtractEncapsulatedCoreObject())));

    /// <summary>
    /// Library blocks that are not coded pass; coded ones pass only when they have a plain block.
    /// </summary>
    private bool IsPlainOrHasRelationToPlainBlock(IFLibraryBlock libraryBlock) => !(libraryBlock is IFCodedLibraryBlock) || ((IFCodedLibraryBlock) libraryBlock).HasPlainBlock;
  }
}
