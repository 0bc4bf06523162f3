/*
 * Exposes one browsable FolderPath property for an LTT configuration and keeps it in step with
 * that configuration. The constructor only stores the container and the validator, so
 * InitializeFolderPath must then attach the ILttConfiguration, load its path and subscribe to
 * changes on the trace and device objects. The setter keeps every typed value in a temporary field
 * but writes only values that pass the length check through to the configuration, and the getter
 * chooses between the two. Writable FolderPath adapters get the FolderPathValidator, and name
 * changes refresh the displayed path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.UI;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common.Browsing;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Interfaces.Handling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt
{
  internal class LttConfigurationFolderPath : BrowsablePropertyContainer, ILttConfigurationFolderPath
  {
    #region Constants

    private const string s_PropertyResourcePrefix = "Property_LttConfiguration";

    #endregion

    #region Fields

    private readonly IBaseConfigurationContainer m_ConfigurationContainer;
    /// <summary>
    /// Last value assigned through FolderPath, kept even when it fails the length check, so the
    /// editor can keep showing it.
    /// </summary>
    private string m_TemporaryFolderPath = string.Empty;
    private readonly IFolderPathValidationHelper m_FolderPathValidationHelper;
    private static readonly BrowsablePropertyContainerTypeInfo s_LttConfigurationFolderPathTypeInfo;
    private readonly FolderPathValidator m_FolderPathValidator;
    private NotificationId m_DeviceNameNotificationId;
    private NotificationId m_ConfigurationNameNotificationId;
    private INotificationService m_NotificationService;

    #endregion

    #region Properties

    /// <summary>
    /// Empty while no configuration is attached, which is the case until InitializeFolderPath runs.
    /// </summary>
    private string StoredFolderPath
    {
      get
      {
        if (LttConfiguration == null)
        {
          return string.Empty;
        }

        return LttConfiguration.FolderPath;
      }
    }

    #endregion

    #region Implementation of ILttConfigurationFolderPath

    public string FolderPath
    {
      get
      {
        // A value that passes the length check is read back from the configuration, while a
        // failing one never reaches it and is returned as typed. For example, with no
        // configuration attached, a valid path reads back as empty.
        if (m_FolderPathValidationHelper.HasValidStringLength(m_TemporaryFolderPath))
        {
          return StoredFolderPath;
        }

        return m_TemporaryFolderPath;
      }

      set
      {
        // Compared against the temporary value, not the stored one, so entering the same text
        // again raises no notifications.
        if (m_TemporaryFolderPath == value)
        {
          return;
        }

        m_TemporaryFolderPath = value;

        // The configuration is written only when it differs and the value passes the length check,
        // but the change is announced either way so the editor re-reads the getter.
        if (LttConfiguration != null &&
           LttConfiguration.FolderPath != value)
        {
          if (m_FolderPathValidationHelper.HasValidStringLength(value))
          {
            LttConfiguration.FolderPath = value;
          }
        }

        this.TriggerFolderPathChanged();
      }
    }

    private void TriggerFolderPathChanged()
    {
      this.OnHostedPropertyChanged("FolderPath", new PropertyAdapterUpdateEventArgs(true, false));
      this.OnObjectChanged();
    }

    #endregion

    #region Properties

    private ILttConfiguration LttConfiguration { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Builds the type metadata once for all instances: one FolderPath descriptor plus singular and
    /// plural captions from the resource type, handed to the base constructor.
    /// </summary>
    static LttConfigurationFolderPath()
    {
      var resources = typeof(Resources);
      var type = typeof(LttConfigurationFolderPath);

      var typeDescriptors = new List<HostedPropertyDescriptor>
              {
                MetaDataHelper.CreateDescriptor(resources, type,  s_PropertyResourcePrefix, nameof(FolderPath)),
              };

      string typeName = type.FullName;
      var typeCaption = new MultiLanguageString("TypeName_LttConfigurationFolderPath", resources);
      var typeCaptionPlural = new MultiLanguageString("TypeName_LttConfigurationFolderPathPlural", resources);
      s_LttConfigurationFolderPathTypeInfo = new BrowsablePropertyContainerTypeInfo(typeName, typeCaption, typeCaptionPlural);
      s_LttConfigurationFolderPathTypeInfo.AddProperties(nameof(LttConfigurationFolderPath), typeDescriptors);
    }

    public LttConfigurationFolderPath(IBaseConfigurationContainer configuration, IServiceProvider services)
      : base(s_LttConfigurationFolderPathTypeInfo, BusinessLogicHelper.GetService<IWorkingContext>(services))
    {
      // A null container throws here, and nothing reaches a configuration until
      // InitializeFolderPath attaches one.
      ExceptionHelper.ThrowIfNull(configuration, nameof(configuration));

      m_ConfigurationContainer = configuration;
      m_FolderPathValidator = new FolderPathValidator(configuration);
      m_FolderPathValidationHelper = FolderPathValidationHelper.Instance;
    }

    #endregion

    #region Overrides of MigrationDefaultActions

    protected override object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
    {
      ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

      // The validator is offered only when a writable FolderPath adapter asks for
      // IPropertyValidateValue, and every other request goes to the base.
      if ((!(IsReadOnly(propertyAdapter))) &&
          (propertyAdapter.PropertyName == "FolderPath") &&
          (serviceType == typeof(IPropertyValidateValue)))
      {
        return m_FolderPathValidator;
      }

      return base.GetAdapterService(propertyAdapter, serviceType);
    }

    /// <summary>
    /// This method is called to determine whether an adapter is read-only or not.
    /// </summary>
    /// <param name="propertyAdapter">The property adapter to determine the read-only state for.</param>
    /// <returns><see langword="true"/> if the adapter is read-only; otherwise, <see langword="false"/>.</returns>
    protected override bool IsReadOnly(IPropertyAdapter propertyAdapter)
    {
      ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

      return m_ConfigurationContainer.ReadOnly || base.IsReadOnly(propertyAdapter);
    }

    #endregion

    public void InitializeFolderPath(ILttConfiguration lttConfiguration)
    {
      // Attached first so the setter below can compare against it. Because the value equals the
      // stored path, only the temporary field changes and the change is announced.
      // lttConfiguration must not be null.
      LttConfiguration = lttConfiguration;
      FolderPath = lttConfiguration.FolderPath;

      // Drops subscriptions left by an earlier call before new ones are made, so repeated
      // initialization does not stack handlers.
      Dispose();
      m_NotificationService = lttConfiguration.TraceCoreObject.Persistence.GetService<INotificationService>();
      // Without a notification service the path still loads, but name changes are not tracked.
      if (m_NotificationService == null)
      {
        return;
      }

      // The returned ids are kept for Dispose and for looking up changes in the handlers.
      m_ConfigurationNameNotificationId = m_NotificationService.SubscribeNotification(NotificationType.PostChange, 
                                                                                      ModelChangeTypes.DataAttributes, 
                                                                                      lttConfiguration.TraceCoreObject, 
                                                                                      OnConfigurationNameChanged);

      m_DeviceNameNotificationId = m_NotificationService.SubscribeNotification(NotificationType.PostChange,
                                                                                ModelChangeTypes.DataAttributes,
                                                                                lttConfiguration.DeviceCoreObject,
                                                                                OnDeviceNameChanged);
    }

    public void Dispose()
    {
      if (m_NotificationService == null)
      {
        return;
      }

      m_NotificationService.UnsubscribeNotification(m_ConfigurationNameNotificationId);
      m_NotificationService.UnsubscribeNotification(m_DeviceNameNotificationId);
    }

    private void OnDeviceNameChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      ConfigurationOrDeviceNameChanged(modelChanges, m_DeviceNameNotificationId);
    }

    private void OnConfigurationNameChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      ConfigurationOrDeviceNameChanged(modelChanges, m_ConfigurationNameNotificationId);
    }

    /// <summary>
    /// Raises a FolderPath refresh, without OnObjectChanged, for each changed object under that
    /// subscription whose Name attribute changed, so several renamed objects give several
    /// refreshes.
    /// </summary>
    private void ConfigurationOrDeviceNameChanged(IModelChanges modelChanges, NotificationId notificationId)
    {
      var changedObjects = modelChanges.GetChangedObjects(notificationId);
      foreach (var objectId in changedObjects)
      {
        if (modelChanges.GetObjectChanges(objectId).GetChangedAttributes().Any(a => a.AttributeName == CommonLogicId.Name))
        {
          this.OnHostedPropertyChanged("FolderPath", new PropertyAdapterUpdateEventArgs(true, false));
        }
      }
    }
  }
}
