/*
 * Finds and resolves duplicate block numbers as a global environment-modifying task before the
 * make. Execute creates a resolver from the context logger through the injected callback and runs
 * detection and resolution. It then reports any conflicts left unresolved and turns the blocks
 * needing reinitialisation into block infos through the factory, for the make to process. If the
 * resolver asks to abort, the task returns at once with Success false and AbortMake true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Make;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying
{
  internal class ResolveDuplicateNumbers : IGlobalEnvironmentModifyingTask
  {
    private readonly IBlockInfoFactory m_BlockInfoFactory;
    /// <summary>
    /// The resolver is set on each Execute that reaches the resolver step and stays in this field
    /// afterwards, which is why it is not readonly.
    /// </summary>
    private IDuplicateResolver m_Resolver;
    private readonly Func<IParallelMakeLogger, IDuplicateResolver> m_CreateDuplicateResolver;

    public TaskPriority Priority { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ResolveDuplicateNumbers"/> class.
    /// </summary>
    /// <param name="priority">The priority.</param>
    /// <param name="createDuplicateResolver">Callback to create duplicate resolver.</param>
    /// <param name="blockInfoFactory">The block info factory.</param>
    public ResolveDuplicateNumbers(TaskPriority priority, Func<IParallelMakeLogger, IDuplicateResolver> createDuplicateResolver, IBlockInfoFactory blockInfoFactory)
    {
      Priority = priority;
      m_CreateDuplicateResolver = createDuplicateResolver ?? throw new ArgumentNullException(nameof(createDuplicateResolver));
      m_BlockInfoFactory = blockInfoFactory ?? throw new ArgumentNullException(nameof(blockInfoFactory));
    }

    public EnvironmentModifyingMakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
    {
      var success = true;

      var blocksToUse = new List<IBlockInfo>();

      // Duplicate numbers are only checked for scopes of Plc or wider (as in the target-based task);
      // for narrower scopes the step succeeds with no blocks.
      if (context.Selection.Scope >= MakeScope.ParallelMakeScope.Plc)
      {
        m_Resolver = m_CreateDuplicateResolver.Invoke(context.Logger);
        DuplicateResolvingResult result = m_Resolver.DeterminateAndResolveDuplicates();

        if (result.AbortMake)
        {
          return new EnvironmentModifyingMakeTaskResult {Success = false, AbortMake = true};
        }

        IList<ICoreObject> unresolvedConflicts = result.UnresolvedConflicts;

        // A null or empty UnresolvedConflicts gives true. For example, two conflicting objects
        // make Any() true, so success becomes false.
        success = !unresolvedConflicts?.Any() ?? true;

        // Reporting runs whether or not conflicts remain; a false success does not skip it.
        m_Resolver.ReportUnresolvedConflicts(unresolvedConflicts);

        blocksToUse.AddRange(result.BlocksWithReinitialisationRequired.Select(b => m_BlockInfoFactory.CreateBlockInfo(b)));
      }

      // This task deletes no blocks, so DeletedBlocks is always empty here.
      var environmentModifyingMakeTaskResult = new EnvironmentModifyingMakeTaskResult(blocksToUse, Enumerable.Empty<BlockInfoId>()) {Success = success, AbortMake = false};

      return environmentModifyingMakeTaskResult;
    }
  }
}
