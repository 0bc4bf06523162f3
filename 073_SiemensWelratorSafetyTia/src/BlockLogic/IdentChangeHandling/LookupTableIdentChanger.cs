/*
 * Applies ident merges to the lookup tables of F code blocks by mapping each merged ident's RefId
 * to its merge target.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.IdentChangeHandling
{
    internal class LookupTableIdentChanger : IFailsafeIdentChanger
    {
        public bool NeedsChange(IFBlock fBlock)
        {
            return fBlock is IFCodeBlock;
        }

        public void ChangeIdents(IFBlock fBlock, IEnumerable<IIdentMergeInfo> identMergeInfos)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException("fBlock");
            }

            // Keys are merged RefIds cast to uint. Add throws if one RefId appears in more than
            // one merge, e.g. RefId 5 merged into both 10 and 12.
            var mergeInfoDictionary = new Dictionary<uint, uint>();
            foreach (var identMergeInfo in identMergeInfos)
            {
                foreach (var mergedIdent in identMergeInfo.MergedIdents)
                {
                    mergeInfoDictionary.Add((uint)mergedIdent.RefId, identMergeInfo.MergeTarget);
                }
            }

            ((IFCodeBlock)fBlock).ChangeLookupTablesIdents(mergeInfoDictionary);
        }
    }
}
