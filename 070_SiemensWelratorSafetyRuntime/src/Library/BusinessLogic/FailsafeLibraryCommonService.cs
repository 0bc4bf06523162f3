/*
 * Provides library-wide checks and maintenance for the fail-safe blocks of an F-CPU.
 * GetLibraryBlocks is the common source of library blocks. It reads the CPU's safety resources
 * folder and adds the system-library host's blocks when a default safety host unit exists.
 * CollectBlocksWithInvalidDisplayVersion groups those blocks by type GUID and compares them with
 * the per-type version GUIDs held by the library version service. AdaptLibraryDisplayNames renames
 * them to their library display names. Validity questions go to validators taken from the
 * business-logic factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  internal class FailsafeLibraryCommonService : IFailsafeLibraryCommonServices
  {
    private readonly IFailsafeLibraryBlFactory m_FailsafeLibraryBlFactory;
    private readonly IFailsafeKnowHowFactory m_KnowHowFactory;
    private readonly ILibraryVersionService m_LibraryVersionService;
    private readonly IBlockService m_BlockService;
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    public FailsafeLibraryCommonService(IFailsafeLibraryBlFactory libraryBlFactory, IFailsafeKnowHowFactory knowHowFactory, ILibraryVersionService libraryVersionService, IBlockService blockService,
                                        IFailsafeObjectFactory failsafeObjectFactory)
    {
      m_FailsafeLibraryBlFactory = libraryBlFactory;
      m_KnowHowFactory = knowHowFactory;
      m_LibraryVersionService = libraryVersionService;
      m_BlockService = blockService;
      m_FailsafeObjectFactory = failsafeObjectFactory;
    }

    /// <summary>
    /// Looks up the library GUID from the know-how description filed under the author "SafeSys" and
    /// stores the given display version for it on the CPU's core object.
    /// </summary>
    public void SwitchSafetySystemLibraryVersionTo(IFCpu fCpu, string versionString)
    {
      if (fCpu == null)
      {
        throw new ArgumentNullException(nameof(fCpu));
      }

      var coreObject = fCpu.ExtractEncapsulatedCoreObject();
      var guid = new Guid(m_KnowHowFactory.LibraryKnowHow.GetFLibDescrByAuthor("SafeSys").LibGUID);
      m_LibraryVersionService.StoreLibDisplayVersionForLibGuid(coreObject, guid, versionString, true);
    }

    public BlockSafetyVersionStatus IsSafetyVersionValid(IFBlock currentBlock)
    {
      var validator = m_FailsafeLibraryBlFactory.GetBlockSafetyVersionValidator(currentBlock);
      // A block for which the factory supplies no validator is reported as Valid.
      return validator?.Validate() ?? BlockSafetyVersionStatus.Valid;
    }

    public void ClearBlocksCache()
    {
      m_FailsafeLibraryBlFactory.BlocksCache.ClearAll();
    }

    /// <summary>
    /// True only when the last library version change is later than the block's compile time and
    /// its creation time and also differs from the CPU's last upgrade time. For example, a change
    /// at 10:00 with a compile at 9:00, creation at 8:00 and a last upgrade at 7:00 gives true. If
    /// the last upgrade was at 10:00, the result is false.
    /// </summary>
    public bool LibBlockDisplayVersionChanged(IBlock libBlock)
    {
      if (libBlock == null)
      {
        throw new ArgumentNullException(nameof(libBlock));
      }

      var cpu = m_FailsafeObjectFactory.Create<IFCpu>(libBlock.ControllerTarget);
      var fLibChangedDateTime = m_LibraryVersionService.GetLastLibraryVersionChangeTime(libBlock.ControllerTarget);

      var libraryBlockVersionChanged = fLibChangedDateTime > GetCompileTime(libBlock.CoreObject)
                                       && fLibChangedDateTime > libBlock.CoreObject.GetAttributeSet<ICoreAttributes>().CreationTime
                                       && cpu.LastUpgradeDateTime != fLibChangedDateTime;
      return libraryBlockVersionChanged;
    }

    public bool IsPreReleasedBlockInProgram(IFCpu fCpu)
    {
      // Reports true when the project library validator finds any used library block that is not
      // valid.
      return !m_FailsafeLibraryBlFactory.GetProjectLibraryValidator(fCpu).AllUsedLibBlocksAreValid();
    }

    public IEnumerable<ILibraryParentBlock> GetPreReleasedBlocks(IFCpu fCpu)
    {
      return m_FailsafeLibraryBlFactory.GetProjectLibraryValidator(fCpu).GetAllInvalidBlocks();
    }

    /// <summary>
    /// Runs lazily as an iterator, so nothing is collected until the result is enumerated. For each
    /// type GUID that has a stored version GUID, it yields the blocks whose version differs. For a
    /// type with no stored version, it yields every block of that type. Example: the stored version
    /// is A and the blocks have versions A and B, so only the B block is yielded.
    /// </summary>
    public IEnumerable<IFLibraryBlock> CollectBlocksWithInvalidDisplayVersion(IFCpu fCpu)
    {
      var libraryBlocksGroupedByType = CollectUsedLibraryBlocks(fCpu);
      var cpuCore = fCpu.ExtractEncapsulatedCoreObject();
      foreach (var failsafeLibraryBlocks in libraryBlocksGroupedByType)
      {
        var storedVersionGuid = m_LibraryVersionService.GetStoredElementVersionGuidByTypeGuid(cpuCore, failsafeLibraryBlocks.Key);
        if (!storedVersionGuid.IsNullOrEmpty())
        {
          // The stored string is parsed as a GUID, so a value that is not GUID-shaped makes the
          // Guid constructor throw FormatException.
          var selectedVersionGuid = new Guid(storedVersionGuid);
          var notMatchingBlocks = failsafeLibraryBlocks.Value.Where(t => !t.VersionGuid.Equals(selectedVersionGuid));

          foreach (var notMatchingBlock in notMatchingBlocks)
          {
            yield return notMatchingBlock;
          }
        }
        else
        {
          foreach (var failsafeLibraryBlock in failsafeLibraryBlocks.Value)
          {
            yield return failsafeLibraryBlock;
          }
        }
      }
    }

    /// <summary>
    /// Renames each library block whose name differs from its library display name, but only if
    /// that name is unique on the CPU. The result accumulates the change type over all renamed
    /// blocks and stays Unchanged when nothing is renamed.
    /// </summary>
    public LibraryBlockChangeType AdaptLibraryDisplayNames(IFCpu fCpu)
    {
      var libraryBlockChange = LibraryBlockChangeType.Unchanged;
      foreach (var failsafeLibraryBlock in GetLibraryBlocks(fCpu))
      {
        var libraryDisplayName = failsafeLibraryBlock.LibraryPartDisplayName;
        if (!failsafeLibraryBlock.Name.Equals(libraryDisplayName) && IsNameUnique(fCpu, libraryDisplayName, failsafeLibraryBlock))
        {
          // The compile state is captured before the rename and written back after it, so the
          // block keeps the compile state it had.
          var fBlockCompileState = failsafeLibraryBlock.FBlock.CompileState;
          failsafeLibraryBlock.FBlock.Name = libraryDisplayName;
          failsafeLibraryBlock.FBlock.CompileState = fBlockCompileState;
          libraryBlockChange = libraryBlockChange.DetermineBlockChangeType(failsafeLibraryBlock);
        }
      }

      return libraryBlockChange;
    }

    /// <summary>
    /// Groups the library blocks into lists keyed by type GUID, with a new list created the first
    /// time each type appears.
    /// </summary>
    private Dictionary<Guid, List<IFLibraryBlock>> CollectUsedLibraryBlocks(IFCpu fCpu)
    {
      var usedLibResources = new Dictionary<Guid, List<IFLibraryBlock>>();
      var libraryBlocks = GetLibraryBlocks(fCpu);
      foreach (var failsafeLibrary in libraryBlocks)
      {
        if (!usedLibResources.TryGetValue(failsafeLibrary.TypeGuid, out var libs))
        {
          usedLibResources.Add(failsafeLibrary.TypeGuid, new List<IFLibraryBlock>() { failsafeLibrary });
        }
        else
        {
          usedLibResources[failsafeLibrary.TypeGuid].Add(failsafeLibrary);
        }
      }

      return usedLibResources;
    }

    private IEnumerable<IFLibraryBlock> GetLibraryBlocks(IFCpu fCpu)
    {
      // Materialised as a list so that system-library blocks can be appended to it below.
      var failsafeLibraryBlocks = fCpu.ProgamBlockFolder.SafetyResourcesFolder.BlocksDeep.OfType<IFBlock>().Select(t => t.FBlockExtension).OfType<IFLibraryBlock>().ToList();
      var defaultSafetyHost = fCpu.GetAllSoftwareUnits().Where(x => x.IsSafetyHost && !x.IsSystemLibraryBlocksHost);
      // System-library blocks are added only when at least one unit is a safety host without also
      // being the system-library host.
      if (defaultSafetyHost.Any())
      {
        // Single() throws InvalidOperationException unless exactly one software unit is the
        // system-library host.
        var systemBlocks = fCpu.GetAllSoftwareUnits().Where(x => x.IsSystemLibraryBlocksHost).Single();
        var systemBlockUsages = systemBlocks.ProgramBlockFolder.SafetyResourcesFolder.BlocksDeep.OfType<IFBlock>().Select(t => t.FBlockExtension).OfType<IFLibraryBlock>().ToList();
        failsafeLibraryBlocks.AddRange(systemBlockUsages);
      }

      return failsafeLibraryBlocks;
    }

    private bool IsNameUnique(IFCpu fCpu, string libraryDisplayName, IFLibraryBlock failsafeLibraryBlock)
    {
      var blockType = BlockTypeConverter.ConvertBlockType(failsafeLibraryBlock.FBlock.BlockType);
      // Uniqueness is checked per block type against the CPU's core object.
      return m_BlockService.IsNameUnique(fCpu.ExtractEncapsulatedCoreObject(), libraryDisplayName, blockType, TRefBehaviour.RefNameRenameFailure);
    }

    /// <summary>
    /// Returns DateTime.MinValue when the block has no loadable binary, so an uncompiled block
    /// always looks older than any library change.
    /// </summary>
    private DateTime GetCompileTime(ICoreObject libBlock)
    {
      var compileTime = DateTime.MinValue;
      var loadableBinary = LoadableBinaryAccess.FromLoadableBinaryObjectParent(libBlock);
      if (loadableBinary.HasBinary)
      {
        compileTime = loadableBinary.CompileTime;
      }

      return compileTime;
    }
  }
}
