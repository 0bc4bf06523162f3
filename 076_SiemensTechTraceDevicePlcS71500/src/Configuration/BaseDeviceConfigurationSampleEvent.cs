/*
 * Holds one trace configuration's sample event: the event block's name and address, its cycle time
 * in nanoseconds, and a reduction factor with a unit. It also shows these as hosted properties
 * with validation, type converters and intellisense. With an ident object, the name and address
 * setters and the IIdentAccess members change that object, and UpdateSampleEventIdentData copies
 * its name and address back into the cached fields. That same method takes the cycle time from the
 * resolved OB's property adapter and subscribes to it for later edits. Without an ident, the
 * setters store the values directly. Every cycle time or reduction change writes the product of
 * the two into the trace configuration's CycleTimeInNs. ReadXml and WriteXml persist the data, and
 * virtual hooks let derived classes add elements, versions and errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Hwcn.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.TechTrace.Device.Plc.Common;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Device.Plc.S71500.IdentHandling;
using Siemens.TechTrace.Device.Plc.S71500.Interfaces.LanguageInterface;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.Browsing;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    #region using directives

    using TimeUnit = Siemens.TechTrace.Editor.Interfaces.Presentation.TimeUnit;

    #endregion

    /// <summary>
    /// Specifies a ident based sample event.
    /// </summary>
    internal class BaseDeviceConfigurationSampleEvent : BrowsablePropertyContainer, IBaseDeviceConfigurationSampleEvent, IIdentAccess, IXmlSerializable, IDisposable
    {
        #region nested types

        /// <summary>
        /// Specifies the various versions which are relevant for the xml schema.
        /// </summary>
        protected const string s_XmlVersion_1_0 = "1.0";
        /// <summary>
        /// GetVersion reports 2.1 when asked for the highest version or whenever ReductionUnit is
        /// not Cycle; otherwise it reports 1.0, unless OnGetVersion returns something higher.
        /// </summary>
        protected const string s_XmlVersion_2_1 = "2.1";

        /// <summary>
        /// Contains access to the various XML attribute names.
        /// </summary>
        private static class XmlAttribute
        {
            public const string Address = "address";
            public const string CycleTime = "cycleTime";
            /// <summary>
            /// Both cycle time attributes are written: cycleTime holds the nanosecond value divided
            /// by s_UsToNs, and cycleTimeInNs holds the full value; ReadXmlSampleEvent prefers
            /// cycleTimeInNs when present.
            /// </summary>
            public const string CycleTimeInNs = "cycleTimeInNs";
            public const string Value = "value";
            public const string Unit = "unit";
        }

        /// <summary>
        /// Contains access to the various XML element names.
        /// </summary>
        private static class XmlNode
        {
            /// <summary>
            /// ReadXml expects to start on Recording; SampleEvent and Reduction are its child
            /// elements, and Name and AddressInformation are children of SampleEvent.
            /// </summary>
            public const string Recording = "Recording";
            public const string SampleEvent = "SampleEvent";
            public const string Name = "Name";
            public const string AddressInformation = "AddressInformation";
            public const string Reduction = "Reduction";
        }
        #endregion

        #region fields

        /// <summary>
        /// Intellisense for the SampleEvent property is created for block searches only.
        /// </summary>
        private const SearchKind SearchKindSampleEvent = SearchKind.Block;
        /// <summary>
        /// Prefix for the resource keys from which the static constructor builds each hosted
        /// property descriptor.
        /// </summary>
        protected const string s_PropertyResourcePrefix = "Property_Configuration";
        /// <summary>
        /// Built once in the static constructor and handed to the base constructor of every
        /// instance, so all instances share the same seven property descriptors.
        /// </summary>
        protected static readonly BrowsablePropertyContainerTypeInfo s_SampleEventBrowsableTypeInfo;
        /// <summary>
        /// Scale between the cycleTime attribute and the stored value: 2500000 ns is written as
        /// 2500, and a stored 2500 read without cycleTimeInNs becomes 2500000.
        /// </summary>
        private const ulong s_UsToNs = 1000;

        /// <summary>
        /// With an ident these two are mirrors refreshed by UpdateSampleEventIdentData; without one
        /// they are the only storage for name and address.
        /// </summary>
        private string m_SampleEvent;
        private string m_SampleEventAddress;
        /// <summary>
        /// Last ident state seen; UpdateSampleEventIdentData compares against it so a state change
        /// alone counts as a modification of the object.
        /// </summary>
        private IdentStates m_IdentState;
        /// <summary>
        /// Cycle time in nanoseconds; 0 means none is known, which limits the offered reduction
        /// units to Cycle and empties ReductionDescription.
        /// </summary>
        private ulong m_SampleEventCycleTime;
        /// <summary>
        /// OB adapter whose PropertyChanged event is subscribed while it is set; always assign
        /// through CycleTimePropertyAdapter so the subscription moves with it.
        /// </summary>
        private IPropertyAdapter m_CycleTimePropertyAdapter;
        /// <summary>
        /// The Reduction validator demands at least 1, and UpdateEditorCycleTime skips values of 0
        /// or below.
        /// </summary>
        private int m_Reduction;
        private ReductionUnit m_ReductionUnit;
        private bool m_ReadOnly;
        private readonly IServiceProvider m_Services;
        /// <summary>
        /// Created only for editable instances; GetAdapterService checks m_ReadOnly before touching
        /// them, so they stay null otherwise.
        /// </summary>
        private readonly IntellisenseSupportCreator m_IntellisenseSupportCreator;
        private readonly IIntellisenseSupport m_SampleEventIntellisenseSupport;
        /// <summary>
        /// Owning container; supplies the class name, time conversions and the trace configuration
        /// services.
        /// </summary>
        private readonly IBaseConfigurationContainer m_ConfigurationContainer;
        #endregion

        #region constructors and destructor

        /// <summary>
        /// Builds the shared type info: the full type name, singular and plural display names from
        /// resources, and one descriptor per hosted property, all added under the name
        /// SampleEventClass.
        /// </summary>
        static BaseDeviceConfigurationSampleEvent()
        {
            Type resourceType = typeof(Resources);
            Type objectType = typeof(Standard.DeviceConfigurationSampleEvent);
            string objectTypeName = objectType.FullName;

            MultiLanguageString objectTypeNameSingular = new MultiLanguageString("TypeName_DeviceConfigurationSampleEvent", resourceType);
            MultiLanguageString objectTypeNamePlural = new MultiLanguageString("TypeName_DeviceConfigurationSampleEventPlural", resourceType);

            // These names are the same strings this class passes to OnHostedPropertyChanged and
            // matches in GetAdapterService.
            HostedPropertyDescriptor[] hostedPropertyDescriptors = new[]
            {
                CreateDescriptor("SampleEventClass"),
                CreateDescriptor("SampleEvent"),
                CreateDescriptor("SampleEventAddress"),
                CreateDescriptor("Reduction"),
                CreateDescriptor("ReductionUnit"),
                CreateDescriptor("ReductionDescription"),
                CreateDescriptor("SampleEventCycleTime"),
            };

            s_SampleEventBrowsableTypeInfo = new BrowsablePropertyContainerTypeInfo(objectTypeName, objectTypeNameSingular, objectTypeNamePlural, null);
            s_SampleEventBrowsableTypeInfo.AddProperties("SampleEventClass", hostedPropertyDescriptors);

            #region local functions

            // Local function capturing resourceType and objectType, so the descriptors differ only
            // by property name.
            HostedPropertyDescriptor CreateDescriptor(string propertyName)
            {
                return MetaDataHelper.CreateDescriptor(resourceType, objectType, s_PropertyResourcePrefix, propertyName);
            }
            #endregion
        }
        /// <summary>
        /// Creates a new sample event configuration.
        /// </summary>
        public BaseDeviceConfigurationSampleEvent(IBaseConfigurationContainer configuration, IServiceProvider services, bool readOnly, bool useIdent, IObservableList<DeviceConfigurationSignal> signals, ICoreObject deviceCoreObject)
            : base(s_SampleEventBrowsableTypeInfo, services.GetService<IWorkingContext>())
        {
            // A null container throws here; the container is used by SampleEventClass, the time
            // conversions and the editor cycle time update.
            Editor.Common.ExceptionHelper.ThrowIfNull(configuration, nameof(configuration));

            // Shared validator instance used by the Reduction range check in GetAdapterService.
            this.RangeValidator = S71500.Helper.RangeValidator.Instance;

            m_ReadOnly = readOnly;
            m_Services = services;
            this.Signals = signals;

            // Starts empty with cycle time 0, so only the Cycle unit is offered and the
            // description is empty until a cycle time arrives from XML or an OB.
            m_SampleEvent = string.Empty;
            m_SampleEventAddress = string.Empty;
            m_ConfigurationContainer = configuration;
            m_SampleEventCycleTime = 0;

            // The intellisense objects are created only when the instance is editable.
            if (!m_ReadOnly)
            {
                m_IntellisenseSupportCreator = new IntellisenseSupportCreator(m_Services.GetService<IWorkingContext>(), deviceCoreObject);
                m_SampleEventIntellisenseSupport = m_IntellisenseSupportCreator.CreateIntellisenseSupport(SearchKindSampleEvent, BaseConfigurationContainer.SupportedOperandSoftwareTypes);
            }

            // With useIdent the ident object is created, editable when not read only. ReloadIdent,
            // AdaptIdent, LoadIdent, AdaptIdentIfRequired and ValidateSampleEvent use it without a
            // null check, so they require this path.
            if (useIdent)
            {
                this.DeviceConfigurationSampleEventIdent = new DeviceConfigurationSampleEventIdent(m_Services, !readOnly, -1);
            }
        }

        /// <summary>
        /// Releases the ident and the cycle time property adapter.
        /// </summary>
        public void Dispose()
        {
            // Only drops the reference to the ident object; nothing here disposes the ident
            // itself.
            this.DeviceConfigurationSampleEventIdent = null;
            // Goes through the setter, which unsubscribes OnCycleTimePropertyChanged from the OB
            // adapter before clearing it.
            this.CycleTimePropertyAdapter = null;
        }

        #endregion

        #region properties and indexers

        /// <summary>
        /// Specifies a value which determines if the configuration can be edited or not.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
            set
            {
                if (m_ReadOnly != value)
                {
                    m_ReadOnly = value;
                    // Raised with an empty property name, as ReadXml also does, rather than for a
                    // single property; IsReadOnly consults this flag for every hosted property.
                    OnHostedPropertyChanged(String.Empty, true, false);
                }
            }
        }

        /// <summary>
        /// Specifies the class of the sample event.
        /// </summary>
        public string SampleEventClass
        {
            get
            {
                // Not stored per sample event; it always reflects the owning container's current
                // name.
                return m_ConfigurationContainer.ConfigurationName;
            }
        }

        /// <summary>
        /// Specifies the sample event.
        /// </summary>
        public string SampleEvent
        {
            get
            {
                return m_SampleEvent;
            }
            set
            {
                // With an ident, the new value is compared against the ident's name, not
                // m_SampleEvent. The callback renames the ident, and UpdateSampleEventIdentData
                // then refreshes m_SampleEvent, the address, the cycle time and the notifications.
                if (this.DeviceConfigurationSampleEventIdent != null)
                {
                    this.UpdateField(this.DeviceConfigurationSampleEventIdent.Name, value, () =>
                    {
                        // The reference id is captured before renaming so
                        // UpdateSampleEventIdentData can tell whether the new name points to a
                        // different object.
                        int oldRefId = this.DeviceConfigurationSampleEventIdent.IdentRefId;
                        this.DeviceConfigurationSampleEventIdent.Name = value;
                        this.UpdateSampleEventIdentData(oldRefId);
                    });
                }
                else if (UpdateField(ref m_SampleEvent, value))
                {
                    this.UpdateSampleEventRelatedProperties();
                    this.OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Specifies the cycle time of the sample event in ns.
        /// </summary>
        public ulong SampleEventCycleTime
        {
            get
            {
                return m_SampleEventCycleTime;
            }
            // Private because the value comes only from XML or an OB cycle time adapter. Every
            // assignment calls UpdateEditorCycleTime, which writes the trace configuration only
            // when the product differs.
            private set
            {
                m_SampleEventCycleTime = value;
                this.UpdateEditorCycleTime();
            }
        }

        /// <summary>
        /// Specifies the sample event as address, e.g. "OB36" or "OB{InstanceOf:=_DateTimeOB}".
        /// </summary>
        public string SampleEventAddress
        {
            get
            {
                return m_SampleEventAddress;
            }
            set
            {
                // Same pattern as SampleEvent: with an ident the address change goes to the ident,
                // and the cached address follows as decided in UpdateSampleEventIdentData.
                if (this.DeviceConfigurationSampleEventIdent != null)
                {
                    this.UpdateField(this.DeviceConfigurationSampleEventIdent.Address, value, () =>
                    {
                        int oldRefId = this.DeviceConfigurationSampleEventIdent.IdentRefId;
                        this.DeviceConfigurationSampleEventIdent.Address = value;
                        this.UpdateSampleEventIdentData(oldRefId);
                    });
                }
                else if (UpdateField(ref m_SampleEventAddress, value))
                {
                    // The reduction properties depend on the event address, so they are re-raised.
                    // UpdateSampleEventRelatedProperties may then force the unit back to Cycle
                    // when no cycle time is known.
                    OnHostedPropertyChanged("Reduction", true, false);
                    OnHostedPropertyChanged("ReductionUnit", true, false);
                    OnHostedPropertyChanged("ReductionDescription", true, false);
                    this.UpdateSampleEventRelatedProperties();
                    this.OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Specifies the reduction.
        /// </summary>
        public int Reduction
        {
            get
            {
                return m_Reduction;
            }
            set
            {
                if (UpdateField(ref m_Reduction, value))
                {
                    // UpdateConfigurationProperties raises the derived cycle time and description.
                    // UpdateEditorCycleTime then writes, for example, 1000000 ns × 4 = 4000000 ns
                    // into the trace configuration.
                    this.UpdateConfigurationProperties();
                    this.UpdateEditorCycleTime();
                }
            }
        }

        /// <summary>
        /// Specifies the unit of the reduction.
        /// </summary>
        public ReductionUnit ReductionUnit
        {
            get
            {
                return m_ReductionUnit;
            }
            set
            {
                if (UpdateField(ref m_ReductionUnit, value))
                {
                    // Reduction is re-raised as well because its type converter formats the value
                    // using the current unit.
                    OnHostedPropertyChanged("Reduction", true, false);
                    OnHostedPropertyChanged("ReductionDescription", true, false);
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Specifies the description of the current reduction settings.
        /// </summary>
        public string ReductionDescription
        {
            get
            {
                string reductionDescription = string.Empty;

                // Without a cycle time the description is empty for either unit.
                if (this.SampleEventCycleTime > 0)
                {
                    switch (m_ReductionUnit)
                    {
                        // In Cycle mode the text is the duration of one reduced sample from the
                        // container, shown in seconds with invariant culture and one to seven
                        // decimals: 2 seconds prints as 2.0 and 0.0125 as 0.0125.
                        case ReductionUnit.Cycle:
                            TimeSpan duration = this.CalculateDurationTime(1);
                            reductionDescription = string.Format(CultureInfo.InvariantCulture, "{0:0.0######} {1}", duration.TotalSeconds, Resources.ReductionDescription_Duration);
                            break;
                        // In Second mode the resource text is formatted with the Reduction value
                        // itself; any other unit leaves the text empty.
                        case ReductionUnit.Second:
                            reductionDescription = string.Format(Resources.ReductionDescription_Cycles, Reduction);
                            break;
                    }
                }

                return reductionDescription;
            }
        }

        /// <summary>
        /// Specifies the "DeviceConfigurationSampleEventIdent".
        /// </summary>
        public DeviceConfigurationSampleEventIdent DeviceConfigurationSampleEventIdent
        {
            // Null when built without useIdent or after Dispose; the name and address setters,
            // GetIdent, ClearIdent and the UID and IdentRefId members branch on it.
            get;
            set;
        }

        /// <summary>
        /// The setter moves the PropertyChanged subscription from the old adapter to the new one,
        /// so at most one OB adapter is observed and assigning null detaches this object.
        /// </summary>
        private IPropertyAdapter CycleTimePropertyAdapter
        {
            get
            {
                return m_CycleTimePropertyAdapter;
            }
            set
            {
                if (m_CycleTimePropertyAdapter != null)
                {
                    m_CycleTimePropertyAdapter.PropertyChanged -= this.OnCycleTimePropertyChanged;
                }

                m_CycleTimePropertyAdapter = value;

                if (m_CycleTimePropertyAdapter != null)
                {
                    m_CycleTimePropertyAdapter.PropertyChanged += this.OnCycleTimePropertyChanged;
                }
            }
        }

        /// <summary>
        /// Specifies the signals of the configuration.
        /// </summary>
        protected IObservableList<DeviceConfigurationSignal> Signals
        {
            // Owner-supplied list; this object subscribes to the list and its signals only between
            // OnFirstEventRegistration and OnLastEventUnregistration.
            get;
        }

        /// <summary>
        /// Specifies the validator used for range checks.
        /// </summary>
        protected IRangeValidator RangeValidator
        {
            get;
        }

        private bool IsIdentValid
        {
            get
            {
                // Requires a non-null ident object; false when it holds no resolved ident or the
                // ident reports itself invalid.
                return (this.DeviceConfigurationSampleEventIdent.Ident != null) && this.DeviceConfigurationSampleEventIdent.Ident.IsValid();
            }
        }

        private bool IsIdentDepository
        {
            get
            {
                // True only when the resolved ident belongs to a depository manager;
                // GetObFromIdent rejects such idents as a source for the cycle time.
                return this.DeviceConfigurationSampleEventIdent.Ident?.IdentManager is IIdentDepository;
            }
        }

        #endregion

        #region interface methods

        IXmlSerializable IIdentAccess.IdentXmlSerializable
        {
            // Exposes the ident object for separate XML handling; null when this instance has no
            // ident.
            get { return this.DeviceConfigurationSampleEventIdent; }
        }

        int IIdentAccess.UID
        {
            // 0 stands for no ident in the UID and IdentRefId getters, and the UID setter does
            // nothing without one.
            get { return this.DeviceConfigurationSampleEventIdent?.UID ?? 0; }
            set
            {
                if (this.DeviceConfigurationSampleEventIdent != null)
                {
                    this.DeviceConfigurationSampleEventIdent.UID = value;
                }
            }
        }

        int IIdentAccess.IdentRefId
        {
            get { return this.DeviceConfigurationSampleEventIdent?.IdentRefId ?? 0; }
        }

        IIdent IIdentAccess.Ident
        {
            get { return this.DeviceConfigurationSampleEventIdent?.Ident; }
        }

        /// <summary>
        /// Returns the Schema of this object as XmlSchema or null.
        /// </summary>
        /// <returns>Always null</returns>
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="reader">The XmlReader stream from which the object is deserialized.</param>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // A null reader throws before any position check.
            Editor.Common.ExceptionHelper.ThrowIfNull(reader, nameof(reader));

            // The reader must stand on Recording. Read steps into its content, and the loop runs
            // while ReadToElement finds another element.
            MetaDataHelper.VerifyPosition(reader, XmlNode.Recording);
            reader.Read();

            while (MetaDataHelper.ReadToElement(reader))
            {
                // Derived classes get each child first through OnReadXml; only elements they do
                // not consume reach the switch.
                if (!OnReadXml(reader))
                    switch (reader.LocalName)
                    {
                        case XmlNode.SampleEvent:
                            // ReadXmlSampleEvent parses SampleEvent in its own subtree and writes
                            // the fields directly instead of using the public setters.
                            MetaDataHelper.ReadSubtree(reader, this.ReadXmlSampleEvent);
                            break;
                        case XmlNode.Reduction:
                            // Missing attributes give reduction 1 and unit Cycle. Going through
                            // the setters raises notifications and recomputes the editor cycle
                            // time with whatever cycle time has been read so far.
                            this.Reduction = MetaDataHelper.GetAttributeValue(reader, XmlAttribute.Value, 1);
                            this.ReductionUnit = MetaDataHelper.GetAttributeValue(reader, XmlAttribute.Unit, ReductionUnit.Cycle);
                            // Skip moves past the Reduction element so the loop continues with the
                            // next sibling.
                            reader.Skip();
                            break;
                        default:
                            // Unknown children are skipped instead of failing the load.
                            MetaDataHelper.SkipUnknownElement(reader);
                            break;
                    }
            }

            // Runs after all children are read and before the final notifications.
            AfterReadXml();

            // One blanket notification, needed because ReadXmlSampleEvent bypassed the setters and
            // raised nothing itself.
            this.OnHostedPropertyChanged(string.Empty, true, false);
            this.OnObjectChanged();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The XmlWriter stream to which the object is serialized.</param>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            Editor.Common.ExceptionHelper.ThrowIfNull(writer, nameof(writer));

            // As IXmlSerializable expects, the enclosing element is not written here; ReadXml
            // expects that element to be Recording.
            writer.WriteStartElement(XmlNode.SampleEvent);
            writer.WriteElementString(XmlNode.Name, this.SampleEvent);
            writer.WriteStartElement(XmlNode.AddressInformation);
            writer.WriteAttributeString(XmlAttribute.Address, this.SampleEventAddress);
            // The cycleTime value is truncated, for example 1500500 ns becomes 1500, while
            // cycleTimeInNs keeps the exact value that reading prefers.
            MetaDataHelper.WriteAttributeString(writer, XmlAttribute.CycleTime, this.SampleEventCycleTime / s_UsToNs);
            MetaDataHelper.WriteAttributeString(writer, XmlAttribute.CycleTimeInNs, this.SampleEventCycleTime);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement(XmlNode.Reduction);
            MetaDataHelper.WriteAttributeString(writer, XmlAttribute.Value, this.Reduction);
            // The unit is written as its enum member name.
            writer.WriteAttributeString(XmlAttribute.Unit, this.ReductionUnit.ToString());
            writer.WriteEndElement();

            // Derived content is appended after the Reduction element.
            OnWriteXml(writer);
        }

        /// <summary>
        /// Resolves the ident from a name and address, then syncs the cached fields and
        /// notifications; returns null when this instance has no ident object.
        /// </summary>
        IIdent IIdentAccess.GetIdent(string name, string address)
        {
            IIdent ident = null;

            if (this.DeviceConfigurationSampleEventIdent != null)
            {
                int oldRefId = this.DeviceConfigurationSampleEventIdent.IdentRefId;
                ident = this.DeviceConfigurationSampleEventIdent.GetIdent(name, address);
                this.UpdateSampleEventIdentData(oldRefId);
            }
            
            return ident;
        }

        void IIdentAccess.ClearIdent()
        {
            // Only clears the ident; UpdateSampleEventIdentData is not run, so the cached name,
            // address and cycle time stay as they were.
            this.DeviceConfigurationSampleEventIdent?.ClearIdent();
        }

        void IIdentAccess.ReloadIdent(IIdentResolver identResolver)
        {
            // The ident object is dereferenced directly here and in the next three members. Each
            // records the reference id first so UpdateSampleEventIdentData can detect that the
            // ident now points elsewhere.
            Debug.Assert(identResolver != null);

            int oldRefId = this.DeviceConfigurationSampleEventIdent.IdentRefId;
            this.DeviceConfigurationSampleEventIdent.ReloadIdent(identResolver);
            this.UpdateSampleEventIdentData(oldRefId);
        }

        void IIdentAccess.AdaptIdent(int oldRefId, int newRefId)
        {
            // Here the caller supplies the old reference id instead of it being read from the
            // ident.
            this.DeviceConfigurationSampleEventIdent.AdaptIdent(newRefId);
            this.UpdateSampleEventIdentData(oldRefId);
        }

        void IIdentAccess.LoadIdent(int uid, int newRefId)
        {
            int oldRefId = this.DeviceConfigurationSampleEventIdent.IdentRefId;
            this.DeviceConfigurationSampleEventIdent.LoadIdent(uid, newRefId);
            this.UpdateSampleEventIdentData(oldRefId);
        }

        void IIdentAccess.AdaptIdentIfRequired(IIdent ident, int changedIdentXRefLocationUid)
        {
            int oldRefId = this.DeviceConfigurationSampleEventIdent.IdentRefId;
            this.DeviceConfigurationSampleEventIdent.AdaptIdentIfRequired(ident, changedIdentXRefLocationUid);
            this.UpdateSampleEventIdentData(oldRefId);
        }

        ErrorState IIdentAccess.DetermineErrorDescription(ref ICollection<MultiLanguageString> errorStrings)
        {
            // errorStrings is passed by ref but only appended to; a null collection throws.
            Editor.Common.ExceptionHelper.ThrowIfNull(errorStrings, nameof(errorStrings));

            ErrorState errorState = ErrorState.None;
            MultiLanguageString errorDescription;

            // Errors already attached to the SampleEvent and Reduction adapters are collected, and
            // the greater ErrorState value is kept. For example, None followed by a greater state
            // ends with that greater state.
            ErrorState sampleEventErrorState = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "SampleEvent", out errorDescription);

            if (sampleEventErrorState != ErrorState.None)
            {
                errorState = sampleEventErrorState > errorState ? sampleEventErrorState : errorState;
                errorStrings.Add(errorDescription);
            }

            ErrorState reductionErrorState = BusinessLogicHelper.GetPropertyAdapterErrorState(this, "Reduction", out errorDescription);

            if (reductionErrorState != ErrorState.None)
            {
                errorState = reductionErrorState > errorState ? reductionErrorState : errorState;
                errorStrings.Add(errorDescription);
            }

            // delegate specific error description
            errorState = OnDetermineErrorDescription(errorState, ref errorStrings);
            return errorState;
        }

        #endregion

        #region other methods and event handlers

        /// <summary>
        /// Provides versioning for the configuration.
        /// </summary>
        /// <param name="getHighestVersion">If it is true, only the highest node is returned otherwise the default setting will be returned.</param>
        /// <returns>The Node version.</returns>
        public Version GetVersion(bool getHighestVersion)
        {
            // With the default request and a Second unit the result is still 2.1, and a derived
            // version higher than that wins in the final comparison.
            Version version = getHighestVersion ? new Version(s_XmlVersion_2_1) : new Version(s_XmlVersion_1_0);
            Version currentNodeVersion = OnGetVersion(getHighestVersion);

            if (this.ReductionUnit != ReductionUnit.Cycle)
            {
                version = new Version(s_XmlVersion_2_1);
            }

            version = currentNodeVersion > version ? currentNodeVersion : version;
            return version;
        }

        /// <summary>
        /// Returns true, when the ob has got a different cycle time, otherwise false.
        /// </summary>
        /// <returns>True, if the OB has got a different cycle time, otherwise false.</returns>
        public bool HasDirtyCycleTime()
        {
            // Compares the cached cycle time with the OB's current value without changing
            // anything. No usable OB means not dirty, and a missing adapter or value counts as 0.
            IOBBlock ob = this.GetObFromIdent();

            if (ob != null)
            {
                IPropertyAdapter cycleTimePropertyAdapter = this.GetCycleTimePropertyAdapterFromOb(ob);
                return this.SampleEventCycleTime != GetOBCycleTime(cycleTimePropertyAdapter);
            }

            return false;
        }

        /// <summary>
        /// Updates the cycle time if there the cached one is dirty.
        /// </summary>
        public bool UpdateCycleTime()
        {
            // Re-attaches to the OB's adapter and copies its value; returns true only when the
            // cached cycle time actually changed.
            IOBBlock ob = this.GetObFromIdent();
            return ob != null && this.UpdatePropertyAdapter(ob);
        }

        public ulong GetEditorCycleTime()
        {
            // Editor cycle time is cycle time times reduction: 500000 ns with reduction 3 gives
            // 1500000 ns.
            return SampleEventCycleTime * (uint)Reduction;
        }

        public TimeSpan CalculateDurationTime(long duration)
        {
            // Passes this object's cycle time and reduction to the container; ReductionDescription
            // calls it with a duration of 1.
            return m_ConfigurationContainer.CalculateDurationTime(this.SampleEventCycleTime, duration, Reduction);
        }

        public long CalculateDurationTimeFromTimeSpan(TimeSpan timeSpan, ulong cycleTime, long reduction)
        {
            // Unlike CalculateDurationTime, this uses the given cycle time and reduction, not this
            // object's values.
            return m_ConfigurationContainer.CalculateDurationTimeFromTimeSpan(timeSpan, cycleTime, reduction);
        }

        /// <summary>
        /// Validates the sample event of this device and provides an error description if any error occurred.
        /// </summary>
        /// <param name="errorDescription">The error description of an error that has occurred.</param>
        /// <returns>The ErrorState indicates the severity of any occurred error.</returns>
        public ErrorState ValidateSampleEvent(out string errorDescription)
        {
            MultiLanguageString errorDescriptionMls;
            // Needs the ident object; the state and text come entirely from it, and the
            // multilanguage text is flattened with ToString.
            ErrorState validateSampleEventErrorState = this.DeviceConfigurationSampleEventIdent.DetermineErrorDescription(out errorDescriptionMls);

            errorDescription = errorDescriptionMls.ToString();
            return validateSampleEventErrorState;
        }
        
        /// <summary>
        /// Helper method to provide versioning for the configuration.
        /// </summary>
        /// <param name="getHighestVersion">If it is true, only the highest node is returned otherwise the default setting will be returned.</param>
        /// <returns>The Node version.</returns>
        protected virtual Version OnGetVersion(bool getHighestVersion)
        {
            // Default for derived classes that add no newer XML content.
            return new Version(s_XmlVersion_1_0);
        }

        /// <summary>
        /// Delegate specific serialization.
        /// </summary>
        /// <param name="reader">The XmlReader stream from which the object is deserialized.</param>
        /// <returns>True, when the element was read, otherwise false.</returns>
        protected virtual bool OnReadXml(XmlReader reader)
        {
            // An override returns true only after it has consumed the element; otherwise ReadXml's
            // switch handles it.
            return false;
        }

        /// <summary>
        /// Called after the xml was loaded.
        /// </summary>
        protected virtual void AfterReadXml()
        {
        }

        /// <summary>
        /// Delegate specific serialization.
        /// </summary>
        /// <param name="writer">The XmlWriter stream to which the object is serialized.</param>
        protected virtual void OnWriteXml(XmlWriter writer)
        {
        }

        /// <summary>
        /// Determines if there is an error defined, depending on the specified validation result and returns an error string.
        /// </summary>
        /// <param name="errorState">The error state flag indicating the severity of any possible occurred error.</param>
        /// <param name="errorStrings">The error string representing the error and providing a description for a better understanding of the error.</param>
        /// <returns>The error state contains the severity.</returns>
        protected virtual ErrorState OnDetermineErrorDescription(ErrorState errorState, ref ICollection<MultiLanguageString> errorStrings)
        {
            // The default passes the combined state from the base checks through unchanged.
            return errorState;
        }

        /// <summary>
        /// Called after the sample event was updated.
        /// </summary>
        protected virtual void OnSampleEventUpdated()
        {
        }

        /// <summary>
        /// Called after the cycle time of the sample event was updated.
        /// </summary>
        protected virtual void OnSampleEventCycleTimeUpdated()
        {
        }

        /// <summary>
        /// Called when the configuration properties are updated.
        /// </summary>
        protected virtual void OnUpdateConfigurationProperties()
        {
        }

        /// <summary>
        /// Determines if a property is read only.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns>True, if the property is read only, otherwise false.</returns>
        protected override bool IsReadOnly(IPropertyAdapter propertyAdapter)
        {
            Editor.Common.ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

            // The instance flag locks every hosted property regardless of what the base class
            // decides.
            return (this.ReadOnly || base.IsReadOnly(propertyAdapter));
        }

        /// <summary>
        /// Gets a service out of the services manager.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <param name="serviceType">the service type to get.</param>
        /// <returns>The service object.</returns>
        protected override object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
        {
            Editor.Common.ExceptionHelper.ThrowIfNull(propertyAdapter, nameof(propertyAdapter));

            // Services are chosen by property name; anything not handled here falls through to the
            // base class.
            switch (propertyAdapter.PropertyName)
            {
                case "SampleEvent":
                    // The validator ignores the typed input and asks the ident via
                    // ValidateSampleEvent, always returning true with the state in errorInfo;
                    // read-only instances get no validator.
                    if (serviceType == typeof(IPropertyValidateValue))
                    {
                        if (m_ReadOnly)
                        {
                            return null;
                        }

                        return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) =>
                        {
                            string errorDescription;
                            errorInfo.ErrorState = this.ValidateSampleEvent(out errorDescription);
                            errorInfo.ErrorDescription = errorDescription;
                            return true;
                        });
                    }
                    else if (m_ReadOnly)
                    {
                        // Read-only instances get no intellisense services and fall back to the
                        // base class.
                        break;
                    }
                    else if (serviceType == typeof(IAutoCompletionSolutionProvider))
                    {
                        return m_SampleEventIntellisenseSupport.SolutionProvider;
                    }
                    else if (serviceType == typeof(ISelectedSolutionListener))
                    {
                        return m_SampleEventIntellisenseSupport.CreateSelectedSolutionListener();
                    }
                    else if (serviceType == typeof(IIntellisenseSupport))
                    {
                        return m_SampleEventIntellisenseSupport;
                    }
                    break;

                case "Reduction":
                    if (serviceType == typeof(IPropertyValidateValue))
                    {
                        return new SimpleValidator<int>((inputValue, typeContext, cultureInfo, errorInfo) =>
                        {
                            string strErrorDescription;
                            // Reduction must lie between 1 and int.MaxValue; ReductionValueToSmall
                            // is passed for the lower bound and an empty string for the upper.
                            errorInfo.ErrorState = RangeValidator.ValidateRange((int)inputValue, 1, "ReductionValueToSmall", int.MaxValue, string.Empty, out strErrorDescription);
                            errorInfo.ErrorDescription = strErrorDescription;
                            return true;
                        });
                    }
                    else if (serviceType == typeof(TypeConverter))
                    {
                        // Converts between display text and the int value through the container,
                        // using the current unit as time unit, reduction 1 and bounds 1 to
                        // int.MaxValue.
                        return new SimpleTypeConverter(
                            (context, sourceType) => sourceType == typeof(string),
                            (context, destinationType) => destinationType == typeof(string),
                            (context, culture, value) => (int)ConvertFrom(value, this.ReductionUnit.ToTimeUnit(), 1, 1, int.MaxValue),
                            (context, culture, value, destinationType) => ConvertTo(Convert.ToInt64(value), this.ReductionUnit.ToTimeUnit(), 1));
                    }
                    break;

                case "ReductionUnit":
                    if (serviceType == typeof(TypeConverter))
                    {
                        // Offered values depend on the cycle time: with 0 only Cycle is listed,
                        // otherwise Cycle and Second.
                        EnumTypeConverter<ReductionUnit> enumTypeConverter = new EnumTypeConverter<ReductionUnit>("ReductionUnitEnum_", typeof(Resources));
                        enumTypeConverter.SetStandardValues((System.Collections.ICollection)GetReductionUnits());

                        return enumTypeConverter;
                    }
                    break;
            }

            return base.GetAdapterService(propertyAdapter, serviceType);
        }

        protected override void OnFirstEventRegistration()
        {
            base.OnFirstEventRegistration();
            // Handlers go onto the list and onto each signal already in it only when the first
            // listener registers, so an unobserved object keeps no handlers on the signals.
            this.Signals.CollectionChanged += this.OnContainedSignalsChanged;
            HandleSignalsChanged(this.Signals, delegate (DeviceConfigurationSignal signal)
            {
                signal.Signal.PropertyChanged += this.SignalOnPropertyChanged;
            });
        }

        protected override void OnLastEventUnregistration()
        {
            // Undoes both subscriptions from OnFirstEventRegistration before the base
            // unregistration runs.
            this.Signals.CollectionChanged -= this.OnContainedSignalsChanged;
            HandleSignalsChanged(this.Signals, delegate (DeviceConfigurationSignal signal)
            {
                signal.Signal.PropertyChanged -= this.SignalOnPropertyChanged;
            });
            base.OnLastEventUnregistration();
        }
        /// <summary>
        /// Gets a service out of the services manager.
        /// </summary>
        /// <param name="serviceType">the service type to get.</param>
        /// <returns>The service object.</returns>
        protected override object GetService(Type serviceType)
        {
            // ICoreObject is answered with the trace's core object from the container, or null
            // when the container offers no read-only trace configuration.
            if (serviceType == typeof(ICoreObject))
            {
                ITraceConfigurationReadOnly configurationObject = m_ConfigurationContainer.GetService<ITraceConfigurationReadOnly>();

                if (configurationObject == null)
                {
                    return null;
                }
                return configurationObject.TraceCoreObject;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Delegate convert from value to given unit.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="timeUnit">TimeUnit.</param>
        /// <param name="reduction">Reduction.</param>
        /// <returns>Calculated value.</returns>
        protected object ConvertTo(long value, TimeUnit timeUnit, long reduction)
        {
            // Pure forwarding to the container; used by the Reduction type converter for display
            // text.
            return m_ConfigurationContainer.ConvertTo(value, timeUnit, reduction);
        }

        /// <summary>
        /// Delegate convert value from unit.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="timeUnit">TimeUnit.</param>
        /// <param name="reduction">Reduction.</param>
        /// <param name="lowerBound">Lower bound.</param>
        /// <param name="upperBound">Upper bound.</param>
        /// <returns>Calculated value.</returns>
        protected long ConvertFrom(object value, TimeUnit timeUnit, long reduction, uint lowerBound, uint upperBound)
        {
            // Value, unit, reduction and bounds are passed to the container unchanged.
            return m_ConfigurationContainer.ConvertFrom(value, timeUnit, reduction, lowerBound, upperBound);
        }

        private void UpdateConfigurationProperties()
        {
            // The hook runs first so derived state is current before the SampleEventCycleTime and
            // ReductionDescription notifications. This method is called on reduction changes,
            // signal list changes and signal bit size changes.
            this.OnUpdateConfigurationProperties();
            OnHostedPropertyChanged("SampleEventCycleTime", true, false);
            OnHostedPropertyChanged("ReductionDescription", true, false);
            OnObjectChanged();
        }

        private void UpdateSampleEventRelatedProperties()
        {
            // Without a cycle time, GetReductionUnits offers only Cycle, so the unit is forced
            // back to it through the setter, which raises its own notifications.
            if (this.SampleEventCycleTime == 0)
            {
                this.ReductionUnit = ReductionUnit.Cycle;
            }

            OnHostedPropertyChanged("Reduction", true, false);
            OnHostedPropertyChanged("ReductionUnit", true, false);
            OnHostedPropertyChanged("ReductionDescription", true, false);
            this.OnSampleEventUpdated();
        }

        private void ReadXmlSampleEvent(XmlReader xmlReader)
        {
            // Fields are written directly, bypassing the setters' ident handling; ReadXml raises
            // the notifications afterwards.
            MetaDataHelper.VerifyPosition(xmlReader, XmlNode.SampleEvent);
            xmlReader.Read();

            while (MetaDataHelper.ReadToElement(xmlReader))
            {
                switch (xmlReader.LocalName)
                {
                    case XmlNode.Name:
                        // The element text becomes the cached name; the null coalescing keeps the
                        // field non-null.
                        m_SampleEvent = xmlReader.ReadElementContentAsString() ?? string.Empty;
                        break;
                    case XmlNode.AddressInformation:
                        m_SampleEventAddress = MetaDataHelper.GetAttributeValue(xmlReader, XmlAttribute.Address, string.Empty);
                        // ulong.MaxValue marks a missing cycleTimeInNs attribute. Then the
                        // cycleTime attribute is scaled, so 2000 becomes 2000000 ns, and a file
                        // with neither attribute gives 0.
                        ulong sampleEventCycleTime = MetaDataHelper.GetAttributeValue(xmlReader, XmlAttribute.CycleTimeInNs, ulong.MaxValue);

                        if (sampleEventCycleTime == ulong.MaxValue)
                        {
                            sampleEventCycleTime = MetaDataHelper.GetAttributeValue(xmlReader, XmlAttribute.CycleTime, (ulong)0) * s_UsToNs;
                        }

                        // Through the private setter, so the editor cycle time is pushed here with
                        // whatever reduction is set at this moment.
                        this.SampleEventCycleTime = sampleEventCycleTime;

                        // If the ident already resolves to a usable OB, its adapter is attached so
                        // later OB edits flow in; the value from XML stays until then.
                        IOBBlock ob = GetObFromIdent();

                        if (ob != null)
                        {
                            this.SetCycleTimePropertyAdapter(ob);
                        }

                        xmlReader.Skip();
                        break;
                    default:
                        MetaDataHelper.SkipUnknownElement(xmlReader);
                        break;
                }
            }
        }

        private ICollection<ReductionUnit> GetReductionUnits()
        {
            if (SampleEventCycleTime != 0)
            {
                return new ReductionUnit[] { ReductionUnit.Cycle, ReductionUnit.Second };
            }
            else
            {
                return new ReductionUnit[] { ReductionUnit.Cycle };
            }
        }

        private void OnCycleTimePropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // sender is the adapter that raised the event; only a real change of the cached cycle
            // time marks the object as changed.
            if (UpdateCycleTime(sender as IPropertyAdapter))
            {
                this.OnObjectChanged();
            }
        }

        private bool UpdateCycleTime(IPropertyAdapter adapter)
        {
            // A null adapter or value reads as 0, so detaching resets the cycle time to 0 and
            // reports a change if one was set.
            ulong cycleTime = GetOBCycleTime(adapter);

            if (this.SampleEventCycleTime != cycleTime)
            {
                this.SampleEventCycleTime = cycleTime;
                OnHostedPropertyChanged("SampleEventCycleTime", true, false);
                OnHostedPropertyChanged("Reduction", true, false);
                OnHostedPropertyChanged("ReductionDescription", true, false);
                // The hook runs after the notifications, so derived classes see the new cycle
                // time.
                this.OnSampleEventCycleTimeUpdated();
                return true;
            }

            return false;
        }

        private static ulong GetOBCycleTime(IPropertyAdapter adapter)
        {
            if ((adapter == null) || (adapter.PropertyValue == null))
            {
                return 0;
            }

            // Convert.ToUInt64 accepts any convertible numeric property value; negative numbers
            // raise OverflowException and non-numeric strings FormatException.
            return Convert.ToUInt64(adapter.PropertyValue);
        }

        private void UpdateSampleEventIdentData(int oldRefId)
        {
            // Requires the ident object and expects it to be resolved unless its name is blank.
            Debug.Assert(IsIdentValid || string.IsNullOrWhiteSpace(this.DeviceConfigurationSampleEventIdent.Name));

            // All change flags are computed before the cache is overwritten, since they compare
            // against the old cached values.
            bool identRefChanged = this.DeviceConfigurationSampleEventIdent.IdentRefId != oldRefId;
            bool nameChanged = this.DeviceConfigurationSampleEventIdent.Name != m_SampleEvent;
            bool addressChanged = this.DeviceConfigurationSampleEventIdent.Address != m_SampleEventAddress;
            bool cycleTimePropertyChanged = false;
            // A missing ident state is compared as the enum's default value.
            bool identStateChanged = m_IdentState != (this.DeviceConfigurationSampleEventIdent?.Ident?.IdentState).GetValueOrDefault();

            if ((!IsIdentValid) || nameChanged)
            {
                // After this, m_SampleEvent always equals the ident's name, because when the ident
                // is resolved and unchanged the two already match.
                m_SampleEvent = this.DeviceConfigurationSampleEventIdent.Name;
            }

            OnHostedPropertyChanged("SampleEvent", true, false);

            // A resolved depository ident never overwrites the cached address; in every other case
            // the address follows the ident.
            if ((!IsIdentValid) || (addressChanged && (!IsIdentDepository)))
            {
                m_SampleEventAddress = this.DeviceConfigurationSampleEventIdent.Address;
            }

            OnHostedPropertyChanged("SampleEventAddress", true, false);

            IOBBlock ob = this.GetObFromIdent();

            if ((ob != null) && IsIdentValid)
            {
                // Resolved OB outside a depository: attach to its cycle time adapter and read the
                // current value.
                cycleTimePropertyChanged = UpdatePropertyAdapter(ob);
            }
            else
            {
                if (IsIdentValid)
                {
                    // Resolved but no usable OB: the adapter is dropped. A depository ident keeps
                    // the cached cycle time, while any other ident has it reset to 0 through
                    // UpdateCycleTime(null).
                    this.CycleTimePropertyAdapter = null;

                    if (!IsIdentDepository)
                    {
                        cycleTimePropertyChanged = UpdateCycleTime(CycleTimePropertyAdapter);
                    }
                }
                else
                {
                    // Unresolved ident: the adapter is dropped and the cycle time is reset to 0.
                    this.CycleTimePropertyAdapter = null;
                    cycleTimePropertyChanged = UpdateCycleTime(CycleTimePropertyAdapter);
                }
            }

            // Updated after identStateChanged was computed, so the next call compares against the
            // current state.
            UpdateStoredIdentState();

            // The SampleEvent and SampleEventAddress notifications above fire regardless;
            // OnObjectChanged runs only when something actually changed.
            if (identRefChanged || nameChanged || addressChanged || cycleTimePropertyChanged || identStateChanged)
            {
                this.OnObjectChanged();
            }

            // Runs last so the unit check sees the final cycle time.
            this.UpdateSampleEventRelatedProperties();
        }

        /// <summary>
        /// Stores the current Ident.State to detect when the Ident.State is changed.
        /// </summary>
        private void UpdateStoredIdentState()
        {
            IdentStates currentIdentState;
            var identState = this.DeviceConfigurationSampleEventIdent?.Ident?.IdentState;

            // A missing state leaves the stored value untouched.
            if (identState.HasValue)
            {
                currentIdentState = identState.GetValueOrDefault();

                if (m_IdentState != currentIdentState)
                {
                    m_IdentState = currentIdentState;
                }
            }
        }

        private bool UpdatePropertyAdapter(IOBBlock ob)
        {
            // Attaches first and reads second, so the value comes from the OB's current adapter.
            this.SetCycleTimePropertyAdapter(ob);
            return this.UpdateCycleTime(CycleTimePropertyAdapter);
        }

        private void SetCycleTimePropertyAdapter(IOBBlock ob)
        {
            IPropertyAdapter cycleTimePropertyAdapter = this.GetCycleTimePropertyAdapterFromOb(ob);

            // Is the new property adapter
            // * null
            // * or is no property adapter set yet (CycleTimePropertyAdapter is null)
            // * or is it not the same property adapter
            //  => we have to update the cycle time property adapter held by the sample event
            //
            if ((cycleTimePropertyAdapter == null) || (this.CycleTimePropertyAdapter == null) || (this.CycleTimePropertyAdapter.PropertyOwner != cycleTimePropertyAdapter.PropertyOwner))
            {
                // Adapters are compared by owner, so a different adapter instance for the same OB
                // keeps the existing subscription.
                this.CycleTimePropertyAdapter = cycleTimePropertyAdapter;
            }
        }

        private IPropertyAdapter GetCycleTimePropertyAdapterFromOb(IOBBlock ob)
        {
            // Walks from the operand through its block logic to the core object; any missing step
            // gives null.
            ICoreObject obCoreObject = (ob as ITypeOperand)?.GetBlockBL()?.CoreObject;

            if (obCoreObject != null)
            {
                IPropertyContainer containerOfOb = obCoreObject.GetService<IPropertyContainer>();

                if (containerOfOb != null)
                {
                    // The OB's cycle time property is looked up by this name in the block's
                    // property container.
                    return containerOfOb["PlcLanguages.BlockLogic.PlusCodeBlock.OBCycleTimeInNs"];
                }
            }

            return null;
        }

        private IOBBlock GetObFromIdent()
        {
            IOBBlock ob = this.DeviceConfigurationSampleEventIdent?.Ident as IOBBlock;

            // Depository idents are filtered out, so HasDirtyCycleTime, UpdateCycleTime and the
            // XML load never take a cycle time from them.
            return (ob != null) && !(((IIdent)ob).IdentManager is IIdentDepository) ? ob : null;
        }

        private void OnContainedSignalsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any list change refreshes the derived properties. Then added signals are subscribed
            // and removed ones unsubscribed; other actions change no subscriptions.
            this.UpdateConfigurationProperties();

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.HandleSignalsChanged(e.NewItems?.Cast<DeviceConfigurationSignal>().ToList(), signal =>
                    {
                        signal.Signal.PropertyChanged += this.SignalOnPropertyChanged;
                    });
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.HandleSignalsChanged(e.OldItems?.Cast<DeviceConfigurationSignal>().ToList(), signal =>
                    {
                        signal.Signal.PropertyChanged -= this.SignalOnPropertyChanged;
                    });
                    break;
            }
        }

        private void HandleSignalsChanged(IList<DeviceConfigurationSignal> signals, Action<DeviceConfigurationSignal> signalPropertyChanged)
        {
            // A null list, such as missing NewItems, is a no-op.
            if (signals != null)
            {
                foreach (DeviceConfigurationSignal signal in signals)
                {
                    signalPropertyChanged(signal);
                }
            }
        }

        private void SignalOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only a signal's bit size affects the configuration properties; other signal
            // properties are ignored.
            if (SignalPropertyAdapterNames.BitSize.Equals(propertyChangedEventArgs.PropertyName))
            {
                this.UpdateConfigurationProperties();
            }
        }

        private void UpdateEditorCycleTime()
        {
            // A reduction of 0 or below leaves the trace configuration untouched, as does a
            // container without ITraceConfiguration; the value is written only when it differs.
            if (this.Reduction > 0)
            {
                ITraceConfiguration traceConfiguration = m_ConfigurationContainer.GetService<ITraceConfiguration>();

                if (traceConfiguration != null)
                {
                    ulong currentEditorCycleTime = GetEditorCycleTime();

                    if (traceConfiguration.CycleTimeInNs != currentEditorCycleTime)
                    {
                        traceConfiguration.CycleTimeInNs = currentEditorCycleTime;
                    }
                }
            }
        }
        #endregion
    }
}
