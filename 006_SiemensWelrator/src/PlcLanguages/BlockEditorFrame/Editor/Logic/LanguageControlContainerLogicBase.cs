/*
 * Gives a compile unit its own language service container, linked to a parent container. It
 * registers fixed and callback-created services on that container and passes it to a component
 * manager, which builds the components for the unit's language and context. Init asks the manager
 * for the startup components and adds the UI ones to the assigned language control container.
 * Modification notices from components come in through the IModificationTarget methods, which
 * raise the cancellable Changing event and the Changed event with a timestamp relevance. The debug
 * unit supplier is found on first use and handed back to the monitoring context on release or
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Components;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;



namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic {

    /// <summary>
    /// Implements a container for a control which is specific for a progamming language.
    /// </summary>
    public class LanguageControlContainerLogicBase : IModificationTarget, IDisposable {

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanguageControlContainerLogicBase"/> class.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="componentDescriptionProvider"/>, <paramref name="componentCreator"/>, <paramref name="compileUnit"/> or <paramref name="parentLanguageServiceContainer"/> is <see langword="null"/>.</exception>
        public LanguageControlContainerLogicBase(IComponentDescriptionProvider componentDescriptionProvider,
                                                 IComponentCreator componentCreator,
                                                 ICompileUnit compileUnit,
                                                 ILanguageServiceContainer parentLanguageServiceContainer) {
            if(componentDescriptionProvider == null) {
                throw new ArgumentNullException("componentDescriptionProvider");
            }
            if(componentCreator == null) {
                throw new ArgumentNullException("componentCreator");
            }
            if(compileUnit == null) {
                throw new ArgumentNullException("compileUnit");
            }
            if(parentLanguageServiceContainer == null) {
                throw new ArgumentNullException("parentLanguageServiceContainer");
            }
            // Services are added to this container under either a type key or a name; lookups made
            // while the components are built go through it.
            m_LanguageServiceContainer = new LanguageServiceContainer("NetworkLogic");
            // The callback reads the virtual DebugUnitSupplier property, so the supplier is not
            // resolved until the service is requested, and a subclass override is used.
            m_LanguageServiceContainer.AddService(typeof(IDebugUnitSupplier), (LanguageServiceCreatorCallback)delegate(ILanguageServiceContainer sc, string o) {
                return DebugUnitSupplier;
            });
            m_LanguageServiceContainer.AddService(typeof(IOuterLocationNavigatorFactory),
                this);
            // call OnChanged when the LanguageServiceContainer itself modifies his contents
            m_LanguageServiceContainer.AddService(typeof(IModificationTarget), this);
            // The parent must be set before the "CompileUnit" lookup below, since that lookup is
            // the only one made before the component manager is initialized.
            m_LanguageServiceContainer.ParentServiceContainer = parentLanguageServiceContainer;
            m_LanguageServiceContainer.AddService(typeof(IFLGNetSerializer),
                                                  new LanguageServiceCreatorCallback(
                                                      CreateNewFLGNetSerializer));
            m_LanguageServiceContainer.AddService(typeof(INetworkTemplateValueHandler),
                                                  new LanguageServiceCreatorCallback(
                                                      CreateNetworkTemplateValueHandler));
            m_LanguageServiceContainer.AddService(typeof(ITagInfoFactory), Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments.TagInfoFactory.Instance);
            m_CompileUnit = compileUnit;
            m_ComponentManager = new ComponentManager(componentDescriptionProvider, componentCreator, m_LanguageServiceContainer);
            // When a "CompileUnit" service is already found, only that entry is replaced with this
            // unit and this object is not registered as ILanguageControlContainer. Otherwise both
            // are added. In both branches the manager is initialized with the unit's language and
            // context.
            if(m_LanguageServiceContainer.GetLanguageService("CompileUnit") != null) {
                m_LanguageServiceContainer.RemoveService("CompileUnit");
                m_LanguageServiceContainer.AddService("CompileUnit", m_CompileUnit);
                m_ComponentManager.Initialize(m_CompileUnit.ProgrammingLanguage,
                                              m_CompileUnit.ProgrammingContext);
            }
            else {
                m_LanguageServiceContainer.AddService("CompileUnit", m_CompileUnit);
                m_LanguageServiceContainer.AddService(
                    typeof(ILanguageControlContainer), this);
                m_ComponentManager.Initialize(m_CompileUnit.ProgrammingLanguage,
                                              m_CompileUnit.ProgrammingContext);
            }
            m_ComponentManager.ComponentIdentifier = m_CompileUnit.CoreObject.Id;
            // The cast throws InvalidCastException if the unit's parent is not an
            // IBusinessLogicObject.
            m_ComponentManager.ContextIdentifier = ((IBusinessLogicObject)m_CompileUnit.Parent).CoreObject.Id;
            // The component location is the heading resource text, formatted with the argument 0.
            m_ComponentManager.ComponentLocation = new MultiLanguageString("HeadingNetworkNumber", typeof(GeneralResources), 0);
            m_ComponentManager.DataTag = m_CompileUnit;
        }

        public IUIControl LanguageControlContainer
        {
            get
            {
                return m_LanguageControlContainer;
            }
            set
            {
                m_LanguageControlContainer = value;
            }
        }

        private readonly ImageResourceManager m_ImageResourceManager = new ImageResourceManager();

        protected ImageResourceManager ImageResourceManager
        {
            get
            {
                return m_ImageResourceManager;
            }
        }

        public ILanguageServiceContainer ParentLanguageServiceContainer
        {
            get
            {
                return LanguageServiceContainer.ParentServiceContainer;
            }
        }

        protected internal ComponentManager ComponentManager
        {
            get
            {
                return m_ComponentManager;
            }
        }

        public virtual ICompileUnit CompileUnit
        {
            get
            {
                return m_CompileUnit;
            }
        }

        public bool IsDisposed => m_Disposed;

        public virtual IDebugUnitSupplier DebugUnitSupplier
        {
            get
            {
                // The value is cached in m_DebugUnitSupplier. The unit's own debug unit
                // information is asked first. If it is missing or returns null, the supplier comes
                // from the monitoring context of the unit's parent, which may also give null.
                return Siemens.Welrator.PlcLanguages.Utilities.LazyValue.Get(ref m_DebugUnitSupplier,
                    delegate {
                        if(m_CompileUnit.DebugUnitInformation != null) {
                            IDebugUnitSupplier result = m_CompileUnit.DebugUnitInformation.GetDebugUnitSupplier();
                            if(result != null) {
                                return result;
                            }
                        }
                        return GetDebugUnitSupplierForPlus();
                    });
            }
            set
            {
                m_DebugUnitSupplier = value;
            }
        }

        private IDebugUnitSupplier GetDebugUnitSupplierForPlus() {
            // The monitoring context is looked up as a language service of the unit's parent, not
            // through this object's container.
            IMonitoringContext monitoringContext = InternalUtilities.GetLanguageService<IMonitoringContext>(m_CompileUnit.Parent);
            return monitoringContext == null ? null : monitoringContext.GetDebugUnitSupplier(m_CompileUnit);
        }

        /// <summary>
        /// Does nothing when no supplier has been cached. Otherwise it returns the supplier to the
        /// parent's monitoring context, if one is found, and clears the field in either case.
        /// </summary>
        public void ReleaseDebugUnitSupplier() {
            if(m_DebugUnitSupplier != null) {
                IMonitoringContext monitoringContext = InternalUtilities.GetLanguageService<IMonitoringContext>(m_CompileUnit.Parent);
                if(monitoringContext != null) {
                    monitoringContext.ReleaseDebugUnitSupplier(m_DebugUnitSupplier);
                }
                m_DebugUnitSupplier = null;
            }
        }

        /// <summary>
        /// Raises the <see cref="Changing"/> event.
        /// </summary>
        /// <returns><see langword="false" /> if the change was cancelled; otherwise <see langword="true" />.</returns>
        protected virtual bool OnChanging() {
            // Copying the delegate to a local keeps a handler that unsubscribes between the check
            // and the call from causing a null invocation.
            var ee = Changing;
            if(ee != null) {
                var args = new System.ComponentModel.CancelEventArgs(false);
                ee(this, args);
                // All handlers share one args object, so the change is refused when Cancel is
                // still set after the last handler runs.
                return !args.Cancel;
            }
            // With no subscribers, every change is allowed.
            return true;
        }

        public event System.ComponentModel.CancelEventHandler Changing;

        /// <summary>
        /// Handlers receive a ChangedEventArgs, although the event is typed as a plain
        /// EventHandler, so they must cast to read the relevance.
        /// </summary>
        protected virtual void OnChanged(TimestampRelevance timestampRelevance) {
            var args = new ChangedEventArgs(timestampRelevance);
            var ee = Changed;
            if(ee != null) {
                ee(this, args);
            }
        }

        public event EventHandler Changed;

        protected virtual void Dispose(bool disposing) {
            // m_Disposed is set before teardown starts, so a second Dispose call, or a call with
            // disposing false, does nothing.
            if(disposing && !IsDisposed) {
                m_Disposed = true;
                m_ComponentManager.Dispose();
                m_ImageResourceManager.Dispose();
                // The debug supplier is released last, after the component manager and image
                // resources are disposed.
                ReleaseDebugUnitSupplier();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Throws for a null identification. Otherwise the Changing handlers decide whether the
        /// modification may go ahead.
        /// </summary>
        public virtual bool Modifying(IIdentification identification) {
            if(identification == null) {
                throw new ArgumentNullException("identification");
            }
            return OnChanging();
        }

        public virtual void Modified(IIdentification identification) {
            if(identification == null) {
                throw new ArgumentNullException("identification");
            }
            // Changes reported by a hidden user control or hidden text box are dropped, and
            // Changed is not raised for them.
            if((identification is Siemens.Automation.UI.Controls.UserControl) && (((Control)(Siemens.Automation.UI.Controls.UserControl)identification).Visible == false)) {
                return;
            }
            if((identification is TextBox) && (!((TextBox)identification).Visible)) {
                return;
            }
            // For example, a visible comment control reports Comments relevance, while any other
            // visible control reports Logic.
            TimestampRelevance timestampRelevance = TimestampRelevance.Logic;
            if(identification is ICommentControl) {
                timestampRelevance = TimestampRelevance.Comments;
            }
            OnChanged(timestampRelevance);
        }

        /// <summary>
        /// wasEmpty is not used. This overload always reports Logic, even for comment controls and
        /// hidden controls.
        /// </summary>
        public virtual void Modified(IIdentification identification, bool wasEmpty) {
            if(identification == null) {
                throw new ArgumentNullException("identification");
            }
            OnChanged(TimestampRelevance.Logic);
        }

        /// <summary>
        /// The caller's relevance is passed through unchanged, and visibility is not checked.
        /// </summary>
        public virtual void Modified(IIdentification identification, bool wasEmpty, TimestampRelevance timestampRelevance) {
            if(identification == null) {
                throw new ArgumentNullException("identification");
            }
            OnChanged(timestampRelevance);
        }
		
        public ILanguageServiceContainer LanguageServiceContainer
        {
            get
            {
                return m_LanguageServiceContainer;
            }
        }   
        
        public virtual void Init() {
            // The startup components are created before the container check, so they exist even
            // when no language control container has been assigned; they are just not added to any
            // UI.
            IEnumerable<IComponent> components = ComponentManager.CreateStartupComponents(PreCreation.PreCreateSynced);
            if(m_LanguageControlContainer == null) {
                return;
            }
            // Only components that implement IUIControl are added, in the order the manager
            // returns them.
            foreach(IUIControl component in components.OfType<IUIControl>()) {
                m_LanguageControlContainer.AddUIControl(component);
            }
        }

        private readonly ILanguageServiceContainer m_LanguageServiceContainer;
        private readonly ComponentManager m_ComponentManager;
        private readonly ICompileUnit m_CompileUnit;
        private IDebugUnitSupplier m_DebugUnitSupplier;
        private IUIControl m_LanguageControlContainer;
        private bool m_Disposed;

        /// <summary>
        /// Runs when IFLGNetSerializer is requested. The serializer DLC is looked up through the
        /// container passed to the callback, and InvalidOperationException is thrown if it cannot
        /// be found.
        /// </summary>
        private IFLGNetSerializer CreateNewFLGNetSerializer(ILanguageServiceContainer container, string servicename) {
            IFLGNetSerializerDlc serializerDlc = container.GetLanguageService<IFLGNetSerializerDlc>();
            if(serializerDlc == null) {
                throw new InvalidOperationException("Could not find service 'FLGNetSerializerDlc' in LanguageServiceContainer.");
            }
            NameObjectCollection dlcProviders = new NameObjectCollection();
            // The DLC receives the compile unit and the parent's ident manager under the fixed
            // names "ICompileUnit" and "IIdentManager".
            dlcProviders["ICompileUnit"] = m_CompileUnit;
            dlcProviders["IIdentManager"] = m_CompileUnit.Parent.IdentManager;
            return serializerDlc.GetNewFLGNetSerializer(dlcProviders);
        }

        private INetworkTemplateValueHandler CreateNetworkTemplateValueHandler(ILanguageServiceContainer container, string servicename) {
            // The handler is built from the parent's ident manager and the unit's RefID each time
            // the callback runs.
            return new NetworkTemplateValueHandler(m_CompileUnit.Parent.IdentManager, m_CompileUnit.RefID);
        }

	}

}
