using System;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
  /// <summary>
  /// Offer parameter interfacing for setting up Dlc storages. Before creating the Dlc service, create internal storage behavior and configure all its options.
  /// </summary>
  internal interface IDlcStorageSetup
  {

    /// <summary>
    /// Storage behavior that default to default behavior, unless changed by the user.
    /// </summary>
    IDlcStorageBehavior DlcStorageBehavior { get; }

    /// <summary>
    /// Event that tells, if at least one parameter has changed
    /// </summary>
    event EventHandler ParametersChangedEvent;
  }
}
