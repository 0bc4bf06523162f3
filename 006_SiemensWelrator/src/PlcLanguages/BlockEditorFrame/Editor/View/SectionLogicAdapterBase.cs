namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
    using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications;
    using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Automation.Basics;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Wraps a section logic control inside a document.
    /// </summary>
    public class SectionLogicAdapterBase : IFlushable, IDisposable, IProvideSelectedIdents, IServiceComponent, Components.IComponent, IOptimizedUseLanguageServices, IUseLanguageServices
    {
        private IContent m_Control;
        private ICompileUnitInternal m_CompileUnit;
        private IDisplaySettings m_DisplaySettings;
        private SubscriptionCollection<int> m_Subscriptions;
        private bool m_SuppressUpdate;
        private ProgrammingLanguage m_ProgrammingLanguage;

        /// <summary>
        /// Gets the <see cref="ICompileUnitInternal"/>.
        /// </summary>
        /// <value>The <see cref="ICompileUnitInternal"/>.</value>
        public ICompileUnitInternal CompileUnit
        {
            get
            {
                return m_CompileUnit;
            }
        }

        /// <summary>
        /// Gets the <see cref="IContent"/>.
        /// </summary>
        /// <value>The <see cref="IContent"/>.</value>
        public IContent Control
        {
            get
            {
                return m_Control;
            }
        }

        private void DisplaySettingsChanged(object sender, DisplaySettingChangedEventArgs argument)
        {
            // Only ReadOnly is forwarded live. The mnemonic mode is applied only when
            // UpdateControl runs.
            if (argument.Name == "ReadOnly")
            {
                ((ILanguageControl)m_Control).ReadOnly = (bool)argument.Value;
            }
        }

        /// <summary>
        /// Constructor for derived classes only.
        /// </summary>
        protected SectionLogicAdapterBase()
        {
        }

        /// <summary>
        /// This method is called by the event handler.
        /// The routine will be called with changes in the code.
        /// </summary>
        /// <param name="informControl">Specifies whether the control shall be informed about the changes.</param>
        /// <param name="undoRedo">Specifies whether the change has been caused by an undo or redo operation.</param>
        /// <param name="changes">The changes to the compile unit that caused the notification to be sent.</param>
        public void UpdateControlWithoutDelete(
            bool informControl,
            bool undoRedo,
            CompileUnitChangeTypes changes)
        {
            // Begin and End are always paired. undoRedo tells the control whether the incoming
            // content comes from an undo or redo.
            if (informControl)
            {
                m_Control.BeginContentInitialization(undoRedo);
            }

            string xml = m_CompileUnit.Xml;
            bool isEncryptedData = false;
            // An empty or null XML string is never parsed; it counts as not encrypted and goes to
            // the control as it is.
            if (!string.IsNullOrEmpty(xml))
            {
                XmlReader reader = m_CompileUnit.XmlReader;
                /* If document is encoded we need to check it */
                isEncryptedData = (reader.MoveToContent() == XmlNodeType.Element)
                                  && (reader.Name == "EncryptedData");
            }

            // When the root element is EncryptedData, neither code nor additional data reaches the
            // control. The Begin/End initialization pair still runs, so the control is left
            // consistent.
            if (!isEncryptedData)
            {
                // update xml of compile unit
                if (changes.HasAnyFlag(CompileUnitChangeTypes.Code))
                {
                    m_Control.UpdateXml(xml);
                }

                // update window(section) properties
                if (changes.HasAnyFlag(CompileUnitChangeTypes.Properties) || m_Control.UpdateAdditionalDataAlongXMLUpdate && changes.HasAnyFlag(CompileUnitChangeTypes.Code))
                {
                    string additionalDataName = m_Control.AdditionalDataName;
                    if (!string.IsNullOrEmpty(additionalDataName))
                    {
                        string additionalDataXml;
                        m_CompileUnit.GetAdditionalData(additionalDataName, out additionalDataXml);
                        m_Control.SetAdditionalData(additionalDataXml);
                    }
                }
            }

            if (informControl)
            {
                m_Control.EndContentInitialization();
            }
        }

        /// <summary>
        /// Returns all selected idents.
        /// </summary>
        /// <returns>All selected idents.</returns>
        public virtual IList<IIdent> GetSelectedIdents()
        {
            List<IIdent> selectedIdents = new List<IIdent>();
            ISelectionProvider selection = (ISelectionProvider)m_Control;
            // Selected components that are not service providers are skipped.
            foreach (IServiceProvider element in selection.GetSelectedComponents().OfType<IServiceProvider>())
            {
                IIdent ident = element.GetService<IIdent>();
                selectedIdents.Add(ident);
            }

            return selectedIdents;
        }

        /// <summary>
        /// Gets or sets the <see cref="ILanguageServiceProvider"/> for this component.
        /// </summary>
        /// <value>The <see cref="ILanguageServiceProvider"/> for this component.</value>
        public ILanguageServiceProvider LanguageServiceProvider
        {
            get;
            set;
        }

        /// <summary>
        /// This method is called by the enclosing parent component
        /// at the initialization time of all given services.
        /// Is is assured that all required services exist.
        /// </summary>
        public void ServicesInitialized()
        {
            // Services must exist before subscribing, because the subscriptions use the compile
            // unit's RefID. The initial load is wrapped in Begin/End initialization like every
            // later update.
            InitializeServices();

            RegisterNotifications();

            m_Control.BeginContentInitialization(false);
            UpdateControl();
            m_Control.EndContentInitialization();
        }

        /// <summary>
        /// This method is called by the enclosing parent component
        /// at the reinitialization time of all given services.
        /// </summary>
        public virtual void ReuseServicesInitialized()
        {
            ReinitializeServices();

            m_Control.BeginContentInitialization(false);
            UpdateControl();
            m_Control.EndContentInitialization();
        }

        /// <summary>
        /// flush the content to the CompileUnit
        /// </summary>
        public void Flush()
        {
            // No flush while an undo runs. Otherwise the control's current content would be
            // written over the compile unit state that the undo is restoring.
            if (IsFlushForbidden())
            {
                return;
            }

            // Updates are suppressed while writing back because the Write subscription is invoked
            // immediately. Without this, the control's own edits would come straight back through
            // OnCompileUnitChanged and reload the control in the middle of the flush.
            m_SuppressUpdate = true;

            FlushCode();
            FlushAdditionalData();

            m_SuppressUpdate = false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        protected bool IsDisposed
        {
            get;
            private set;
        }

        /// <summary>
        /// Releases all unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // Disposal runs at most once. Updates are suppressed before unsubscribing, so a
            // notification that arrives in between does nothing.
            if (disposing && !IsDisposed)
            {
                IsDisposed = true;

                m_SuppressUpdate = true;

                UnregisterNotifications();

                if (m_DisplaySettings != null)
                {
                    m_DisplaySettings.SettingChanged -= DisplaySettingsChanged;
                    m_DisplaySettings = null;
                }
            }
        }

        /// <summary>
        /// flush the code to the CompileUnit
        /// </summary>
        protected virtual void FlushCode()
        {
        }

        /// <summary>
        /// flush the additional data to the CompileUnit
        /// </summary>
        protected virtual void FlushAdditionalData()
        {
            string additionalData = m_Control.GetAdditionalData();

            string additionalDataFromCompileUnit;
            m_CompileUnit.GetAdditionalData(out additionalDataFromCompileUnit);

            // A null from the control means there is no additional data to write. Equal content is
            // skipped so that no change notification is raised without a real difference.
            if (additionalData != null && !additionalData.Equals(additionalDataFromCompileUnit))
            {
                /*Changing of properties (to increase the timestamps) are not relevant*/
                m_CompileUnit.SetAdditionalData(additionalData, TimestampRelevance.None);
            }
        }

        /// <summary>
        /// Inits the getting of the services from parent componenet.
        /// </summary>
        protected virtual void InitializeServices()
        {
            // When no editing control exists, the print control is used instead. Either one must
            // be present.
            m_Control =
                (IContent)this.LanguageServiceProvider.GetLanguageService("SectionLogicControl")
                ?? (IContent)this.LanguageServiceProvider.GetLanguageService("SectionPrintLogicControl");
            if (m_Control == null)
            {
                throw new System.InvalidOperationException("The control could not be retrieved.");
            }

            m_CompileUnit = (ICompileUnitInternal)this.LanguageServiceProvider.GetLanguageService("CompileUnit");
            if (m_CompileUnit == null)
            {
                throw new System.InvalidOperationException("The compile unit could not be retrieved.");
            }

            m_ProgrammingLanguage = m_CompileUnit.ProgrammingLanguage;
            m_DisplaySettings =
                this.LanguageServiceProvider.GetLanguageService(typeof(IDisplaySettings)) as IDisplaySettings;
            if (m_DisplaySettings != null)
            {
                m_DisplaySettings.SettingChanged += this.DisplaySettingsChanged;
            }
        }

        /// <summary>
        /// Inits the getting of the services from parent componenet.
        /// </summary>
        protected virtual void ReinitializeServices()
        {
            // Reuse looks up only the editing control. The compile unit and display settings must
            // still be present from the earlier InitializeServices, and the SettingChanged handler
            // stays attached from there.
            m_Control =
                (IContent)this.LanguageServiceProvider.GetLanguageService("SectionLogicControl");
            if (m_Control == null)
            {
                throw new InvalidOperationException("The control could not be retrieved.");
            }

            if (m_CompileUnit == null)
            {
                throw new InvalidOperationException("The compile unit is not set.");
            }

            m_ProgrammingLanguage = m_CompileUnit.ProgrammingLanguage;
            if (m_DisplaySettings == null)
            {
                throw new InvalidOperationException("The display settngs are not set.");
            }
        }

        /// <summary>
        /// Called when [compile unit changed].
        /// </summary>
        /// <param name="undoRedo">if set to <c>true</c> [undo redo].</param>
        /// <param name="changeTypes">The change types.</param>
        protected virtual void OnCompileUnitChanged(bool undoRedo, CompileUnitChangeTypes changeTypes)
        {
            if (m_SuppressUpdate)
            {
                return;
            }

            // Ignore notification, if programming language has changed
            if (m_CompileUnit.ProgrammingLanguage != m_ProgrammingLanguage)
            {
                return;
            }

            if (changeTypes.HasAnyFlag(CompileUnitChangeTypes.Code) ||
                changeTypes.HasAnyFlag(CompileUnitChangeTypes.Properties) ||
                changeTypes.HasAnyFlag(CompileUnitChangeTypes.AnnotationProperties))
            {
                BlockEditorLogicBase logic = this.LanguageServiceProvider.GetLanguageService<BlockEditorLogicBase>();
                // A closing editor or a deleted core object leaves nothing meaningful to show, so
                // the notification is dropped instead of loading the control.
                bool closing = logic != null && logic.BlockEditorControlBase.IsClosing;
                bool xmlIsEmpty = m_CompileUnit.CoreObject == null || m_CompileUnit.CoreObject.IsDeleted;
                if (closing || xmlIsEmpty)
                {
                    return;
                }
                this.UpdateControlWithoutDelete(
                    true,
                    undoRedo,
                    changeTypes);
            }
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        protected virtual void UpdateControl()
        {
            ILanguageControl control = (ILanguageControl)m_Control;

            // Use multi context support if available
            var multiContextControl = m_Control as ILanguageControlMultiTargetContextSupport;
            if (multiContextControl != null)
            {
                // The sequence is produced lazily and is only evaluated when the control
                // enumerates it.
                multiContextControl.SetTargetContextEnumerable(GetTargetContext(m_CompileUnit));
            }
            else
            {
                // Otherwise fall back to single context support
                control.TargetContext = GetTargetContext(m_CompileUnit).First();
            }

            control.ProgrammingLanguage = m_CompileUnit.ProgrammingLanguage;
            // This is an unboxing cast, so the stored setting must be exactly of this enum type.
            control.MnemonicMode = (Automation.DomainModel.Mnemonic)m_DisplaySettings["Mnemonic"];
            ((IUIControl)m_Control).Visible = true;

            // A new compile unit may have no XML at all, so an empty string is passed to the
            // control instead of null.
            if (m_CompileUnit.IsEmpty)
            {
                // For a new element we do not have a valid XML document
                string xml = m_CompileUnit.Xml ?? string.Empty;
                m_Control.SetXml(xml);
            }
            else
            {
                //m_CompileUnit.Xml can be huge (1MB+). Pass it to control as XmlReader, so no need to allocate size of Xml in Managed Heap
                m_Control.SetXml(m_CompileUnit.XmlReader);
            }

            string additionalDataName = m_Control.AdditionalDataName;
            if (!string.IsNullOrEmpty(additionalDataName))
            {
                string  additionalDataXml;
                m_CompileUnit.GetAdditionalData(additionalDataName, out additionalDataXml);
                m_Control.SetAdditionalData(additionalDataXml);
            }

            // ReadOnly is applied after the content has been loaded.
            control.ReadOnly = (bool)m_DisplaySettings["ReadOnly"];
        }

        private void RegisterNotifications()
        {
            var notifier = (INotificationMediator)this.LanguageServiceProvider.GetLanguageService(typeof(INotificationMediator));
            // Without a mediator no subscriptions are made. m_Subscriptions then stays null, which
            // UnregisterNotifications accepts.
            if (notifier == null)
            {
                return;
            }

            m_Subscriptions = new SubscriptionCollection<int>();

            // Direct writes are delivered immediately and are treated as normal edits by the
            // handler.
            ISubscription<int> subscription = notifier.SubscribeForCompileUnit(
                NotificationType.Write,
                CompileUnitChangeTypes.Code | CompileUnitChangeTypes.Properties | CompileUnitChangeTypes.AnnotationProperties,
                m_CompileUnit.RefID,
                this.CompileUnitNotificationHandler,
                NotificationBehavior.InvokeImmediate);
            m_Subscriptions.Add(subscription);

            // UpdateBL notifications are delivered delayed, and the handler passes them on as
            // undo/redo changes.
            subscription = notifier.SubscribeForCompileUnit(
                NotificationType.UpdateBL,
                CompileUnitChangeTypes.Code | CompileUnitChangeTypes.Properties | CompileUnitChangeTypes.AnnotationProperties,
                m_CompileUnit.RefID,
                this.CompileUnitNotificationHandler,
                NotificationBehavior.InvokeDelayed);
            m_Subscriptions.Add(subscription);
        }

        private static IEnumerable<string> GetTargetContext(ICompileUnit compileUnit)
        {
            // This always yields exactly one value, so First() in UpdateControl cannot fail. For
            // example, "PlusCode" on an S7_1500 yields "Plus_1500", and "MC7_CLASSIC" on an S7_300
            // yields "Classic_300". Any other context or PLC scope yields the parent's
            // TargetContext unchanged.
            switch (compileUnit.Parent.TargetContext)
            {
                case "PlusCode":
                case "MC7_CLASSIC":
                    {
                        var plcInfo = compileUnit.Parent.PLC;
                        switch (plcInfo.PlcScope)
                        {
                            case PlcScope.S7_1200: yield return "Plus_1200"; break;
                            case PlcScope.S7_1200_G2: yield return "Plus_1200G2"; break;
                            case PlcScope.S7_1500: yield return "Plus_1500"; break;
                            case PlcScope.S7_300: yield return "Classic_300"; break;
                            case PlcScope.S7_400: yield return "Classic_400"; break;
                            default: yield return compileUnit.Parent.TargetContext; break;
                        }
                    }
                    break;
                default:
                    yield return compileUnit.Parent.TargetContext;
                    break;
            }
        }

        private void UnregisterNotifications()
        {
            if (m_Subscriptions != null)
            {
                m_Subscriptions.Unsubscribe();
                m_Subscriptions.Dispose();
                m_Subscriptions = null;
            }
        }

        private void CompileUnitNotificationHandler(
            ISubscription<int> subscription,
            NotificationType notificationType,
            CompileUnitChangeTypes compileUnitChangeTypes,
            ICompileUnitChanges compileUnitChanges)
        {
            bool undoRedo;
            switch (notificationType)
            {
                case NotificationType.Write:
                    undoRedo = false;
                    break;
                case NotificationType.UpdateBL:
                    undoRedo = true;
                    break;
                default:
                    // Only the two subscribed notification types are expected here. Anything else
                    // is treated as a programming error.
                    throw new InvalidOperationException("Only Write and UpdateBL notifications can be handled.");
            }

            // Only the first changed compile unit is looked at. An empty change list is ignored.
            var compileUnitChange = compileUnitChanges.GetChangedCompileUnits().FirstOrDefault();
            if (compileUnitChange == null)
            {
                return;
            }

            ICompileUnit changedCompileUnit = compileUnitChange.ChangedCompileUnit;

            // INFO: The changedCompileUnit will be either this.m_CompileUnit or a child if this is a hosted section logic, so it's OK to ignore the event in the latter case
            if (this.m_CompileUnit != changedCompileUnit)
            {
                return;
            }

            this.OnCompileUnitChanged(undoRedo, compileUnitChangeTypes);
        }

        private bool IsFlushForbidden()
        {
            var logic = this.LanguageServiceProvider.GetLanguageService(typeof(BlockEditorLogicBase)) as BlockEditorLogicBase;
            return logic != null && logic.DuringUndo;
        }
    }
}
