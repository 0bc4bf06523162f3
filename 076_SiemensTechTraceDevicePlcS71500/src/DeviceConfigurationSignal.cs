/*
 * Wraps one trace configuration signal as a property container whose hosted properties (name,
 * address, data type, color, comment and so on) are described once by a shared static descriptor
 * list. When an ident helper is present, Name and Address edits and the IIdentAccess calls go to
 * the ident first. UpdateSignalIdent then copies the ident's address, data type, bit offset and
 * name back onto the signal, or takes a named-value-type path when the ident's data type is one.
 * After each sync the signal's unit is refreshed and its record members are expanded or cleared,
 * and change notifications are raised if anything differed or the ident's ref id moved. The
 * container listens to the signal's PropertyChanged only while it has listeners of its own, and
 * Dispose drops the named-value-type subscription.
 */
namespace Siemens.TechTrace.Device.Plc.S71500
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.PlcLanguages.VatService;
    using Siemens.TechTrace.Device.Plc.CultureVariant;
    using Siemens.TechTrace.Device.Plc.S71500.IdentHandling;
    using Siemens.TechTrace.Device.Plc.S71500.Logic;
    using Siemens.TechTrace.Device.Plc.S71500.NamedValue;
    using Siemens.TechTrace.Device.Plc.S71500.NamedValue.EventArg;
    using Siemens.TechTrace.Editor.Common;
    using Siemens.TechTrace.Editor.Common.DataBinding;
    using Siemens.TechTrace.Editor.Interfaces.Presentation;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Xml.Serialization;

    /// <summary>
    /// Property container for a signal in the trace configuration for TIA.
    /// </summary>
    internal sealed class DeviceConfigurationSignal : PropertyContainer, IIdentAccess, IDisposable
    {
        /// <summary>
        /// Resource prefix used in materializer resource file.
        /// </summary>
        private const string s_PropertyResourcePrefix = "SignalColumn";

        /// <summary>
        /// The signal representing the property container.
        /// </summary>
        private ITraceConfigurationSignal m_Signal;

        /// <summary>
        /// Is the container read-only?
        /// </summary>
        private bool m_ReadOnly;

        // Extensions for S7-1500
        private bool m_IsNvtSignal;
        /// <summary>
        /// Lazily filled by IsConfigurationObject; null until first read, then fixed for the life
        /// of the instance.
        /// </summary>
        private bool? m_IsConfiguration;

        /// <summary>
        /// Kept for later service lookups and also tested directly for ITraceDeviceLogicInternal in
        /// IsConfigurationObject.
        /// </summary>
        private readonly System.IServiceProvider m_Services;
        /// <summary>
        /// Can be null when the service is not registered; every use either guards with a null
        /// check or runs in OnNvtChanged, which is only subscribed when this is non-null.
        /// </summary>
        private readonly INamedValueTypeProvider m_NamedValueTypeProvider;
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// Created only when the constructor gets useIdent, and set to null by Dispose.
        /// ReloadIdent, AdaptIdent, AdaptIdentIfRequired, ExpandRecordSignal, LoadNvtValues and
        /// OnNvtChanged dereference it without a check, so they may only be used while it exists.
        /// </summary>
        private DeviceConfigurationSignalIdent m_SignalIdent;

        /// <summary>
        /// The current signal property descriptors.
        /// </summary>
        private static readonly IEnumerable<HostedPropertyDescriptor> s_DeviceConfigurationSignalPropertyDescriptors;

        /// <summary>
        /// The ident of the signal's address; null where the signal has none.
        /// </summary>
        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Ident => m_SignalIdent?.Ident;

        /// <summary>
        /// Gets and sets the read-only state of the signal container.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.m_ReadOnly;
            }

            internal set
            {
                // Notifies only on a real change, so repeated sets with the same value stay
                // silent.
                if (this.m_ReadOnly != value)
                {
                    this.m_ReadOnly = value;
                    // An empty property name marks every hosted property as changed, so each
                    // property's read-only state, which IsReadOnly derives from this flag, is
                    // queried again.
                    this.OnHostedPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>
        /// Gets and sets the signal name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_Signal.Name;
            }

            set
            {
                // With an ident, the new name goes to the ident and reaches the signal only
                // through UpdateSignalIdentCommon, which copies the ident's name over when it
                // differs.
                if (m_SignalIdent != null)
                {
                    UpdateField(this.m_SignalIdent.Name, value, new Action(() =>
                    {
                        // The ref id is taken before the change so that UpdateSignalIdent can see
                        // whether the ident now refers to something else and must notify even when
                        // no field differs.
                        int oldRefId = this.m_SignalIdent.IdentRefId;
                        this.m_SignalIdent.Name = value;
                        UpdateSignalIdent(oldRefId);
                    }));
                }
                else
                {
                    // Without an ident the name is written straight to the signal, and
                    // OnObjectChanged runs only when UpdateField reports a change.
                    if (this.UpdateField(this.m_Signal.Name, value, new Action(() =>
                        {
                            this.m_Signal.Name = value;
                        }), DeviceSignalPropertyAdapterName.Name))
                    {
                        this.OnObjectChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the signal data type or alias.
        /// </summary>
        public string DataType
        {
            get
            {
                return this.m_Signal.DataType;
            }
        }

        /// <summary>
        /// Gets the signal tag type.
        /// </summary>
        public TraceConfigurationSignalTypeCode DataTypeCode
        {
            get
            {
                return this.m_Signal.DataTypeCode;
            }
        }

        /// <summary>
        /// Gets the bit size of a signal.
        /// </summary>
        public uint BitSize
        {
            get
            {
                return this.m_Signal.BitSize;
            }
        }

        /// <summary>
        /// Gets the bit offset of a signal.
        /// </summary>
        public uint BitOffset
        {
            get
            {
                return this.m_Signal.BitOffset;
            }
        }

        /// <summary>
        /// Gets and sets the signal's PLC tag address.
        /// </summary>
        public string Address
        {
            get
            {
                return this.m_Signal.Address;
            }

            set
            {
                // Without an ident, setting Address has no effect; the signal's address only
                // changes through an ident sync.
                if (m_SignalIdent != null)
                {
                    UpdateField(this.m_SignalIdent.Address, value, new Action(() =>
                    {
                        // Same ref-id capture as in Name, so UpdateSignalIdent can compare before
                        // and after.
                        int oldRefId = this.m_SignalIdent.IdentRefId;
                        m_SignalIdent.Address = value;
                        UpdateSignalIdent(oldRefId);
                    }));                    
                }
            }
        }

        /// <summary>
        /// Gets and sets the signal's display color.
        /// </summary>
        public Color DisplayColor
        {
            get
            {
                return this.m_Signal.DisplayColor;
            }

            set
            {
                // Written straight to the signal without UpdateField; container listeners learn of
                // it only through the signal's own PropertyChanged, which
                // TraceConfigurationSignalPropertyChanged forwards while there are registrations.
                this.m_Signal.DisplayColor = value;
            }
        }

        /// <summary>
        /// Gets and sets the signal's comment.
        /// </summary>
        public string Comment
        {
            get
            {
                return this.m_Signal.Comment;
            }

            set
            {
                this.m_Signal.Comment = value;
            }
        }

        /// <summary>
        /// Get or set the signal within the container.
        /// </summary>
        internal ITraceConfigurationSignal Signal
        {
            get
            {
                return this.m_Signal;
            }

            set
            {
                // A null signal is rejected before any handler is moved.
                ExceptionHelper.ThrowIfNull(value, nameof(value));

                if (this.m_Signal != value)
                {
                    // The handler moves from the old signal to the new one only while the
                    // container has listeners, matching OnFirstEventRegistration and
                    // OnLastEventUnregistration; otherwise it would stay attached to the old
                    // signal or be missing on the new one.
                    if (this.m_Signal != null && this.HasRegistrations)
                    {
                        this.m_Signal.PropertyChanged -= new PropertyChangedEventHandler(TraceConfigurationSignalPropertyChanged);
                    }

                    this.m_Signal = value;

                    if (this.m_Signal != null && this.HasRegistrations)
                    {
                        this.m_Signal.PropertyChanged += new PropertyChangedEventHandler(TraceConfigurationSignalPropertyChanged);
                    }

                    OnHostedPropertyChanged(nameof(Signal));
                    // Both the Signal property change and the object change are raised for the
                    // swap.
                    this.OnObjectChanged();
                }
            }
        }

        internal string MnemonicAddress
        {
            get
            {
                // Uses the ident's mnemonic form only when the ident is resolved; without an ident
                // helper or with an unresolved one, the signal's stored Address is returned.
                if (m_SignalIdent?.Ident != null)
                {
                    return m_SignalIdent.MnemonicAddress;
                }
                return this.Address;
            }
        }

        internal DeviceConfigurationSignalIdent DeviceConfigurationSignalIdent
        {
            get => this.m_SignalIdent;
        }      

        /// <summary>
        /// Gets and sets IsNvtSignal.
        /// </summary>
        private bool IsNvtSignal
        {
            get => this.m_IsNvtSignal;

            set
            {
                // UpdateField with a ref returns true only on a transition, so OnNvtChanged is
                // subscribed exactly once per false-to-true change and removed on the way back.
                if (this.UpdateField(ref m_IsNvtSignal, value))
                {
                    if (this.m_NamedValueTypeProvider != null)
                    {
                        if (m_IsNvtSignal)
                        {
                            this.m_NamedValueTypeProvider.NamedValueTypeChanged += OnNvtChanged;
                        }
                        else
                        {
                            this.m_NamedValueTypeProvider.NamedValueTypeChanged -= OnNvtChanged;
                        }
                    }
                }

                // Runs on every set, even when the flag did not change, so setting true again
                // after a data-type change reloads the named values. Setting true needs
                // m_SignalIdent, and a missing provider yields null values.
                if (this.m_Signal is ITraceConfigurationSignalNvt signalNvt)
                {
                    signalNvt.NvtValues = this.m_IsNvtSignal ? this.m_NamedValueTypeProvider?.GetNamedValues(this.m_SignalIdent.DataType) : null;
                }
            }
        }

        /// <summary>
        /// Gets if configuration object (or replacement) is open.
        /// </summary>
        private bool IsConfigurationObject
        {
            get
            {
                // Evaluated on first use and cached; false when the service provider does not
                // implement ITraceDeviceLogicInternal.
                if (!this.m_IsConfiguration.HasValue)
                {
                    this.m_IsConfiguration = this.m_Services is ITraceDeviceLogicInternal identSupport && identSupport.IsConfigurationObject;
                }

                return this.m_IsConfiguration.Value;
            }
        }

        /// <summary>
        /// Initializes static members of the <see cref="DeviceConfigurationSignal"/> class.
        /// </summary>
        static DeviceConfigurationSignal()
        {
            // The descriptors are built once per type and handed to every instance's base
            // constructor. Each is made from the resource type, this container type, the shared
            // "SignalColumn" prefix and one property name.
            Type materializerType = typeof(Resources);
            Type containerType = typeof(DeviceConfigurationSignal);
            s_DeviceConfigurationSignalPropertyDescriptors = new PEList<HostedPropertyDescriptor>
            {
                MetaDataHelper.CreateDescriptor(materializerType, containerType, s_PropertyResourcePrefix, DeviceSignalPropertyAdapterName.Name),
                MetaDataHelper.CreateDescriptor(materializerType, containerType, s_PropertyResourcePrefix, DeviceSignalPropertyAdapterName.Address),
                MetaDataHelper.CreateDescriptor(materializerType, containerType, s_PropertyResourcePrefix, DeviceSignalPropertyAdapterName.DataType),
                MetaDataHelper.CreateDescriptor(materializerType, containerType, s_PropertyResourcePrefix, DeviceSignalPropertyAdapterName.DataTypeCode),
                MetaDataHelper.CreateDescriptor(materializerType, containerType, s_PropertyResourcePrefix, DeviceSignalPropertyAdapterName.DisplayColor),
                MetaDataHelper.CreateDescriptor(materializerType, containerType, s_PropertyResourcePrefix, DeviceSignalPropertyAdapterName.BitSize),
                MetaDataHelper.CreateDescriptor(materializerType, containerType, s_PropertyResourcePrefix, DeviceSignalPropertyAdapterName.BitOffset),
                MetaDataHelper.CreateDescriptor(materializerType, containerType, s_PropertyResourcePrefix, DeviceSignalPropertyAdapterName.Comment)
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationSignal"/> class.
        /// </summary>
        /// <param name="controllerServices">The controller services.</param>
        /// <param name="signal">
        /// The signal, which is shown in the trace configuration; must <b>not</b> be null.
        /// </param>
        public DeviceConfigurationSignal(System.IServiceProvider controllerServices, ITraceConfigurationSignal signal, bool useIdent, bool persistent)
            : base(s_DeviceConfigurationSignalPropertyDescriptors, BusinessLogicHelper.GetService<ICommandProcessor>(controllerServices))
        {
            // These checks run after the base constructor has already looked up the command
            // processor on controllerServices.
            ExceptionHelper.ThrowIfNull(controllerServices, nameof(controllerServices));
            ExceptionHelper.ThrowIfNull(signal, nameof(signal));

            m_Services = controllerServices;
            this.m_Signal = signal;
            // Either service may be missing; later code tolerates a null provider through its null
            // checks.
            m_NamedValueTypeProvider = BusinessLogicHelper.GetService<INamedValueTypeProvider>(m_Services);
            m_WorkingContext = BusinessLogicHelper.GetService<IWorkingContext>(m_Services);

            // Without useIdent no ident helper exists, so Name edits go straight to the signal,
            // Address edits are ignored and the IIdentAccess members fall back to null, 0 or
            // NoError where they check.
            if (useIdent)
            {
                m_SignalIdent = new DeviceConfigurationSignalIdent(m_Services, persistent, signal.SignalId);
            }
        }

        /// <summary>
        /// Sets the unit only for record signals whose ident is set and is not held by an
        /// IIdentDepository manager. The unit is looked up when the ident is an IGlobalAccess with
        /// an owning block and a non-empty display name; otherwise it is the empty string.
        /// </summary>
        private void GetSignalUnit()
        {
            // The unit provider is created for each call and disposed when the lookup ends.
            using (DeviceUnitProvider unitProvider = new DeviceUnitProvider(m_WorkingContext))
            {
                // Goes through the explicit IIdentAccess.Ident, which is m_SignalIdent?.Ident, so
                // a missing ident helper gives null and skips the update.
                var ident = ((IIdentAccess)this).Ident;
                if(ident != null && !(ident.IdentManager is IIdentDepository))
                {
                    if(this.Signal is ITraceRecordSignal recordSignal)
                    {
                        string signalUnit = string.Empty;
                        if(ident is IGlobalAccess globalIdent)
                        {
                            ICoreObject signalOwner = globalIdent.GetBlockBL()?.CoreObject;
                            string signalName = globalIdent.Display();

                            if (signalOwner != null && !string.IsNullOrEmpty(signalName))
                            {
                                signalUnit = unitProvider.GetUnit(signalOwner, signalName);
                            }                            
                        }

                        // Also runs when no lookup happened, so a record signal with a non-global
                        // ident gets its unit cleared to empty.
                        recordSignal.Unit = signalUnit;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the property adapter is disposed.
        /// </summary>
        public void Dispose()
        {
            // The ident helper is dropped first; the handler is then removed whether or not
            // IsNvtSignal ever subscribed it.
            this.m_SignalIdent = null;

            if (this.m_NamedValueTypeProvider != null)
            {
                this.m_NamedValueTypeProvider.NamedValueTypeChanged -= OnNvtChanged;
            }
        }

        /// <summary>
        /// Raises a PropertyChanged event for this property container.
        /// </summary>
        public void RaisePropertyChanged()
        {
            // An empty name refreshes every hosted property, followed by an object change, for
            // callers that changed the signal outside this container.
            OnHostedPropertyChanged(string.Empty);
            OnObjectChanged();
        }

        /// <summary>
        /// Determines whether a hosted property is read-only
        /// </summary>
        /// <param name="propertyAdapter"> property change handler</param>
        /// <returns> returns true for read-only property</returns>
        protected override bool IsReadOnly(IPropertyAdapter propertyAdapter)
        {
            // The container-wide flag wins; only when it is off does the base decide per property.
            if (this.m_ReadOnly)
            {
                return true;
            }

            return base.IsReadOnly(propertyAdapter);
        }

        /// <summary>
        /// Called after the first event handler has been registered for one of the object's events.
        /// </summary>
        protected override void OnFirstEventRegistration()
        {
            base.OnFirstEventRegistration();

            // The signal handler is attached only once the container itself has a listener, so an
            // unobserved container holds no subscription on the signal.
            this.m_Signal.PropertyChanged += new PropertyChangedEventHandler(this.TraceConfigurationSignalPropertyChanged);
        }

        /// <summary>
        /// Called after the last event handler has been unregistered for one of the object's events.
        /// </summary>
        protected override void OnLastEventUnregistration()
        {
            // Detached before the base bookkeeping, the reverse of the registration order.
            this.m_Signal.PropertyChanged -= new PropertyChangedEventHandler(this.TraceConfigurationSignalPropertyChanged);

            base.OnLastEventUnregistration();
        }

        /// <summary>
        /// Without an ident helper the signal reports no error and errorStrings stays unchanged;
        /// otherwise the description is added only when the state is not NoError.
        /// </summary>
        ErrorState IIdentAccess.DetermineErrorDescription(ref ICollection<MultiLanguageString> errorStrings)
        {
            // A signal's error is the one of its ident: a tag that cannot be resolved or is not supported.
            ExceptionHelper.ThrowIfNull(errorStrings, "errorStrings");

            if (m_SignalIdent == null)
            {
                return ErrorState.NoError;
            }

            ErrorState errorState = m_SignalIdent.DetermineErrorDescription(out MultiLanguageString errorDescription);
            if (errorState != ErrorState.NoError)
            {
                errorStrings.Add(errorDescription);
            }

            return errorState;
        }

        IXmlSerializable IIdentAccess.IdentXmlSerializable
        {
            // Exposes the ident helper itself for XML serialization; null when no helper exists.
            get => m_SignalIdent;        
        }

        IIdent IIdentAccess.GetIdent(string name, string address)
        {
            IIdent ret = null;
            // Without an ident helper nothing is resolved and null is returned; otherwise
            // resolution is followed by a sync against the previous ref id.
            if(m_SignalIdent != null)
            {
                int oldRefId = this.m_SignalIdent.IdentRefId;
                ret = this.m_SignalIdent.GetIdent(name, address);
                UpdateSignalIdent(oldRefId);
            }

            return ret;
        }

        void IIdentAccess.ClearIdent()
        {
            // Clears only the ident and does no sync, so the signal keeps its last address, type
            // and name.
            this.m_SignalIdent?.ClearIdent();
        }

        void IIdentAccess.ReloadIdent(IIdentResolver identResolver)
        {
            // Requires an ident helper; the reload is followed by a full sync.
            int oldRefId = this.m_SignalIdent.IdentRefId;
            this.m_SignalIdent.ReloadIdent(identResolver);
            UpdateSignalIdent(oldRefId);
        }

        void IIdentAccess.AdaptIdent(int oldRefId, int newRefId)
        {
            // The caller's oldRefId, not the helper's current one, decides whether the ref id
            // changed.
            this.m_SignalIdent.AdaptIdent(newRefId);
            UpdateSignalIdent(oldRefId);
        }

        /// <summary>
        /// Intentionally empty for this container; both ids are ignored.
        /// </summary>
        void IIdentAccess.LoadIdent(int oldRefId, int newRefId)
        {            
        }

        void IIdentAccess.AdaptIdentIfRequired(IIdent ident, int changedIdentXRefLocationUid)
        {
            // Requires an ident helper; the helper decides whether the ident must be adapted, and
            // the sync follows either way.
            int oldRefId = this.m_SignalIdent.IdentRefId;
            this.m_SignalIdent.AdaptIdentIfRequired(ident, changedIdentXRefLocationUid);
            UpdateSignalIdent(oldRefId);
        }

        int IIdentAccess.UID
        {
            // Without an ident helper the UID reads as 0 and assignments are dropped.
            get => m_SignalIdent?.UID ?? 0;
            set
            {
                if (m_SignalIdent != null)
                {
                    m_SignalIdent.UID = value;
                }
            }
        }

        int IIdentAccess.IdentRefId => m_SignalIdent?.IdentRefId ?? 0;

        IIdent IIdentAccess.Ident => this.m_SignalIdent?.Ident;

        public void ExpandRecordSignal(bool isIdentDirty)
        {
            // Applies only to record signals inside a configuration object; anything else returns
            // untouched.
            if(!(this.m_Signal is ITraceRecordSignal recordSignal) || !this.IsConfigurationObject)
            {
                return;
            }

            // A resolved, valid and non-named-value ident is expanded; any other case, such as an
            // invalid ident or a named value type, clears the expanded members. This requires
            // m_SignalIdent to exist.
            if(this.m_SignalIdent.Ident != null && this.m_SignalIdent.Ident.IsValid() && !this.IsNvtSignal)
            {               
                // Expansion is redone when the caller reports a change, or done for the first time
                // when the signal is not yet expanded; an already expanded, unchanged signal is
                // left alone.
                if (isIdentDirty || !recordSignal.IsExpanded)
                {
                    IVatSyntaxCheck iVatSyntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(this.m_Services);
                    SignalExpansionHelper.ExpandRecordSignal(iVatSyntaxCheck, recordSignal, m_SignalIdent.Ident);
                }
            }
            else
            {
                recordSignal.ClearExpandedRecordSignals();
            }
        }

        internal void LoadNvtValues()
        {
            if (this.IsConfigurationObject)
            {
                // Outside a configuration object the flag keeps its current value; inside one,
                // setting it subscribes to changes and fills the signal's named values.
                this.IsNvtSignal = this.m_NamedValueTypeProvider?.IsNamedValueType(m_SignalIdent.DataType) ?? false;
            }
        }

        /// <summary>
        /// GetSignalTagType
        /// </summary>
        /// <param name="ident">ident</param>
        /// <returns>type</returns>
        public static SignalIconType GetSignalTagType(IIdent ident)
        {
            // Check if identifier is valid
            if (null == ident || !ident.IsValid())
            {
                // UpdateSignalIdent passes m_SignalIdent.Ident here, which may be null before
                // resolution, so that case falls back to the default icon.
                return SignalIconType.Default;
            }

            // stateless block
            if (ident is IGlobalAccess)
            {
                // global & safety
                if (ident.FailSafe)
                {
                    return SignalIconType.StatelessSafetyGlobal;
                }
                else // global & standard
                {
                    return SignalIconType.StatelessStandardGlobal;
                }
            }
            // stateful block
            else
            {
                // local and safety
                if (ident.FailSafe)
                {
                    return SignalIconType.TimeVarSafetyLocal;
                }
                else // local and standard
                {
                    return SignalIconType.TimeVarStandardLocal;
                }
            }
        }

        /// <summary>
        /// Occurs when a property within the device configuration signal changes.
        /// </summary>
        private void TraceConfigurationSignalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The signal's property name is forwarded unchanged, so container listeners see the
            // same names the signal raises.
            this.OnHostedPropertyChanged(e.PropertyName);
        }

        private void UpdateSignalIdent(int oldRefId)
        {
            // Named value types are only recognized inside a configuration object. For them the
            // address comparison below is skipped, and SetAddressInformationNvt does the write and
            // the common step.
            if (this.IsConfigurationObject)
            {
                this.IsNvtSignal = this.m_NamedValueTypeProvider?.IsNamedValueType(m_SignalIdent.DataType) ?? false;
                if (this.IsNvtSignal)
                {
                    SetAddressInformationNvt(oldRefId);
                    return;
                }
            }

            // Dirty when any of address, data type, type code or bit offset differs; bit size is
            // not compared. For example, the same address with a bit offset moving from 0 to 3 is
            // dirty, and all address fields are rewritten.
            bool dirty = !this.m_SignalIdent.CompareAddress(this.m_Signal.Address);
            dirty |= this.m_Signal.DataType != this.m_SignalIdent.DataType;
            dirty |= this.m_Signal.DataTypeCode != this.m_SignalIdent.DataTypeCode;
            dirty |= this.m_Signal.BitOffset != this.m_SignalIdent.BitOffset;

            if (dirty)
            {
                // Date-time signals use the overload that also carries the ident's date-time type
                // code; all other signals use the plain one.
                if (!(this.m_Signal is ITraceConfigurationSignalDateTimeExtension signalDateTime))
                {
                    this.m_Signal.SetAddressInformation(this.m_SignalIdent.Address, this.m_SignalIdent.DataType,
                        this.m_SignalIdent.DataTypeCode, this.m_SignalIdent.BitOffset, this.m_SignalIdent.DisplayFormatPreset,
                        GetSignalTagType(this.m_SignalIdent.Ident));
                }
                else
                {
                    signalDateTime.SetAddressInformation(this.m_SignalIdent.Address, this.m_SignalIdent.DataType,
                        this.m_SignalIdent.DataTypeCode, this.m_SignalIdent.BitOffset, this.m_SignalIdent.DisplayFormatPreset, m_SignalIdent.DateTimeTypeCode,
                        GetSignalTagType(this.m_SignalIdent.Ident));
                }
            }

            // Runs on both the clean and the dirty path, so name, unit and expansion are synced
            // even when the address matched.
            this.UpdateSignalIdentCommon(dirty, oldRefId);
        }

        private void OnNvtChanged(object sender, ChangeNamedValuesEventArgs e)
        {
            // Reacts only when the changed named value type is the one this signal uses, compared
            // by exact string equality.
            if (this.m_SignalIdent.DataType.Equals(e.ChangedNamedValueTypeName))
            {
                if (this.m_Signal is ITraceConfigurationSignalNvt signalNvt)
                {
                    // Unlike the IsNvtSignal setter, the provider is used directly here because
                    // this handler is only subscribed while it exists.
                    signalNvt.NvtValues = this.m_NamedValueTypeProvider.GetNamedValues(this.m_SignalIdent.DataType);
                }

                // The current ref id is passed as old, so a ref-id change alone never makes this
                // path dirty.
                int oldRefId = this.m_SignalIdent.IdentRefId;
                SetAddressInformationNvt(oldRefId);
            }
        }

        private void SetAddressInformationNvt(int oldRefId)
        {
            // Dirty is decided before the write and only from data type and type code; the cleared
            // address and zero bit offset are not counted.
            bool dirty = this.m_Signal.DataType != this.m_SignalIdent.DataType;
            dirty |= this.m_Signal.DataTypeCode != this.m_SignalIdent.DataTypeCode;

            // Named value signals carry no address, offset 0, the default display preset and the
            // named-value icon.
            this.m_Signal.SetAddressInformation(string.Empty, this.m_SignalIdent.DataType, this.m_SignalIdent.DataTypeCode, 0,
                default(TraceDisplayFormatPreset), SignalIconType.NvtType);

            this.UpdateSignalIdentCommon(dirty, oldRefId);
        }

        /// <summary>
        /// Copies the ident's name, refreshes the unit and updates expansion. Notifications follow
        /// if any earlier step or the name copy found a difference, or the ref id moved.
        /// </summary>
        private void UpdateSignalIdentCommon(bool dirty, int oldRefId)
        {
            if (this.m_Signal.Name != this.m_SignalIdent.Name)
            {
                this.m_Signal.Name = this.m_SignalIdent.Name;
                // A name-only change also counts as dirty, so expansion is redone and listeners
                // are told.
                dirty = true;
            }

            GetSignalUnit();

            // Expansion sees dirty from before the ref-id check. For example, with identical
            // fields but a ref id going from 5 to 7, expansion runs only if the signal is not yet
            // expanded, yet the notifications below are still raised.
            ExpandRecordSignal(dirty);

            dirty |= this.m_SignalIdent.IdentRefId != oldRefId;
            if (dirty)
            {
                // An empty name refreshes every hosted property at once rather than naming each
                // field that changed.
                OnHostedPropertyChanged(string.Empty);
                this.OnObjectChanged();
            }
        }
    }
}
