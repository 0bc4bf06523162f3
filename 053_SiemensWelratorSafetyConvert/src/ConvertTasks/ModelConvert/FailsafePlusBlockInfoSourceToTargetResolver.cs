/*
 * Resolves between a source object and its block data. On the old model it passes the
 * CodeBlockData and DataBlockData relations to the base GetLinkedObject, and on the new model it
 * asks ModelUtilities for the block info.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.FPlus.FEngine.Interface.Model;
using Siemens.Welrator.Safety.Interface.Utilities;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
  internal class FailsafePlusBlockInfoSourceToTargetResolver : SourceToTargetResolverBase
  {
    public override bool HasNewModelResolver => true;

    public override bool TryResolveTargetObjectOnOldModel(
      ICoreObject sourceObject,
      out ICoreObject targetObject)
    {
      targetObject = (ICoreObject) null;
      ICoreObject linkedObject = this.GetLinkedObject(sourceObject, (IEnumerable<RelationId>) new List<RelationId>()
      {
        FailsafePlusBlockInfo.CodeBlockData,
        FailsafePlusBlockInfo.DataBlockData
      });
      // Getting the source object back means neither relation led elsewhere, so resolution fails
      // and targetObject stays null.
      if (linkedObject != sourceObject)
        targetObject = linkedObject;
      return targetObject != null;
    }

    public override bool TryResolveTargetObjectOnNewModel(
      ICoreObject sourceObject,
      out ICoreObject targetObject)
    {
      targetObject = ModelUtilities.GetBlockInfo(sourceObject);
      return targetObject != null;
    }
  }
}
