/*
 * Exception for a notification type that is not supported; Create<T> builds its message from the
 * short type Name, without namespace or generic arguments.
 */
namespace Siemens.Welrator.Lang.Online.Notifications
{
    using System;

    [Serializable]
    public class UnsupportedNotificationTypeException : Exception
    {
        public UnsupportedNotificationTypeException(string message) : base(message)
        { }

        internal static UnsupportedNotificationTypeException Create<T>()
        {
            return new UnsupportedNotificationTypeException("The following notification type is not supported : " + typeof(T).Name);
        }
    }
}
