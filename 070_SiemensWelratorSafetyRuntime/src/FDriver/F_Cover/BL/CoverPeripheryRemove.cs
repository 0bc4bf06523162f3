using Siemens.Welrator.Hwcn.Itf.Expression.Expressions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FDriver;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL
{
    /// <summary>
    /// Cover implementation for the removal of cover peripheries
    /// </summary>
    internal class CoverPeripheryRemove : PeripheryBlocksRemoveBase<ICoverModule, ICoverDriverBlocksModel>, ICoverPeripheryRemove
    {
        #region Constructors

        /// <summary>
        /// Constructor for the Cover implementation for removal.
        /// </summary>
        /// <param name="fomFactory">The failsafe object factory.</param>
        /// <param name="fCpu">The <see cref="FOM"/>-CPU object.</param>
        /// <param name="driverBlocksModel">Cover driver blocks model of the controller object.</param>
        /// <param name="compileFeedbackProvider">The feedback provider.</param>
        /// <param name="hwcnInfo">The hardware configuration infos.</param>
        /// <param name="blockService">The block provider.</param>
        /// <param name="peripheryBlockNameGenerator">The block name generator.</param>
        public CoverPeripheryRemove(ISupplementCachingFailsafeObjectFactory fomFactory, IFCpu fCpu, ICoverDriverBlocksModel driverBlocksModel, ICompileFeedbackProvider compileFeedbackProvider, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator)
            : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, hwcnInfo, blockService, peripheryBlockNameGenerator)
        {
        }

        #endregion
        #region Implementing base class abstract methods

        /// <summary>
        /// Remove the module from its driver schema.
        /// </summary>
        protected override void RemoveModuleFromSchema(ICoverModule periphery)
        {
            if (periphery == null)
            {
                throw new ArgumentNullException("periphery");
            }

            // Only the user-relevant schema link is removed here; shadow schema and instance
            // cleanup happens in OnPeripheryRemoved.
            DriverBlocksModel.CoverSchemaRemoveModuleUserRelevant(periphery.Module);
        }

        /// <summary>
        /// Deletes a schema after the last module was removed from it.
        /// </summary>
        /// <param name="fIoDriverSchema">The F-I/O driver schema, which will be deleted.</param>
        /// <param name="module">The removed module, which was assigned to this schema.</param>
        protected override void SchemaWillBeDeleted(IDriverConceptSchema fIoDriverSchema, ICoverModule module)
        {
            if (fIoDriverSchema == null)
            {
                throw new ArgumentNullException("fIoDriverSchema");
            }
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            // This cast throws InvalidCastException if a schema that is not a cover schema is
            // passed in.
            var driverCoverSchema = (IDriverCoverSchema)fIoDriverSchema;
            DriverBlocksModel.CoverSchemaDeleting(driverCoverSchema, module.CoverFCpu);
        }

        /// <summary>
        /// Determines whether the schema has to be deleted or not.
        /// </summary>
        /// <param name="periphery">Periphery that has to be removed</param>
        /// <param name="driverConceptSchema">Driver concept schema that might be deleted</param>
        /// <returns>All modules of the schema removed => true, otherwise false</returns>
        protected override bool SchemaCanBeDeleted(ICoverModule periphery, IDriverConceptSchema driverConceptSchema)
        {
            if (driverConceptSchema == null)
            {
                throw new ArgumentNullException("driverConceptSchema");
            }
            // Only an empty schema may be deleted; any module still assigned keeps it.
            return !driverConceptSchema.Modules.Any();
        }
        #endregion

        /// <summary>
        /// Deletes all hidden block instances and driver schema.
        /// </summary>
        /// <param name="module">The module.</param>
        protected override void OnPeripheryRemoved(ICoverModule module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            // The shadow instance DB is deleted before the shadow FB, so the FB's instance count
            // can drop to zero and the FB can be removed in the same pass.
            DeleteShadowModuleDriverIdb(module);
            DeleteShadowModuleDriverFb(module);
            // Module and channel schemata are shared; each is deleted only after this module or
            // channel was the last one removed from it.
            foreach (var schema in module.ModuleSchemata)
            {
                DeleteModuleDriverSchema(module, schema);
            }
            foreach (var coverChannel in module.Channels)
            {
                // Channels without a schema have no driver schema or cover instance link to remove
                // and are skipped.
                if (coverChannel.HasSchema)
                {
                    DeleteChannelDriverSchema(coverChannel, coverChannel.Schema);
                }
            }
        }

        /// <summary>
        /// Deletes the hidden module driver IDB and all references to it.
        /// </summary>
        /// <param name="periphery">The periphery.</param>
        public void DeleteShadowModuleDriverIdb(ICoverModule periphery)
        {
            // A module without a shadow instance needs no cleanup, so the call is a no-op for it.
            if (periphery.HasShadowInstance)
            {
                IFInstanceDataBlock ifInstanceDataBlock = periphery.ShadowInstance.Block;
                // The model link to the shadow instance is cut before the block itself is deleted;
                // the block reference is taken first because the shadow instance may no longer be
                // reachable from the module afterwards.
                DriverBlocksModel.CoverInstanceRemoveModuleShadowBiDirectional(periphery.Module);
                ifInstanceDataBlock.Delete();
            }
        }

        /// <summary>
        /// Deletes the hidden module driver FB and all references to it.
        /// </summary>
        /// <param name="periphery">The periphery.</param>
        private void DeleteShadowModuleDriverFb(ICoverModule periphery)
        {
            if (periphery.HasShadowSchema)
            {
                IDriverCoverSchema driverShadowSchema = FomFactory.Create<IDriverCoverSchema>(periphery.ShadowSchema);
                // The module is detached from the shadow schema before the instance check, so its
                // own instance no longer counts; the schema block is deleted only when no other
                // instance still uses it.
                DriverBlocksModel.CoverSchemaRemoveModuleShadow(periphery.Module);
                if (!driverShadowSchema.Instances.Any())
                {
                    driverShadowSchema.Block.Delete();
                }
            }
        }

        /// <summary>
        /// Deletes the module driver schema on demand and all references to it.
        /// </summary>
        /// <param name="module">The cover module.</param>
        /// <param name="moduleSchema">The module driver schema that contains <paramref name="module"/>.</param>
        private void DeleteModuleDriverSchema(ICoverModule module, IModuleDriverSchema moduleSchema)
        {
            DriverBlocksModel.RemoveModuleFromModuleDriverSchema(module, moduleSchema);
            // An empty module list means no other module still uses this schema; shared schemata
            // stay alive.
            if (!moduleSchema.Modules.Any())
            {
                moduleSchema.Delete();
            }
        }

        /// <summary>
        /// Deletes the channel driver schema on demand and all references to it.
        /// </summary>
        /// <param name="coverChannel">The channel within the channel driver schema.</param>
        /// <param name="schema">The channel driver schema.</param>
        private void DeleteChannelDriverSchema(ICoverChannel coverChannel, IChannelDriverSchema schema)
        {
            DriverBlocksModel.RemoveChannelFromChannelDriverSchema(coverChannel);
            // Both the schema membership and the cover instance link are removed before the
            // channel count is checked, so an emptied schema is deleted.
            DriverBlocksModel.RemoveChannelFromCoverInstance(coverChannel);
            if (!schema.Channels.Any())
            {
                schema.Delete();
            }
        }
    }
}
