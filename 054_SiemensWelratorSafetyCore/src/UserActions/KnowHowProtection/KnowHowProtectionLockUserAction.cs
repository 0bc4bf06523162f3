/*
 * Locks a user know-how protected block by adding the Final flag to its protection level. Before
 * that, inside one command transaction, it renames the blocks that the listener reports as changed
 * for that block. The rename map is built from the listener's changed block names turned into file
 * names, keyed by each name's original block name. The map goes to a nested rename action, which
 * forwards its renaming event back to the same listener.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection.Cmd;
using Siemens.Welrator.Safety.FLX;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
  class KnowHowProtectionLockUserAction : KnowHowProtectionCodedUserActionBase
  {
    private readonly IUserKnowHowProtectionListener m_KnowHowprotectionListener;

    public KnowHowProtectionLockUserAction(IFBlock block, IFailsafeKnowHowProtection failsafeKnowHowProtection, IOverallSignatureEvent overallSignatureEvent, 
      ICommandProcessor commandProcessor, IUserKnowHowProtectionListener knowHowprotectionListener, IUndoManager undoManager)
      : base(block, failsafeKnowHowProtection, overallSignatureEvent, commandProcessor, undoManager)
    {
      m_KnowHowprotectionListener = knowHowprotectionListener;
    }

    /// <summary>
    /// Uses the unlock-renamed description resource as the command description.
    /// </summary>
    private bool ExecuteInsideTransaction()
    {
      return ExecuteInsideTransaction(UserActionResources.UnlockRenamedUserKhpBlockCommandDescription, typeof(UserActionResources), Action);
    }

    /// <summary>
    /// If the transaction does not report success, the Final flag is not set. The OR keeps every
    /// existing protection flag and only adds Final.
    /// </summary>
    protected override void OnDo(IFCodedBlock codedBlock)
    {
      if (!ExecuteInsideTransaction())
      {
        return;
      }

      FBlock fBlock = codedBlock.FBlock;
      FailsafeKnowHowProtection.SetProtectionLevel(fBlock, FailsafeKnowHowProtection.GetProtectionLevel(fBlock) | ProtectionLevels.Final);
    }

    /// <summary>
    /// Runs inside the command; DialogCloseCondition is called before the rename action is built
    /// and run.
    /// </summary>
    private void Action()
    {
      DialogCloseCondition();
      RenameProtectedBlocksUserAction renameIfRequired = new RenameProtectedBlocksUserAction(FCpu, MapWithOriginalNamesToKeys(), m_KnowHowprotectionListener, FailsafeKnowHowProtection, OverallSignatureEvent);
      renameIfRequired.Do();
    }

    /// <summary>
    /// Keys are original block names and values are current names. Dictionary.Add throws
    /// ArgumentException if two changed blocks map to the same original name.
    /// </summary>
    private IDictionary<string, string> MapWithOriginalNamesToKeys()
    {
      IDictionary<string, string> blocksNamMap = new Dictionary<string, string>();
      foreach (var blockName in GetBlockNamesFromUserGeneratedKHB())
      {
        blocksNamMap.Add(FailsafeKnowHowProtection.GetOriginalBlockName(blockName), blockName);
      }

      return blocksNamMap;
    }

    /// <summary>
    /// The user block is found again by exact name in the CPU's program block folder, and each
    /// changed name is converted relative to that block's folder. The Select is lazy and runs while
    /// the map is being filled.
    /// </summary>
    private IEnumerable<string> GetBlockNamesFromUserGeneratedKHB()
    {
      string userKhbName = ((IFObject)PlainBlock).Name;
      var userKhbBlock = FCpu.ProgamBlockFolder.GetExactMatchingBlock(userKhbName);
      IEnumerable<string> blockNames = m_KnowHowprotectionListener.GetChangedBlocks(userKhbBlock);
      return blockNames.Select(blockName => FromBlockNameToFileName(blockName, userKhbBlock.Folder));
    }

    private class RenameProtectedBlocksUserAction : RenameBlocksUserActionBase
    {
      /// <summary>
      /// A block counts as new when its protection level reports that the source block is missing.
      /// </summary>
      protected override bool ShouldBlockBeNew(IFBlock fixedResult)
      {
        return fixedResult.FBlockExtension.ProtectionLevel.IsSrcBlockMissing();
      }

      private readonly IDictionary<string,string> m_OldOriginalNamesToBlockNames;
      private readonly IUserKnowHowProtectionListener m_Listener;

      public RenameProtectedBlocksUserAction(IFCpu fCpu,  
                                 IDictionary<string, string> oldOriginalNamesToBlockNames, 
                                 IUserKnowHowProtectionListener userKnowHowProtectionListener,
                                 IFailsafeKnowHowProtection failsafeKnowHowProtection,
                                 IOverallSignatureEvent overallSignatureEvent) : base(fCpu, failsafeKnowHowProtection, overallSignatureEvent)
      {
        this.m_OldOriginalNamesToBlockNames = oldOriginalNamesToBlockNames;
        m_Listener = userKnowHowProtectionListener;
      }

      protected override IDictionary<string, string> GetBlockNamesToChange()
      {
        return m_OldOriginalNamesToBlockNames;
      }

      protected override void RaiseRequiredRenamingEvent(IDictionary<string, string> blocksToRename)
      {
        m_Listener.RaiseRequiredRenamingEvent(blocksToRename);
      }
    }
  }
}
