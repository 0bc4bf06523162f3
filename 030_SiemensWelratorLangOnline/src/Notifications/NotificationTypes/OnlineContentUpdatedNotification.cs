namespace Siemens.Welrator.Lang.Online.Notifications.NotificationTypes
{
    /// <summary>
    /// Tells that the content of an online target was updated, and whether the matching of any block changed with it.
    /// </summary>
    public class OnlineContentUpdatedNotification
    {
        public OnlineContentUpdatedNotification(bool hasAnyBlockMatchChanged)
        {
            HasAnyBlockMatchChanged = hasAnyBlockMatchChanged;
        }

        /// <summary>Whether the matching of any block to its offline partner changed.</summary>
        public bool HasAnyBlockMatchChanged { get; }
    }
}
