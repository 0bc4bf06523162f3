/*
 * Runs the frame stage of failsafe compilation by handing each step to every injected task of one
 * kind, in the order each enumerable yields them. GenerateBlocks cleans up the frame block tasks
 * and the tree's expando links, gathers frame blocks from every frame block task, then runs the
 * flag tasks. RegisterCreatedBlocksOnCodedTree records those blocks on the coded tree.
 * GenerateFrame runs cover block creation, DB variable suppliers, multi-instance registration,
 * F-OB generation and identification calculation in that fixed sequence, while GenerateEndFrame
 * runs only the end suppliers.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
  internal class FFrameMake : IFFrameMake
  {
    private readonly IEnumerable<IFrameBlockTask> m_FrameBlockTasks;
    private readonly IEnumerable<ICreateCoverBlocksTask> m_CoverBlocksTasks;
    /// <summary>
    /// Has the same interface type as m_RegisterOfNonCompilerBlocksOnCodedTree but is a separate
    /// collection, used only by GenerateFrame, while the other is used only by
    /// RegisterCreatedBlocksOnCodedTree.
    /// </summary>
    private readonly IEnumerable<IRegisterOfNonCompilerBlocksOnCodedTree> m_RegisterMainSafetyMultiInstancesOnCodedTreeTasks;
    private readonly IEnumerable<IFailsafeOBGenerator> m_FailsafeObGenerators;
    private readonly IEnumerable<IFlagTask> m_FlagTasks;
    private readonly ICodedIdentificationTask m_CodedIdentificationTask;
    private readonly IEnumerable<IPlainLibrarySourceBlockFrameTask> m_PlainLibrarySourceBlockTasks;
    private readonly IEnumerable<IRegisterOfNonCompilerBlocksOnCodedTree> m_RegisterOfNonCompilerBlocksOnCodedTree;
    /// <summary>
    /// Shares its type with m_FrameBlockDbVariableSuppliers; this set runs only in
    /// GenerateEndFrame, the other only in GenerateFrame.
    /// </summary>
    private readonly IEnumerable<IFrameBlockDbVariableSupplier> m_EndFrameBlockDbVariableSuppliers;
    private readonly IEnumerable<IFrameBlockDbVariableSupplier> m_FrameBlockDbVariableSuppliers;

    public FFrameMake(IEnumerable<IFrameBlockTask> frameBlocksTasks,
      IEnumerable<IRegisterOfNonCompilerBlocksOnCodedTree> registerMainSafetyMultiInstancesOnCodedTreeTasks,
      IEnumerable<IFailsafeOBGenerator> failsafeOBGenerators,
      IEnumerable<IFlagTask> flagTasks,
      ICodedIdentificationTask codedIdentificationTask,
      IEnumerable<IPlainLibrarySourceBlockFrameTask> plainLibrarySourceBlockTasks,
      IEnumerable<IRegisterOfNonCompilerBlocksOnCodedTree> registerOfNonCompilerBlocksOnCodedTree,
      IEnumerable<IFrameBlockDbVariableSupplier> frameBlockDbVariableSuppliers,
      IEnumerable<IFrameBlockDbVariableSupplier> endFrameBlockDbVariableSuppliers,
      IEnumerable<ICreateCoverBlocksTask> coverBlocksTasks)
    {
      m_FrameBlockTasks = frameBlocksTasks;
      m_RegisterMainSafetyMultiInstancesOnCodedTreeTasks = registerMainSafetyMultiInstancesOnCodedTreeTasks;
      m_FailsafeObGenerators = failsafeOBGenerators;
      m_FlagTasks = flagTasks;
      m_CodedIdentificationTask = codedIdentificationTask;
      m_PlainLibrarySourceBlockTasks = plainLibrarySourceBlockTasks;
      m_RegisterOfNonCompilerBlocksOnCodedTree = registerOfNonCompilerBlocksOnCodedTree;
      m_FrameBlockDbVariableSuppliers = frameBlockDbVariableSuppliers;
      m_EndFrameBlockDbVariableSuppliers = endFrameBlockDbVariableSuppliers;
      m_CoverBlocksTasks = coverBlocksTasks;
    }

    public IEnumerable<UsedFrameBlock> GenerateBlocks(ICodedTree codedTree)
    {
      // DoFrameBlockTasks returns a filled List rather than a lazy sequence, so every frame block
      // task has finished before any flag task executes.
      var usedFrameBlocks = DoFrameBlockTasks(codedTree);
      DoFlagTask();

      return usedFrameBlocks;
    }

    /// <summary>
    /// Concatenates the blocks of every plain library source task in task order; the result is an
    /// empty list when there are no tasks.
    /// </summary>
    public IEnumerable<IFPlainBlock> GetPlainLibrarySourceBlocks()
    {
      var result = new List<IFPlainBlock>();
      
      foreach (var plainBlockTask in m_PlainLibrarySourceBlockTasks)
      {
        result.AddRange(plainBlockTask.Do());
      }

      return result;
    }

    public void RegisterCreatedBlocksOnCodedTree(ICodedTree codedTree, IEnumerable<UsedFrameBlock> createdFrameBlocks)
    {
      // Non-compiler blocks are registered before any of the created frame blocks.
      m_RegisterOfNonCompilerBlocksOnCodedTree.ForEach(t => t.RegisterOnCodedTree(codedTree));

      // Blocks created without RegisterOnCodedTreeNeeded are skipped entirely, whatever their
      // CompileNeeded value.
      foreach (var frameBlock in createdFrameBlocks.Where(t => t.RegisterOnCodedTreeNeeded))
      {
        // Instance blocks become callables keyed by their runtime group and instance DB. All other
        // blocks request an instruction block and pass on CompileNeeded.
        if (frameBlock is UsedFrameInstanceBlock)
        {
          var instance = (UsedFrameInstanceBlock)frameBlock;
          codedTree.GetOrCreateCallable(instance.Runtimegroup, instance.AsIdb);
        }
        else
        {
          codedTree.RequestIntructionBlockFor(frameBlock.FBlock, frameBlock.CompileNeeded);
        }
      }
    }

    public void GenerateEndFrame(ICodedTree codedTree)
    {
      foreach (var frameBlockDbVariableSupplier in m_EndFrameBlockDbVariableSuppliers)
      {
        frameBlockDbVariableSupplier.Supply(codedTree);
      }
    }

    public void GenerateFrame(ICodedTree codedTree)
    {
      DoCreateCoverBlocksTasks(codedTree);
      DoFrameBlockDbVariableSuppliers(codedTree);
      DoRegisterMainSafetyMultiInstancesOnCodedTreeTask(codedTree);
      DoFOBGeneration(codedTree);
      DoCodedIdentificationTask(codedTree);
    }

    private void DoRegisterMainSafetyMultiInstancesOnCodedTreeTask(ICodedTree codedTree)
    {
      foreach (var registerMtiOnCodedTreeTask in m_RegisterMainSafetyMultiInstancesOnCodedTreeTasks)
      {
        registerMtiOnCodedTreeTask.RegisterOnCodedTree(codedTree);
      }
    }

    private void DoFrameBlockDbVariableSuppliers(ICodedTree codedTree)
    {
      foreach (var frameBlockDbVariableSupplier in m_FrameBlockDbVariableSuppliers)
      {
        frameBlockDbVariableSupplier.Supply(codedTree);
      }
    }

    private IEnumerable<UsedFrameBlock> DoFrameBlockTasks(ICodedTree codedTree)
    {
      // Every task is cleaned up, and the tree's expando links are removed, before the first task
      // updates its frame blocks.
      CleanUp(codedTree);
      var createdBlocks = new List<UsedFrameBlock>();
      foreach (var task in m_FrameBlockTasks)
      {
        // Blocks are appended in task order, so the caller later registers them in that same
        // order.
        createdBlocks.AddRange(task.UpdateFrameBlocks(codedTree));
      }

      return createdBlocks;
    }

    private void CleanUp(ICodedTree codedTree)
    {
      foreach (var task in m_FrameBlockTasks)
      {
        task.CleanUp();
      }

      // OfType keeps only runtime group frame logic block collections that implement
      // ITRefExpandoCleanUp. It silently drops the others and any nulls.
      foreach (var runtimegroupFrameLogicBlocks in codedTree.PlainTrees.Select(t => t.Runtimegroup.FrameLogicBlocks).OfType<ITRefExpandoCleanUp>())
      {
        runtimegroupFrameLogicBlocks.RemoveTRefExpandoLinks();
      }
    }

    private void DoCreateCoverBlocksTasks(ICodedTree codedTree)
    {
      foreach (var task in m_CoverBlocksTasks)
      {
        task.CreateBlocks(codedTree);
      }
    }

    private void DoFOBGeneration(ICodedTree codedTree)
    {
      foreach (var task in m_FailsafeObGenerators)
      {
        task.GenerateFOB(codedTree);
      }
    }

    private void DoFlagTask()
    {
      foreach (var flagTask in m_FlagTasks)
      {
        flagTask.Execute();
      }
    }

    /// <summary>
    /// Runs last in GenerateFrame, after cover blocks, DB variables, multi-instances and F-OBs have
    /// been put on the coded tree.
    /// </summary>
    private void DoCodedIdentificationTask(ICodedTree codedTree)
    {
      m_CodedIdentificationTask.Calculate(codedTree);
    }
  }

  /// <summary>
  /// The debugger shows the DebugString result without surrounding quotes because of the nq
  /// specifier.
  /// </summary>
  [DebuggerDisplay("{DebugString(),nq}")]
  internal class UsedFrameBlock
  {
    /// <summary>
    /// Both flags default to false, so a block built with only its FBlock is neither registered on
    /// the coded tree nor compiled.
    /// </summary>
    public UsedFrameBlock(IFBlock fBlock, bool registerOnCodedTreeNeeded = false, bool compileNeeded = false)
    {
      FBlock = fBlock;
      RegisterOnCodedTreeNeeded = registerOnCodedTreeNeeded;
      CompileNeeded = compileNeeded;
    }

    public IFBlock FBlock { get; }

    public bool CompileNeeded { get; }

    public bool RegisterOnCodedTreeNeeded { get; }

    [UsedImplicitly]
    protected virtual string DebugString()
    {
      // Null-conditional access keeps the debugger display working when FBlock is null; the name
      // part is then empty.
      return GetType().GetCompactName() + " Name=" + FBlock?.Name;
    }
  }

  /// <summary>
  /// Frame block that also carries the runtime group it is registered under as a callable.
  /// </summary>
  internal class UsedFrameInstanceBlock : UsedFrameBlock
  {
    public UsedFrameInstanceBlock(IFBlock fBlock, IFRuntimegroup runtimegroup, bool registerOnCodedTreeNeeded = false, bool compileNeeded = false) : base(fBlock, registerOnCodedTreeNeeded, compileNeeded)
    {
      Runtimegroup = runtimegroup;
    }

    public IFRuntimegroup Runtimegroup { get; }

    /// <summary>
    /// Yields null when FBlock is not an IFInstanceDataBlock.
    /// </summary>
    public IFInstanceDataBlock AsIdb => FBlock as IFInstanceDataBlock;
  }
}
