/*
 * Describes one changed block interface member: its MemberID, its OriginalNamePath, its change
 * flags, and its container and member.
 */
namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications
{
  using System.Collections.Generic;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  public interface INotificationProxyItem
  {
    MemberID MemberID
    {
      get;
    }

    IEnumerable<string> OriginalNamePath
    {
      get;
    }

    /// <summary>
    /// Several kinds can be set at once, so test one kind with a bitwise AND or HasFlag.
    /// </summary>
    BlockInterfaceChangeType Changes
    {
      get;
    }

    IMemberContainer MemberContainer
    {
      get;
    }

    IMember Member
    {
      get;
    }
  }
}
