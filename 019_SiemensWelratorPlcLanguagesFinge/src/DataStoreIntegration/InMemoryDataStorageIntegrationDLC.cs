using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.FingerprintService.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreIntegration
{
  /// <summary>
  /// This DLC delivers a decorator for a potential parent instance of an integration factory.
  /// </summary>
  internal sealed class InMemoryDataStorageIntegrationDLC : AbstractDlc, IInMemoryDataStoreIntegrationFactory
  {
    #region Public Methods

    /// <summary>
    /// Gets an existing or creates a new instance of a <see cref="IRegisterDataStore"/> interface implementation.
    /// </summary>
    /// <returns> Hands out a tuple for subscriber and notification of data_store changes. </returns>
    Tuple<IRegisterDataStore, INotifyDataStores> IInMemoryDataStoreIntegrationFactory.GetOrCreateInstance()
    {
      // Check if this DLC has already created // got an instance of the register interface.
      if (m_IntegrationInstance == null)
      {
        // Try get the pair for the integration provider.
        // The point here is to forward both, the registration and the notification, to a potential parent integration.
        Tuple<IRegisterDataStore, INotifyDataStores> dataIntegrationForParent =
          GetParentInstanceOrNull(this.WorkingContext);

        // Without a parent context both arguments are null, so this instance registers and
        // notifies its own clients only.
        m_IntegrationInstance = new InMemoryDataStoreIntegrationInfrastructureImpl(
          dataIntegrationForParent?.Item1,
          dataIntegrationForParent?.Item2);
      }

      // The same instance serves as both the register and the notifier, so registrations and
      // notifications made through either item meet in one client list.
      return new Tuple<IRegisterDataStore, INotifyDataStores>(
        m_IntegrationInstance,
        m_IntegrationInstance);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns null when there is no parent context or the parent offers no factory. Asking the
    /// parent's factory creates its instance on demand, so a chain of nested contexts is built up
    /// to the outermost one.
    /// </summary>
    private static Tuple<IRegisterDataStore, INotifyDataStores>
      GetParentInstanceOrNull(IWorkingContext workingContext)
    {
      if (workingContext == null)
      {
        throw new ArgumentNullException("workingContext", "The parameter must not be NULL!");
      }

      // Only the direct parent is asked; any further ancestors are reached through that parent's
      // own factory.
      IInMemoryDataStoreIntegrationFactory parentIntegrationFactory =
        workingContext.ParentWorkingContext?.GetOptionalDlc<IInMemoryDataStoreIntegrationFactory>();
      if (parentIntegrationFactory == null)
      {
        return null;
      }

      return parentIntegrationFactory.GetOrCreateInstance();
    }

    #endregion

    #region Attributes

    /// <summary>
    /// Created lazily on first request and then reused, so every caller in this working context
    /// shares one client list.
    /// </summary>
    private InMemoryDataStoreIntegrationInfrastructureImpl m_IntegrationInstance;

    #endregion
  }
}
