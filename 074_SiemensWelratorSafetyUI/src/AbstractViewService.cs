using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.UI.ViewInterface;

namespace Siemens.Welrator.Safety.UI
{
    ///<summary>
    /// Base class for all services
    ///</summary>
    public abstract class AbstractViewService : Siemens.Automation.UI.Controls.UserControl, IView, IServiceProvider, IDlc
    {
        /// <summary>
        /// The service container for this object.
        /// </summary>
        protected IServiceContainer ServiceContainer
        {
            // Reads through the embedded DLC, so services are shared across views that use the
            // same container.
            get { return m_Dlc.EmbeddedServiceContainer; }
        }

        #region Implementing methods of the IDlc-Interface

        /// <summary>
        /// The explicit IDlc members below call through this property, which is the embedded
        /// service, not this view; calling the interface on this would recurse.
        /// </summary>
        private IDlc IDlc
        {
            get { return m_Dlc; }
        }

        /// <summary>
        /// Address of the dialog frame for this view. Null if this view is not embedded in a dialog.
        /// </summary>
        protected IDialogFrame DialogFrame
        {
            get
            {
                // Null when no frame is set or the parent frame is not a dialog frame.
                return ViewFrame?.ParentFrame as IDialogFrame;
            }
        }

        /// <summary>
        /// The editor page holding the frame of this view (the view frame's service). Null if this view is not in an editor.
        /// </summary>
        protected IEditorPageFrame EditorPageFrame
        {
            get { return ViewFrame?.GetService(typeof(IEditorPageFrame)) as IEditorPageFrame; }
        }

        /// <summary>
        /// The editor frame this view belongs to (the view frame's service). Null if this view is not in an editor.
        /// </summary>
        protected IEditorFrame EditorFrame
        {
            get { return ViewFrame?.GetService(typeof(IEditorFrame)) as IEditorFrame; }
        }

        /// <summary>
        /// The path navigation bar of the frame of this view (the view frame's service), showing the path to the edited object.
        /// </summary>
        protected IPathNavigator PathNavigator
        {
            get { return ViewFrame?.GetService(typeof(IPathNavigator)) as IPathNavigator; }
        }

        ///<summary>
        /// Attaches this Dlc and all of its services within the specified working context.
        ///</summary>
        ///<param name="workingContext">The working context to attach this DLC into.</param>
        ///<returns>True if the attach was successful; otherwise false</returns>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            // Host must be set before attaching, because the embedded service forwards OnAttach
            // and OnCanUnload to it.
            m_Dlc.Host = this;
            return IDlc.Attach(workingContext);
        }


        ///<summary>
        /// Called by the ApplicationContext at the end of attaching the DLC
        ///</summary>
        void IDlc.PostAttach()
        {
            IDlc.PostAttach();
            OnPostAttach();
        }

        ///<summary>
        /// Called by the ApplicationContext at the start of detaching the DLC. Prepare to be detached.
        ///</summary>
        void IDlc.PreDetach()
        {
            IDlc.PreDetach();
        }

        ///<summary>
        /// Called by the ApplicationContext to verify that the Dlc is in a valid state and is ready
        /// to be detached
        ///</summary>
        PreDetachResults IDlc.CanUnload
        {
            get { return IDlc.CanUnload; }
        }

        ///<summary>
        /// Called by the ApplicationContext to detach itself
        ///</summary>
        void IDlc.Detach()
        {
            IDlc.Detach();
        }

        ///<summary>
        /// Clones a new instance of this DLC object and attaches to the working context
        ///</summary>
        ///<param name="workingContext">The working context to attach the new instance into.</param>
        ///<returns>Returns the instance of the new DLC</returns>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return IDlc.Clone(workingContext);
        }

        ///<summary>
        /// The name of this Dlc.
        ///</summary>
        string IDlc.ClassName
        {
            get
            {
                return IDlc.ClassName;
            }
        }

        /// <summary>
        /// Returns the complete working context.
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get
            {
                return IDlc.WorkingContext;
            }
        }
        #endregion

        /// <summary>
        /// The Dlc of this view.
        /// </summary>
        /// <remarks>Needed for sharing members across views.</remarks>
        private readonly EmbeddedService m_Dlc = EmbeddedService.CreateInstance();

        /// <summary>
        /// Utility class providing minimial functionality to enable
        /// creating a ServiceContainer.
        /// </summary>
        internal class EmbeddedService : AbstractDlc, IDisposable
        {
            /// <summary>
            /// The constructor is private, so instances are made only here.
            /// </summary>
            internal static EmbeddedService CreateInstance()
            {
                return new EmbeddedService();
            }
            /// <summary>
            /// LocalSelectionProvider
            /// </summary>
            private readonly Automation.CommonServices.LocalSelectionProvider m_LocalSelectionProvider = new LocalSelectionProvider();
            /// <summary>
            /// Controlcommand-Routing.
            /// </summary>
            private ControlCommandMediator m_TextControlMediator;


            /// <summary>
            /// Initializes a new instance of the <see cref="EmbeddedService"/> class.
            /// </summary>
            private EmbeddedService()
            {
                if (m_LocalSelectionProvider is null)
                {
                    m_LocalSelectionProvider = new LocalSelectionProvider();
                }
                // The selection provider always holds one placeholder object, so the selection is
                // never empty.
                m_LocalSelectionProvider.Add(new object());
            }


            /// <summary>
            /// Forwards the attach to the host view.
            /// </summary>
            protected override bool OnAttach()
            {
                return Host.OnAttach();
            }

            protected override PreDetachResults OnCanUnload()
            {
                return Host.OnCanUnload();
            }

            /// <summary>
            /// Gets the shortcut service.
            /// </summary>
            /// <param name="serviceType">Type of the service.</param>
            /// <returns></returns>
            public object GetShortcutService(Type serviceType)
            {
                if (serviceType == typeof(ILocalSelectionProvider))
                {
                    return m_LocalSelectionProvider;
                }

                if (serviceType == typeof(ICommandTarget))
                {
                    if (m_TextControlMediator == null)
                    {
                        // Created once, on the first request, with the host view and current
                        // working context; Dispose releases it.
                        m_TextControlMediator = new Automation.FrameApplication.ControlCommandRouting.
                            ControlCommandMediator(Host, WorkingContext, null);
                    }
                    return m_TextControlMediator;
                }

                // Service types other than these two are not provided by this view.
                return null;
            }
            /// <summary>
            /// Gets or sets the Host
            /// </summary>
            internal AbstractViewService Host { get; set; }

            ///<summary>
            /// Gets the Container with all registered services.
            ///</summary>
            internal IServiceContainer EmbeddedServiceContainer
            {
                get { return ServiceContainer; }
            }

            public void Dispose()
            {
                if (m_TextControlMediator != null)
                {
                    m_TextControlMediator.Dispose();
                }

                if (m_LocalSelectionProvider != null)
                {
                    m_LocalSelectionProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Dialog frame window.
        /// </summary>
        protected IViewFrame ViewFrame { get; private set; }


        /// <summary>
        /// Called during the Attach.
        /// </summary>
        protected virtual bool OnAttach()
        {
            return true;
        }

        /// <summary>
        /// Called after the Attach, once the services are registered.
        /// </summary>
        protected virtual void OnPostAttach()
        {
        }

        /// <summary>
        /// Called when the view is closed.
        /// </summary>
        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Called when the view gets its domain logic.
        /// </summary>
        protected virtual void OnSetDomainLogic(IViewDomainLogic domainLogic)
        {
        }

        /// <summary>
        /// Called when the frame hosting the view is set.
        /// </summary>
        protected virtual void OnSetViewFrame()
        {
        }


        private PreDetachResults OnCanUnload()
        {
            // The embedded service returns this as its unload answer for every view.
            return PreDetachResults.GrantCancel;
        }

        /// <summary>
        /// Tests whether the view can close.
        /// </summary>
        /// <returns>true if the view can close.</returns>
        bool IView.CanClose()
        {
            return true;
        }

        /// <summary>
        /// Method for closing the view.
        /// </summary>
        void IView.Close()
        {
            OnClose();
        }

        /// <summary>
        /// Gets the view's control.
        /// </summary>
        /// <value>The control on this view.</value>
        Control IView.Control
        {
            get { return this; }
        }

        /// <summary>
        /// Set the view's domain logic.
        /// </summary>
        /// <param name="domainLogic">The domain logic to be handled by the view.</param>
        void IView.SetDomainLogic(IViewDomainLogic domainLogic)
        {
            OnSetDomainLogic(domainLogic);
        }

        /// <summary>
        /// Set the view's payload.
        /// </summary>
        /// <param name="payload">The payload for the frame.</param>
        void IView.SetPayload(object payload)
        {
            // Derived views react to the payload by overriding OnSetPayload.
            OnSetPayload(payload);
        }

        /// <summary>
        /// Sets the IFrame hosting this view.
        /// </summary>
        IViewFrame IView.ViewFrame
        {
            get { return ViewFrame; }
            set
            {
                ViewFrame = value;
                OnSetViewFrame();
            }
        }


        /// <summary>
        /// Called after payload is set.
        /// </summary>
        /// <param name="payload">payload.</param>
        protected virtual void OnSetPayload(object payload)
        { }

        #region Implementing methods of the IServiceProvider-Interface
        /// <summary>
        /// Gets the specified service.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns></returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            return OnGetService(serviceType);
        }

        /// <summary>
        /// Gets the shortcut service.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>Service</returns>
        protected object GetShortcutService(Type serviceType)
        {
            if (m_Dlc != null)
            {
                return m_Dlc.GetShortcutService(serviceType);
            }

            return null;
        }
        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns></returns>
        protected virtual object OnGetService(Type serviceType)
        {
            return GetShortcutService(serviceType);
        }
        #endregion
    }
}
