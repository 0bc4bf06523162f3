namespace Siemens.Welrator.Lang.Core
{
    /// <summary>
    /// The component ids of the common services, as the DLC attributes name them.
    /// </summary>
    public static class ComponentServicesCommon
    {
        public static class Notification
        {
            public const string IecplObjectNotificationService = "Siemens.Welrator.Lang.Notification.IecplObjectNotificationService";

            public const string InstructionProxyNotificationService = "Siemens.Welrator.Lang.Notification.InstructionProxyNotificationService";
        }

        public static class Platform
        {
            public const string IProjectLifecycle = "Siemens.Welrator.Lang.Platform.IProjectLifecycle";
        }
    }
}
