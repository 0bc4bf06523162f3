using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// Follows the object frame's read notifications for an object an editor shows; disposing it ends the
    /// subscription.
    /// </summary>
    internal interface ISplObjectFrameNotificationManager : IDisposable
    {
        /// <summary>Subscribes; false when the object can't be followed.</summary>
        bool TrySubscribe();
    }
}
