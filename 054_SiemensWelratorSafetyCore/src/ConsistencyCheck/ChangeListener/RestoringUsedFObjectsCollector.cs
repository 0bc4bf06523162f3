/*
 * Extends the used F-objects collector to recheck given blocks for tags and constants, treating
 * any unresolvable reference as a user error. The global constants from the base are fetched once
 * and kept across clears, and a by-name view is built lazily from them. The tag and constant check
 * overrides record the block in BlocksWithUnresolvableTagRefs whenever the base reports failure,
 * and the recheck then throws.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal class RestoringUsedFObjectsCollector : UsedFObjectsCollector, IRestoringUsedObjectsCollector, IUsedObjectsCollector
    {
        private IDictionary<ObjectId, ICoreObject> m_AllGlobalConstantsByTypeId;
        private IDictionary<string, ICoreObject> m_AllGlobalConstantsByName;
        /// <summary>
        /// ToDictionary throws if two constants share a name.
        /// </summary>
        public IDictionary<string, ICoreObject> AllGlobalConstantsByName =>
            m_AllGlobalConstantsByName ?? (m_AllGlobalConstantsByName =
                GetAllConstants().Values.ToDictionary( t => t.GetName(), t => t));

        /// <summary>
        /// Emptied by every ClearCollectedObjects call, including the one at the start of each
        /// recheck.
        /// </summary>
        public HashSet<IFBlock> BlocksWithUnresolvableTagRefs { get; }

        public RestoringUsedFObjectsCollector(ICoreContext coreContext, IXRefInformation xRefInformation, IFCpu cpu) : base(coreContext, xRefInformation, cpu)
        {
            BlocksWithUnresolvableTagRefs = new HashSet<IFBlock>();
        }

        public void CollectRemainingTagsAndConstantsForBlockToRecheck(IEnumerable<IFBlock> fBlocks)
        {
            // Clearing keeps the cached constants by id, so only the first recheck pays for
            // loading them.
            ClearCollectedObjects();
            // Invalid blocks are skipped. The first block with an unresolved reference ends the
            // loop with an exception, and that block stays in BlocksWithUnresolvableTagRefs.
            foreach (var fBlock in fBlocks.Where(t => t.IsValid))
            {
                CollectRemainingTagsAndConstantsFor(GetAllConstants(), fBlock);
            }
        }

        protected override IDictionary<ObjectId, ICoreObject> GetAllConstants()
        {
            // Kept after the first call; nothing here resets it.
            return m_AllGlobalConstantsByTypeId ?? (m_AllGlobalConstantsByTypeId = base.GetAllConstants());
        }

        protected override void ClearCollectedObjects()
        {
            base.ClearCollectedObjects();

            // Reset, so the lazy getter rebuilds it from the cached constants on next use.
            m_AllGlobalConstantsByName = null;
            BlocksWithUnresolvableTagRefs.Clear();
        }


        protected override bool CollectUsedTags(IIdentManagerExternal identManager, IFBlock fBlock)
        {
            // A true result from the base marks a reference it could not resolve.
            if (base.CollectUsedTags(identManager, fBlock))
            {
                BlocksWithUnresolvableTagRefs.Add(fBlock);
                return true;
            }
            return false;
        }

        protected override bool CheckConstantsForUsage(IDictionary<ObjectId, ICoreObject> constantIds, IIdentManagerExternal identManager, IFBlock fBlock)
        {
            if (base.CheckConstantsForUsage(constantIds, identManager, fBlock))
            {
                BlocksWithUnresolvableTagRefs.Add(fBlock);
                return true;
            }
            return false;
        }

        private void CollectRemainingTagsAndConstantsFor(IDictionary<ObjectId, ICoreObject> remainingConstantIds, IFBlock fBlock)
        {
            // The ident manager is disposed even when one of the checks throws.
            using (var fOrPlcIdentManager = fBlock.RegisterIdentManager(false))
            {
                if (CollectUsedTags(fOrPlcIdentManager.IdentManager, fBlock))
                {
                    // Tags are checked before constants, so a block that fails both reports the
                    // tag message.
                    throw new FailsafeUserException("Could not resolve remaining used tag");
                }

                if (CheckConstantsForUsage(remainingConstantIds, fOrPlcIdentManager.IdentManager, fBlock))
                {
                    throw new FailsafeUserException("Could not resolve remaining used constant");
                }
            }
        }
    }
}
