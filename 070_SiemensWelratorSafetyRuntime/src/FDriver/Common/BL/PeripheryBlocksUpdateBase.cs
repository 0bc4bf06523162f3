/*
 * Shared update logic for periphery driver blocks across driver concepts. Update turns the given
 * modules into concept modules, then first re-creates missing or outdated user-relevant FB and
 * instance DB for each module through the add service. Afterwards it deletes every driver block in
 * the failsafe program that none of the passed modules links to, and moves linked blocks whose
 * numbers fall outside the safety FB or DB range to new numbers. Derived classes decide which
 * modules need a refresh and which schemas and instances each module links, and
 * AfterUserRelevantUpdate lets them turn a module's success into failure.
 */
namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.Basics.Extensions;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FDriver;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;

    internal abstract class PeripheryBlocksUpdateBase<TModule, TDriverBlocksModel, TPeripheryBlocksRemove> : 
                                            PeripheryBlocksBase<TModule, TDriverBlocksModel>, IPeripheryBlocksUpdate, IDisposable
        where TModule : class, IDriverConceptModule
        where TDriverBlocksModel : class, IDriverBlocksModelBase
        where TPeripheryBlocksRemove : class, IPeripheryBlocksRemove
    {
        /// <summary>
        /// CPU whose program settings give the safety block ranges and whose failsafe program lists
        /// all driver blocks.
        /// </summary>
        private readonly IFCpu m_FCpu;

        /// <summary>
        /// Set by the first Dispose call, so OnDispose runs at most once.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// True means the module's existing driver FB is rebuilt even though a schema exists.
        /// </summary>
        protected abstract bool DriverOfModuleNeedsRefreshForModule(TModule tModule);

        /// <summary>
        /// Instances returned here are kept and renumbered; every other driver instance in the
        /// program is deleted, including any linked only to modules not passed to Update.
        /// </summary>
        protected abstract IEnumerable<IDriverInstance> GetAllDriverInstancesOf(TModule conceptModule);

        /// <summary>
        /// Schemas returned here are kept and renumbered; every other driver schema in the program
        /// is deleted.
        /// </summary>
        protected abstract IEnumerable<IDriverSchema> GetAllDriverSchemasOf(TModule conceptModule);

        /// <inheritdoc/>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Invoked when the object is disposed
        /// </summary>
        protected virtual void OnDispose()
        {
            
        }

        /// <summary>
        /// The Dispose Implementation
        /// </summary>
        /// <param name="disposing">dispose</param>
        private void Dispose(bool disposing)
        {
            // Repeated calls do nothing once the flag is set.
            if (!this.m_Disposed)
            {
                if (disposing)
                {
                    this.OnDispose();
                }
                this.m_Disposed = true;
            }
        }

        protected PeripheryBlocksUpdateBase(ISupplementCachingFailsafeObjectFactory fomFactory, TDriverBlocksModel driverBlocksModel, IFCpu fCpu, IPeripheryBlocksAdd blocksAdd, TPeripheryBlocksRemove blocksRemove, ICompileFeedbackProvider compileFeedbackProvider, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator) : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, hwcnInfo, blockService, peripheryBlockNameGenerator)
        {
            this.m_FCpu = fCpu;
            this.BlocksAdd = blocksAdd;
            this.BlocksRemove = blocksRemove;
        }

        protected IPeripheryBlocksAdd BlocksAdd { get; }

        protected TPeripheryBlocksRemove BlocksRemove { get; }

        /// <inheritdoc/>
        public bool Update(IEnumerable<IFModule> modules, bool isSoftwareCompile)
        {
            // ToArray converts each module once, so both steps work on the same concept modules.
            var tmoduls = modules.Select(this.GetModule).ToArray();

            // Step 1: Update user-relevant module driver blocks...
            var result = this.UpdateModuleGranular(tmoduls, isSoftwareCompile);

            // Step 2: Update module/driver-granular part...
            this.UpdateBlocksGranularFor(tmoduls);

            // Only the first step's result is returned; the second step reports no result, and any
            // exception it throws leaves this method.
            return result;
        }

        /// <summary>
        /// The default reports success; returning false marks the whole update failed, but the
        /// remaining modules are still processed.
        /// </summary>
        protected virtual bool AfterUserRelevantUpdate(TModule tModule, bool fbOfModuleChanged, bool isSoftwareCompile)
        {
            return true;
        }

        private bool IsBlockInSafetyFbRange(IFFunctionBlock block)
        {
            // Membership is tested on the block number against the configured FB range only.
            return this.m_FCpu.FProgramSettings.BlockRanges.FunctionBlocks.Contains(block.BlockNumber);
        }

        private bool IsBlockInSafetyDbRange(IFInstanceDataBlock instance)
        {
            return this.m_FCpu.FProgramSettings.BlockRanges.DataBlocks.Contains(instance.BlockNumber);
        }

        private bool UpdateModuleGranular(IEnumerable<TModule> tModules, bool isSoftwareCompile)
        {
            // Starts true and is combined with &=, so one failing module makes the result false
            // while later modules still run.
            var success = true;

            foreach (var tModule in tModules)
            {
                try
                {
                    var fbOfModuleChanged = false;

                    // The || stops early, so the refresh check runs only for modules that already
                    // have a schema; either case rebuilds FB and IDB with an empty name.
                    if (!tModule.HasUserRelevantSchema || DriverOfModuleNeedsRefreshForModule(tModule))
                    {
                        this.BlocksAdd.DoCreationOfModuleDriverFbAndIdb(tModule, isSoftwareCompile, string.Empty);
                        fbOfModuleChanged = true;
                    }

                    // This check runs after the FB step, so a new IDB is requested only if the
                    // module still reports no instance at that point.
                    if (!tModule.HasUserRelevantInstance)
                    {
                        this.BlocksAdd.DoCreationOfModuleDriverIdb(tModule, string.Empty);
                    }

                    success &= this.AfterUserRelevantUpdate(tModule, fbOfModuleChanged, isSoftwareCompile);
                }
                catch (FailsafeUserException)
                {
                    // Only FailsafeUserException is turned into a false result; any other
                    // exception stops the loop and leaves Update.
                    success = false;
                }
            }

            return success;
        }

        private void UpdateBlocksGranularFor(IEnumerable<TModule> tModules)
        {
            // Dictionary.Add throws ArgumentException if the same module appears twice in the
            // passed modules.
            IDictionary<TModule, IDriverSchema[]> linkedDriverSchematas = new Dictionary<TModule, IDriverSchema[]>();
            IDictionary<TModule, IDriverInstance[]> linkedDriverInstanceses = new Dictionary<TModule, IDriverInstance[]>();

            tModules.ForEach(t =>
            {
                linkedDriverSchematas.Add(t, this.GetAllDriverSchemasOf(t).ToArray());
                linkedDriverInstanceses.Add(t, this.GetAllDriverInstancesOf(t).ToArray());
            });

            // The flattened lists of all modules form the set of blocks to keep; everything else
            // of each kind is deleted.
            this.DeleteUnassignedDriverBlocks(linkedDriverSchematas.SelectMany(t => t.Value), linkedDriverInstanceses.SelectMany(t => t.Value));

            // Renumbering uses the arrays gathered before deletion, module by module in dictionary
            // key order.
            this.UpdateBlockNumbers(linkedDriverSchematas, linkedDriverInstanceses);
        }

        private void DeleteUnassignedDriverBlocks(IEnumerable<IDriverSchema> linkedDriverSchematas, IEnumerable<IDriverInstance> linkedDriverInstanceses)
        {
            // ToArray takes a snapshot, so deleting blocks later does not change what is being
            // enumerated.
            var driverBlocks = this.m_FCpu.FailsafeProgram.GetAllFExtensionBlocks().ToArray();

            this.DeleteUnUsedBlocks(driverBlocks.OfType<IDriverInstance>(), linkedDriverInstanceses);
            this.DeleteUnUsedBlocks(driverBlocks.OfType<IDriverSchema>(), linkedDriverSchematas);
        }

        private void DeleteUnUsedBlocks<T>(IEnumerable<T> allBlocks, IEnumerable<T> neededBlocks)
            where T : IFBlockExtension
        {
            // Except uses default equality and drops duplicates; ToArray fixes the list before any
            // Delete call changes the program.
            foreach (var deletableBlock in allBlocks.Except(neededBlocks).ToArray())
            {
                deletableBlock.Delete();
            }
        }

        private void UpdateBlockNumbers(IDictionary<TModule, IDriverSchema[]> driverSchematas, IDictionary<TModule, IDriverInstance[]> driverInstanceses)
        {
            foreach (var tModule in driverSchematas.Keys)
            {
                foreach (var driverSchema in driverSchematas[tModule])
                {
                    // The cast assumes each schema's FBlock is an IFFunctionBlock and throws
                    // InvalidCastException otherwise; blocks already in range keep their number.
                    if (!this.IsBlockInSafetyFbRange((IFFunctionBlock)driverSchema.FBlock))
                    {
                        driverSchema.FBlock.BlockNumber = this.GetNextBlockNumber(tModule.Module, BlockClass.FB);
                    }
                }

                foreach (var driverInstance in driverInstanceses[tModule])
                {
                    // Same rule for instances: the FBlock must be an IFInstanceDataBlock, and only
                    // numbers outside the safety DB range are replaced.
                    if (!this.IsBlockInSafetyDbRange((IFInstanceDataBlock)driverInstance.FBlock))
                    {
                        driverInstance.FBlock.BlockNumber = this.GetNextBlockNumber(tModule.Module, BlockClass.DB);
                    }
                }
            }
        }
    }
}
