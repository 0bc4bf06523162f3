using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Toolbox;
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  /// Provides functionality regarding notification issues
  /// </summary>
  public interface ICoreExtensionNotificationFacade
  {
    /// <summary>
    /// Gets the notification service.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <returns>notification service</returns>
    INotificationService GetNotificationService(ICoreObject coreObject);

    /// <summary>
    /// Subscribes the read event.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="changesOfInterest">The changes of interest.</param>
    /// <param name="handler">Model changed notification handler</param>
    /// <returns>Handler</returns>
    IDisposable SubscribeReadEvent(ICoreObject coreObject, ModelChangeTypes changesOfInterest, ModelChangedNotificationHandler handler);

    /// <summary>
    /// Subscribes the read event.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="changesOfInterest">The changes of interest.</param>
    /// <param name="handler">The handler.</param>
    /// <returns>Handler</returns>
    IDisposable SubscribeReadEvent(ICoreObject coreObject, ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler);

    /// <summary>
    /// Subscribes the write event.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="changesOfInterest">The changes of interest.</param>
    /// <param name="handler">The handler.</param>
    /// <returns>Handler</returns>
    IDisposable SubscribeWriteEvent(ICoreObject coreObject, ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler);

    /// <summary>
    /// Subscribes the undo event.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="changesOfInterest">The changes of interest.</param>
    /// <param name="handler">Simple model changed notification handler</param>
    /// <returns>Handler</returns>
    IDisposable SubscribeUndoEvent(ICoreObject coreObject, ModelChangeTypes changesOfInterest, SimpleModelChangedNotificationHandler handler);
  }
}
