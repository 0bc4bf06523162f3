using System;
using Siemens.Automation.RunTime.Servicing;

using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Interface that provides access to load progress information.
    /// </summary>
    public interface IFLoadServiceNotifications
    {
        /// <summary>
        /// Occurs when load started.
        /// </summary>
        event EventHandler<LoadStartedNotificationEventArgs> OnLoadStarted;

        /// <summary>
        /// Occurs when SAE close load event started.
        /// </summary>
        event EventHandler<SaeCloseLoadEventArgs> OnSaeCloseLoadEventStarted;

        /// <summary>
        /// Occurs when load modified fail safe datas.
        /// </summary>
        event EventHandler<LoadModifiedFailsafeDataEventArgs> FailsafeDataModified;
        
        /// <summary>
        /// Occurs when the failsafe part of the project is loaded and the load service can be disposed.
        /// </summary>
        event EventHandler<OnLoadServiceCanBeDisposedEventArgs> OnLoadServiceCanBeDisposed;
    }
}
