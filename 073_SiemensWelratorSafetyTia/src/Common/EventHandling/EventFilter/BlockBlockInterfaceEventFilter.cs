/*
 * Block-interface filter for offline blocks. It passes only events that have a valid causing
 * object and whose raw object is of the code-block or data-block type. It counts only IFBlock
 * instances as safety-relevant. When the base asks whether such an object is used in the
 * F-program, it answers with UsedInFProgram.
 */
using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
  public class BlockBlockInterfaceEventFilter : BlockInterfaceEventFilterBase<IOfflineBlockBase>
  {
    public BlockBlockInterfaceEventFilter(bool checkUsedInFProgram)
      : base(checkUsedInFProgram)
    {
    }

    protected override bool FilterPredicate(IEventFilterContext eventContext, IFailsafeBlockInterfaceChangedEventArgs eventArgs)
    {
      if (eventContext == null)
      {
        throw new ArgumentNullException("eventContext");
      }

      if (eventArgs == null)
      {
        throw new ArgumentNullException("eventArgs");
      }

      // Without a valid causing object the type is never read and the event is rejected.
      if (eventArgs.CausingObject.HasValidCausingObject)
      {
        TypeId typeId = eventArgs.ChangedRawObject.GetObjectType().Id;
        return (typeId == CodeBlockData.TypeId) || (typeId == DataBlockData.TypeId);
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Any other offline block falls back, in the base, to the criteria for non-safety objects.
    /// </summary>
    protected override bool IsSafetyRelevantObject(IOfflineBlockBase fObject)
    {
      return fObject is IFBlock;
    }

    protected override bool RelevantFObjectIsUsedInFProgram(IOfflineBlockBase fObject)
    {
      if (fObject == null)
      {
        throw new ArgumentNullException("fObject");
      }

      return fObject.UsedInFProgram;
    }
  }
}
