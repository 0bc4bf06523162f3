/*
 * Pairs the merged idents of one merge with its overall change type, as the value in the merge
 * dictionaries that subscription filters receive.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
  using DOLExternal.Notification;

  internal struct MergedIdentsAndOverallChangeType
  {
    public MergedIdents MergedIdents { get; set; }

    public OverallChangeType OverallChangeType { get; set; }
  }
}
