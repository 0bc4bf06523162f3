/*
 * Records which objects and types a compiled F-program uses, and stores the result on the program
 * during conversion. Run only acts on an F-CPU whose program is compiled.
 * CreateCollectorAndCollect picks a collector by CPU type, Plus or Classic, and throws for any
 * other. The filled collector is passed to StoreUsedObjectsInfo.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using System;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  internal class UpdateUsedObjectsTask : BaseConvertTask<MainConvertContext>
  {
    private readonly IChangeListenerBlFactory m_ChangeListenerBlFactory;
    private readonly IKopFupBlFactory m_KopFupBlFactory;

    #region Construction

    public UpdateUsedObjectsTask(IChangeListenerBlFactory changeListenerBlFactory, IKopFupBlFactory kopFupBlFactory)
    {
      if (changeListenerBlFactory == null)
        throw new ArgumentNullException("changeListenerBlFactory");
      if (kopFupBlFactory == null)
        throw new ArgumentNullException("kopFupBlFactory");

      m_ChangeListenerBlFactory = changeListenerBlFactory;
      m_KopFupBlFactory = kopFupBlFactory;
    }

    #endregion Construction

    #region Implementation of SourceUpdateTask

    public override void Run()
    {
      if (Context.IsFCpu && Context.FCpu.FailsafeProgram.Compiled)
      {
        var collector = CreateCollectorAndCollect(Context.FCpu);
        Context.FCpu.FailsafeProgram.StoreUsedObjectsInfo(collector);
      }
    }

    private IUsedObjectsCollector CreateCollectorAndCollect(IFCpu fCpu)
    {
      if (fCpu.TypeInformation.IsPlus)
      {
        return CollectPlusUsedObjects(fCpu);
      }
      else if (fCpu.TypeInformation.IsClassic)
      {
        return CollectClassicUsedObjects(fCpu);
      }
      else
      {
        // The message includes the CPU's string form, to show which CPU was neither Plus nor
        // Classic.
        throw new InvalidOperationException(string.Format("No collector available for cpu {0}", fCpu));
      }
    }

    /// <summary>
    /// For Plus CPUs the collector is built from the plain trees that the KopFup tree builder makes
    /// from all runtime groups, so the result comes from the program code as it stands now.
    /// </summary>
    private IUsedObjectsCollector CollectPlusUsedObjects(IFCpu fCpu)
    {
      var operandCollector =  m_ChangeListenerBlFactory.CreateAllUsedObjectsCollector(
        fCpu, 
        m_KopFupBlFactory.CreateKopFupTreeBuilder().GetPlainTrees(fCpu.FailsafeProgram.Runtimegroups));
      operandCollector.Collect();
      return  operandCollector;
    }

    /// <summary>
    /// For Classic CPUs Collect runs first, then the object and type IDs recorded at the last
    /// compile are added to the same UsedObjectIds and UsedTypeIds collections, so both sources end
    /// up in one result.
    /// </summary>
    private IUsedObjectsCollector CollectClassicUsedObjects(IFCpu fCpu)
    {
      var operandCollector =  m_ChangeListenerBlFactory.CreateUsedFObjectsCollector(fCpu);
      operandCollector.Collect();

      fCpu.FailsafeProgram.UsedObjectsFromLastCompile.ForEach(t => operandCollector.UsedObjectIds.Add(t));
      fCpu.FailsafeProgram.UsedTypesFromLastCompile.ForEach(t => operandCollector.UsedTypeIds.Add(t));
      return operandCollector;
    }

    #endregion Implementation of SourceUpdateTask
  }
}
