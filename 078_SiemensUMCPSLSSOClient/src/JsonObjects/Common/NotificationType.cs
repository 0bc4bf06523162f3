using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Common
{
  /// <summary>
  /// Notification type enumeration
  /// </summary>
  internal enum NotificationType
  {
    /// <summary>
    /// user property are filled. Either with the values from currentUser or with empty values.
    /// </summary>
    [EnumMember(Value = "currentUser")]
    currentUser,

    /// <summary>
    /// logon attempt was ended by user
    /// </summary>
    [EnumMember(Value = "loginAborted")]
    logonAborted
  }
}
