/*
 * Moves coded safety blocks into the compiler-blocks or resources folder their block belongs to,
 * and deletes safety and system-blocks folders that are misplaced or left empty. On a failsafe
 * CPU, the all-blocks correction first fixes each plain block's coded block, then deletes every
 * folder of those types that the CPU does not list as its own. On a standard CPU, safety resource
 * folders are removed together with their content, and failsafe blocks and compliant UDTs are
 * deleted after a message is logged. Moving a block invalidates its plain block's links and
 * re-adds the always-copy link if it is missing.
 */
namespace Siemens.Welrator.Safety.Interface.Common.SystemFolderRepair {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Automation.CommonServices;
  using Siemens.Welrator.Safety.Interface.Extensions;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
  using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

  /// <summary>
  /// This class handles system folder repair for plain and coded blocks.
  /// For plain and coded blocks is responsible, that they are in the correct system folder
  /// </summary>
  internal class FolderRepair : IFolderRepair {
    /// <summary>
    /// Safety folder types: hierarchy cleanup deletes them when empty, or regardless of content
    /// when the caller asks, and the failsafe CPU sweep deletes any such folder the CPU does not
    /// own.
    /// </summary>
    public static readonly HashSet<FailsafeProgramFolderType> SafetyFoldersToBeCleanedUp = new HashSet<FailsafeProgramFolderType>
    {
      FailsafeProgramFolderType.SafetyCompilerBlocksFolder,
      FailsafeProgramFolderType.SafetyResourcesFolder
    };
    /// <summary>
    /// During hierarchy cleanup, system-blocks folders are deleted only when they hold no blocks
    /// and no subfolders.
    /// </summary>
    public static readonly HashSet<FailsafeProgramFolderType> StandardFoldersToBeCleanedUp = new HashSet<FailsafeProgramFolderType>
    {
      FailsafeProgramFolderType.SystemBlocksFolder
    };
    private readonly IBlockServiceWrapper m_BlockService;
    private readonly IFeedbackService m_FeedbackService;
    private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;

    /// <summary>
    /// Constructs a new FolderRepair
    /// </summary>
    /// <param name="plainCodedLinkLogic">Service to manage the links between plain and coded blocks</param>
    /// <param name="blockService">Service for block interaction</param>
    /// <param name="feedbackService">Service to display feedback on Error</param>
    public FolderRepair(IPlainCodedLinkLogic plainCodedLinkLogic, IBlockServiceWrapper blockService, IFeedbackService feedbackService) {
      m_PlainCodedLinkLogic = plainCodedLinkLogic ?? throw new ArgumentNullException("plainCodedLinkLogic");
      m_BlockService = blockService ?? throw new ArgumentNullException("blockService");
      m_FeedbackService = feedbackService ?? throw new ArgumentNullException("feedbackService");
    }

    /// <inheritdoc/>
    public void CorrectSystemFolderForCodedBlockOnFCpu(IFBlock fBlock) {
      if (fBlock == null) {
        throw new ArgumentNullException("fBlock");
      }
      if (!(fBlock.Cpu is IFCpu)) {
        throw new InvalidOperationException("Not intended to be called for a unspecific cpu. Please use DeleteAndRepairSystemFoldersForCodedBlocksOnStandardCpu");
      }
      IFBlock codedBlock;
      // First asks the link logic for a linked coded block; without a link, falls back to the
      // block's own extension, which is either a plain block holding a coded block or the coded
      // block itself.
      if (m_PlainCodedLinkLogic.TryGetLinkedCodedBlock(fBlock, out codedBlock)) {
        CorrectSystemFolderForCodedBlock(GetDestinationFolder(fBlock), codedBlock,
          fBlock.HasBlockExtension ? fBlock.FBlockExtension as IFPlainBlock : null);
      } else {
        IFCodedBlock codedBlockObject;
        if (TryGetCodedBlock(fBlock, out codedBlockObject)) {
          CorrectSystemFolderForCodedBlock(GetDestinationFolder(fBlock), codedBlockObject.FBlock,
            codedBlockObject.HasPlainBlock ? codedBlockObject.PlainBlock : null);
        }
      }
    }

    /// <summary>
    /// Collects every folder the CPU recognizes as its own safety or system-blocks folder, then
    /// deletes all other folders of those types anywhere under the program block folder.
    /// </summary>
    private void RemoveWrongSystemFolders(IFCpu cpu) {
      var correctSystemFolders = new HashSet<IFolder>();
      correctSystemFolders.AddRange(cpu.ProgamBlockFolder.AllSafetyFolders);
      correctSystemFolders.Add(cpu.ProgamBlockFolder.SystemBlocksFolder);
      CheckForDefinitionGapInFolderTypes(correctSystemFolders);
      DeleteWrongSystemFolder(cpu.ProgamBlockFolder, correctSystemFolders);
    }

    /// <summary>
    /// Guard before deleting: each type on the cleanup lists must match at least one folder in the
    /// keep set, otherwise every folder of that type would count as wrong and be deleted.
    /// </summary>
    private void CheckForDefinitionGapInFolderTypes(HashSet<IFolder> correctSystemFolders) {
      foreach (var folderType in StandardFoldersToBeCleanedUp.Concat(SafetyFoldersToBeCleanedUp)) {
        if (!correctSystemFolders.Any(t => t.IsOfType(folderType))) {
          throw new InvalidOperationException("Attention DEFINITION GAP: we cannot remove wrong system folders, because we might delete too many folders. Please check the incoming lists.");
        }
      }
    }

    /// <inheritdoc/>
    public void CorrectSystemFolderForAllCodedBlocks(IFCpu cpu) {
      if (cpu == null) {
        throw new ArgumentNullException("cpu");
      }
      // Coded blocks are moved before the folder sweep, because the sweep deletes wrongly typed
      // folders without checking their content.
      foreach (var plainBlock in cpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFPlainBlock>()) {
        CorrectSystemFolderForCodedBlockOnFCpu(plainBlock.FBlock);
      }
      RemoveWrongSystemFolders(cpu);
    }

    /// <inheritdoc/>
    public void DeleteAndRepairSystemFoldersForStandardCpu(IOfflineBlockBase offlineBlock) {
      if (offlineBlock == null) {
        throw new ArgumentNullException("offlineBlock");
      }
      if (offlineBlock.Cpu is IFCpu) {
        throw new InvalidOperationException("Not intended to be called for a FCpu. Please use CorrectSystemFolderForCodedBlockOnFCpu");
      }
      // Safety resource folders are removed from a standard CPU even when the block passed in is
      // not failsafe; only an IFBlock is itself deleted.
      CleanupSafetySystemFolders(offlineBlock.Cpu);

      var fBlock = offlineBlock as IFBlock;
      if (fBlock != null) {
        DeleteUnallowedSafetyElement(fBlock);
      }
    }

    /// <inheritdoc/>
    public void DeleteFCompliantUdtOnStandardCpu(IUdt udt) {
      if (udt == null) {
        throw new ArgumentNullException("udt");
      }
      if (udt.Cpu is IFCpu) {
        throw new InvalidOperationException("Not intended to be called for a FCpu.");
      }
      if (udt.IsFailsafeCompliant) {
        DeleteUnallowedSafetyElement(udt);
      }
    }

    /// <summary>
    /// Depth-first: subfolders are handled before their parent is checked.
    /// </summary>
    private void DeleteWrongSystemFolder(IFolder currentFolder, HashSet<IFolder> correctSystemFolders) {
      foreach (var subFolder in currentFolder.Folders) {
        DeleteWrongSystemFolder(subFolder, correctSystemFolders);
      }
      if (IsRelevantSystemFolder(currentFolder) && !correctSystemFolders.Contains(currentFolder)) {
        currentFolder.Delete();
      }
    }

    private void DeleteUnallowedSafetyElement(IFObject fObject) {
      m_FeedbackService.DefaultContext.Log("FeedbackSafetyTia", "S7F_FCONTENT_NOT_ALLOWED_UNDER_NON_FPLC", DisplayStrategy.Message, new MessageCellParameters(null, new object[] { fObject.Name }));
      fObject.Delete();
    }

    private void CorrectSystemFolderForCodedBlock(IFolder expectedDestinationFolder, IFBlock cBlock, IFPlainBlock plainBlock) {
      // Does nothing when the coded block is already in the expected folder; otherwise the old
      // folder is remembered so it can be cleaned up after the move.
      if (cBlock.Folder != expectedDestinationFolder) {
        var tempFolder = cBlock.Folder;
        m_BlockService.MoveBlockTo(cBlock, expectedDestinationFolder);
        if (plainBlock != null) {
          // Invalidating links can leave the plain block without a coded block; the always-copy
          // link to the moved block is then added back.
          plainBlock.InvalidateLinks();
          if (!plainBlock.HasCodedBlock) {
            m_PlainCodedLinkLogic.AddPlainToCodedAlwaysCopyLink(plainBlock.FBlock, cBlock);
          }
        }
        CleanupFolderHierarchy(tempFolder, false);
      }
    }

    private IFolder GetDestinationFolder(IFBlock fBlock) {
      // Checked in order: communication-CPU blocks go to their program folder's resources folder,
      // user blocks in a unit that is not the safety host go to the CPU-level compiler-blocks
      // folder, and all others go to their program folder's compiler-blocks folder.
      if (fBlock.HasBlockExtension && fBlock.FBlockExtension.Group == BlockGroup.CommunicationCpu) {
        return GetProgramFolder(fBlock).SafetyResourcesFolder;
      }
      if (IsUserFBlockInANonSafetyUnit(fBlock)) {
        return fBlock.FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder;
      }
      return GetProgramFolder(fBlock).SafetyCompilerBlocksFolder;
    }

    private bool IsUserFBlockInANonSafetyUnit(IFBlock fBlock) {
      return fBlock.HasBlockExtension && fBlock.FBlockExtension.Origin == BlockOrigin.User && fBlock.Cpu.CpuInformation.IsFailsafeInUnitsEnvironment && !fBlock.Folder.ContainingSwUnit.IsSafetyHost;
    }

    private IProgramFolder GetProgramFolder(IFBlock fBlock) {
      var currentFolder = fBlock.Folder;
      // Climbs to the nearest enclosing program folder; a block with none above it falls back to
      // the CPU's program block folder.
      while ((currentFolder != null) && (!(currentFolder is IProgramFolder))) {
        currentFolder = currentFolder.ParentFolder;
      }
      return (currentFolder != null) ? (IProgramFolder)currentFolder : fBlock.FCpu.ProgamBlockFolder;
    }

    private void CleanupFolderHierarchy(IFolder wrongSafetyCompilerBlocksFolder, bool ignoreContentInSafetyFolders) {
      var folderToBeChecked = wrongSafetyCompilerBlocksFolder;
      // Walks from the given folder up to the root, reading the parent before the current folder
      // may be deleted. Example: an emptied SafetyCompilerBlocksFolder inside a program folder is
      // deleted, and the program folder, not a cleanup type, then stays.
      do {
        var fld = folderToBeChecked;
        folderToBeChecked = folderToBeChecked.HasParentFolder ? folderToBeChecked.ParentFolder : null;

        bool folderIsEmpty = !fld.AllBlocks.Any() && !fld.Folders.Any();

        if (IsSafetyFolderWhichNeedsToBeDeleted(fld, folderIsEmpty, ignoreContentInSafetyFolders) || IsStandardFolderWhichNeedsToBeDeleted(fld, folderIsEmpty)) {
          fld.Delete();
        }
      }
      while (folderToBeChecked != null);
    }

    private bool IsSafetyFolderWhichNeedsToBeDeleted(IFolder folderToBeChecked, bool folderIsEmpty, bool ignoreContentInSafetyFolders) {
      // With ignoreContentInSafetyFolders set, as for a standard CPU, safety folders are deleted
      // even when they still hold blocks or subfolders.
      return (IsSafetyRelevantSystemFolder(folderToBeChecked) && (ignoreContentInSafetyFolders || folderIsEmpty));
    }

    private bool IsStandardFolderWhichNeedsToBeDeleted(IFolder folderToBeChecked, bool folderIsEmpty) {
      return (IsStandardRelevantSystemFolder(folderToBeChecked) && folderIsEmpty);
    }

    private bool IsRelevantSystemFolder(IFolder folderToBeChecked) {
      return IsSafetyRelevantSystemFolder(folderToBeChecked) || IsStandardRelevantSystemFolder(folderToBeChecked);
    }

    private bool IsSafetyRelevantSystemFolder(IFolder folderToBeChecked) {
      return SafetyFoldersToBeCleanedUp.Any(folderToBeChecked.IsOfType);
    }

    private bool IsStandardRelevantSystemFolder(IFolder folderToBeChecked) {
      return StandardFoldersToBeCleanedUp.Any(folderToBeChecked.IsOfType);
    }

    /// <summary>
    /// A plain extension yields its coded block only if it has one; any other extension is tried as
    /// a coded block itself. Returns false when the block has no extension.
    /// </summary>
    private bool TryGetCodedBlock(IFBlock fBlock, out IFCodedBlock codedBlock) {
      codedBlock = null;
      if (fBlock.HasBlockExtension) {
        var plainBlock = fBlock.FBlockExtension as IFPlainBlock;
        if (plainBlock != null) {
          codedBlock = plainBlock.HasCodedBlock ? plainBlock.CodedBlock : null;
        } else {
          codedBlock = fBlock.FBlockExtension as IFCodedBlock;
        }
      }
      return codedBlock != null;
    }

    private void CleanupSafetySystemFolders(IUnspecificCpu targetCpu) {
      IFolder wrongSafetyCompilerBlocksFolder;
      // Deletes a resources folder found anywhere below the program block folder, then walks up,
      // deleting safety folders regardless of content and system-blocks folders once they are
      // empty.
      if (TryGetSubFolderOfType(targetCpu.ProgamBlockFolder, FailsafeProgramFolderType.SafetyResourcesFolder, out wrongSafetyCompilerBlocksFolder)) {
        CleanupFolderHierarchy(wrongSafetyCompilerBlocksFolder, true);
      }
    }

    private bool TryGetSubFolderOfType(IFolder parentFolder, FailsafeProgramFolderType folderType, out IFolder folder) {
      // SingleOrDefault throws InvalidOperationException when more than one folder of the type
      // exists; none found gives false.
      folder = parentFolder.FoldersDeep.SingleOrDefault(subFolder => subFolder.IsOfType(folderType));
      return folder != null;
    }
  }
}
