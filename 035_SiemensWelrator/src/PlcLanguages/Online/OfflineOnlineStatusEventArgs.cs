using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Online
{
  /// <summary>
  /// Defines the event argument for the DifferenceOflineOnlineStatusChanged event.
  /// </summary>
  [PublicUse]
  public sealed class OfflineOnlineStatusEventArgs : EventArgs
  {
    private readonly IOfflineOnlineStatusDetails m_StatusDetails;
    private readonly ICoreObject m_CoreObject;


    /// <summary>
    /// Initializes a new instance of the <see cref="OfflineOnlineStatusEventArgs"/> class.
    /// </summary>
    /// <param name="coreObject">CoreObject providing the details.</param>
    /// <param name="statusDetails">The updated status details</param>
    internal OfflineOnlineStatusEventArgs(ICoreObject coreObject, IOfflineOnlineStatusDetails statusDetails)
    {
      // statusDetails is not null-checked, so CompareState throws when it is null.
      m_StatusDetails = statusDetails;
      m_CoreObject = coreObject;
    }

    /// <summary>
    /// Gets a reference to the CoreObject
    /// </summary>
    public ICoreObject CoreObject
    {
      get { return m_CoreObject; }
    }

    /// <summary>
    /// Gets the compare state relative to the reference plc.
    /// </summary>
    public OnlineCompareState CompareState
    {
      // This reads the current value from the details object on each call instead of taking a
      // snapshot.
      get { return m_StatusDetails.CompareState; }
    }

    /// <summary>
    /// Gets the URT status details instance that should be merged with the project domain.
    /// </summary>
    public IOfflineOnlineStatusDetails StatusDetails
    {
      get { return m_StatusDetails; }
    }
  }
}
