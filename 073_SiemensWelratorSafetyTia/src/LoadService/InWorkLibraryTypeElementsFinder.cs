/*
 * Picks out, from the items of a download description, the offline objects that the F-program used
 * in its last compile and that are in-work instances of a library type. CollectInWorkElementsFrom
 * builds a finder through the private constructor and walks the load items. It sorts each hit into
 * one of three sets: failsafe-compliant UDTs, other UDTs, and F-blocks. The sets are read back
 * only through the enumerable properties.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class InWorkLibraryTypeElementsFinder
    {
        private readonly HashSet<IFBlock> m_InWorkFBlocks = new HashSet<IFBlock>();
        private readonly HashSet<IUdt> m_InWorkStandardUdts = new HashSet<IUdt>();
        private readonly HashSet<IUdt> m_InWorkFUdts = new HashSet<IUdt>();

        public IEnumerable<IFBlock> InWorkFBlocks => m_InWorkFBlocks;

        public IEnumerable<IUdt> InWorkStandardUdts => m_InWorkStandardUdts;

        public IEnumerable<IUdt> InWorkFUdts => m_InWorkFUdts;

        private InWorkLibraryTypeElementsFinder()
        {
        }

        public static bool CheckIsInWorkLibraryType(ICoreObject coreObject)
        {
            IByCopyInstanceObject byCopyInstanceObject =
                IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject);
            // A null by-copy instance means the object is no library-type instance, so it counts
            // as not in work.
            return byCopyInstanceObject != null && byCopyInstanceObject.IsInWork();
        }

        internal static InWorkLibraryTypeElementsFinder CollectInWorkElementsFrom(
            IPlusDownloadDescription plusDownloadDescription, IFCpu fCpu, IFailsafeObjectFactory failsafeObjectFactory)
        {
            InWorkLibraryTypeElementsFinder collectElementsFinder = new InWorkLibraryTypeElementsFinder();
            // The used-object IDs go into a hash set so that each load item is checked against
            // them in constant time.
            HashSet<ObjectId> usedObjectsId = new HashSet<ObjectId>(fCpu.FailsafeProgram.UsedObjectsFromLastCompile);
            foreach (IPlusDownloadItem loadItem in plusDownloadDescription.LoadItems)
            {
                ICoreObject offlineItem = plusDownloadDescription.GetOfflineItem(loadItem.Id);
                if (offlineItem != null && usedObjectsId.Contains(offlineItem.Id) && CheckIsInWorkLibraryType(offlineItem))
                {
                    collectElementsFinder.CollectItem(failsafeObjectFactory, offlineItem, loadItem);
                }
            }

            return collectElementsFinder;
        }

        private void CollectItem(IFailsafeObjectFactory failsafeObjectFactory, ICoreObject offlineObject,
            IPlusDownloadItem item)
        {
            // UDTs are taken whatever their load action is; the compliance flag decides which set
            // receives them.
            if (offlineObject.IsTypeOf(typeof(UserTypeData)) && failsafeObjectFactory.TryCreate(offlineObject, out IUdt fUdt))
            {
                if (fUdt.IsFailsafeCompliant)
                {
                    m_InWorkFUdts.Add(fUdt);
                }
                else
                {
                    m_InWorkStandardUdts.Add(fUdt);
                }
            }
            else if (item.Action != PlusDownloadAction.Keep && item.Action != PlusDownloadAction.Pull)
            {
                if (failsafeObjectFactory.TryCreate(offlineObject, out IFBlock fBlock))
                {
                    m_InWorkFBlocks.Add(fBlock);
                }
            }
        }
    }
}
