namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
  using System;
  using Automation.ObjectFrame.Notification;
  using DOLExternal.Notification;

  /// <summary>
  /// Flags are mutable after construction, so an instance stored elsewhere sees later Add,
  /// Harmonize or SetNotificationType calls.
  /// </summary>
  public class OverallChangeType : IEquatable<OverallChangeType>
  {
    private NotificationType m_NotificationType;
    private IdentChangeTypes m_ChangesOfInterest;
    private ExtendedIdentChangeTypes m_ExtChangesOfInterest;

    public OverallChangeType(NotificationType notificationType, IdentChangeTypes changesOfInterest, ExtendedIdentChangeTypes extChangesOfInterest)
    {
      this.m_NotificationType = notificationType;
      this.m_ChangesOfInterest = changesOfInterest;
      this.m_ExtChangesOfInterest = extChangesOfInterest;
    }

    public NotificationType NotificationType => m_NotificationType;

    public IdentChangeTypes ChangesOfInterest => m_ChangesOfInterest;

    public ExtendedIdentChangeTypes ExtendedChangesOfInterest => m_ExtChangesOfInterest;

    /// <summary>
    /// Adds <paramref name="identChangeType"/> to subscribed changes.
    /// </summary>
    /// <param name="identChangeType">Change of interest to subscribe.</param>
    public void AddChangesOfInterest(IdentChangeTypes identChangeType)
    {
      // Flags are only ever added here, never cleared, except by Harmonize.
      m_ChangesOfInterest |= identChangeType;
    }

    /// <summary>
    /// Adds <paramref name="extIdentChangeType"/> to subscribed changes.
    /// </summary>
    /// <param name="extIdentChangeType">Change of interest to subscribe.</param>
    public void AddChangesOfInterest(ExtendedIdentChangeTypes extIdentChangeType)
    {
      m_ExtChangesOfInterest |= extIdentChangeType;
    }

    /// <summary>
    /// Harmonizes subscriptions for changes of interest.
    /// </summary>
    public void Harmonize()
    {
      HarmonizeCreatedNotifications();
    }

    /// <summary>
    /// Harmonize flags for notification of created idents.
    /// </summary>
    private void HarmonizeCreatedNotifications()
    {
      // Interest in Created replaces all other flags, e.g. Created|Renamed becomes just Created;
      // the same applies separately to the extended flags.
      if (m_ChangesOfInterest.HasFlag(IdentChangeTypes.Created))
      {
        m_ChangesOfInterest = IdentChangeTypes.Created;
      }

      if (m_ExtChangesOfInterest.HasFlag(ExtendedIdentChangeTypes.ExtendedIdentChangeType_Created))
      {
        m_ExtChangesOfInterest = ExtendedIdentChangeTypes.ExtendedIdentChangeType_Created;
      }
    }

    /// <summary>
    /// Checks if <paramref name="other"/> contains the same changes as this.
    /// </summary>
    /// <param name="other">Object for comparison.</param>
    /// <returns>True if <paramref name="other"/> contains the same changes.</returns>
    public bool Equals(OverallChangeType other)
    {
      // Value equality over all three fields; GetHashCode is not overridden, so hashed collections
      // still use reference identity.
      return other != null && (this.NotificationType == other.NotificationType &&
                               this.ChangesOfInterest == other.ChangesOfInterest &&
                               this.ExtendedChangesOfInterest == other.ExtendedChangesOfInterest);
    }

    /// <summary>
    /// Sets <see cref="NotificationType"/>.
    /// </summary>
    /// <param name="notificationType">Type of the notification.</param>
    public void SetNotificationType(NotificationType notificationType)
    {
      this.m_NotificationType = notificationType;
    }
  }
}
