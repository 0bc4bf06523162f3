/*
 * Registers the model-upgrade tasks that run before the main conversion and builds the context
 * they run in. InitTaskCreators maps each source version from V14SPx to V20 to a creator method.
 * Each creator just calls the one for the previous version, so every version ends up with the two
 * tasks yielded by GetModelUpgradeV14Tasks. The storage list and lookup dictionary given to the
 * constructor are passed on to those tasks. GetConvertContext wraps the CPU and convert info
 * together with the base class's core context and object collector.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Convert.ConvertTasks.PreConvert;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
  internal class PreConvertTaskFactory : BaseConvertTaskFactory
  {
    private readonly IList<LibBlockGctxRelation> m_GctxRelationStorage;
    private readonly IDictionary<string, HashSet<string>> m_LibraryBlocksUsedInFProgram;
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
    private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;

    /// <summary>
    /// Only the four arguments stored here are null-checked; coreContext goes to the base
    /// constructor without a check in this class.
    /// </summary>
    public PreConvertTaskFactory
      (ICoreContext coreContext,
       IList<LibBlockGctxRelation> gctxRelationStorage,
       IDictionary<string, HashSet<string>> libraryBlocksUsedInFProgram,
       IFailsafeObjectFactory failsafeObjectFactory,
       IInterfaceCommonFactory interfaceCommonFactory)
      : base(coreContext)
    {
      m_GctxRelationStorage = gctxRelationStorage ?? throw new ArgumentNullException(nameof(gctxRelationStorage));
      m_LibraryBlocksUsedInFProgram = libraryBlocksUsedInFProgram ??
                                      throw new ArgumentNullException(nameof(libraryBlocksUsedInFProgram));
      m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
      m_InterfaceCommonFactory = interfaceCommonFactory ??
                                 throw new ArgumentNullException(nameof(interfaceCommonFactory));
    }

    /// <summary>
    /// Each registration pairs the ModelUpgrade phase with one source version. To add a version,
    /// register it here with a method that calls the newest existing creator, so it inherits the
    /// same task list.
    /// </summary>
    protected override void InitTaskCreators()
    {
      AddTaskCreator(
        ConvertPhase.ModelUpgrade,
        ConvertFromVersion.V14SPx,
        GetModelUpgradeV14Tasks);

      AddTaskCreator(
        ConvertPhase.ModelUpgrade,
        ConvertFromVersion.V15,
        GetModelUpgradeV15Tasks);
      
      AddTaskCreator(
        ConvertPhase.ModelUpgrade,
        ConvertFromVersion.V15_1,
        GetModelUpgradeV15_1Tasks);
      
      AddTaskCreator(
        ConvertPhase.ModelUpgrade,
        ConvertFromVersion.V16,
        GetModelUpgradeV16Tasks);
      
      AddTaskCreator(
        ConvertPhase.ModelUpgrade,
        ConvertFromVersion.V17,
        GetModelUpgradeV17Tasks);
      
      AddTaskCreator(
        ConvertPhase.ModelUpgrade,
        ConvertFromVersion.V18Spx,
        GetModelUpgradeV18Tasks);
      
      AddTaskCreator(
        ConvertPhase.ModelUpgrade, 
        ConvertFromVersion.V19, 
        GetModelUpgradeV19Tasks);
      
      AddTaskCreator(
        ConvertPhase.ModelUpgrade, 
        ConvertFromVersion.V20, 
        GetModelUpgradeV20Tasks);
    }
    
    /// <summary>
    /// Worked chain: V20 calls V19, which calls V18, and so on down to V14, so all eight
    /// registrations yield the same two tasks in the same order.
    /// </summary>
    IEnumerable<IConvertTask> GetModelUpgradeV20Tasks()
    {
      return GetModelUpgradeV19Tasks();
    }
    
    IEnumerable<IConvertTask> GetModelUpgradeV19Tasks()
    {
      return GetModelUpgradeV18Tasks();
    }
    
    IEnumerable<IConvertTask> GetModelUpgradeV18Tasks()
    {
      return GetModelUpgradeV17Tasks();
    }
    
    IEnumerable<IConvertTask> GetModelUpgradeV17Tasks()
    {
      return GetModelUpgradeV16Tasks();
    }
    
    IEnumerable<IConvertTask> GetModelUpgradeV16Tasks()
    {
      return GetModelUpgradeV15_1Tasks();
    }
    
    IEnumerable<IConvertTask> GetModelUpgradeV15_1Tasks()
    {
      return GetModelUpgradeV15Tasks();
    }

    IEnumerable<IConvertTask> GetModelUpgradeV15Tasks()
    {
      return GetModelUpgradeV14Tasks();
    }

    /// <summary>
    /// As an iterator, this creates fresh task instances each time the sequence is enumerated.
    /// Changing it changes the task list for every registered version, and
    /// PreserveLibGctxBlocksTask is always yielded before CollectLibraryBlocksUsedInFProgram.
    /// </summary>
    IEnumerable<IConvertTask> GetModelUpgradeV14Tasks()
    {
      // The factory passes its own list, dictionary and factory references on unchanged, so all
      // tasks it creates share the same instances with the caller that supplied them.
      yield return new PreserveLibGctxBlocksTask(m_GctxRelationStorage, m_FailsafeObjectFactory, m_InterfaceCommonFactory);
      yield return new CollectLibraryBlocksUsedInFProgram(m_LibraryBlocksUsedInFProgram);
    }

    /// <inheritdoc />
    public override IConvertContext GetConvertContext(IUnspecificCpu cpu, IConvertInfo convertInfo)
    {
      return new PreConvertContext(CoreContext, GetObjectCollector(), cpu, convertInfo);
    }
  }
}
