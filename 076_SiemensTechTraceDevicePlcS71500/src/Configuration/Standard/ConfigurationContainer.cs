using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Device.Plc.Interfaces;
using Siemens.TechTrace.Device.Plc.S71500.ClientData;
using Siemens.TechTrace.Device.Plc.S71500.Internal;
using Siemens.TechTrace.Device.Plc.S71500.Interfaces;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.Signals;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard
{
  /// <summary>
  /// Class which represents the configuration data of the Trace Device PLC. 
  /// </summary>
  sealed class ConfigurationContainer : BaseConfigurationContainer, IConfigurationContainer
  {
    #region Constants

    const string s_PropertyResourcePrefix = "Property_Configuration";

    #endregion

    #region Properties

    #region Implementation of IConfigurationContainer

    /// <summary>
    /// Gets the configuration of the persistent traces.
    /// </summary>
    public IDeviceConfigurationPersistentTraces DeviceConfigurationPersistentTraces { get; }

    /// <summary>
    /// Gets the configuration of the events.
    /// </summary>
    public IDeviceConfigurationEvents DeviceConfigurationEvents { get; private set; }

    /// <summary>
    /// Gets the configuration of the trigger.
    /// </summary>
    public DeviceConfigurationTrigger DeviceConfigurationTrigger { get; }

    #endregion

    #region Implementation of ITraceDeviceConfiguration

    /// <summary>
    /// Gets the tree node path.
    /// </summary>
    public string TreeNodeTraceToCard
    {
      get 
      {
        var manager = CultureVariant.Resources.Page_TraceToCard;
        return manager; 
      }
    }

    #endregion

    #region Implementation of IBaseConfigurationContainer

    /// <summary>
    /// Gets the client data provider.
    /// </summary>
    protected override IClientDataProvider ClientDataProvider
    {
      get
      {
        if (m_ClientDataProvider == null)
        {
          // Created on first access so the provider is only built when something asks for it.
          m_ClientDataProvider = new StandardClientDataProvider(this, this.Configuration, false);
        }

        return m_ClientDataProvider;
      }
    }

    IClientDataProvider m_ClientDataProvider;

    bool m_EventsSubscribed;

    /// <summary>
    /// Used by CalculateRequiredMemory when no ident manager can be had; the shorter constructor
    /// sets it to return 0.
    /// </summary>
    Func<uint> GetClientDataLength { get; }

    #endregion

    /// <summary>
    /// Gets the sample event configuration.
    /// </summary>
    public new IDeviceConfigurationSampleEvent DeviceConfigurationSampleEvent => base.DeviceConfigurationSampleEvent as IDeviceConfigurationSampleEvent;

    /// <summary>
    /// Gets a value indicating whether to event is enabled.
    /// </summary>
    public bool IsToEventEnabled
    {
      // Reads DeviceConfigurationEvents, which SetDeviceConfigurationEvents replaces each time the
      // device information changes.
      get { return this.DeviceConfigurationEvents.IncludeTechnologyObjectEvents; }
    }
    #endregion

    #region Constructors

    static ConfigurationContainer()
    {
      var resources = typeof(CultureVariant.Resources);
      var type = typeof(ConfigurationContainer);

      // One descriptor for TreeNodeTraceToCard, with its resource names built from the
      // Property_Configuration prefix.
      ConfigurationPropertyDescriptors = new List<HostedPropertyDescriptor> 
      {
        MetaDataHelper.CreateDescriptor(resources, type, s_PropertyResourcePrefix, nameof(TreeNodeTraceToCard))
      };
    }

    /// <summary>
    /// Inits a new instance of the ConfigurationContainer class.
    /// </summary>
    /// <param name="services">The service provider.</param>
    /// <param name="deviceInformation">The device information.</param>
    public ConfigurationContainer(IServiceProvider services, ITraceDeviceInformation deviceInformation, bool readOnly, bool shareRecordProperties, bool useIdents)
      : base(services, deviceInformation, readOnly, shareRecordProperties, useIdents)
    {
      // Trigger and persistent traces are built first and events after them; the events object is
      // built again on every TraceDeviceInformationChanged until OnDispose removes the handler.
      DeviceConfigurationTrigger = new DeviceConfigurationTrigger(this, Services, readOnly, useIdents, deviceInformation.CoreObject);
      DeviceConfigurationPersistentTraces = new DeviceConfigurationPersistentTraces(this, Services, readOnly);
      this.SetDeviceConfigurationEvents();
      DeviceInformation.TraceDeviceInformationChanged += OnTraceDeviceInformationChanged;

      GetClientDataLength = () => 0u;
    }

    /// <summary>
    /// Inits a new instance of the ConfigurationContainer class.
    /// </summary>
    /// <param name="services">The service provider.</param>
    /// <param name="deviceInformation">The device information.</param>
    /// <param name="getIdentManager">Function that returns the IdentManager</param>
    public ConfigurationContainer(IServiceProvider services, ITraceDeviceInformation deviceInformation, bool readOnly, bool shareRecordProperties, bool useIdents, Func<uint> getIdentManager)
      : this (services, deviceInformation, readOnly, shareRecordProperties, useIdents)
    {
      // Runs after the chained constructor, so it overrides the 0 fallback set there.
      GetClientDataLength = getIdentManager;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Fires the property adapter update
    /// </summary>
    /// <param name="adapterName">The name of the adapter that shall fire update</param>
    public void FirePropertyAdapterUpdate(string adapterName)
    {
      OnHostedPropertyChanged(adapterName, true, false);
    }

    /// <summary>
    /// Returns the estimated trace RAM in KB for the given number of measurements, rounded to the
    /// nearest KB.
    /// </summary>
    public uint CalculateRequiredMemory(uint numberOfMeasurements)
    {
      var vatSyntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(Services);
      // Each signal counts at least 1 byte and otherwise BitSize / 8. For a Bool, a 16-bit and a
      // 32-bit signal that is 1 + 2 + 4 = 7 bytes.
      var numberOfSignalBytes = (uint)Signals.Sum(s => s.BitSize <= 1 ? 1 : s.BitSize / 8);
      // Get ComnNames might require minimum 1. Take the maximum of both values.
      if (numberOfSignalBytes == 0)
      {
        numberOfSignalBytes = 1;
      }

      // With 7 signal bytes this gives 15 bytes per sample.
      numberOfSignalBytes += 8; // First address is not part of the actual signals => add 8 bytes for timestamp.

      var identManager = vatSyntaxCheck?.IdentManager;
      uint clientDataLength;
      if (identManager != null)
      {
        // We use a list here, because the identifiers are added in the exact order as in the vector.
        var idents = new List<int> { DeviceConfigurationSampleEvent.IdentRefId, ((IIdentAccess)DeviceConfigurationTrigger).IdentRefId };
        idents.AddRange(Signals.Select(deviceConfigurationSignal => deviceConfigurationSignal.DeviceConfigurationSignalIdent.IdentRefId));
        var cd = this.ClientDataProvider.CreateClientData(identManager.XmlExportImport, idents);
        // The extra 1024 bytes are a fixed margin on top of the measured client data length.
        clientDataLength = (uint)cd.Length + 1024; // Add buffer
      }
      else
      {
        // Returns 0 unless the constructor that takes a length function was used.
        clientDataLength = GetClientDataLength();
      }

      var sampleEventCycleTime = DeviceConfigurationSampleEvent.Duration;
      var requiredMemory = numberOfSignalBytes * sampleEventCycleTime + clientDataLength;
      // Adding 512 before dividing by 1024 rounds to the nearest KB. For example, 15 bytes ×
      // Duration 100 + 1024 = 2524 bytes; with 2 measurements that is 5048, and (5048 + 512) /
      // 1024 = 5 KB. The uint products can overflow for large inputs.
      var requiredTraceDataRamInKByte = ((requiredMemory * numberOfMeasurements) + 512) / 1024;

      return requiredTraceDataRamInKByte;
    }

    /// <summary>
    /// Calculates the duration time written to the PLC.
    /// </summary>
    /// <param name="duration">A duration in native PLC unit.</param>
    /// <param name="reduction">The reduction factor</param>
    /// <returns>The duration time written to the PLC.</returns>
    public TimeSpan CalculateDurationTime(long duration, long reduction)
    {
      return CycleTimeConverter.CalculateDurationTime(this.DeviceConfigurationSampleEvent.SampleEventCycleTime, duration, reduction);
    }

    /// <summary>
    /// Called to execute ressoruce cleanup operations.
    /// </summary>
    protected override void OnDispose()
    {
      // Removes the handler first, so that a late device information change cannot rebuild the
      // events configuration during teardown.
      DeviceInformation.TraceDeviceInformationChanged -= this.OnTraceDeviceInformationChanged;
      DisposeHelper.CallDispose(DeviceConfigurationTrigger);
      base.OnDispose();
    }

    protected override IBaseDeviceConfigurationSampleEvent CreateSampleEvent()
    {
      return new DeviceConfigurationSampleEvent(this, this.Services, ReadOnly, UseIdents, this.Signals, DeviceInformation.LargeBufferSizeAvailable, DeviceInformation.CoreObject);
    }

    /// <summary>
    /// Creates the IBaseDeviceXmlSerializer.
    /// </summary>
    /// <param name="flag">The <see cref="IdentManagerXmlFlag"/> flag.</param>
    /// <returns>An instance of IBaseDeviceXmlSerializer.</returns>
    protected override IBaseDeviceXmlSerializer CreateDeviceXmlSerializer(IdentManagerXmlFlag flag)
    {
      var result = new DeviceXmlSerializer(this, flag, this.GetVersion(false).ToString(), s_XmlDeviceSubtype);
      return result;
    }

    /// <summary>
    /// Called in case the IsReadOnly state of the container has changed.
    /// </summary>
    /// <param name="isReadOnly">If set to <see langword="true"/> the container is in read-only mode.</param>
    protected override void OnReadOnlyChanged(bool isReadOnly)
    {
      // Events is checked for null below but trigger and persistent traces are not, because the
      // constructor always sets those two.
      this.DeviceConfigurationTrigger.ReadOnly = isReadOnly;
      ((DeviceConfigurationPersistentTraces)this.DeviceConfigurationPersistentTraces).ReadOnly = isReadOnly;
      if (this.DeviceConfigurationEvents != null)
      {
        this.DeviceConfigurationEvents.ReadOnly = isReadOnly;
      }
    }

    /// <summary>
    /// Called in case the error description was collected.
    /// </summary>
    /// <param name="errorDescriptions"></param>
    protected override void OnErrorDescriptionCollected(ref ICollection<MultiLanguageString> errorDescriptions)
    {
      ((IIdentAccess)this.DeviceConfigurationTrigger).DetermineErrorDescription(ref errorDescriptions);
    }

    /// <summary>
    /// Called in case of a new configuration.
    /// </summary>
    /// <param name="commonUidProvider"></param>
    protected override void OnHandleNewConfiguration(ICommonUIdProvider commonUidProvider)
    {
      IIdentAccess trigger = this.DeviceConfigurationTrigger;
      // The UID is assigned before GetIdent, which then resolves the trigger tag from its symbol
      // and address.
      trigger.UID = this.GetUid(commonUidProvider);

      // get the idents for the trace objects of the device
      trigger.GetIdent(this.DeviceConfigurationTrigger.TriggerTag, this.DeviceConfigurationTrigger.TriggerTagAddress);
    }

    /// <summary>
    /// Called when reloading a new configuration.
    /// </summary>
    /// <param name="commonUidProvider"></param>
    protected override void OnReloadConfiguration(ICommonUIdProvider commonUidProvider)
    {
      ((IIdentAccess)this.DeviceConfigurationTrigger).ReloadIdent(null);
    }

    /// <summary>
    /// Called in case of a detaching new configuration.
    /// </summary>
    protected override void OnDetachNewConfiguration()
    {
      IIdentAccess trigger = this.DeviceConfigurationTrigger;
      // This reverses OnHandleNewConfiguration: the UID is set to 0 and the trigger ident is
      // cleared.
      trigger.UID = 0;

      // clear the idents for the trace objects of the device
      trigger.ClearIdent();
    }

    /// <summary>
    /// Called when the address mnemonic of the container is updated.
    /// </summary>
    protected override void OnUpdateAddressMnemonic()
    {
      IIdentAccess trigger = this.DeviceConfigurationTrigger;
      trigger.ReloadIdent(null);
    }

    /// <summary>
    /// Called in order to subscribe to container member events.
    /// </summary>
    protected override void SubscribeToEvents()
    {
      m_EventsSubscribed = true;
      ((IPropertyContainer)this.DeviceConfigurationTrigger).ObjectChanged += this.ContainedObjectChanged;
      this.DeviceConfigurationPersistentTraces.ObjectChanged += this.ContainedObjectChanged;
      if (this.DeviceConfigurationEvents != null)
      {
        this.DeviceConfigurationEvents.ObjectChanged += this.ContainedObjectChanged;
      }
    }

    /// <summary>
    /// Called in order to unsubscribe from container member events.
    /// </summary>
    protected override void UnsubscribeFromEvents()
    {
      m_EventsSubscribed = false;
      ((IPropertyContainer)this.DeviceConfigurationTrigger).ObjectChanged -= this.ContainedObjectChanged;
      this.DeviceConfigurationPersistentTraces.ObjectChanged -= this.ContainedObjectChanged;
      if (this.DeviceConfigurationEvents != null)
      {
        this.DeviceConfigurationEvents.ObjectChanged -= this.ContainedObjectChanged;
      }
    }

    /// <summary>
    /// Called in order to determine the version of the collected configuration.
    /// </summary>
    /// <param name="getHighestVersion"></param>
    /// <returns>Returns the version of the collected configuration.</returns>
    protected override Version OnGetVersion(bool getHighestVersion)
    {
      // Starts at version 1.0 and takes the trigger's version only when it is higher.
      var result = new Version(s_XmlVersion_1_0);

      var versionTraceTrigger = this.DeviceConfigurationTrigger.GetVersion(getHighestVersion);
      if (result < versionTraceTrigger)
      {
        result = versionTraceTrigger;
      }

      return result;
    }
    
    
    protected override void OnAdaptIdents(int oldRefId, int newRefId)
    {
      // A new id that differs from the old one is passed on as a remap. Otherwise, if there was an
      // old id, the trigger reference is cleared with -1.
      if (newRefId != -1 && newRefId != oldRefId)
      {
        this.AdaptIdent(this.DeviceConfigurationTrigger, oldRefId, newRefId);
      }
      else
      {
        if (oldRefId != -1)
        {
          this.AdaptIdent(this.DeviceConfigurationTrigger, oldRefId, -1);

        }
      }
    }

    /// <summary>
    /// Creates the property adapter for the given property name.
    /// </summary>
    protected override IPropertyAdapter OnCreateAdapter(string name)
    {
      // The trigger is asked first, then persistent traces, then events, and the base class last;
      // if two of them expose the same name, the first match wins.
      var adapter = this.CreatePropertyAdapterForwarder(this.DeviceConfigurationTrigger, name);
      if (adapter != null)
      {
        return adapter;
      }

      adapter = this.CreatePropertyAdapterForwarder(this.DeviceConfigurationPersistentTraces, name);

      if (adapter != null)
      {
        return adapter;
      }

      if (this.DeviceConfigurationEvents != null)
      {
        adapter = this.CreatePropertyAdapterForwarder(this.DeviceConfigurationEvents, name);

        if (adapter != null)
        {
          return adapter;
        }
      }

      return base.OnCreateAdapter(name);
    }

    /// <summary>
    /// Gets the properties of this container.
    /// </summary>
    protected override IList<string> OnGetProperties()
    {
      // Property names are put together in the same order that OnCreateAdapter searches them.
      var result = new List<String>(base.OnGetProperties());

      var container = this.DeviceConfigurationTrigger as IPropertyContainer;
      if (container != null)
      {
        result.AddRange(container.Properties);
      }

      container = this.DeviceConfigurationPersistentTraces as IPropertyContainer;
      if (container != null)
      {
        result.AddRange(container.Properties);
      }

      container = this.DeviceConfigurationEvents as IPropertyContainer;
      if (container != null)
      {
        result.AddRange(container.Properties);
      }

      return result; 
    }

    void WriteClientTraceConfiguration(XmlWriter xmlWriter)
    {
      xmlWriter.WriteElementString("ClientId", Configuration.TraceClientId);
      xmlWriter.WriteElementString("Id", Configuration.Id.ToString());
      xmlWriter.WriteElementString("Name", Configuration.ConfigurationName);
      xmlWriter.WriteElementString("Comment", Configuration.ConfigurationComment);
      xmlWriter.WriteElementString("Author", Configuration.ConfigurationAuthor);
    }

    void OnTraceDeviceInformationChanged(object sender, EventArgs e)
    {
      if (m_EventsSubscribed && this.DeviceConfigurationEvents != null)
      {
        this.DeviceConfigurationEvents.ObjectChanged -= this.ContainedObjectChanged;
      }

      this.SetDeviceConfigurationEvents();

      if (m_EventsSubscribed)
      {
        this.DeviceConfigurationEvents.ObjectChanged += this.ContainedObjectChanged;
      }
    }

    void SetDeviceConfigurationEvents()
    {
      // Creates a new instance each time, so subscribers to the old instance's ObjectChanged are
      // not moved over to the new one.
      this.DeviceConfigurationEvents = new DeviceConfigurationEvents(this, this.DeviceInformation, this.Services, ReadOnly);
    }

    #endregion
  }
}
