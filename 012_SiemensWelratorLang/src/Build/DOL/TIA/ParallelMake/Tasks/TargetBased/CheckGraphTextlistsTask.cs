/*
 * Validates the text list ids of SFC function blocks among the blocks relevant for the make, using
 * text list managers from the injected factory. A failure logs one general error. Init and Execute
 * both return the same success result without an abort, so this task never fails or stops the
 * make.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.IPL.CommonGraphNamespace;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
  internal class CheckGraphTextlistsTask : IGlobalNonModifyingMakeTask
  {
    private readonly IGraphTextListManagerFactory m_GraphTextListManagerFactory;
    private static readonly MakeTaskResult s_DefaultResult = new MakeTaskResult { Success = true, AbortMake = false };

    public TaskPriority Priority { get; }

    public CheckGraphTextlistsTask(TaskPriority priority, IGraphTextListManagerFactory graphTextListManagerFactory)
    {
      Priority = priority;
      m_GraphTextListManagerFactory = graphTextListManagerFactory ?? throw new ArgumentNullException(nameof(graphTextListManagerFactory));
    }

    public MakeTaskResult Init(IMakeContext context)
    {
      return s_DefaultResult;
    }

    public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
    {
      // Only FBs whose object is a code block written in SFC are checked; other blocks are
      // filtered out before any manager is created.
      var graphBlocks = blockContainer.GetBlocksRelevantForMake()
        .Where(b => b.BlockClass == BlockClass.FB)
        .Select(b => b.IECPLObject)
        .OfType<ICodeBlock>()
        .Where(cb => cb.Language == ProgrammingLanguage.SFC)
        .ToList();

      if (!CheckGraphTextLists(graphBlocks))
      {
        ReportTextlistLimitReachedMessage(context);
      }

      return s_DefaultResult;
    }

    private bool CheckGraphTextLists(IList<ICodeBlock> graphBlocks)
    {
      // All stops at the first block whose ids are invalid, so later blocks get no manager and at
      // most one message is logged.
      return graphBlocks.All(graphBlock => m_GraphTextListManagerFactory
        .CreateGraphTextListManagerForBlock(graphBlock)
        .CheckIfTextlistIdsAreValid(false));
    }

    private void ReportTextlistLimitReachedMessage(IMakeContext context)
    {
      context.Logger.LogGeneralError(
        "FeedbackGraphBlocklogic",
        "MsgTextlistLimitReached",
        new MessageCellParameters(null, null, false));
    }
  }
}
