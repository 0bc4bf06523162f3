/*
 * Takes snapshots of the blocks in one software unit. Each property runs a block query for the
 * unit, wraps every live block object through the fail-safe factory, and collects the wrappers
 * into a new list. Later changes to the unit therefore do not alter a list that has already been
 * returned. Both properties run the query again on every read, and both give an empty list when
 * the unit's target does not support units.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System.Collections.Generic;
    using System.Linq;
    using Plc = Siemens.Welrator.PlcLanguages.BlockLogic;
    using Automation.ObjectFrame;
    using Interface.FOM;
    using Interface.SwUnit;
    using Primitives;

    class SwUnitSnapshotProvider : IProvideFBlocksSnapshot
    {
        readonly Plc.IIecplTargetPublicFacade m_IecplTargetPublicFacade;
        readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;
        readonly ISwUnit m_SwUnit;

        public SwUnitSnapshotProvider(ISwUnit swUnit, IFailsafeObjectFactory failsafeObjectFactory, 
                IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, 
                Plc.IIecplTargetPublicFacade iecplTargetPublicFacade)
        {
            m_SwUnit = swUnit;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
            m_IecplTargetPublicFacade = iecplTargetPublicFacade;
        }

        public IEnumerable<IFBlock> AllFBlocksSnapshot
        {
            get
            {
                // The cast to IFBlock is deferred; it runs per element during enumeration and
                // throws InvalidCastException for any created block that is not an IFBlock.
                return this.GetAllBlocksSnapshot(m_SwUnit.ExtractEncapsulatedCoreObject(), BlockQueries.GetQueryForAllFBlocksOfSwUnit).Select(b => (IFBlock)b);
            }
        }

        public IEnumerable<IOfflineBlockBase> AllBlocksSnapshot
        {
            get
            {
                return this.GetAllBlocksSnapshot(m_SwUnit.ExtractEncapsulatedCoreObject(), BlockQueries.GetQueryForAllBlocksOfSwUnit);
            }
        }

        IEnumerable<IOfflineBlockBase> GetAllBlocksSnapshot(ICoreObject swUnit, 
                                                            System.Func<ICoreObject, CollectionFlag, ICoreObjectCollection> getBlocksQuery)
        {
            // The list is filled eagerly inside the using block, so the query collection can be
            // released before the caller enumerates.
            var allBlocks = new List<IOfflineBlockBase>();
            if (this.ProgrammableDeviceSupportsUnits)
            {
                using (var unitCollection = getBlocksQuery.Invoke(swUnit, CollectionFlag.None))
                {
                    foreach (ICoreObject blkO in unitCollection)
                    {
                        // The type argument is inferred as IOfflineBlockBase from the out
                        // variable.
                        if (this.TryCreateBlockForValue(blkO, out IOfflineBlockBase fBlock))
                        {
                            allBlocks.Add(fBlock);
                        }
                    }
                }
            }

            return allBlocks;
        }

        bool TryCreateBlockForValue<T>(ICoreObject coreObject, out T block) where T : class, IOfflineBlockBase
        {
            // Objects that are deleted, being deleted or invalid are skipped instead of wrapped,
            // so the snapshot holds only live blocks.
            if (coreObject.IsDeleted || coreObject.IsDeleting || !coreObject.IsValid)
            {
                block = null;
                return false;
            }

            block = m_FailsafeObjectFactory.Create<T>(coreObject);
            return true;
        }

        bool ProgrammableDeviceSupportsUnits
        {
            get
            {
                // The target is derived from the unit object itself, not from a stored device, and
                // is looked up again on every access.
                return m_IecplTargetPublicFacade.GetTargetInfo(m_SwUnit.ExtractEncapsulatedCoreObject().GetTarget()).SupportsUnits;
            }
        }

        IBlockQueries BlockQueries
        {
            get
            {
                return m_FomTechnicalCoreObjectsBlFactory.GetBlockQueries();
            }
        }
    }
}
