/*
 * Each of deletion, merge and change has a Prepare call and a matching On call, and one FollowUp
 * call is declared for all of them.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal interface IUpdateOnIdentChange
    {
        /// <summary>
        /// Each Prepare call takes the same argument as its On counterpart.
        /// </summary>
        void PrepareDeleted(int refId);
        void PrepareMerged(MergedIdents mergedIdents);
        void PrepareChanged(IIdent ident);

        void OnIdentDeleted(int refId);
        void OnIdentMerged(MergedIdents mergedIdents);
        void OnIdentChange(IIdent ident);

        void FollowUp();
    }
}
