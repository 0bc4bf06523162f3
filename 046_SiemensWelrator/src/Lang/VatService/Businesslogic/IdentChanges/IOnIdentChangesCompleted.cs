// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    /// <summary>
    /// AddUpdatedItem gathers IUpdateOnIdentChange items, and FollowUp is the separate closing
    /// call.
    /// </summary>
    internal interface IOnIdentChangesCompleted
    {
        void AddUpdatedItem(IUpdateOnIdentChange item);
        void FollowUp();
    }
}
