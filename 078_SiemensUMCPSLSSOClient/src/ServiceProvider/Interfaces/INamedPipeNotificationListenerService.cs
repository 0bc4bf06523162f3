using System;

namespace Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces
{
  /// <summary>
  /// NamedPipe neme notification listner service.
  /// </summary>
  internal interface INamedPipeNotificationListenerService : IDisposable
  {
    /// <summary>
    /// Represents the method that will handle the notification from client.
    /// </summary>
    event EventHandler NotificationReceived;
  }
}
