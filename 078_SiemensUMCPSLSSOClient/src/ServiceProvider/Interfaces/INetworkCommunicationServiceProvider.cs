using System;

namespace Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces
{
  /// <summary>
  /// Provides network communication service
  /// </summary>
  internal interface INetworkCommunicationServiceProvider : IDisposable
  {
    /// <summary>
    /// Gets a value indicating whether is connected.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Creates the connection.
    /// </summary>
    void CreateConnection();

    /// <summary>
    /// Closes the connection.
    /// </summary>
    void CloseConnection();

    /// <summary>
    /// Gets the network response message.
    /// </summary>
    /// <returns>The response message.</returns>
    string Get();

    /// <summary>
    /// Sends the network request message.
    /// </summary>
    /// <param name="postMsg">The message to be sent to the server.</param>
    void Post(string postMsg);
  }
}
