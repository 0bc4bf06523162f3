using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// Collects the ident manager's notifications for the objects an editor shows and hands them on together;
    /// disposing it ends the subscription.
    /// </summary>
    internal interface ISplIdentNotificationManager : IDisposable
    {
        /// <summary>Subscribes at the ident manager; the cookie stands for the subscription.</summary>
        IIdentManagerCookie Subscribe();

        /// <summary>Hands on the notifications collected so far.</summary>
        void FireNotifications();
    }
}
