using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.UI.Controls.Protocol;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Special;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeKey;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.TechTrace.Device.Plc.Common;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Device.Plc.S71500.Helper.BrowsingLogic;
using Siemens.TechTrace.Device.Plc.S71500.IdentHandling;
using Siemens.TechTrace.Device.Plc.S71500.Logic;
using Siemens.TechTrace.Device.Plc.S71500.NamedValue;
using Siemens.TechTrace.Device.Plc.S71500.NamedValue.EventArg;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common.Browsing;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.DisplayFormatter;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.TechTrace.Editor.Common.ViewModel.NamedValueIntellisenseSupport;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Persistence;
using TraceConfigurationSignalTypeCode = Siemens.TechTrace.Editor.Interfaces.TraceManagement.TraceConfigurationSignalTypeCode;

namespace Siemens.TechTrace.Device.Plc.S71500
{

    /// <summary>
    /// Represents the properties of an SIMATICS71500 <see cref="EditorObjectTypeInfo.Configuration"/> trigger
    /// presented to the user in SIMATIC Manager hardware editor's property panel. 
    /// </summary>
    internal sealed class DeviceConfigurationTrigger : BrowsablePropertyContainer, IIdentAccess, IXmlSerializable, IDisposable
    {
        #region XML constants
        /// <summary>
        /// Schema constant for 14.0 version.
        /// </summary>
        private const string s_XmlVersion_1_0 = "1.0";

        /// <summary>
        /// Schema constant for v13.1 version.
        /// </summary>
        private const string s_XmlVersion_2_0 = "2.0";

        /// <summary>
        /// Schema constant for v14.0 SP1 version (Data Type EVENT and Name unit).
        /// </summary>
        private const string s_XmlVersion_2_1 = "2.1";

        /// <summary>
        /// Schema constant for v14.0 SP1 version (v2.1 + new Trace Object type DEVICE (no Trigger)).
        /// </summary>
        private const string s_XmlVersion_2_2 = "2.2";

        /// <summary>
        /// Schema constant for v14.0 SP1 version V3.1.
        /// </summary>
        private const string s_XmlVersion_3_1 = "3.1";
        #endregion XML constants

        #region constants

        /// <summary>
        /// The trigger tag search covers plain variables and interface inputs, outputs and in/outs.
        /// </summary>
        private const Siemens.Welrator.PlcLanguages.PLInterface.SearchKind s_SearchKindTriggerTag =
            Siemens.Welrator.PlcLanguages.PLInterface.SearchKind.Variable
                | Siemens.Welrator.PlcLanguages.PLInterface.SearchKind.Input
                | Siemens.Welrator.PlcLanguages.PLInterface.SearchKind.Output
                | Siemens.Welrator.PlcLanguages.PLInterface.SearchKind.InOut;

        /// <summary>
        /// The resource prefix used for resolving resource strings for the properties.
        /// </summary>
        private const string s_PropertyResourcePrefix = "Property_Configuration";

        #endregion constants

        #region static fields
        /// <summary>
        /// Defines the browsing related properties of this container (e.g. property order).
        /// </summary>
        private static readonly BrowsablePropertyContainerTypeInfo s_TriggerTagBrowsableTypeInfo;
        #endregion

        #region fields

        private readonly IIncompatibleFeatureHelper m_FeatureHelper;

        private bool? m_IsDistributedTraceRelated;
        private bool? m_IsConfiguration;
        private readonly IServiceProvider m_Services;

        private readonly IRangeValidator m_RangeValidator;
        private readonly IIntellisenseSupport m_TriggerTagIntellisenseSupport;
        private readonly INamedValueFormatterHelper m_NamedValueFormatterHelper;

        private readonly IConfigurationContainer m_Container;
        private readonly IDisplayFormatterFactory m_DisplayFormatterFactory;
        private readonly IAutoCompletionSolutionProvider m_NvtAutoCompletionSolutionProvider;
        private readonly INamedValueTypeProvider m_NamedValueTypeProvider;

        private bool m_ReadOnly;

        private TriggerMode m_TriggerMode = TriggerMode.NoTrigger;
        private string m_TriggerTag;
        private string m_TriggerTagAddress;
        private string m_TriggerTagDataTypeName;
        private int m_PreTrigger;
        private PreTriggerUnit m_PreTriggerUnit;

        private bool m_IsTriggerTagNvt;
        private EventType m_EventType;
        private BitPattern64 m_EventMatchPattern;
        private string m_EventMatchValue1;
        private string m_EventMatchValue2;
        private string m_EventMatchText1;
        private string m_EventMatchText2;
        private IDictionary<string, ValueUnion> m_NamedValues;
        private IEnumerable<string> m_FormattedNamedValues;
        #endregion fields

        #region properties

        private IWorkingContext WorkingContext
        {
            get
            {
                return ((IWorkingContextProvider)this).WorkingContext;
            }
        }

        private bool IsTraceCoreObjectDistributedTraceRelated
        {
            get
            {
                // Computed once, on first access, from whether the service provider is a trace
                // device logic object; the cached value is then reused.
                if (!m_IsDistributedTraceRelated.HasValue)
                {
                    ITraceDeviceLogicInternal traceCoreObject = m_Services as ITraceDeviceLogicInternal;
                    m_IsDistributedTraceRelated = (traceCoreObject != null && traceCoreObject.IsDistributedTraceRelated);
                }
                return m_IsDistributedTraceRelated.Value;
            }
        }

        private bool IsConfigurationObject
        {
            get
            {
                // Also cached on first use. A provider that is not a trace device logic object
                // counts as not a configuration object.
                if (!m_IsConfiguration.HasValue)
                {
                    ITraceDeviceLogicInternal traceCoreObject = m_Services as ITraceDeviceLogicInternal;
                    m_IsConfiguration = (traceCoreObject != null && traceCoreObject.IsConfigurationObject);
                }
                return m_IsConfiguration.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the configuration page is in read only mode (no UI interactions possible).
        /// </summary>
        public Boolean ReadOnly
        {
            get
            {
                return m_ReadOnly || DeviceConfigurationTriggerIdent == null;
            }

            internal set
            {
                if (m_ReadOnly != value)
                {
                    m_ReadOnly = value;
                    OnHostedPropertyChanged(String.Empty);
                }
            }
        }

        /// <summary>
        /// The configuration container class.
        /// </summary>
        public string TriggerClass
        {
            get
            {
                if (m_Container == null)
                {
                    return string.Empty;
                }

                return m_Container.ConfigurationName;
            }
        }

        /// <summary>
        /// Gets or sets the trigger mode.
        /// </summary>
        /// <value>The trigger mode.</value>
        public TriggerMode TriggerMode
        {
            get
            {
                return m_TriggerMode;
            }

            set
            {
                // The feature helper is informed only after the label, the dependent properties
                // and the object-changed notification have all been raised.
                if (UpdateField(ref m_TriggerMode, value))
                {
                    OnHostedPropertyChanged("PreTriggerLabel");
                    UpdateTriggerProperties();
                    OnObjectChanged();
                    m_FeatureHelper.TriggerModeChanged(m_Container, m_TriggerMode);
                }
            }
        }

        /// <summary>
        /// Gets or sets the pre trigger value.
        /// </summary>
        /// <value>The pre trigger value.</value>
        public int PreTrigger
        {
            get
            {
                return m_PreTrigger;
            }
            set
            {
                if (UpdateField(ref m_PreTrigger, value))
                {
                    OnHostedPropertyChanged("PreTriggerDescription");
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the pre trigger unit.
        /// </summary>
        /// <value>The pre trigger unit.</value>
        public PreTriggerUnit PreTriggerUnit
        {
            get
            {
                return m_PreTriggerUnit;
            }
            set
            {
                if (UpdateField(ref m_PreTriggerUnit, value))
                {
                    // Changing the unit changes how the pre-trigger number is displayed and
                    // described, even though the stored integer stays the same.
                    OnHostedPropertyChanged("PreTrigger");
                    OnHostedPropertyChanged("PreTriggerDescription");
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Gets the pre trigger descriptive text.
        /// </summary>
        public string PreTriggerDescription
        {
            get
            {
                // Without a positive sample cycle time no description is produced, and the same
                // happens for units not listed here, such as None.
                if (m_Container.DeviceConfigurationSampleEvent.SampleEventCycleTime > 0)
                {
                    switch (m_Container.DeviceConfigurationTrigger.PreTriggerUnit)
                    {
                        case PreTriggerUnit.Sample:
                            // The duration comes from the pre-trigger sample count and the sample
                            // reduction, both handled by the container.
                            TimeSpan duration = m_Container.CalculateDurationTime(
                                m_Container.DeviceConfigurationTrigger.PreTrigger,
                                m_Container.DeviceConfigurationSampleEvent.Reduction);
                            return string.Format(
                                CultureInfo.InvariantCulture,
                                Resources.DurationDescription_Duration,
                                duration.TotalSeconds);
                        case PreTriggerUnit.Second:
                            return string.Format(Resources.DurationDescription_Samples, m_Container.DeviceConfigurationTrigger.PreTrigger);
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the pre trigger label.
        /// </summary>
        public string PreTriggerLabel
        {
            get
            {
                if (m_TriggerMode != TriggerMode.NoTrigger)
                {
                    return Resources.Page_TriggerPage_TriggerPreTrigger_Label;
                }
                return Resources.Page_TriggerPage_TriggerPreTrigger_NoTriggerModeLabel;
            }
        }

        /// <summary>
        /// Gets or sets the type of the trigger event.
        /// </summary>
        /// <value>The type of the trigger event.</value>
        public EventType EventType
        {
            get
            {
                return m_EventType;
            }
            set
            {
                if (UpdateField(ref m_EventType, value))
                {
                    UpdateTriggerProperties();
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Gets the event type label.
        /// </summary>
        public string EventTypeLabel
        {
            get { return Resources.Page_TriggerPage_TriggerEvent_Label; }
        }

        /// <summary>
        /// Gets the trigger tag value.
        /// </summary>
        /// <value>The trigger tag value.</value>
        public String EventMatchValue
        {
            get
            {
                return m_EventType == EventType.ValueChange ? Resources.EventValue_ValueChangeValue : EventMatchValue1;
            }
        }

        /// <summary>
        /// Gets or sets the value likely to match.
        /// </summary>
        public string EventMatchValue1
        {
            get
            {
                return m_EventMatchValue1;
            }
            private set
            {
                // Outside a configuration object the value is silently discarded. ReadXml
                // therefore writes the backing fields directly.
                if (IsConfigurationObject)
                {
                    m_EventMatchValue1 = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value unlikely to match.
        /// </summary>
        public string EventMatchValue2
        {
            get
            {
                return m_EventMatchValue2;
            }
            private set
            {
                if (IsConfigurationObject)
                {
                    m_EventMatchValue2 = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the trigger tag value visible at GUI.
        /// </summary>
        /// <value>The trigger tag value.</value>
        public String EventMatchText
        {
            get
            {
                return m_EventType == EventType.ValueChange ? Resources.EventValue_ValueChangeValue : EventMatchText1;
            }
            set
            {
                if (m_EventType == EventType.ValueChange)
                {
                    // there is no editing in that case
                    return;
                }

                // The setter may store a formatted named value text instead of the raw input. When
                // that happens the view is notified so that it shows the stored text.
                EventMatchText1 = value;
                if (EventMatchText1 != value)
                {
                    OnHostedPropertyChanged("EventMatchText");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value visible at GUI for the property used to determine, which value is likely to match.
        /// </summary>
        public string EventMatchText1
        {
            get
            {
                return m_EventMatchText1;
            }
            set
            {
                string nvtFormattedText;
                string nvtValue;
                // When the input is not a named value, the raw text serves as both the stored
                // value and the display text. Otherwise the resolved numeric value is stored and
                // the formatted text is displayed.
                if (!TryGetNamedValue(value, out nvtFormattedText, out nvtValue))
                {
                    EventMatchValue1 = nvtFormattedText = value; // event match value is independent from the event type, the validator takes respect of the event type
                }
                else
                {
                    EventMatchValue1 = nvtValue;
                }

                if (UpdateField(ref m_EventMatchText1, nvtFormattedText))
                {
                    OnHostedPropertyChanged("EventMatchText");
                    OnHostedPropertyChanged("EventMatchText2");
                    OnObjectChanged();  
                }
                else
                {
                    // Even when the stored text did not change, a view holding different input,
                    // for example an unformatted name, is refreshed to the stored text.
                    if (EventMatchText1 != value)
                    {
                        OnHostedPropertyChanged("EventMatchText1");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the value visible at GUI for the value unlikely to match.
        /// </summary>
        public string EventMatchText2
        {
            get
            {
                return m_EventMatchText2;
            }
            set
            {
                string nvtFormattedText;
                string nvtValue;
                if (!TryGetNamedValue(value, out nvtFormattedText, out nvtValue))
                {
                    EventMatchValue2 = nvtFormattedText = value; // event match value is independent from the event type, the validator takes respect of the event type
                }
                else
                {
                    EventMatchValue2 = nvtValue;
                }

                if (UpdateField(ref m_EventMatchText2, nvtFormattedText))
                {
                    OnHostedPropertyChanged("EventMatchText");
                    OnHostedPropertyChanged("EventMatchText1");
                    OnObjectChanged();
                }
                else
                {
                    if (EventMatchText2 != value)
                    {
                        OnHostedPropertyChanged("EventMatchText2");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the trigger pattern value.
        /// </summary>
        /// <value>The trigger pattern value.</value>
        public BitPattern64 EventMatchPattern
        {
            get
            {
                return m_EventMatchPattern;
            }
            set
            {
                if (UpdateField(ref m_EventMatchPattern, value))
                {
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Gets the device configuration trigger ident.
        /// </summary>
        /// <value>The device configuration trigger ident.</value>
        internal DeviceConfigurationTriggerIdent DeviceConfigurationTriggerIdent { get; private set; }

        /// <summary>
        /// Gets or sets the trigger tag.
        /// </summary>
        /// <value>The trigger tag.</value>
        public string TriggerTag
        {
            get
            {
                return m_TriggerTag;
            }
            set
            {
                // With an ident, the name is routed through the ident and the cached fields are
                // synchronised from it. Without an ident, only the local field is updated.
                if (DeviceConfigurationTriggerIdent != null)
                {
                    UpdateField(
                        DeviceConfigurationTriggerIdent.Name, 
                        value,
                        () =>
                        {
                            // The old reference id is captured before renaming so that
                            // UpdateTriggerDataIdent can detect whether the ident was rebound.
                            int oldRefId = DeviceConfigurationTriggerIdent.IdentRefId;
                            DeviceConfigurationTriggerIdent.Name = value;
                            UpdateTriggerDataIdent(oldRefId);
                        });
                }
                else
                {
                    if (UpdateField(ref m_TriggerTag, value))
                    {
                        OnObjectChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the trigger tag label.
        /// </summary>
        public string TriggerTagLabel
        {
            get
            {
                return Resources.Page_TriggerPage_TriggerTag_Label;
            }
        }

        /// <summary>
        /// Gets the trigger user control label.
        /// </summary>
        public string TriggerUserControlLabel
        {
            get
            {
                return Resources.Page_TriggerPage_TriggerUserControl_Label;
            }
        }

        /// <summary>
        /// Gets the trigger tag address.
        /// </summary>
        /// <value>The trigger tag address.</value>
        public string TriggerTagAddress
        {
            get 
            {
                // A non-blank mnemonic address from the ident takes precedence over the address
                // that was stored or read from XML.
                if ((DeviceConfigurationTriggerIdent != null) && (!string.IsNullOrWhiteSpace(DeviceConfigurationTriggerIdent.MnemonicAddress)))
                {
                    return DeviceConfigurationTriggerIdent.MnemonicAddress;
                }
                    
                return m_TriggerTagAddress;
            }
        }

        /// <summary>
        /// Gets the trigger tag type length.
        /// </summary>
        /// <value>The trigger tag type length.</value>
        public uint TriggerTagTypeLength { get; private set; }

        /// <summary>
        /// Gets the type of the trigger tag data.
        /// </summary>
        public TypeClass TriggerTagDataType { get; private set; }

        private string TriggerTagDataTypeName
        {
            get
            {
                return m_TriggerTagDataTypeName;
            }
            set
            {
                // Named value detection runs only when the name actually changes and a provider
                // exists. Without a provider the flag keeps its previous value.
                if (UpdateField(ref m_TriggerTagDataTypeName, value) && (m_NamedValueTypeProvider != null))
                {
                    IsTriggerTagNvt = m_NamedValueTypeProvider.IsNamedValueType(m_TriggerTagDataTypeName);
                }
            }
        }

        private bool IsTriggerTagNvt
        {
            get
            {
                return m_IsTriggerTagNvt;
            }
            set
            {
                if (UpdateField(ref m_IsTriggerTagNvt, value) && (m_NamedValueTypeProvider != null))
                {
                    if (m_IsTriggerTagNvt)
                    {
                        // Subscribes only while the tag is a named value type. Because UpdateField
                        // reports a real change, a repeated true never adds a second handler.
                        m_NamedValueTypeProvider.NamedValueTypeChanged += OnNamedValueTypeChanged; 
                    }
                    else
                    {
                        m_NamedValueTypeProvider.NamedValueTypeChanged -= OnNamedValueTypeChanged;
                    }
                }

                // Runs whether or not the flag changed, so the named values are fetched again on
                // every assignment. They become null when the tag is not a named value type or
                // there is no provider.
                NamedValues = m_IsTriggerTagNvt ? m_NamedValueTypeProvider?.GetNamedValues(TriggerTagDataTypeName) : null;
            }
        }

        private IDictionary<string, ValueUnion> NamedValues
        {
            get
            {
                return m_NamedValues;
            }
            set
            {
                // Dropping the cached formatted list forces FormattedNamedValues to rebuild it
                // from the new dictionary on its next read.
                if (UpdateField(ref m_NamedValues, value))
                {
                    m_FormattedNamedValues = null;

                    // Just in case we had NVT settings before, we need to update the formatted values.
                    // We cannot do this when we load the values because they are not known there yet.
                    // But we check managed undo/redo, because this will mix up the setting during undo/redo.
                    if (!PersistenceHelper.Instance.IsGlobalUndoExecuting(WorkingContext))
                    {
                        // Setting the texts from their stored values runs them through named value
                        // formatting again, so a raw number can turn into a named display text
                        // once the names are known.
                        EventMatchText = EventMatchValue;
                        EventMatchText2 = EventMatchValue2;
                    }
                }
            }
        }

        private IEnumerable<string> FormattedNamedValues
        {
            get
            {
                if (m_FormattedNamedValues == null)
                {
                    // The list is formatted on first use for the current data type and then cached
                    // until the NamedValues setter clears it.
                    TraceConfigurationSignalTypeCode traceTypeCode = TypeCodeHelper.GetSignalTypeCode(TriggerTagDataType);
                    m_FormattedNamedValues = m_NamedValueFormatterHelper.FormatNamedValues(NamedValues, traceTypeCode);
                }

                return m_FormattedNamedValues;
            }
        }
        #endregion properties

        #region internal methods
        /// <summary>
        /// Fires the property adapter update.
        /// </summary>
        /// <param name="adapterName">Name of the adapter.</param>
        internal void FirePropertyAdapterUpdate(string adapterName)
        {
            OnHostedPropertyChanged(adapterName);
        }

        /// <summary>
        /// Gets the version of the device configuration.
        /// </summary>
        /// <param name="getHighestVersion">if set to <c>true</c> [get highest version].</param>
        /// <returns>the highest XML version.</returns>
        internal Version GetVersion(bool getHighestVersion)
        {
            // Checks run in order of precedence. Named value support gives 3.1; otherwise
            // NoTrigger gives 2.2; otherwise ValueChange with a sample unit gives 2.0; otherwise a
            // non-sample unit gives 2.1, and everything else gives 1.0.
            if (getHighestVersion)
            {
                return new Version(s_XmlVersion_3_1);
            }
            else
            {
                Version result = new Version(s_XmlVersion_1_0);
                if (IsNvtTriggerTagEnabled())
                {
                    return new Version(s_XmlVersion_3_1);
                }
                if (m_TriggerMode == TriggerMode.NoTrigger)
                {
                    return new Version(s_XmlVersion_2_2);
                }
                if (m_PreTriggerUnit != PreTriggerUnit.Sample)
                {
                    result = new Version(s_XmlVersion_2_1);
                }

                // ValueChange together with a sample unit returns 2.0 even though the earlier unit
                // check already set the result. A non-sample unit leaves 2.1 in place.
                if ((m_EventType == EventType.ValueChange) && (m_PreTriggerUnit == PreTriggerUnit.Sample))
                {
                    return new Version(s_XmlVersion_2_0);
                }

                return result;
            }
        }
        #endregion internal methods

        #region public methods
        /// <summary>
        /// Initializes the <see cref="DeviceConfigurationTrigger"/> class.
        /// </summary>
        static DeviceConfigurationTrigger()
        {
            Type resourceType = typeof(Resources);
            Type containerType = typeof(DeviceConfigurationTrigger);
            string typeInfoIdentifier = containerType.FullName;

            // create the exposed properties
            MultiLanguageString typeNameText = new MultiLanguageString("TypeName_DeviceConfigurationTrigger", resourceType);
            MultiLanguageString typeNameText2 = new MultiLanguageString("TypeName_DeviceConfigurationTriggerPlural", resourceType);

            HostedPropertyDescriptor[] triggerProperties = new HostedPropertyDescriptor[]
            {
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "TriggerClass"), 
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "TriggerMode"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "PreTrigger"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "PreTriggerUnit"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "PreTriggerLabel"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "PreTriggerDescription"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "EventType"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "EventTypeLabel"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "EventMatchText"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "EventMatchText1"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "EventMatchText2"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "EventMatchPattern"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "TriggerTag"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "TriggerTagAddress"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "TriggerTagDataType"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "TriggerTagTypeLength"),
                 MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "TriggerTagLabel"),
                  MetaDataHelper.CreateDescriptor(resourceType, containerType, s_PropertyResourcePrefix, "TriggerUserControlLabel"),
            };

            s_TriggerTagBrowsableTypeInfo = new BrowsablePropertyContainerTypeInfo(typeInfoIdentifier, typeNameText, typeNameText2, null);
            s_TriggerTagBrowsableTypeInfo.AddProperties("TriggerClass", triggerProperties);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationTrigger" /> class.
        /// </summary>
        public DeviceConfigurationTrigger(
            IConfigurationContainer container, 
            IServiceProvider services, 
            Boolean readOnly, 
            Boolean useIdent, 
            ICoreObject deviceCoreObject)
            : base(s_TriggerTagBrowsableTypeInfo, services.GetService<IWorkingContext>())
        {
            m_ReadOnly = readOnly;
            m_Services = services;
            m_Container = container;

            m_RangeValidator = RangeValidator.Instance;

            // initialize NULL strings and datatype to simplify further code
            m_TriggerTag = String.Empty;
            m_TriggerTagAddress = String.Empty;
            m_TriggerTagDataTypeName = String.Empty;
            // Starting from empty strings and Unknown means later comparisons never have to deal
            // with null.
            TriggerTagDataType = TypeClass.Unknown;
            m_FeatureHelper = IncompatibleFeatureHelper.Instance;
            m_DisplayFormatterFactory = DisplayFormatterFactory.Instance;

            // NVT support is only done when the E&H Mode is active - check if our E&H instance supports named value types
            m_NamedValueTypeProvider = m_Services.GetService<INamedValueTypeProvider>();

            m_NamedValueFormatterHelper = NamedValueFormatterHelper.Instance;

            // we create the intellisense objects only in not read only mode, because it will
            // be only used in this mode and thereby we save memory
            if (!m_ReadOnly)
            {
                // Modifying the trigger tag is always possible because this is the trace object (we need to be able for example to turn it on)
                IntellisenseSupportCreator intellisenseSupportCreator = new IntellisenseSupportCreator(WorkingContext, deviceCoreObject);
                this.m_TriggerTagIntellisenseSupport =
                    intellisenseSupportCreator.CreateIntellisenseSupport(
                        s_SearchKindTriggerTag, 
                        BaseConfigurationContainer.SupportedSignalSelectionTypes);

                // for named value type comparison we support autocomplete too
                this.m_NvtAutoCompletionSolutionProvider = new NamedValueAutoCompleteProvider(this.IsNvtAutoCompleteEnabled, this.GetFormattedNvtList);
            }

            if (useIdent)
            {
                // A reference id of -2 is passed as the initial value; the ident is editable
                // exactly when this object is not read-only.
                this.DeviceConfigurationTriggerIdent = new DeviceConfigurationTriggerIdent(this.m_Services, !m_ReadOnly, -2);
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing unconditionally is harmless even if no handler was ever attached,
            // since removing an absent delegate does nothing.
            this.DeviceConfigurationTriggerIdent = null;
            if (m_NamedValueTypeProvider != null)
            {
                m_NamedValueTypeProvider.NamedValueTypeChanged -= OnNamedValueTypeChanged;
            }
        }
        #endregion public methods

        #region IIdentAccess members
        IXmlSerializable IIdentAccess.IdentXmlSerializable
        {
            get
            {
                if (this.DeviceConfigurationTriggerIdent != null)
                {
                    // The callback copies the loaded type, type name and length back into this
                    // object after the ident has been deserialized.
                    return new DeviceConfigurationIdentSerializable(
                        this.DeviceConfigurationTriggerIdent,
                        () =>
                        {
                            this.TriggerTagDataType = this.DeviceConfigurationTriggerIdent.DataType;
                            this.TriggerTagDataTypeName = this.DeviceConfigurationTriggerIdent.DataTypeName;
                            this.TriggerTagTypeLength = this.DeviceConfigurationTriggerIdent.TypeLength;
                        });
                }
                return null;
            }
        }

        void IIdentAccess.ClearIdent()
        {
            if (this.DeviceConfigurationTriggerIdent != null)
            {
                this.DeviceConfigurationTriggerIdent.ClearIdent();
            }
        }

        /// <summary>
        /// Unlike the other members, this assumes an ident exists and throws if it was created
        /// without one.
        /// </summary>
        void IIdentAccess.ReloadIdent(IIdentResolver identResolver)
        {
            int oldRefId = this.DeviceConfigurationTriggerIdent.IdentRefId;
            this.DeviceConfigurationTriggerIdent.ReloadIdent(identResolver);
            this.UpdateTriggerDataIdent(oldRefId);
        }

        void IIdentAccess.AdaptIdent(int oldRefId, int newRefId)
        {
            this.DeviceConfigurationTriggerIdent.AdaptIdent(newRefId);
            this.UpdateTriggerDataIdent(oldRefId);
        }

        void IIdentAccess.LoadIdent(int oldRefId, int newRefId)
        {
        }

        void IIdentAccess.AdaptIdentIfRequired(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, int changedIdentXRefLocationUid)
        {
            int oldRefId = this.DeviceConfigurationTriggerIdent.IdentRefId;
            this.DeviceConfigurationTriggerIdent.AdaptIdentIfRequired(ident, changedIdentXRefLocationUid);
            this.UpdateTriggerDataIdent(oldRefId);
        }

        ErrorState IIdentAccess.DetermineErrorDescription(ref ICollection<MultiLanguageString> errorStrings)
        {
            // Only the result of the last check is returned, so an earlier error is visible solely
            // through errorStrings.
            ExceptionHelper.ThrowIfNull(errorStrings, "errorStrings");

            ErrorState viewStatus = ErrorState.OK;
            MultiLanguageString errorDescription;
            if (TriggerMode == TriggerMode.OnTag)
            {
                viewStatus = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "TriggerTag", out errorDescription);
                if (viewStatus == ErrorState.Error)
                {
                    errorStrings.Add(errorDescription);
                }

                viewStatus = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "EventMatchText", out errorDescription);
                if (viewStatus == ErrorState.Error)
                {
                    errorStrings.Add(errorDescription);
                }

                viewStatus = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "EventMatchText1", out errorDescription);
                if (viewStatus == ErrorState.Error)
                {
                    errorStrings.Add(errorDescription);
                }

                viewStatus = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "EventMatchText2", out errorDescription);
                if (viewStatus == ErrorState.Error)
                {
                    errorStrings.Add(errorDescription);
                }

                viewStatus = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "PreTrigger", out errorDescription);
                if (viewStatus == ErrorState.Error)
                {
                    errorStrings.Add(errorDescription);
                }
            }
            else if (TriggerMode == TriggerMode.NoTrigger)
            {
                viewStatus = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "TriggerTag", out errorDescription);
                if (viewStatus == ErrorState.Error)
                {
                    errorStrings.Add(errorDescription);
                }

                viewStatus = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "PreTrigger", out errorDescription);
                if (viewStatus == ErrorState.Error)
                {
                    errorStrings.Add(errorDescription);
                }
            }

            return viewStatus;
        }

        int IIdentAccess.UID
        {
            get
            {
                return this.DeviceConfigurationTriggerIdent == null ? 0 : this.DeviceConfigurationTriggerIdent.UID;
            }
            set
            {
                if (this.DeviceConfigurationTriggerIdent != null)
                {
                    this.DeviceConfigurationTriggerIdent.UID = value;
                }
            }
        }

        int IIdentAccess.IdentRefId
        {
            get
            {
                return this.DeviceConfigurationTriggerIdent == null ? 0 : this.DeviceConfigurationTriggerIdent.IdentRefId;
            }
        }

        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent IIdentAccess.Ident
        {
            get 
            {
                return this.DeviceConfigurationTriggerIdent == null ? null : this.DeviceConfigurationTriggerIdent.Ident;
            }
        }

        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent IIdentAccess.GetIdent(string name, string address)
        {
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent result = null;
            if (this.DeviceConfigurationTriggerIdent != null)
            {
                int oldRefId = this.DeviceConfigurationTriggerIdent.IdentRefId;
                result = this.DeviceConfigurationTriggerIdent.GetIdent(name, address);
                this.UpdateTriggerDataIdent(oldRefId);
            }

            return result;
        }
        #endregion IIdentAccess members

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            ExceptionHelper.ThrowIfNull(reader, "reader");

            // Expects the reader to be positioned on the Trigger element. Children may arrive in
            // any order, and unknown ones are skipped.
            MetaDataHelper.VerifyPosition(reader, "Trigger");

            reader.Read();

            while (MetaDataHelper.ReadToElement(reader))
            {
                switch (reader.LocalName)
                {
                    case "Mode":
                        // trigger mode
                        TriggerMode = MetaDataHelper.GetAttributeValue(reader, "value", TriggerMode.NoTrigger);
                        reader.Skip();
                        break;
                    case "PreTrigger":
                        // pre trigger
                        PreTrigger = MetaDataHelper.GetAttributeValue(reader, "value", 0);
                        // read the unit of the pre-trigger
                        PreTriggerUnit = MetaDataHelper.GetAttributeValue(reader, "unit", PreTriggerUnit.Sample);
                        reader.Skip();
                        break;
                    case "TriggerTag":
                        // trigger tag
                        MetaDataHelper.ReadSubtree(reader, ReadXmlTriggerTag);
                        break;
                    case "Event":
                    case "EventV2":
                        // event
                        EventType = MetaDataHelper.GetAttributeValue(reader, "type", EventType.Empty);
                        // The values are written to the fields directly because the private
                        // setters ignore input outside a configuration object, and values read
                        // back must be kept anyway.
                        m_EventMatchValue1 = MetaDataHelper.GetAttributeValue(reader, "matchValue1", string.Empty);
                        m_EventMatchValue2 = MetaDataHelper.GetAttributeValue(reader, "matchValue2", string.Empty);
                        string matchText1 = MetaDataHelper.GetAttributeValue(reader, "matchText1", string.Empty);
                        string matchText2 = MetaDataHelper.GetAttributeValue(reader, "matchText2", string.Empty);
                        // A configuration object rebuilds its texts from the stored values, since
                        // its named values are not known yet. Other objects take the stored texts
                        // directly and fall back to the values when the texts are empty.
                        if (this.IsConfigurationObject)
                        {
                            // reopening previous configuration
                            // fill the match values (event match values are independent from event type)
                            EventMatchText1 = EventMatchValue1;
                            EventMatchText2 = EventMatchValue2;
                        }
                        else
                        {
                            // comparing configurations (config and distributed traces or the other way round)
                            // fill the comparison values with the corresponding data
                            IsTriggerTagNvt = !(string.IsNullOrEmpty(matchText1) && string.IsNullOrEmpty(matchText2));
                            EventMatchText1 = string.IsNullOrEmpty(matchText1) ? EventMatchValue1 : matchText1;
                            EventMatchText2 = string.IsNullOrEmpty(matchText2) ? EventMatchValue2 : matchText2;
                        }
                        UInt64 matchPattern = MetaDataHelper.GetAttributeValue(reader, "matchPattern", UInt64.MinValue);
                        UInt64 matchPatternMask = MetaDataHelper.GetAttributeValue(reader, "matchPatternMask", UInt64.MinValue);
                        // When the file has no byte count, the current trigger tag type length is
                        // used as the default.
                        uint patternBytes = MetaDataHelper.GetAttributeValue(reader, "matchPatternBytes", TriggerTagTypeLength);
                        EventMatchPattern = new BitPattern64(patternBytes, matchPattern, matchPatternMask);
                        reader.Skip();
                        break;
                    default:
                        MetaDataHelper.SkipUnknownElement(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Trigger tag element contains the name of the tag and the position in memory
        /// </summary>
        /// <param name="xmlReader">
        /// The xml reader.
        /// </param>
        private void ReadXmlTriggerTag(XmlReader xmlReader)
        {
            MetaDataHelper.VerifyPosition(xmlReader, "TriggerTag");

            xmlReader.Read();

            while (MetaDataHelper.ReadToElement(xmlReader))
            {
                switch (xmlReader.LocalName)
                {
                    case "Name":
                        {
                            // trigger tag name
                            string triggerTag = xmlReader.ReadElementContentAsString() ?? string.Empty;
                            // Tag name and address go straight into the fields and bypass the
                            // TriggerTag setter, so no ident lookup is made while reading.
                            UpdateField(ref m_TriggerTag, triggerTag, "TriggerTag");
                            break;
                        }
                    case "AddressInformation":
                        {
                            // trigger tag address
                            string triggerTagAddress = MetaDataHelper.GetAttributeValue(xmlReader, "address", string.Empty);
                            UpdateField(ref m_TriggerTagAddress, triggerTagAddress, "TriggerTagAddress");
                            xmlReader.Skip();
                            break;
                        }
                    default:
                        MetaDataHelper.SkipUnknownElement(xmlReader);
                        break;
                }
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            ExceptionHelper.ThrowIfNull(writer, "writer");

            // trigger mode
            writer.WriteStartElement("Mode");
            writer.WriteAttributeString("value", TriggerMode.ToString());
            writer.WriteEndElement();

            // pre trigger
            writer.WriteStartElement("PreTrigger");
            MetaDataHelper.WriteAttributeString(writer, "value", PreTrigger);
            // save the used trigger unit
            writer.WriteAttributeString("unit", PreTriggerUnit.ToString());
            writer.WriteEndElement();

            // trigger tag
            writer.WriteStartElement("TriggerTag");
            writer.WriteElementString("Name", TriggerTag);
            writer.WriteStartElement("AddressInformation");
            // The backing field is written, not TriggerTagAddress, so a mnemonic address from the
            // ident is never persisted here.
            writer.WriteAttributeString("address", m_TriggerTagAddress);
            writer.WriteEndElement();
            writer.WriteEndElement();

            // event
            writer.WriteStartElement(EventType == EventType.ValueChange ? "EventV2" : "Event");
            writer.WriteAttributeString("type", EventType.ToString());
            writer.WriteAttributeString("matchValue1", EventMatchValue1);
            writer.WriteAttributeString("matchValue2", EventMatchValue2);
            // Match texts are written only for a named value trigger tag in OnTag mode, which
            // matches the 3.1 branch of GetVersion.
            if (IsNvtTriggerTagEnabled())
            {
                writer.WriteAttributeString("matchText1", EventMatchText1);
                writer.WriteAttributeString("matchText2", EventMatchText2);
            }
            writer.WriteAttributeString("matchPattern", EventMatchPattern.Pattern.ToString(CultureInfo.InvariantCulture.NumberFormat));
            writer.WriteAttributeString("matchPatternMask", EventMatchPattern.Mask.ToString(CultureInfo.InvariantCulture.NumberFormat));
            writer.WriteAttributeString("matchPatternBytes", EventMatchPattern.Bytes.ToString(CultureInfo.InvariantCulture.NumberFormat));
            writer.WriteEndElement();
        }
        #endregion

        #region BrowsablePropertyContainer members

        /// <summary>
        /// Determines whether referenced property is enabled by the specified property adapter.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns></returns>
        protected override bool IsEnabled(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            // EventType is enabled only while the trigger tag validates, so no event can be chosen
            // for an unresolved tag.
            if (!this.ReadOnly && propertyAdapter.PropertyName == "EventType")
            {
                return this.CheckEventTypeEnable();
            }

            return base.IsEnabled(propertyAdapter);
        }

        /// <summary>
        /// Determines whether referenced property is read-only. Called by the relevant property adapter.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns></returns>
        protected override bool IsReadOnly(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            // Each match editor is writable only for the parameter kind the current event type
            // uses, so exactly one of value, range or pattern can be edited.
            EventTypeParameter eventTypeParameter = m_EventType.GetEventTypeParameter();
            switch (propertyAdapter.PropertyName)
            {
                case "TriggerMode":
                    return this.ReadOnly;
                case "TriggerTag":
                    return this.ReadOnly;
                case "PreTrigger":
                    return this.ReadOnly;
                case "PreTriggerUnit":
                    return this.ReadOnly;
                case "EventType":
                    return this.ReadOnly || !this.CheckEventTypeEnable();
                case "EventMatchText":
                    return this.ReadOnly || eventTypeParameter != EventTypeParameter.Value;
                case "EventMatchText1":
                    return this.ReadOnly || eventTypeParameter != EventTypeParameter.Range;
                case "EventMatchText2":
                    return this.ReadOnly || eventTypeParameter != EventTypeParameter.Range;
                case "EventMatchPattern":
                    return this.ReadOnly || eventTypeParameter != EventTypeParameter.Pattern;
                default:
                    return base.IsReadOnly(propertyAdapter);
            }
        }

        /// <summary>
        /// Determines whether referenced property should be shown in the property panel.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns></returns>
        protected override bool IsBrowsable(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            bool isTriggerMode = m_TriggerMode == TriggerMode.OnTag;
            bool isNoTriggerMode = m_TriggerMode == TriggerMode.NoTrigger;

            EventTypeParameter eventTypeParameter = m_EventType.GetEventTypeParameter();
            switch (propertyAdapter.PropertyName)
            {
                case "TriggerTag":
                case "TriggerTagLabel":
                case "TriggerTagAddress":
                case "EventType":
                case "EventTypeLabel":
                    return isTriggerMode;
                case "PreTrigger":
                case "PreTriggerLabel":
                case "PreTriggerUnit":
                case "PreTriggerDescription":
                    // Distributed-trace objects also show the pre-trigger in NoTrigger mode; other
                    // objects show it only for OnTag.
                    if (IsTraceCoreObjectDistributedTraceRelated)
                    {
                        return isTriggerMode || isNoTriggerMode;
                    }
                    return isTriggerMode;
                case "EventMatchText":
                    return isTriggerMode && (eventTypeParameter == EventTypeParameter.Value || eventTypeParameter == EventTypeParameter.ValueReadOnly);
                case "EventMatchText1":
                case "EventMatchText2":
                    return isTriggerMode && eventTypeParameter == EventTypeParameter.Range;
                case "EventMatchPattern":
                    return isTriggerMode && eventTypeParameter == EventTypeParameter.Pattern;
                case "TriggerUserControlLabel":
                    return m_TriggerMode != TriggerMode.NoTrigger;
                default:
                    return base.IsBrowsable(propertyAdapter);
            }
        }

        /// <summary>
        /// Retrieves auxiliary services of the specified type for the property that corresponds to the specified <see cref="T:IPropertyAdapter"/>
        /// object.
        /// </summary>
        /// <param name="propertyAdapter">The <see cref="T:IPropertyAdapter"/> that represents the property for which a service should be retrieved.</param>
        /// <param name="serviceType">The type of service requested. The following property adapter service types are supported:
        ///     <see cref="T:IPropertyValidateValue"/>: An interface for value input validation.
        ///     <see cref="T:IAutoCompletionSolutionProvider"/>
        ///     <see cref="T:ISelectedSolutionListener"/>
        ///     <see cref="T:IIntellisenseSupport"/>
        ///     <see cref="T:TypeConverter"/>
        /// </param>
        /// <returns>An <see cref="T:Object"/> that implements the requested service, or null if the service is not available.</returns>
        protected override object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            if (serviceType == typeof(IPropertyValidateValue))
            {
                switch (propertyAdapter.PropertyName)
                {
                    case "TriggerTag":
                        if (!ReadOnly)
                        {
                            return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) =>
                            {
                                string errorDescription;
                                errorInfo.ErrorState = this.ValidateTriggerTag(out errorDescription);
                                errorInfo.ErrorDescription = errorDescription;
                                return true;
                            });
                        }
                        return null;
                    case "EventMatchText":
                        if (!ReadOnly)
                        {
                            return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) =>
                            {
                                string errorDescription;
                                errorInfo.ErrorState = this.ValidateEventMatchValue(inputValue, out errorDescription);
                                errorInfo.ErrorDescription = errorDescription;
                                return true;
                            });
                        }
                        return null;
                    case "EventMatchText1":
                        if (!ReadOnly)
                        {
                            return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) =>
                            {
                                string errorDescription;
                                errorInfo.ErrorState = this.ValidateEventMatchValue1(inputValue, out errorDescription);
                                errorInfo.ErrorDescription = errorDescription;
                                return true;
                            });
                        }
                        return null;
                    case "EventMatchText2":
                        if (!ReadOnly)
                        {
                            return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) =>
                            {
                                string errorDescription;
                                errorInfo.ErrorState = this.ValidateEventMatchValue2(inputValue, out errorDescription);
                                errorInfo.ErrorDescription = errorDescription;
                                return true;
                            });
                        }
                        return null;
                    case "PreTrigger":
                        if (!ReadOnly)
                        {
                            return new SimpleValidator<int>((inputValue, typeContext, cultureInfo, errorInfo) =>
                            {
                                // The range is checked only when a trigger is active. It runs from
                                // 0 to the sample event duration minus 1; for example, a duration
                                // of 1000 allows 0 through 999.
                                if (this.TriggerMode != TriggerMode.NoTrigger)
                                {
                                    string errorDescription;
                                    // The cast to int truncates the duration before 1 is
                                    // subtracted.
                                    errorInfo.ErrorState = m_RangeValidator.ValidateRange(
                                        inputValue,
                                        0,
                                        "PreTriggerValueToSmall",
                                        (int)m_Container.DeviceConfigurationSampleEvent.Duration - 1,
                                        "PreTriggerValueToBig",
                                        out errorDescription);
                                    errorInfo.ErrorDescription = errorDescription;
                                }
                                return true;
                            });
                        }

                        return null;
                }
            }

            if (!ReadOnly && serviceType == typeof(IAutoCompletionSolutionProvider))
            {
                switch (propertyAdapter.PropertyName)
                {
                    case "TriggerTag":
                        return this.m_TriggerTagIntellisenseSupport.SolutionProvider;
                    case "EventMatchText":
                    case "EventMatchText1":
                    case "EventMatchText2":
                        return this.m_NvtAutoCompletionSolutionProvider;
                }
            }

            if (!ReadOnly && serviceType == typeof(ISelectedSolutionListener) && propertyAdapter.PropertyName.Equals("TriggerTag"))
            {
                return this.m_TriggerTagIntellisenseSupport.CreateSelectedSolutionListener();
            }

            if (!ReadOnly && serviceType == typeof(IIntellisenseSupport) && propertyAdapter.PropertyName.Equals("TriggerTag"))
            {
                return this.m_TriggerTagIntellisenseSupport;
            }

            if (serviceType == typeof(TypeConverter))
            {
                switch (propertyAdapter.PropertyName)
                {
                    case "TriggerMode":
                        EnumTypeConverter<TriggerMode> triggerModeConverter = new EnumTypeConverter<TriggerMode>("TriggerModeEnum_", typeof(Resources));
                        if (this.IsTraceCoreObjectDistributedTraceRelated)
                        {
                            // Distributed-trace objects show their own caption for NoTrigger.
                            triggerModeConverter.LanguageStrings[TriggerMode.NoTrigger] = new MultiLanguageString("TriggerModeEnumDt_NoTrigger", typeof(Resources));
                        }

                        return triggerModeConverter;
                    case "PreTrigger":
                        return new SimpleTypeConverter(this.CanConvertFrom, this.CanConvertTo, this.ConvertFrom, this.ConvertTo);
                    case "PreTriggerUnit":
                        EnumTypeConverter<PreTriggerUnit> converter = new EnumTypeConverter<PreTriggerUnit>("PreTriggerUnitEnum_", typeof(Resources));
                        converter.SetStandardValues((System.Collections.ICollection)GetPreTriggerUnits());
                        return converter;
                    case "EventType":
                        EnumTypeConverter<EventType> eventTypeConverter = new EnumTypeConverter<EventType>("EventTypeEnum_", typeof(Resources));
                        eventTypeConverter.SetStandardValues((System.Collections.ICollection)GetEventTypes());
                        return eventTypeConverter;
                }
            }

            return base.GetAdapterService(propertyAdapter, serviceType);
        }

        private ICollection<PreTriggerUnit> GetPreTriggerUnits()
        {
            // A cycle time of zero offers only the None unit, because neither sample nor second
            // units can be converted without it.
            if (m_Container.DeviceConfigurationSampleEvent.SampleEventCycleTime == 0)
            {
                return new PreTriggerUnit[] { PreTriggerUnit.None };
            }

            return new PreTriggerUnit[] { PreTriggerUnit.Sample, PreTriggerUnit.Second };
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Updates the trigger data ident.
        /// </summary>
        private void UpdateTriggerDataIdent(int oldRefId)
        {
            // Compares every cached trigger-tag field with the ident before copying anything, so
            // each flag reflects the state before this update; copying first would make every
            // later comparison report "unchanged".
            bool identChanged = DeviceConfigurationTriggerIdent.IdentRefId != oldRefId;
            bool addressChanged = !(DeviceConfigurationTriggerIdent.CompareAddress(m_TriggerTagAddress));
            bool nameChanged = m_TriggerTag != DeviceConfigurationTriggerIdent.Name;
            bool dtChanged = TriggerTagDataType != DeviceConfigurationTriggerIdent.DataType;
            bool dtNameChanged = m_TriggerTagDataTypeName != DeviceConfigurationTriggerIdent.DataTypeName;
            bool lengthChanged = TriggerTagTypeLength != DeviceConfigurationTriggerIdent.TypeLength;
            if (nameChanged)
            {
                m_TriggerTag = DeviceConfigurationTriggerIdent.Name;
            }

            OnHostedPropertyChanged("TriggerTag");
            if (addressChanged)
            {
                m_TriggerTagAddress = DeviceConfigurationTriggerIdent.Address;
            }

            OnHostedPropertyChanged("TriggerTagAddress");
            if (dtChanged)
            {
                this.TriggerTagDataType = DeviceConfigurationTriggerIdent.DataType;
                OnHostedPropertyChanged("TriggerTagDataType");
                // for old avatars not supported events exist (possibly) too, so we change the event to a supported one
                ICollection<EventType> valuesForDropDown = GetEventTypes();
                if (!valuesForDropDown.Contains(m_EventType))
                {
                    // A data type change can leave the current event type outside the set the new
                    // type offers, so the first offered value is taken instead. The backing field
                    // is written directly, which bypasses the EventType setter and its
                    // object-changed notification.
                    m_EventType = valuesForDropDown.First();
                    OnHostedPropertyChanged("EventType");
                    OnHostedPropertyChanged("EventMatchPattern");
                }
            }

            if (dtNameChanged)
            {
                this.TriggerTagDataTypeName = DeviceConfigurationTriggerIdent.DataTypeName;
            }

            if (lengthChanged)
            {
                this.TriggerTagTypeLength = DeviceConfigurationTriggerIdent.TypeLength;
                // The match pattern byte count follows the tag's type length, so a pattern that
                // was read under an older length is resized together with the length.
                m_EventMatchPattern.Bytes = TriggerTagTypeLength;
                OnHostedPropertyChanged("TriggerTagTypeLength");
            }

            if (dtChanged)
            {
                OnHostedPropertyChanged("EventType");
                OnHostedPropertyChanged("EventMatchPattern");
            }

            // Named value handling depends on the data type name as well as the type class, so all
            // three match texts are refreshed when either one changes.
            if (dtChanged || dtNameChanged) // named value types must also be openly mentioned for trace dt
            {
                OnHostedPropertyChanged("EventMatchText");
                OnHostedPropertyChanged("EventMatchText1");
                OnHostedPropertyChanged("EventMatchText2");
            }

            // The data type name alone does not mark the object as changed; a change to any of the
            // other checked fields does.
            if (identChanged || nameChanged || addressChanged || dtChanged || lengthChanged)
            {
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Updates the enabled status of some properties depending on the selection of a user control.
        /// During this operation several properties are refreshed individually, not all on Hosted Object.
        /// This is an effect of the old architecture of the property panel. If this architecture would 
        /// be new, then the individual control of each property would not be necessary.
        /// </summary>
        private void UpdateTriggerProperties()
        {
            OnHostedPropertyChanged(String.Empty);

            if (m_Container != null)
            {
                m_Container.FirePropertyAdapterUpdate("TreeNodeTraceToCard");
                ((DeviceConfigurationPersistentTraces)m_Container.DeviceConfigurationPersistentTraces).FirePropertyAdapterUpdate(String.Empty);
            }
        }

        /// <summary>
        /// Validates the trigger tag.
        /// </summary>
        /// <param name="errorDescription">The description of an error if it happens.</param>
        /// <returns></returns>
        private ErrorState ValidateTriggerTag(out string errorDescription)
        {
            errorDescription = string.Empty;

            ErrorState viewStatus = ErrorState.OK;
            // Only OnTag mode validates the tag, which requires an ident here. Every other mode
            // reports OK.
            if (TriggerMode == TriggerMode.OnTag)
            {
                MultiLanguageString message;
                viewStatus = DeviceConfigurationTriggerIdent.DetermineErrorDescription(out message);
                errorDescription = message.ToString();
                return viewStatus;
            }

            return viewStatus;
        }

        /// <summary>
        /// Validates the trigger match text value.
        /// </summary>
        /// <param name="inputValue">The input value to validate.</param>
        /// <param name="errorDescription">The description of an error if it happens.</param>
        /// <returns>
        /// Returns an ErrorState if an error occured when validating the input.
        /// </returns>
        private ErrorState ValidateEventMatchValue(string inputValue, out string errorDescription)
        {
            errorDescription = string.Empty;

            // Named value tags are validated against their named values; all other tags use the
            // plain validator for the tag's data type.
            if ((TriggerMode == TriggerMode.OnTag) && TriggerTag != null)
            {
                // for named value types, we provide an extra validator
                IEventValueValidator validator = this.IsTriggerTagNvt ? 
                    new EventNvtValueValidator(m_Services, this.TriggerTagDataType, this.EventType, this.NamedValues) : 
                    new EventValueValidator(m_Services, this.TriggerTagDataType, this.EventType);

                return validator.ValidateEventMatchValue(inputValue, out errorDescription);
            }

            return ErrorState.OK;
        }

        /// <summary>
        /// Validates the match value likely to match.
        /// </summary>
        /// <param name="inputValue">The new value to validate.</param>
        /// <param name="errorDescription">An description of errors.</param>
        /// <returns>The state of the error.</returns>
        private ErrorState ValidateEventMatchValue1(string inputValue, out string errorDescription)
        {
            errorDescription = string.Empty;
            if ((TriggerMode == TriggerMode.OnTag) && TriggerTag != null)
            {
                // for named value types, we provide an extra validator
                IEventValueValidator validator = this.IsTriggerTagNvt ?
                    new EventNvtValueValidator(m_Services, this.TriggerTagDataType, this.EventType, this.NamedValues) :
                    new EventValueValidator(m_Services, this.TriggerTagDataType, this.EventType);

                // The range is validated against the other bound, so both range texts are checked
                // together.
                return validator.ValidateEventMatchValue1(inputValue, this.EventMatchText2, out errorDescription);
            }

            return ErrorState.OK;
        }

        /// <summary>
        /// Validates the match value unlikely to match.
        /// </summary>
        /// <param name="inputValue">The new value to validate.</param>
        /// <param name="errorDescription">An description of errors.</param>
        /// <returns>The state of the error.</returns>
        private ErrorState ValidateEventMatchValue2(string inputValue, out string errorDescription)
        {
            errorDescription = string.Empty;
            if ((TriggerMode == TriggerMode.OnTag) && TriggerTag != null)
            {
                // for named value types, we provide an extra validator
                IEventValueValidator validator = this.IsTriggerTagNvt ?
                    new EventNvtValueValidator(m_Services, this.TriggerTagDataType, this.EventType, this.NamedValues) :
                    new EventValueValidator(m_Services, this.TriggerTagDataType, this.EventType);

                return validator.ValidateEventMatchValue2(inputValue, this.EventMatchText1, out errorDescription);
            }

            return ErrorState.OK;
        }

        /// <summary>
        /// Checks the state of the event type controls before trigger tag change.
        /// </summary>
        /// <returns></returns>
        private bool CheckEventTypeEnable()
        {
            string errorDescription;
            bool isEnabled = ValidateTriggerTag(out errorDescription) == ErrorState.OK;
            return isEnabled;
        }

        /// <summary>
        /// Gets the event types.
        /// </summary>
        private ICollection<EventType> GetEventTypes()
        {
            ICollection<EventType> collection = this.TriggerTagDataType.GetEventTypes();
            if (!m_ReadOnly)
            {
                IDlcManager dlcManager = WorkingContext.DlcManager;
                IReleaseManagementService rm = BusinessLogicHelper.LoadDlc<IReleaseManagementService>(dlcManager, DlcServiceId.ReleaseManagementService);
                try
                {
                    // Projects below compatibility version 13.0.1 cannot use ValueChange, so it is
                    // removed from a copy of the list instead of the shared collection.
                    if (rm.ProjectCompatibilityVersion < new Version(13, 0, 1, 0))
                    {
                        collection = new PEList<EventType>(collection);
                        collection.Remove(EventType.ValueChange);
                    }
                }
                finally
                {
                    // The release management service is unloaded in finally so that it is released
                    // even if the version check throws.
                    dlcManager.Unload(rm);
                }
            }
            else
            {
                // we have a readonly configuration, so we only have the configured event type available
                collection = new EventType[] { this.EventType };
            }
            return collection;
        }

        /// <summary>
        /// Converts the specified value to the specified type.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo" /> that specifies the culture to which to convert.</param>
        /// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type" /> to convert the <paramref name="value" /> parameter to.</param>
        /// <returns>
        /// An <see cref="T:System.Object" /> that represents the converted value.
        /// </returns>
        private object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return m_Container.ConvertTo((Int64)Siemens.Automation.Basics.Globalization.Convert.ToInt64(value), PreTriggerUnit.ToTimeUnit(), m_Container.DeviceConfigurationSampleEvent.Reduction) ;
        }

        /// <summary>
        /// Converts from <see cref="T:System.String" />.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// Converted value.
        /// </returns>
        private object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The container clamps the converted input to 0 through duration minus 1, the same
            // range the PreTrigger validator checks.
            return (int)m_Container.ConvertFrom(
                        value,
                        PreTriggerUnit.ToTimeUnit(),
                        m_Container.DeviceConfigurationSampleEvent.Reduction,
                        0,
                        m_Container.DeviceConfigurationSampleEvent.Duration - 1);
        }

        /// <summary>
        /// Indicates whether the value can be converted to the specified type.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>
        /// True, if it can convert, false otherwise.
        /// </returns>
        private bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// Indicates whether the value can be converted from the specified type.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns>
        /// True, if it can convert, false otherwise.
        /// </returns>
        private bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Formats the NVT value and returns the NVT value text and the NVT formatted text.
        /// </summary>
        /// <param name="nvtInputText">The input text.</param>
        /// <param name="traceTypeCode">The input type code.</param>
        /// <param name="nvtValueText">The nvt value text.</param>
        /// <returns>The formatted NVT.</returns>
        private string FormatNvtValue(string nvtInputText, TraceConfigurationSignalTypeCode traceTypeCode, out string nvtValueText)
        {
            nvtValueText = nvtInputText;

            if (string.IsNullOrEmpty(nvtInputText))
            {
                return nvtInputText;
            }

            string nvtFormattedText = null;
            
            // when there are not only hexadecimal values, then we are looking for the value of an NVT entry
            if (nvtValueText.Any(char.IsLetter))
            {
                this.m_NamedValueFormatterHelper.TryGetNamedValueFromText(
                    nvtInputText, 
                    this.NamedValues, 
                    TraceDisplayFormat.Hexadecimal, 
                    traceTypeCode, 
                    out nvtValueText);
            }

            double nvtValueSample;
            // Parsing succeeds only when the text was numeric or a named value lookup resolved it.
            // Otherwise null is returned, which callers treat as "not a named value".
            if (double.TryParse(nvtValueText, out nvtValueSample))
            {
                // that means we found a match - one way or the other; we are not interested in the actual value text
                // we return a formatted result to store in the trace; we use some presentation format
                nvtFormattedText = this.m_DisplayFormatterFactory.GetNvtDisplayFormatter(
                    TraceDisplayFormat.Hexadecimal,
                    traceTypeCode,
                    this.NamedValues).Format(nvtValueSample);
            }

            return nvtFormattedText;
        }

        /// <summary>
        /// Checks if the input value is an NVT value or not - based on named value defintion for the current data type.
        /// (only if the conditions are fulfilled -> in the configuration, not distributed trace mode)
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="nvtFormattedText">The formatted NVT value, or null if it is no NVT value.</param>
        /// <param name="nvtValue">The value to be used for the event.</param>
        private bool TryGetNamedValue(string inputValue, out string nvtFormattedText, out string nvtValue)
        {
            nvtFormattedText = null;
            nvtValue = inputValue;

            // Named value resolution happens only on configuration objects with a named value
            // trigger tag; in every other case the input passes through as the value.
            if (this.IsConfigurationObject && this.IsTriggerTagNvt)
            {
                TraceConfigurationSignalTypeCode traceTypeCode = TypeCodeHelper.GetSignalTypeCode(this.TriggerTagDataType);
                nvtFormattedText = this.FormatNvtValue(inputValue, traceTypeCode, out nvtValue);
            }

            return !string.IsNullOrEmpty(nvtFormattedText);
        }

        /// <summary>
        /// Handles the NamedValueTypeChanged event of the named value type provider.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ChangeNamedValuesEventArgs"/> instance containing the event data.</param>
        private void OnNamedValueTypeChanged(object sender, ChangeNamedValuesEventArgs e)
        {
            this.NamedValues = this.m_NamedValueTypeProvider.GetNamedValues(this.TriggerTagDataTypeName);
        }

        /// <summary>
        /// Indicates whether the named value autocompletion is enabled.
        /// </summary>
        private bool IsNvtAutoCompleteEnabled()
        {
            return this.IsTriggerTagNvt;
        }

        /// <summary>
        /// Gets the formatted nvt list.
        /// </summary>
        private IEnumerable<string> GetFormattedNvtList()
        {
            return this.FormattedNamedValues;
        }

        /// <summary>
        /// Named value type information should be present if the trigger tag is of a named value type and the trigger mode is on tag.
        /// </summary>
        private bool IsNvtTriggerTagEnabled()
        {
            return this.IsTriggerTagNvt && this.TriggerMode == TriggerMode.OnTag;
        }
        #endregion

    }
}
