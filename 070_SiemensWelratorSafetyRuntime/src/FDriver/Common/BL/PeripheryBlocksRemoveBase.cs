/*
 * Removes the driver blocks of a failsafe periphery module: first its user-relevant IDB, then its
 * driver FB schema, then a subclass hook. DeleteUserRelevantIdb has the driver blocks model drop
 * the module's IDB links before the block is deleted; the add handler also calls it directly
 * before re-creating an IDB. The schema is detached from the module through RemoveModuleFromSchema
 * and deleted only if the subclass's SchemaCanBeDeleted agrees, with SchemaWillBeDeleted called
 * just before the deletion.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
  abstract class PeripheryBlocksRemoveBase<TModule, TDriverBlocksModel> : PeripheryBlocksBase<TModule, TDriverBlocksModel>, IPeripheryBlocksRemove
    where TModule : class, IDriverConceptModule
    where TDriverBlocksModel : class, IDriverBlocksModelBase
  {
    protected PeripheryBlocksRemoveBase(ISupplementCachingFailsafeObjectFactory fomFactory, TDriverBlocksModel driverBlocksModel, IFCpu fCpu, ICompileFeedbackProvider compileFeedbackProvider, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator)
      : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, hwcnInfo, blockService, peripheryBlockNameGenerator)
    {
    }

    /// <summary>
    /// The IDB is deleted before the FB schema it was created from, and the hook runs after both.
    /// </summary>
    public void PeripheryRemoved(IFModule periphery)
    {
      TModule module = GetModule(periphery);
      DeleteModuleDriverIdb(module);
      DeleteModuleDriverFb(module);
      OnPeripheryRemoved(module);
    }

    /// <summary>
    /// The model is told first so it can remove its links while the block still exists.
    /// </summary>
    public void DeleteUserRelevantIdb(IDriverConceptModule periphery, IFInstanceDataBlock driverInstance)
    {
      DriverBlocksModel.ModuleDriverIdbDeleting(periphery.Module, driverInstance);
      driverInstance.Delete();
    }

    /// <summary>
    /// Lets subclasses keep a schema, for example one that other modules still use.
    /// </summary>
    protected abstract bool SchemaCanBeDeleted(TModule periphery, IDriverConceptSchema driverConceptSchema);

    protected virtual void SchemaWillBeDeleted(IDriverConceptSchema fIoDriverSchema, TModule module)
    {
    }

    protected virtual void OnPeripheryRemoved(TModule module)
    {
    }

    protected virtual void RemoveModuleFromSchema(TModule periphery)
    {
    }

    /// <summary>
    /// SchemaWillBeDeleted runs only when the schema will really be deleted.
    /// </summary>
    private void DeleteSchema(TModule periphery, IDriverConceptSchema fIoDriverSchema)
    {
      if (SchemaCanBeDeleted(periphery, fIoDriverSchema))
      {
        SchemaWillBeDeleted(fIoDriverSchema, periphery);
        fIoDriverSchema.Delete();
      }
    }

    /// <summary>
    /// Does nothing when the module has no user-relevant instance.
    /// </summary>
    private void DeleteModuleDriverIdb(TModule periphery)
    {
      if (periphery.HasUserRelevantInstance)
      {
        IFInstanceDataBlock driverInstance = periphery.UserRelevantInstance.Block;
        DeleteUserRelevantIdb(periphery, driverInstance);
      }
    }

    /// <summary>
    /// The module is removed from the schema before the decision whether to delete it, so
    /// SchemaCanBeDeleted sees the schema without this module.
    /// </summary>
    private void DeleteModuleDriverFb(TModule periphery)
    {
      if (periphery.HasUserRelevantSchema)
      {
        // Wraps the module's schema in a typed failsafe object so it can be passed to the hooks
        // and deleted.
        var fIoDriverSchema = FomFactory.Create<IDriverConceptSchema<TModule>>(periphery.UserRelevantSchema);
        RemoveModuleFromSchema(periphery);

        DeleteSchema(periphery, fIoDriverSchema);
      }
    }
  }
}
