using System;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.SharedServices.Transactions;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// Interface for <see cref="ISwUnitManager"/>s that support notifications for unit and element changes.
  /// Clients can use this to subscribe to change events.
  /// </summary>
  public interface ISplSwUnitNotificationProviderSupport
  {
    /// <summary>
    /// A transaction manager for pushing changes.
    /// </summary>
    ISplTransactionManager TransactionManager { get; }

    /// <summary>
    /// Event of type <see cref="SplSwUnitEventArgs"/>
    /// </summary>
    event EventHandler<SplSwUnitEventArgs> Changed;

    /// <summary>
    /// Invoke this method to notify all subscribers.
    /// </summary>
    /// <param name="sender">Sender of event.</param>
    /// <param name="args">Properties describing the event.</param>
    void OnChanged(ISwUnitBase sender, SplSwUnitEventArgs args);
  }
}
