namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Impl
{
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
  #region Internals

  /// <summary>
  /// DTO for passing call update configuration.
  /// </summary>
  internal class CallUpdateConfigurationContainer : ICallUpdateConfigurationContainer
  {
    /// <summary>
    /// Holds at most one configuration per consumer, because AddConfiguration replaces any earlier
    /// entry.
    /// </summary>
    private IDictionary<ConfigurationConsumer, ICallUpdateConfiguration> m_Configurations
      = new Dictionary<ConfigurationConsumer, ICallUpdateConfiguration>();

    /// <summary>
    /// Add a configuration to the container
    /// </summary>
    /// <param name="consumer">Consumer inticating which part of FLD block uses the configuration.</param>
    /// <param name="configuration">The configuration to add.</param>
    public void AddConfiguration(ConfigurationConsumer consumer, ICallUpdateConfiguration configuration)
    {
      // A null configuration is rejected here so that lookups never return a stored null for an
      // existing key.
      if (configuration == null)
      {
        throw new System.ArgumentNullException("configuration");
      }

      // Removing first makes a repeated add replace the entry instead of throwing, as
      // Dictionary.Add throws on a duplicate key.
      if (m_Configurations.ContainsKey(consumer))
      {
        m_Configurations.Remove(consumer);
      }

      m_Configurations.Add(consumer, configuration);
    }

    /// <summary>
    /// Gets the call update configuration for FLD block hat type and consumer in specified result.
    /// </summary>
    /// <param name="consumer">Consumer requesting the configuration</param>
    /// <returns>Found configuration or null, if non exists.</returns>
    public ICallUpdateConfiguration GetCallUpdateConfiguration(ConfigurationConsumer consumer)
    {
      // The exact consumer wins; otherwise the Part configuration serves as the fallback for any
      // consumer.
      if (m_Configurations.ContainsKey(consumer))
      {
        return m_Configurations[consumer];
      }

      if (m_Configurations.ContainsKey(ConfigurationConsumer.Part))
      {
        return m_Configurations[ConfigurationConsumer.Part];
      }

      // Null only when neither the requested consumer nor Part was registered.
      return null;
    }
  }
  #endregion
}
