using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreIntegration
{
  /// <summary>
  /// This class allows for registration and notification of registered clients in a process unique space.
  /// </summary>
  internal sealed class InMemoryDataStoreIntegrationInfrastructureImpl
    : INotifyDataStores, IRegisterDataStore
  {
    #region Constructor & Destructor

    /// <summary>
    /// Standard constructor allowing for injection of potential parent integration.
    /// </summary>
    /// <param name="parentRegister"> Potential register-instance of the parent register to be decorated by this class. </param>
    /// <param name="parentNotify"> Potential parent notification instance to forward notifications if given. </param>
    public InMemoryDataStoreIntegrationInfrastructureImpl(IRegisterDataStore parentRegister, INotifyDataStores parentNotify)
    {
      m_ParentRegister = parentRegister;
      m_ParentNotify = parentNotify;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// With a parent, notification always goes up the chain. Local clients are reached only when
    /// the parent calls back through the registration made in Register, so the outermost instance
    /// decides when every level fires.
    /// </summary>
    void INotifyDataStores.NotifyAllSinks()
    {
      if (m_ParentNotify != null)
      {
        // Forward notifications to the potential parent object.
        m_ParentNotify.NotifyAllSinks();
      }
      else
      {
        // Notify registered clients locally.
        NotifyRegisteredClients();
      }
    }

    /// <summary>
    /// At most one parent registration is kept open at a time. It is made lazily with the first
    /// local client after each notification round.
    /// </summary>
    DataStoreRegistrationData IRegisterDataStore.Register(Action<DataStoreRegistrationData> registerOperation)
    {
      if (m_ParentRegister != null)
      {
        // Check if the parent registration has been performed already.
        if (m_ParentRegistrationData.ID == default(DataStoreRegistrationData).ID)
        {
          // Not registered at the potential parent register previously.
          m_ParentRegistrationData = m_ParentRegister.Register(NotifyRegisteredClients);
        }
      }

      // The counter is static and not synchronized, so IDs are unique within the process only
      // while registrations come from one thread. The first ID handed out is 2.
      var registrationData = new DataStoreRegistrationData(++s_Counter, registerOperation);
      m_RegisteredClients.Add(registrationData);

      return registrationData;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Callbacks for any other registration ID are ignored, so only the currently open parent
    /// registration can trigger a local round.
    /// </summary>
    private void NotifyRegisteredClients(DataStoreRegistrationData registrationData)
    {
      // Only react on the notification for the current parent registration.
      if (registrationData.ID == m_ParentRegistrationData.ID)
      {
        // Release reference to the local register-stamp.
        m_ParentRegistrationData = new DataStoreRegistrationData();
        // The stamp is reset before clients run, so a client that registers again during its
        // callback opens a fresh parent registration.
        if (m_RegisteredClients.Count != 0)
        {
          // The list is replaced rather than cleared, so each registration fires once. It is
          // replaced before clients run, so a client that registers during its callback is kept
          // for the next round.
          IList<DataStoreRegistrationData> notifiedClients = m_RegisteredClients;
          m_RegisteredClients = new List<DataStoreRegistrationData>();

          // Notify all clients now.
          foreach (DataStoreRegistrationData registrationInfo in notifiedClients)
          {
            registrationInfo.Operation(registrationInfo);
          }
        }
      }
    }

    private void NotifyRegisteredClients()
    {
      // Release reference to the local register-stamp.
      m_ParentRegistrationData = new DataStoreRegistrationData();
      if (m_RegisteredClients.Count != 0)
      {
        // Clients are one-shot: the list is replaced in each round, so clients must register
        // again to hear the next notification.
        IList<DataStoreRegistrationData> notifiedClients = m_RegisteredClients;
        m_RegisteredClients = new List<DataStoreRegistrationData>();

        // Notify all clients now.
        foreach (DataStoreRegistrationData registrationInfo in notifiedClients)
        {
          registrationInfo.Operation(registrationInfo);
        }
      }
    }

    #endregion

    #region Static Attributes

    private static uint s_Counter = 1U;

    #endregion

    #region Attributes

    private DataStoreRegistrationData m_ParentRegistrationData;

    private readonly IRegisterDataStore m_ParentRegister;

    private readonly INotifyDataStores m_ParentNotify;

    private IList<DataStoreRegistrationData> m_RegisteredClients = new List<DataStoreRegistrationData>();

    #endregion
  }
}
