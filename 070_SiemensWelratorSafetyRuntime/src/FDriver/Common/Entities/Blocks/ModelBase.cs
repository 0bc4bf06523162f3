/*
 * Keeps the relation between a module's info core object and its cover instance data block in step
 * with IDB creation and deletion. Both public methods remove every existing link of the
 * FModuleInfoToCoverInstanceDataBlock relation; creation then adds one link to the core object of
 * the new IDB, so after creation exactly that one link exists. Helpers resolve the core objects
 * behind the failsafe objects, and RemovePossibleLinkCardinality1 is offered to subclasses for
 * single-valued relations.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using SM = Siemens.Welrator.Safety.Model;
using System;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks
{
  abstract class ModelBase : IDriverBlocksModelBase
  {
    /// <summary>
    /// Removes all links of the relation from the module info, not only the link to the given
    /// instance.
    /// </summary>
    public void ModuleDriverIdbDeleting(IFModule periphery, IFInstanceDataBlock driverInstance)
    {
      if (periphery == null) throw new ArgumentNullException("periphery");
      if (driverInstance == null) throw new ArgumentNullException("driverInstance");

      RemovePossibleLinkCardinalityN(ModuleInfoCore(periphery), SM.FModuleInfo.FModuleInfoToCoverInstanceDataBlock);
    }

    /// <summary>
    /// Clearing first keeps a re-created IDB from leaving a link to the old block next to the new
    /// one.
    /// </summary>
    public void ModuleDriverIdbCreated(IFModule periphery, IFInstanceDataBlock driverIdb)
    {
      if (periphery == null) throw new ArgumentNullException("periphery");
      if (driverIdb == null) throw new ArgumentNullException("driverIdb");

      RemovePossibleLinkCardinalityN(ModuleInfoCore(periphery), SM.FModuleInfo.FModuleInfoToCoverInstanceDataBlock);
      AddLinkBetween(ModuleInfoCore(periphery), CoreObject(driverIdb), SM.FModuleInfo.FModuleInfoToCoverInstanceDataBlock);
    }

    private void AddLinkBetween(ICoreObject leftCore, ICoreObject rightCore, RelationId relationId)
    {
      leftCore.AddLink(relationId, rightCore);
    }

    /// <summary>
    /// Returns at once when no linked objects are found; otherwise each linked object is unlinked,
    /// from the last index down to the first.
    /// </summary>
    private void RemovePossibleLinkCardinalityN(ICoreObject leftCore, RelationId relationId)
    {
      using (var linkedCores = leftCore.TryGetLinkedObjects(relationId))
      {
        if (linkedCores == null) return;

        for (var index = linkedCores.Count - 1; index >= 0; index--)
        {
          leftCore.RemoveLink(relationId, linkedCores[index]);
        }
      }
    }

    /// <summary>
    /// Returns true when there was no link or the link was removed because its target is invalid, a
    /// TRef or a different object than blockCore; returns false and keeps the link when it already
    /// points to a valid blockCore that is not a TRef.
    /// </summary>
    protected bool RemovePossibleLinkCardinality1(ICoreObject core, RelationId relationId, ICoreObject blockCore)
    {
      ICoreObject linkedCore = core.GetLinkedObject(relationId);
      if (linkedCore != null)
      {
        if (!linkedCore.IsValid || linkedCore.IsTRef || !linkedCore.Equals(blockCore))
        {
          core.RemoveLink(relationId, linkedCore);
          return true;
        }
        else
        {
          return false;
        }
      }
      else
      {
        return true;
      }
    }

    private ICoreObject CoreObject(IFObject driverIdb)
    {
      return driverIdb.ExtractEncapsulatedCoreObject();
    }

    /// <summary>
    /// The module info core is an additional core object of the module, which holds the relation
    /// edited above.
    /// </summary>
    protected ICoreObject ModuleInfoCore(IFModule fModule)
    {
      return fModule.GetAdditionalCoreObject(AdditionalCoreObjects.ModuleInfoCore);
    }
  }
}
