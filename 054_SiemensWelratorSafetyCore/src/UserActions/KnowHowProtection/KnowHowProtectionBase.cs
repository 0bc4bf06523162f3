/*
 * Supplies the shared state and checks for know-how protection actions that work on one block. The
 * constructor fixes the block, the services and four flags that say which CPU families and block
 * kinds the subclass handles. IsResponsible combines the CPU check with the block-kind check.
 * TryGetCodedBlock reaches the coded counterpart through the block's plain extension.
 * ExecuteInsideTransaction runs a delegate as a command on the command processor, bound to the
 * block's CPU.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Checking;
using Siemens.Welrator.Safety.FLX;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
  abstract class KnowHowProtectionBase
  {
    private readonly IUndoManager m_UndoManager;
    private readonly ICommandProcessor m_CommandProcessor;
    private readonly bool m_ResponsibleForPlusPlc;
    private readonly bool m_ResponsibleForClassicPlc;
    private readonly bool m_ResponsibleForCodeBlock;
    private readonly bool m_ResponsibleForDataBlock;

    protected KnowHowProtectionBase(IFBlock fBlock, IFailsafeKnowHowProtection failsafeKnowHowProtection, IOverallSignatureEvent overallSignatureEvent, 
                          ICommandProcessor commandProcessor, bool responsibleForPlusPlc, bool responsibleForClassicPlc, bool responsibleForCodeBlock,
                          bool responsibleForDataBlock, IUndoManager undoManager)
    {
      // The block and the three services are required; a null for any of them throws before any
      // field is set.
      if (fBlock == null)
      {
        throw new ArgumentNullException(nameof(fBlock));
      }

      if (failsafeKnowHowProtection == null)
      {
        throw new ArgumentNullException(nameof(failsafeKnowHowProtection));
      }

      if (overallSignatureEvent == null)
      {
        throw new ArgumentNullException(nameof(overallSignatureEvent));
      }

      if (commandProcessor == null)
      {
        throw new ArgumentNullException(nameof(commandProcessor));
      }

      PlainBlock = fBlock;
      m_CommandProcessor = commandProcessor;
      m_ResponsibleForPlusPlc = responsibleForPlusPlc;
      m_ResponsibleForClassicPlc = responsibleForClassicPlc;
      m_ResponsibleForCodeBlock = responsibleForCodeBlock;
      m_ResponsibleForDataBlock = responsibleForDataBlock;
      m_UndoManager = undoManager;
      FailsafeKnowHowProtection = failsafeKnowHowProtection;
      OverallSignatureEvent = overallSignatureEvent;
    }

    protected IFailsafeKnowHowProtection FailsafeKnowHowProtection { get; }

    protected IOverallSignatureEvent OverallSignatureEvent { get; }

    /// <summary>
    /// True while the undo manager is replaying an undo or redo, so subclasses can tell a replay
    /// from a first run.
    /// </summary>
    protected bool IsUndoOrRedo
    {
      get { return m_UndoManager.UndoActionPhase != UndoActionPhase.None; }
    }

    /// <summary>
    /// Example: with the plus and code-block flags set and the others cleared, a code block on a
    /// plus CPU is handled. A data block, or any block on a classic CPU, is not.
    /// </summary>
    protected virtual bool IsResponsible
    {
      get { return IsRepsonsibleFCpu && BlockIsResponsible(PlainBlock); }
    }

    /// <summary>
    /// False when the block's CPU is not an IFCpu. Otherwise true as soon as one enabled family
    /// flag matches the CPU's type information.
    /// </summary>
    protected bool IsRepsonsibleFCpu
    {
      get
      {
        if (HasFCpu)
        {
          var typeInformation = FCpu.TypeInformation;

          if (m_ResponsibleForClassicPlc && typeInformation.IsClassic)
          {
            return true;
          }

          if (m_ResponsibleForPlusPlc && typeInformation.IsPlus)
          {
            return true;
          }
        }

        return false;
      }
    }

    protected bool BlockIsResponsible(IFBlock fBlock)
    {
      return (m_ResponsibleForCodeBlock && fBlock is IFCodeBlock) || (m_ResponsibleForDataBlock && fBlock is IFDataBlock);
    }

    /// <summary>
    /// The out value is set to null first, so it is null whenever the result is false. That happens
    /// when the extension is not an IFPlainBlock or has no coded block.
    /// </summary>
    protected bool TryGetCodedBlock(out IFCodedBlock codedBlock)
    {
      codedBlock = null;

      var plainBlockBase = PlainBlock.FBlockExtension as IFPlainBlock;
      if (plainBlockBase != null && plainBlockBase.HasCodedBlock)
      {
        codedBlock = plainBlockBase.CodedBlock;
      }

      return codedBlock != null;
    }

    /// <summary>
    /// Casts the block to IHasFcpu, so reading this for a block that does not implement it throws
    /// InvalidCastException.
    /// </summary>
    protected IFCpu FCpu
    {
      get { return ((IHasFcpu) PlainBlock).FCpu; }
    }

    protected bool HasFCpu
    {
      get { return PlainBlock.Cpu is IFCpu; }
    }

    protected IFBlock PlainBlock { get; }

    /// <summary>
    /// Wraps the single action in a generic access-controlled command whose parameters carry the
    /// description resource and the CPU, then executes it. Returns true only for the Success return
    /// code; any other return code yields false.
    /// </summary>
    protected bool ExecuteInsideTransaction(string resourceId, Type ressourceType, Action action)
    {
      var commandInstance = m_CommandProcessor.CreateCommand("S7FP.GenericCommandAccessControlled",
        new List<Action> { action },
        new NameObjectCollection(new Dictionary<string, object>
        {
          ["S7FP.GenericCommandDescriptionResourceId"] = resourceId,
          ["S7FP.GenericCommandDescriptionResourceType"] = ressourceType,
          ["FCpu"] = FCpu
        }, false));

      var commandResult = m_CommandProcessor.Execute(commandInstance);

      return commandResult.CommandResult.ReturnCode == CommandReturnCodes.Success;
    }
  }
}
