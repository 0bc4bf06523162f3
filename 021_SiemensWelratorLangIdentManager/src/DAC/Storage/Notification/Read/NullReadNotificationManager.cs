/*
 * Provides a do-nothing read notification manager: one shared instance whose Subscribe and
 * Unsubscribe return without acting, usable wherever an IReadNotificationManager is required but
 * no read notifications should be registered.
 */
using System;
using IdentManager = Siemens.Welrator.Lang.IdentManager;
using DAC = Siemens.Welrator.Lang.IdentManager.DAC;
using DOL = Siemens.Welrator.Lang.IdentManager.DOL;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Read
{
    internal sealed class NullReadNotificationManager :
        Interfaces.IReadNotificationManager
    {
        #region Public members

        public static Interfaces.IReadNotificationManager Instance = new NullReadNotificationManager();

        #endregion

        #region Private constructors

        /// <summary>
        /// Private, so Instance is the only object of this type created here.
        /// </summary>
        NullReadNotificationManager()
        {
            // Empty
        }

        #endregion

        #region Interfaces.IReadNotificationManager Member
        void Interfaces.IReadNotificationManager.Subscribe()
        {
            // Nothing to do
        }

        void Interfaces.IReadNotificationManager.Unsubscribe()
        {
            // Nothing to do
        }

        #endregion
    }
}
