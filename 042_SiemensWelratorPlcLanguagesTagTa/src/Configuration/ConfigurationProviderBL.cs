/*
 * Serves a fingerprint container configuration for a core object. GetService returns a new
 * ConfigurationProvider when IFingerprintContainerConfigurationProvider is requested and null for
 * any other type. The provider builds its ConfigurationData from the container's parent, using the
 * parent's object type full name and, when present, its core-attribute subtype as configuration
 * levels. The wrapped core object is set once in the constructor and cannot be replaced
 * afterwards.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.BusinessIntegration;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Configuration
{
  /// <summary>
  ///   This is business-logic for the configuration service for fingerprints, version information and data access services
  /// </summary>
  internal sealed class ConfigurationProviderBL : IServiceProvider, IBusinessLogicObject
  {
    /// <summary>
    ///   Constructor for <see cref="ConfigurationProviderBL" />
    /// </summary>
    /// <param name="coreObject"> Required: an instance of <see cref="ICoreObject" />. </param>
    /// <exception cref="ArgumentNullException"> <paramref name="coreObject" /> </exception>
    public ConfigurationProviderBL(ICoreObject coreObject)
    {
      if (coreObject == null)
        throw new ArgumentNullException(nameof(coreObject), "The parameter must not be NULL!");
      m_CoreObject = coreObject;
    }

    #region Implementation of IBusinessLogicObject

    /// <summary>
    ///   Encapsulated core-object
    /// </summary>
    ICoreObject IBusinessLogicObject.CoreObject
    {
      get { return m_CoreObject; }
      set
      {
        // Any assignment throws, so the core object stays the one validated and stored by the
        // constructor.
        throw new InvalidOperationException("It is not supported to change the core-object of a business-logic!");
      }
    }

    #endregion

    #region Implementation of IServiceProvider

    /// <summary>
    /// A fresh provider is created per request; it has no fields, so separate instances behave
    /// identically.
    /// </summary>
    object IServiceProvider.GetService(Type serviceType) => serviceType == typeof(IFingerprintContainerConfigurationProvider) ? new ConfigurationProvider() : (object)null;

    #endregion

    #region Nested type: ConfigurationProvider

    /// <summary>
    ///   Implementation of <see cref="IFingerprintContainerConfigurationProvider" />
    /// </summary>
    private class ConfigurationProvider : IFingerprintContainerConfigurationProvider
    {
      public ConfigurationProvider()
      {
      }

      #region Implementation of IFingerprintContainerConfigurationProvider

      /// <inheritdoc />
      ConfigurationData IFingerprintContainerConfigurationProvider.CreateContainerConfiguration(ICoreObject containerObject)
      {
        if (containerObject == null)
          throw new ArgumentNullException(nameof(containerObject), "The parameter must not be NULL!");

        // Configuration is derived from the parent, not from the container object passed in.
        ICoreObject parent = containerObject.GetParent();
        ICoreAttributes coreAttributes = (ICoreAttributes)parent.GetAttributeSet(typeof(ICoreAttributes), false);

        ConfigurationLevels configurationLevels = default;
        // An empty subtype is treated like null: subtype "" gives levels (typeName, null, null),
        // while subtype "A" gives (typeName, "A", null).
        if (!string.IsNullOrEmpty(coreAttributes.Subtype))
          configurationLevels = new ConfigurationLevels(parent.GetObjectType().FullName, coreAttributes?.Subtype, null);
        else
          configurationLevels = new ConfigurationLevels(parent.GetObjectType().FullName, null, null);

        // The result references the parent object, matching the source of the levels.
        return new ConfigurationData(configurationLevels, parent, true);
      }

      #endregion
    }

    private readonly ICoreObject m_CoreObject;

    #endregion
  }
}
