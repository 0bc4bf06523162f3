/*
 * Lets a notification handler query the changed members either by change flags or by subscription
 * id.
 */
namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications
{
  using System.Collections.Generic;

  public interface IMemberChanges
  {
    /// <summary>
    /// changeTypes is a flags value, for example NameChange | CommentChange.
    /// </summary>
    IEnumerable<INotificationProxyItem> GetChangedMembers(BlockInterfaceChangeType changeTypes);

    IEnumerable<INotificationProxyItem> GetChangedMembers(int subscriptionId);
  }
}
