using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// Collects the open mode changes of the objects an editor shows and hands them on together; disposing it
    /// ends the subscription.
    /// </summary>
    internal interface ISplOpenModeChangeNotificationManager : IDisposable
    {
        void Subscribe();

        /// <summary>Hands on the changes collected so far.</summary>
        void FireNotifications();
    }
}
