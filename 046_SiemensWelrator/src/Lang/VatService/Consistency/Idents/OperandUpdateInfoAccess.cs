/*
 * Turns the merges in an ident change collection into OperandUpdateInfo records, one for each
 * merged ident. Each record points from that ident's RefId to the merge target and carries the
 * OperandMerged reason and the refresh-needed change type.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.VatService.Consistency.Idents
{
    internal class OperandUpdateInfoAccess : IOperandUpdateInfoAccess
    {
        public IEnumerable<OperandUpdateInfo> ConvertFrom(IIdentChangeCollection identChanges)
        {
            if (identChanges == null)
            {
                throw new ArgumentNullException(nameof(identChanges));
            }
            var identMergeInfos = identChanges.GetIdentMerges();
            var operandUpdateInfos = new List<OperandUpdateInfo>();

            foreach (var identInfo in identMergeInfos)
            {
                foreach (var mergedIdent in identInfo.MergedIdents)
                {
                    var updateInfo = new OperandUpdateInfo(
                        SyntaxCheckReason.OperandMerged, mergedIdent.RefId, (int) identInfo.MergeTarget,
                        IdentChangeTypes.PlcLanguageRefreshNeeded);
                    operandUpdateInfos.Add(updateInfo);
                }
            }

            // Returns null instead of an empty list, for example when there are no merges or every
            // merge has zero merged idents; AdaptIdentChangesDlc treats null as nothing to update.
            return operandUpdateInfos.Count > 0 ? operandUpdateInfos : null;
        }
    }
}
