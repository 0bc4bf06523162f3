using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Device.Plc.Common;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.Browsing;
using Siemens.TechTrace.Editor.Common.CultureInvariant;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Resources = Siemens.TechTrace.Device.Plc.CultureVariant.Resources;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;
using OFBrowsable = Siemens.Automation.Basics.Browsing.IBrowsable;
using DOLBrowsable = Siemens.Automation.Basics.IBrowsable;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// This class presents one row of the signal table in the GUI.
    /// </summary>
    internal sealed class SignalsLine : BrowsablePropertyContainer, IClipboardSource, IClipboardTarget, IClipboardFormattable, IDomainContext
    {
        #region "Fields"
        /// <summary>
        /// Maximum comment length passed to CommentValidator for the Comment column.
        /// </summary>
        private const int s_CommentLength = 256;
        private const string s_PropertyPrefix = "SignalColumn_";
        private const string s_SignalsLineClass = "SignalsLineClass";
        private const SearchKind s_SearchKindSignals = SearchKind.Signals;
        private static readonly MultiLanguageString s_AddNew;
        private static readonly BrowsablePropertyContainerTypeInfo s_SignalsLineBrowsableTypeInfo;

        private DeviceConfigurationSignal m_Signal;
        /// <summary>
        /// The Signal setter moves the ObjectChanged subscription to a new signal only while this
        /// is greater than zero.
        /// </summary>
        private int m_SignalObjectChangedCounter;
        private readonly IntellisenseSupportCreator m_IntellisenseSupportCreator;
        /// <summary>
        /// Null when the collection is read-only.
        /// </summary>
        private readonly IIntellisenseSupport m_SignalIntellisenseSupport;
        #endregion

        #region Construction
        /// <summary>
        /// Static constructor that initializes the BrowsableTypeInfo
        /// </summary>
        static SignalsLine()
        {
            Type resType = typeof(Resources);
            Type myType = typeof(SignalsLine);
            string className = myType.FullName;
            MultiLanguageString typeName = new MultiLanguageString("TypeName_SignalsLine", resType);
            MultiLanguageString typeNamePlural = new MultiLanguageString("TypeName_SignalsLinePlural", resType);
            s_AddNew = new MultiLanguageString("SignalGrid_AddNew", resType);
            HostedPropertyDescriptor[] gridProperties = new HostedPropertyDescriptor[]
            {
                MetaDataHelper.CreateDescriptor(resType, myType, s_PropertyPrefix, s_SignalsLineClass),
                MetaDataHelper.CreateDescriptor(resType, myType, s_PropertyPrefix, GridColumn.SignalSymbol),
                MetaDataHelper.CreateDescriptor(resType, myType, s_PropertyPrefix, GridColumn.Name),
                MetaDataHelper.CreateDescriptor(resType, myType, s_PropertyPrefix, GridColumn.Address),
                MetaDataHelper.CreateDescriptor(resType, myType, s_PropertyPrefix, GridColumn.DataType),
                MetaDataHelper.CreateDescriptor(resType, myType, s_PropertyPrefix, GridColumn.Comment)
            };
            s_SignalsLineBrowsableTypeInfo = new BrowsablePropertyContainerTypeInfo(className, typeName, typeNamePlural, null);
            // s_SignalsLineClass is both the name of the row header property and the key under
            // which all column descriptors are registered.
            s_SignalsLineBrowsableTypeInfo.AddProperties(SignalsLine.s_SignalsLineClass, gridProperties);
        }

        public SignalsLine(SignalsLineCollection signalsLineCollection)
            : this(signalsLineCollection, null)
        {
        }

        /// <summary>
        /// CopyCommand sets this as the "ViewId" argument of every command it creates.
        /// </summary>
        private readonly string m_ViewId = "DEFAULT";
        public SignalsLine(SignalsLineCollection signalsLineCollection, DeviceConfigurationSignal signal)
            : base(SignalsLine.s_SignalsLineBrowsableTypeInfo, BusinessLogicHelper.GetService<IWorkingContext>(signalsLineCollection.DeviceLogic))
        {
            ExceptionHelper.ThrowIfNull(signalsLineCollection, "container");

            this.SignalsLineCollection = signalsLineCollection;
            // Assigned through the Signal property so that subscriptions and change notifications
            // follow the same rules as later reassignments.
            Signal = signal;

            ConfigurationContainer = BusinessLogicHelper.GetService<IBaseConfigurationContainer>(SignalsLineCollectionServices);

            // Read-only tables get no autocompletion, so both intellisense fields stay null.
            // GetAdapterService checks for that.
            if (!this.SignalsLineCollection.ReadOnly)
            {
                m_IntellisenseSupportCreator = new IntellisenseSupportCreator(BusinessLogicHelper.GetService<IWorkingContext>(SignalsLineCollectionServices),
                    ConfigurationContainer.DeviceCoreObject);

                // Intellisense support for signal symbol field
                m_SignalIntellisenseSupport = m_IntellisenseSupportCreator.CreateIntellisenseSupport(s_SearchKindSignals, BaseConfigurationContainer.SupportedSignalSelectionTypes);
            }
        }

        internal SignalsLineCollection SignalsLineCollection { get; }

        internal IBaseConfigurationContainer ConfigurationContainer { get; }
        #endregion

        #region Public methods

        /// <summary>
        /// invokes all notifications about the changes of signal properties except model changed
        /// </summary>
        public void UpdateSignalProperties()
        {
            // An empty property name refreshes every column of this line. Model-changed
            // notification is not raised here.
            OnHostedPropertyChanged(string.Empty, true, false);
            OnObjectChanged();
        }

        #endregion


        #region IClipboardPastePoint Implementation

        #region IClipboardSource Implementation

        /// <summary>
        /// Gets a value indicating whether copying to another view port is possible.
        /// </summary>
        bool IClipboardSource.CanCopy
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether cutting to another view port is possible.
        /// </summary>
        bool IClipboardSource.CanCut
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Notification of an drag&amp;drop operation.
        /// </summary>
        /// <param name="formatterCache">the format cache of the clipboardservice</param>
        /// <returns>
        /// The drag drop effects allowed for this line.
        /// </returns>
        DragDropEffects IClipboardSource.DoBeginDrag(IFormatterCache formatterCache)
        {
            // The add-new line has no signal to drag. None prevents the drag from starting.
            if (!IsEmptySignal)
            {
                ProvideClipboardData(formatterCache);
                // Move is offered here even though CanCut is false.
                return DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
            }
            return DragDropEffects.None;
        }

        /// <summary>
        /// Copies items on the given format cache
        /// </summary>
        /// <param name="formatterCache">The format cache.</param>
        /// <param name="byRef">if set to <c>true</c> [by ref].</param>
        void IClipboardSource.ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        {
            // The add-new line contributes nothing to a copy.
            if (!IsEmptySignal)
            {
                ProvideClipboardData(formatterCache);
            }
        }

        /// <summary>
        /// Cuts items on the given format cache
        /// </summary>
        /// <param name="formatterCache">The format cache.</param>
        /// <param name="byRef">if set to <c>true</c> [by ref].</param>
        void IClipboardSource.ProvideCutData(IFormatterCache formatterCache, bool byRef)
        {
            // CanCut returns false, so cutting is never offered for a line.
            throw new NotSupportedException();
        }
        #endregion

        #region IClipboardTarget Implementation
        /// <summary>
        /// Notification of an drag&amp;drop operation.
        /// </summary>
        /// <param name="targetObject">Target object.</param>
        /// <param name="alternateTargetObject">Alternate target object (CreatedTrace). If target object is IInstance only alternate target object can be a CreatedTrace or null!</param>
        /// <param name="dragEventArgs">Drag event args.</param>
        /// <param name="formatterCache">Format cache.</param>
        /// <param name="pasteBehaviour">Indicates if copy or move.</param>
        /// <param name="mouseButton">Indicates which mouse button was used for drag&amp;drop</param>
        /// <param name="viewDescription">The view info for the target</param>
        void IClipboardTarget.DoDragDrop(object targetObject, object alternateTargetObject, DragEventArgs dragEventArgs, IFormatterCache formatterCache, PasteBehaviour pasteBehaviour, MouseButton mouseButton, IViewDescription viewDescription)
        {
            ClipboardService.DefaultClipboardTarget.DoDragDrop(
                targetObject, alternateTargetObject, dragEventArgs, formatterCache, pasteBehaviour, mouseButton, viewDescription);
        }

        /// <summary>
        /// Notification if an Object is dragged over a possible drop point
        /// if a non valid target point is directly overlayed this function is NOT called
        /// example to be a valid target drag Object over Picture or Proc-Block in a folder
        /// </summary>
        /// <param name="targetObject">Target object.</param>
        /// <param name="alternateTargetObject">Alternate target object (CreatedTrace). If target object is IInstance only alternate target object can be a CreatedTrace or null!</param>
        /// <param name="dragEventArgs">Drag event arguments.</param>
        /// <param name="formatterCache">format cache of ClipboardService</param>
        /// <param name="pasteBehaviour">Indicates if copy or move.</param>
        /// <param name="mouseButton">Indicates which mouse button is pressed</param>
        /// <param name="viewDescription">The view info for the target</param>
        void IClipboardTarget.DoDragOver(object targetObject, object alternateTargetObject, DragEventArgs dragEventArgs, IFormatterCache formatterCache, PasteBehaviour pasteBehaviour, MouseButton mouseButton, IViewDescription viewDescription)
        {
            ClipboardService.DefaultClipboardTarget.DoDragOver(
                targetObject, alternateTargetObject, dragEventArgs, formatterCache, pasteBehaviour, mouseButton, viewDescription);
        }

        /// <summary>
        /// Notification of an clipboard operation between viewports.
        /// </summary>
        /// <param name="command">The command to perform the paste operation.</param>
        /// <returns></returns>
        CommandResult IClipboardTarget.DoPasteExecute(ICommand command)
        {
            // The paste is reissued as a new command from the device logic's command processor, so
            // it carries this line's ViewId.
            ICommand linkCommand = CopyCommand(command);

            return ClipboardService.DefaultClipboardTarget.DoPasteExecute(linkCommand);
        }

        /// <summary>
        /// Notification for the updating of the paste UI.
        /// </summary>
        /// <param name="command">The command for the link to create.</param>
        /// <param name="updateUI">An object to update the ui state.</param>
        void IClipboardTarget.DoPasteUpdateUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // Checked here because CopyCommand dereferences command directly.
            if (command == null)
                throw new ArgumentNullException("command");
            var linkCommand = CopyCommand(command);
            ClipboardService.DefaultClipboardTarget.DoPasteUpdateUI(linkCommand, updateUI);
            // The caller reads the UI state from the original command, so the result of the copied
            // command is written back.
            command.CommandResult = linkCommand.CommandResult;
        }
        #endregion

        #region IClipboard Formattable Implementation
        /// <summary>
        /// Gets the type of the siemens resolver.
        /// </summary>
        /// <value>The type of the siemens resolver.</value>
        string IClipboardFormattable.ObjectResolver
        {
            get
            {
                return CommonIds.SignalsLineClipboardResolver;
            }
        }

        /// <summary>
        /// Renders to AldeDor. This implementationy renders the inner signal.
        /// </summary>
        /// <param name="objectDescription">The AldeDor.</param>
        void IClipboardFormattable.Render(XmlWriter objectDescription)
        {
            // Only non-empty lines are put on the clipboard, so Signal is set here. Nothing is
            // rendered if the inner signal is not IClipboardFormattable.
            var cf = Signal.Signal as IClipboardFormattable;
            if (cf != null)
            {
                cf.Render(objectDescription);
            }
        }

        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        /// <value>The type of the clipboard.</value>
        string IClipboardFormattable.Type
        {
            get
            {
                // The full type name identifies this class as the clipboard type.
                return this.GetType().FullName;
            }
        }
        #endregion
        #endregion

        #region IDomainContext Members
        /// <summary>
        /// The model parent is the core object of the trace configuration that owns this line.
        /// </summary>
        OFBrowsable IDomainContext.ModelParent
        {
            get
            {
                return BusinessLogicHelper
                    .GetService<ITraceConfiguration>(ConfigurationContainer)
                    .TraceCoreObject as OFBrowsable;
            }
        }

        OFBrowsable IDomainContext.ModelRepresentation
        {
            get { return null; }
        }

        OFBrowsable IDomainContext.ModelProperties
        {
            get { return this; }
        }

        IBrowsableTypeInfo IDomainContext.BrowsableType
        {
            get { return ((OFBrowsable)this).GetBrowsableType(); }
        }

        IBrowsableCollection IDomainContext.ModelContent
        {
            get { return null; }
        }

        IBrowsableCollection IDomainContext.AdditionalModelContent
        {
            get { return null; }
        }

        NameObjectCollection IDomainContext.Arguments
        {
            get { return null; }
        }

        NameObjectCollection IDomainContext.MacroRecordingArguments
        {
            get { return null; }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets ClipboardService.
        /// </summary>
        public IClipboardService ClipboardService => this.SignalsLineCollection.ClipboardService;

        /// <summary>
        /// Flag if only blank signal is visible but configurationsignal is in creation.
        /// </summary>
        public bool SignalPending { get; private set; }

        #region Item Based Properties
        // these properties must be read and written via bindings
        // into a object representing one line of the signal list

        // note: all item based properties must be bound by data binding!!

        #region Tool box
        /// <summary>
        /// Gets the row header.
        /// </summary>
        public string SignalsLineClass
        {
            // The row header shows the name, falls back to the address when the name is empty, and
            // stays empty for the add-new line.
            get
            {
                if (!this.IsEmptySignal)
                {
                    if (!string.IsNullOrEmpty(Name))
                    {
                        return Name;
                    }
                    return Address;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Indicates whether the line is empty.
        /// </summary>
        public bool IsEmptySignal
        {
            get
            {
                return (m_Signal == null);
            }
        }

        /// <summary>
        /// Icon for special signal like time sync.
        /// </summary>
        public ImageResource SignalSymbol
        {
            get
            {
                // The add-new line shows no icon.
                if (m_Signal == null)
                {
                    return null;
                }

                SignalIconType iconType;

                // Trace record signals get their icon type from a service. All other signals
                // derive it from their ident, and a missing ident is passed on as null.
                if (m_Signal.Signal is ITraceRecordSignal)
                {
                    iconType = BusinessLogicHelper.GetService<SignalIconType>(m_Signal.Signal);
                }
                else
                {
                    iconType = DeviceConfigurationSignal.GetSignalTagType(m_Signal.DeviceConfigurationSignalIdent?.Ident);
                }

                return new ImageResource(SignalIconProvider.GetSignalIcon(iconType));
            }
        }
        #endregion

        #region User Changeable Properties
        /// <summary>
        /// Name of siganl.
        /// </summary>
        public string Name
        {
            get
            {
                if (!this.IsEmptySignal)
                {
                    return m_Signal.Name;
                }
                return string.Empty;
            }
            set
            {
                // Capture createNewSignal before EnsureConfigurationSignal, because that call ends
                // the empty state and IsEmptySignal would then always read false. ThrowOnReadOnly
                // runs first so that a read-only line never creates a signal. The next line
                // dereferences m_Signal, so a signal must be attached to this line once
                // EnsureConfigurationSignal returns.
                ExceptionHelper.ThrowIfNull(value, "value for Name");
                ThrowOnReadOnly();
                bool createNewSignal = this.IsEmptySignal;
                EnsureConfigurationSignal();
                UpdateField(m_Signal.Name, value, () => m_Signal.Name = value);
                CallSignalCreationFinished(createNewSignal);
            }
        }

        /// <summary>
        /// Empty for the add-new line.
        /// </summary>
        public string DataType => this.IsEmptySignal ? string.Empty : m_Signal.DataType;

        /// <summary>
        /// Zero for the add-new line.
        /// </summary>
        public uint BitSize => this.IsEmptySignal ? 0 : m_Signal.BitSize;

        /// <summary>
        /// Address of signal.
        /// </summary>
        public string Address
        {
            get
            {
                if (!this.IsEmptySignal)
                {
                    return m_Signal.MnemonicAddress;
                }
                // The add-new line shows its prompt in the Address column instead of an address.
                return s_AddNew.ToString();
            }
            set
            {
                // Same order as the Name setter. The read-only check comes first, then the empty
                // state is captured, then the signal is created, updated and announced as finished
                // only if this edit created it.
                ExceptionHelper.ThrowIfNull(value, "value for Address");
                ThrowOnReadOnly();
                bool createNewSignal = this.IsEmptySignal;
                EnsureConfigurationSignal();
                UpdateField(m_Signal.Address, value, () => m_Signal.Address = value);
                CallSignalCreationFinished(createNewSignal);
            }
        }

        /// <summary>
        /// Comment.
        /// </summary>
        public string Comment
        {
            get
            {
                if (!this.IsEmptySignal)
                {
                    return m_Signal.Comment;
                }
                return string.Empty;
            }
            set
            {
                // Same order as the Name setter. Creating a signal from the Comment column also
                // counts as the first edit.
                ExceptionHelper.ThrowIfNull(value, "value for Comment");
                ThrowOnReadOnly();
                bool createNewSignal = this.IsEmptySignal;
                EnsureConfigurationSignal();
                UpdateField(m_Signal.Comment, value, () => m_Signal.Comment = value);
                CallSignalCreationFinished(createNewSignal);
            }
        }

        public DeviceConfigurationSignal Signal
        {
            get
            {
                return m_Signal;
            }
            set
            {
                // Unsubscribe under the same conditions used for subscribing. Otherwise a replaced
                // signal would keep calling into this line, or a later assignment would attach the
                // handler twice.
                if (m_Signal != null)
                {
                    // only remove a event handler, if the event handler exists
                    if (HasRegistrations)
                    {
                        ((INotifyPropertyChanged)m_Signal).PropertyChanged -= new PropertyChangedEventHandler(SignalPropertyChanged);
                    }

                    if (m_SignalObjectChangedCounter > 0)
                    {
                        ((IPropertyContainer)m_Signal).ObjectChanged -= new EventHandler(SignalObjectChanged);
                    }
                }

                m_Signal = value;

                if (m_Signal != null)
                {
                    // only add a event handler, if some event handlers are existing
                    if (HasRegistrations)
                    {
                        ((INotifyPropertyChanged)m_Signal).PropertyChanged += new PropertyChangedEventHandler(SignalPropertyChanged);
                    }

                    if (m_SignalObjectChangedCounter > 0)
                    {
                        ((IPropertyContainer)m_Signal).ObjectChanged += new EventHandler(SignalObjectChanged);
                    }
                }

                // notify all registered browsables an forward it to the associated presentation object
                OnHostedPropertyChanged(string.Empty, true, false);
            }
        }
        #endregion
        #endregion

        #endregion

        #region Event registration handling
        /// <summary>
        /// Called when first event registration.
        /// </summary>
        protected override void OnFirstEventRegistration()
        {
            // PropertyChanged is forwarded only while this line has listeners of its own. The
            // subscription is added after the base registration and removed before the base
            // unregistration.
            base.OnFirstEventRegistration();

            if (m_Signal != null)
            {
                ((INotifyPropertyChanged)m_Signal).PropertyChanged += new PropertyChangedEventHandler(SignalPropertyChanged);
            }
        }

        /// <summary>
        /// Called at last event unregistration.
        /// </summary>
        protected override void OnLastEventUnregistration()
        {
            if (m_Signal != null)
            {
                ((INotifyPropertyChanged)m_Signal).PropertyChanged -= new PropertyChangedEventHandler(SignalPropertyChanged);
            }

            base.OnLastEventUnregistration();
        }
        #endregion

        #region Data binding support
        /// <summary>
        /// Checks whether the line is read only.
        /// </summary>
        /// <param name="propertyAdapter">The property.</param>
        /// <returns>True if the line is read only, else false</returns>
        protected override bool IsReadOnly(IPropertyAdapter propertyAdapter)
        {
            if (base.IsReadOnly(propertyAdapter))
            {
                return true;
            }

            // Any line in a read-only table is read-only, whatever the adapter reports.
            return this.SignalsLineCollection.ReadOnly;
        }

        /// <summary>
        /// Gets an adapter service.
        /// </summary>
        /// <param name="propertyAdapter">The property.</param>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>The adapter service.</returns>
        protected override object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");
            if (!this.SignalsLineCollection.ReadOnly)
            {
                if (serviceType == typeof(IPropertyValidateValue))
                {
                    switch (propertyAdapter.PropertyName)
                    {
                        case GridColumn.Name:
                        case GridColumn.Address:
                            {
                                // If the maximum signal count is exceeded, the input is rejected
                                // and the name or address check is skipped. Otherwise
                                // GetSignalErrorInfo fills errorInfo and always accepts.
                                return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) => !CheckMaxSignalCount(errorInfo) || GetSignalErrorInfo(errorInfo, inputValue));
                            }
                        case GridColumn.DataType:
                            {
                                // The DataType value is always accepted. The maximum count check
                                // still runs so that the cell shows the error state.
                                return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) =>
                                {
                                    CheckMaxSignalCount(errorInfo);
                                    return true;
                                });
                            }
                        case GridColumn.Comment:
                            {
                                return new SimpleValidator<string>((inputValue, typeContext, cultureInfo, errorInfo) =>
                                {
                                    // If the maximum count check fails, the input is rejected
                                    // before the comment length is checked. The limit is
                                    // s_CommentLength, 256 characters.
                                    return !CheckMaxSignalCount(errorInfo) || ((IPropertyValidateValue)new CommentValidator(s_CommentLength)).ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
                                });
                            }
                    }
                }

                if (m_SignalIntellisenseSupport != null)
                {
                    // Only the Name column gets autocompletion services.
                    if (serviceType == typeof(IAutoCompletionSolutionProvider) && propertyAdapter.PropertyName == GridColumn.Name)
                    {
                        return m_SignalIntellisenseSupport.SolutionProvider;
                    }

                    if (serviceType == typeof(ISelectedSolutionListener) && propertyAdapter.PropertyName == GridColumn.Name)
                    {
                        return m_SignalIntellisenseSupport.CreateSelectedSolutionListener();
                    }

                    if (serviceType == typeof(IIntellisenseSupport) && propertyAdapter.PropertyName == GridColumn.Name)
                    {
                        return m_SignalIntellisenseSupport;
                    }
                }
            }

            return base.GetAdapterService(propertyAdapter, serviceType);
        }

        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(DeviceConfigurationSignal))
            {
                return this.Signal;
            }
            else if (serviceType == typeof(IClipboardService))
            {
                return this.SignalsLineCollection;
            }
            else if (serviceType == typeof(IClipboardSource))
            {
                return this;
            }
            else if (serviceType == typeof(IClipboardTarget))
            {
                // While the collection is being disposed, the line accepts no drops or pastes.
                if (this.SignalsLineCollection.IsDisposed)
                {
                    return null; // during delete nothing
                }

                // A read-only table offers no clipboard target.
                if (!this.SignalsLineCollection.ReadOnly)
                {
                    return this;
                }

                return null;
            }
            else if (serviceType == typeof(ICoreObject) || serviceType == typeof(IObjectScopeProvider))
            {
                // Returns null when the container has no ITraceConfigurationReadOnly service.
                return BusinessLogicHelper.GetService<ITraceConfigurationReadOnly>(ConfigurationContainer)?.TraceCoreObject;
            }
            else if (serviceType == typeof(IWorkingContextProvider))
            {
                return BusinessLogicHelper.GetService<IWorkingContextProvider>(ConfigurationContainer);
            }

            return base.GetService(serviceType);
        }

        internal static class GridColumn
        {
            public const String SignalSymbol = "SignalSymbol";
            public const String Name = "Name";
            public const String Address = "Address";
            public const String DataType = "DataType";
            public const String Comment = "Comment";
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Provides the clipboard data of this line.
        /// </summary>
        /// <param name="formatterCache">The format cache of the clipboardservice.</param>
        private void ProvideClipboardData(IFormatterCache formatterCache)
        {
            // If the cache has no writable independent formatter, nothing is provided at all.
            var ff = formatterCache.GetWritableFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter;
            if (ff == null)
            {
                return;
            }

            // The line itself is always added with the Link role. The tag XML below is only an
            // extra format for targets that read CF_TAGS.
            ff.Add(this, ClipboardObjectRoles.Link);

            // Signal is set here because both callers run this only for non-empty lines.
            IIdent ident = ((IIdentAccess)Signal).Ident;

            var oss = BusinessLogicHelper.GetService<IVatSyntaxCheck>(SignalsLineCollectionServices);
            // Without an ident or an IVatSyntaxCheck service, the tag XML is skipped and only the
            // Link entry is on the clipboard.
            if (ident != null && oss != null)
            {
                var stringBuilder = new StringBuilder();
                using (var xmlRefDescriptionWriter = XmlWriter.Create(stringBuilder))
                {
                    var identIds = new List<int> { ident.RefId };
                    oss.IdentManager.XmlExportImport.GetXmlForIdents(xmlRefDescriptionWriter, identIds);
                    // The writer buffers its output, so it is flushed before the StringBuilder is
                    // read. Otherwise tagsXml could be incomplete.
                    xmlRefDescriptionWriter.Flush();

                    String tagsXml = stringBuilder.ToString();
                    IClipboardFormattable cf = new GenericClipboardFormattable("CF_TAGS", tagsXml);
                    ff.Add(cf, ClipboardObjectRoles.SignalTags);
                }
            }
        }


        /// <summary>
        /// Called when [signal property changed].
        /// </summary>
        private void SignalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The signal's property name is forwarded unchanged, so it must match a column name of
            // this line to refresh that cell.
            OnHostedPropertyChanged(e.PropertyName, true, false);
            OnObjectChanged();
        }

        private void SignalObjectChanged(object sender, EventArgs e)
        {
            OnObjectChanged();
        }

        /// <summary>
        /// Ensures that the line has a configuration signal
        /// </summary>
        private void EnsureConfigurationSignal()
        {
            if (m_Signal == null)
            {
                try
                {
                    // SignalPending is true only while CreateConfigurationSignal runs. The finally
                    // block resets it even when creation throws, so the line never stays marked as
                    // pending.
                    this.SignalPending = true;
                    // try one time - this call can fail if an other client is faster
                    int newIndex = this.SignalsLineCollection.IndexOf(this);

                    ConfigurationContainer.CreateConfigurationSignal(newIndex);
                }
                finally
                {
                    this.SignalPending = false;
                }
            }
        }

        /// <summary>
        /// Check for duplicate names or addresses
        /// </summary>
        /// <param name="errorInfo">Error info</param>
        /// <param name="inputValue">New user input</param>
        /// <returns>False if the empty input is not allowed</returns>
        private bool GetSignalErrorInfo(IErrorInfo errorInfo, string inputValue)
        {
            // Verify name and address and check for empty signal fields
            if (!this.IsEmptySignal)
            {
                SignalsLine signalsLine = this;
                var name = (string)((IPropertyContainer)signalsLine)[GridColumn.Name].PropertyValue;
                var address = (string)((IPropertyContainer)signalsLine)[GridColumn.Address].PropertyValue;

                // Empty input is refused only when the line already has both a name and an
                // address. Clearing one of the two fields while the other is empty falls through
                // to the ident check below.
                if (string.IsNullOrEmpty(inputValue) && name.Length > 0 && address.Length > 0)
                {
                    errorInfo.ErrorState = ErrorState.EditorError;
                    errorInfo.ErrorDescription = Resources.EmptySignalNotAllowed;
                    return false;
                }

                ICollection<MultiLanguageString> textList = new PEList<MultiLanguageString>();

                IIdent ident = Signal.DeviceConfigurationSignalIdent.Ident;
                if (ident != null && !ident.IsDeleted)
                {
                    errorInfo.ErrorState = ((IIdentAccess)Signal).DetermineErrorDescription(ref textList);
                }
                else
                {
                    errorInfo.ErrorState = ErrorState.EditorError;
                    textList.Add(Resources.SignalNameOrAdressError);
                }

                // For empty input with an editor error, the generic message replaces the ident's
                // own description. Otherwise the first text from textList is shown, or an empty
                // string if there is none.
                if (string.IsNullOrEmpty(inputValue) && errorInfo.ErrorState == ErrorState.EditorError)
                {
                    errorInfo.ErrorDescription = Resources.EmptySignalNotAllowed;
                }
                else
                // Revert to existing error description
                {
                    MultiLanguageString error = textList.FirstOrDefault();
                    errorInfo.ErrorDescription = error != null ? error.ToString() : string.Empty;
                }
            }// Check for any signal that is left
            else if (this.SignalsLineCollection.Count < 2)
            {
                errorInfo.ErrorState = ErrorState.EditorError;
                errorInfo.ErrorDescription = Resources.NoSignalAvailable;
            }
            else
            {
                errorInfo.ErrorState = ErrorState.OK;
                errorInfo.ErrorDescription = null;
            }

            // Errors are reported through errorInfo, not by rejecting the value. Only the empty
            // input case above returns false.
            return true;
        }

        private bool CheckMaxSignalCount(IErrorInfo errorInfo)
        {
            // The index is zero-based. With MaxNumberOfSignals = 16, lines at index 0 to 15 pass
            // and the line at index 16, the 17th row, gets the error.
            if (this.SignalsLineCollection.IndexOf(this) >= this.SignalsLineCollection.MaxNumberOfSignals)
            {
                errorInfo.ErrorState = ErrorState.EditorError;
                var message = new MultiLanguageString(Resources.MaxSignalCountExceededErrorTooltip);
                errorInfo.ErrorDescription = message.ToString();
                return false;
            }

            return true;
        }

        private void ThrowOnReadOnly()
        {
            // A missing command processor is treated the same as a read-only table.
            if (CommandProcessor == null || this.SignalsLineCollection.ReadOnly)
            {
                throw new InvalidOperationException("Object is read only!");
            }
        }

        private IServiceProvider SignalsLineCollectionServices => this.SignalsLineCollection.DeviceLogic;

        private ICommand CopyCommand(ICommand command)
        {
            ICommandProcessor commandProcessor = BusinessLogicHelper.GetService<ICommandProcessor>(SignalsLineCollectionServices);

            // The new command keeps the id, objects and arguments of the incoming command. The
            // fields set below are copied over as well.
            ICommand result = commandProcessor.CreateCommand(command.CommandID, command.CommandObjects, command.Arguments);
            result.Arguments["ViewId"] = m_ViewId;

            result.CommandInfo = command.CommandInfo;
            result.ContextObject = command.ContextObject;
            result.WorkingContext = command.WorkingContext;

            return result;
        }

        private void CallSignalCreationFinished(bool createNewSignal)
        {
            // Only the edit that created the signal reports creation as finished. Later edits of
            // the same line do not.
            if (createNewSignal)
            {
                ITraceConfiguration service = BusinessLogicHelper.GetService<ITraceConfiguration>(ConfigurationContainer);
                service.SignalCreationFinished(m_Signal.Signal);
            }
        }
        #endregion
    }
}
