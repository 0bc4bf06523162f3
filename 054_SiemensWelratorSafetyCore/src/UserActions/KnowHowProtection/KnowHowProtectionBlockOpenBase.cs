/*
 * Forms the shared open step for know-how protected code blocks on plus CPUs, leaving subclasses
 * to say whether protection matters and how the plain and coded parts are opened. DoInternal is
 * sealed, so every subclass follows the same order. First comes the relevance check, then the
 * rename check with a user confirmation and an overall signature reset. Last, the plain source is
 * opened and, when present, the coded block. If the user declines or the reset reports failure,
 * the result is false and nothing is opened.
 */
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
  abstract class KnowHowProtectionBlockOpenBase : KnowHowProtectionUserFuncBoolBase
  {
    private readonly IFailsafeSignatureService m_SignatureService;

    /// <summary>
    /// Fixes responsibility to code blocks on plus CPUs only, whatever the subclass.
    /// </summary>
    protected KnowHowProtectionBlockOpenBase(IFBlock fBlock, IFailsafeKnowHowProtection failsafeKnowHowProtection, IOverallSignatureEvent overallSignatureEvent,
                                             IFeedbackService feedbackService, IFailsafeSignatureService signatureService, ICommandProcessor commandProcessor, IUndoManager undoManager)
      : base(fBlock, failsafeKnowHowProtection, overallSignatureEvent, commandProcessor, undoManager, responsibleForPlusPlc: true, responsibleForClassicPlc: false, 
                                                      responsibleForCodeBlock: true, responsibleForDataBlock: false)
    {
      FeedbackService = feedbackService;
      m_SignatureService = signatureService;
    }

    private IFeedbackService FeedbackService { get; }

    sealed protected override bool DoInternal()
    {
      if(!IsProtectionRelevant)
      {
        return true;
      }

      if(Cancel)
      {
        return false;
      }

      // The confirmation and the signature reset happen only on a first run; during undo or redo a
      // rename leads straight to opening. The dialog comes before the reset, so declining leaves
      // the signature untouched.
      if(RenameOfBlockReferencesOccured(PlainBlock) && !IsUndoOrRedo)
      {
        if (!ShowFeedbackDialog(PlainBlock) || !ResetOverallSignature())
        {
          return false;
        }
      }

      // The plain source is opened first; the coded block is opened only if the plain extension
      // links to one.
      OpenPlain(PlainBlock.GetFBlockExtension<IFPlainSourceBlock>());

      if(TryGetCodedBlock(out var codedBlock))
      {
        OpenCoded(codedBlock);
      }

      return true;
    }

    protected abstract bool IsProtectionRelevant { get; }
    private bool Cancel => false;

    protected abstract void OpenPlain(IFPlainSourceBlock iFPlainSourceBlock);
    protected abstract void OpenCoded(IFCodedBlock codedBlock);

    /// <summary>
    /// Subclasses may override this to report failure; the base always resets and returns true.
    /// </summary>
    protected virtual bool ResetOverallSignature()
    {
      m_SignatureService.ResetOverallSignature(FCpu);
      return true;
    }
    
    /// <summary>
    /// Casts to IFCodeBlock, so it throws for other block kinds. Example: a block whose
    /// OriginalBlockName is Pump and whose BlockName is Pump_2 returns true at once. Otherwise the
    /// referenced blocks are compared against the old-name table. Only when that table is missing
    /// or shows no changed name are they compared against the old-original-name table.
    /// </summary>
    private bool RenameOfBlockReferencesOccured(IFBlock block)
    {
      var fCodeBlock = (IFCodeBlock) block;
      if (fCodeBlock.OriginalBlockName != fCodeBlock.BlockName)
      {
        return true;
      }

      var referencesToBeReplaced = fCodeBlock.UsedReferences(BlockReferenceType.DependentAndViceVersa, false);

      if (!fCodeBlock.HasOldBlockNameLookupTable || !fCodeBlock.GetOldBlockNameLookupTable(referencesToBeReplaced, false).Any(referencedBlock => referencedBlock.Value.BlockName != referencedBlock.Key))
      {
        if (fCodeBlock.HasOldOriginalBlockNameLookupTable)
        {
          return fCodeBlock.GetOldOriginalBlockNameLookupTable(referencesToBeReplaced, false)
                  .Any(referencedBlockToBeCheckedWithOriginalBlockName => referencedBlockToBeCheckedWithOriginalBlockName.Value.OriginalBlockName != referencedBlockToBeCheckedWithOriginalBlockName.Key);
        }
      }
      else
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Shows a modal message that names the block; only a Yes answer counts as consent.
    /// </summary>
    private bool ShowFeedbackDialog(IFBlock plainBlock)
    {
      var result = FeedbackService.DefaultContext.Log(
                                  "FeedbackFCompiler",
                                  FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.FCompiler_BlockRenameWithReferences),
                                  DisplayStrategy.Modal,
                                  new MessageCellParameters(
                                    null,
                                    new object[] {plainBlock.Name}));

      return result.ConfirmationResult == Automation.CommonServices.FeedbackService.ConfirmationResult.Yes;
    }
  }
}
