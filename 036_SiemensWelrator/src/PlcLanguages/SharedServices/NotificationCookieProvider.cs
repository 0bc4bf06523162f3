using System;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    /// <summary>
    /// Hands out the cookies of one owner; each cookie gets a value that no earlier cookie of this provider has.
    /// </summary>
    public class NotificationCookieProvider
    {
        private readonly INotificationCookieOwner m_Owner;
        private int m_LastValue;

        public NotificationCookieProvider(INotificationCookieOwner owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }
            m_Owner = owner;
        }

        public INotificationCookie CreateCookie()
        {
            uint value = unchecked((uint)Interlocked.Increment(ref m_LastValue));
            return new NotificationCookie(value, m_Owner);
        }

        private sealed class NotificationCookie : INotificationCookie
        {
            public NotificationCookie(uint cookieValue, INotificationCookieOwner cookieOwner)
            {
                CookieValue = cookieValue;
                CookieOwner = cookieOwner;
            }

            public uint CookieValue { get; }

            public INotificationCookieOwner CookieOwner { get; }

            /// <summary>The cookie holds only its value and owner: nothing to release.</summary>
            public void Dispose()
            {
            }
        }
    }
}
