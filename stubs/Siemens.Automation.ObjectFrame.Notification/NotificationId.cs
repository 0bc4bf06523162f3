// Stands in for the host framework's Siemens.Automation.ObjectFrame.Notification.NotificationId.
namespace Siemens.Automation.ObjectFrame.Notification
{
    public struct NotificationId
    {
        public NotificationId(int id) { Id = id; }
        public int Id { get; }
        public static readonly NotificationId InvalidId = new NotificationId(0);
        public static bool operator ==(NotificationId a, NotificationId b) => a.Id == b.Id;
        public static bool operator !=(NotificationId a, NotificationId b) => a.Id != b.Id;
        public override bool Equals(object obj) => obj is NotificationId other && other.Id == Id;
        public override int GetHashCode() => Id;
    }
}
