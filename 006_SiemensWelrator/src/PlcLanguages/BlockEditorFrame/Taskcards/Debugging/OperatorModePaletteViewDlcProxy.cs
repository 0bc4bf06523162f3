using System;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.WindowManager;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// Proxy for the CPU operator mode palette view. It forwards to the palette if it can be loaded,
    /// otherwise it acts as an empty view.
    /// </summary>
    internal class OperatorModePaletteViewDlcProxy : IView, IServiceProvider, IViewSessionState
    {
        #region Constants

        /// <summary>
        /// The DLC that hosts the real operator mode palette, loaded on first service request.
        /// </summary>
        private const string OperatorModePaletteDlcId = "Siemens.Welrator.HwConfiguration.Diagnostic.TaskViews.OnlineTools.View.MainCpuView";
        private readonly IWorkingContext m_WorkingContext;

        #endregion Constants

        #region Fields

        private bool m_ServiceProviderInitialized;
        private IServiceProvider m_ServiceProvider;

        #endregion Fields

        private IServiceProvider ServiceProvider
        {
            // A null result is cached through m_ServiceProviderInitialized rather than the field,
            // so a failed load is not retried on every call.
            get { return m_ServiceProvider ?? (m_ServiceProvider = InitializeServiceProvider()); }
        }

        public OperatorModePaletteViewDlcProxy(IWorkingContext workingContext)
        {
            if (workingContext == null)
               throw new ArgumentNullException("workingContext"); 

            m_WorkingContext = workingContext;
        }

        #region Implementation of IServiceProvider

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <returns>
        /// A service object of type <paramref name="serviceType"/>, 
        /// the service provider for the currently loaded appropriate hardware configuration, 
        /// or the current instance if none of them are available and 
        /// the service type is a supported one,
        /// Null if the currently loaded appropriate hardware configuration exists, 
        /// but doesn't support the service and the service type is no supported one.
        /// </returns>
        /// <param name="serviceType">An object that specifies the type of service object to get. </param>
        /// <filterpriority>2</filterpriority>
        public object GetService(Type serviceType)
        {
            // Asking for the proxy type itself always yields this instance, even when the palette
            // has loaded.
            if (serviceType == typeof(OperatorModePaletteViewDlcProxy))
                return this;

            // Once the palette has loaded, every other request goes to it alone, including IView
            // and IViewSessionState; a null answer from it is passed on unchanged.
            if (ServiceProvider != null)
                return ServiceProvider.GetService(serviceType);

            // Fallback when the palette could not be loaded: the proxy serves as its own empty
            // view.
            if ((serviceType == typeof(IView)) || (serviceType == typeof(IViewSessionState)))
                return this;

            return null;
        }

        /// <summary>
        /// Attempts the load at most once per instance; later calls return null without trying
        /// again.
        /// </summary>
        private IServiceProvider InitializeServiceProvider()
        {
            IServiceProvider serviceProvider = null;
            if (!m_ServiceProviderInitialized)
            {
                // Set before the load so that an exception still marks the attempt as done.
                m_ServiceProviderInitialized = true;
                try
                {
                    // A loaded object that is not an IServiceProvider gives null here, and the
                    // proxy behaves as if the load had failed.
                    serviceProvider = 
                        m_WorkingContext.DlcManager.Load(OperatorModePaletteDlcId) as IServiceProvider;
                }
                catch (DlcManagerException)
                {
                    // no CPU operator mode palette available
                }
                catch (DlcManagerInitException)
                {
                    // palette could not be initialized
                }
                catch (ObjectDisposedException)
                {
                    // working context already disposed
                }
            }

            // Null when the load failed, threw one of the caught exceptions, or was already
            // attempted.
            return serviceProvider;
        }

        #endregion Implementation of IServiceProvider

        #region Implementation of IView

        /// <summary>
        /// Gets or sets the view frame that shows this instance.
        /// </summary>
        /// <value>The view frame.</value>
        public IViewFrame ViewFrame
        {
            get; set;
        }

        /// <summary>
        /// Sets the domain logic that this view shows.
        /// </summary>
        /// <value>The domain logic.</value>
        public void SetDomainLogic(IViewDomainLogic domainLogic)
        {
            // ignored
        }

        /// <summary>
        /// Determines whether this view can be closed.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this view can be closed; otherwise, <c>false</c>.
        /// </returns>
        public bool CanClose()
        {
            // throw view away in any case
            return true;
        }

        /// <summary>
        /// Closes this view and releases allocated resources.
        /// </summary>
        public void Close()
        {
            // nothing to close
        }

        /// <summary>
        /// Gets the view control.
        /// </summary>
        /// <value>The view control.</value>
        public System.Windows.Forms.Control Control
        {
            // Each read builds a new empty control; callers must not expect the same instance
            // back.
            get { return new System.Windows.Forms.Control(); }
        }

        /// <summary>
        /// Sets the payload of this view.
        /// </summary>
        /// <param name="payload">The payload.</param>
        public void SetPayload(object payload)
        {
            // nothing to do
        }

        #endregion Implementation of IView

        #region Implementation of IViewSessionState

        /// <summary>
        /// Returns the session state of the domain logic.
        /// </summary>
        /// <param name="sessionReason"></param>
        /// <returns></returns>
        public object GetSession(SessionReason sessionReason)
        {
            // The fallback view has no state to keep across sessions.
            return null;
        }

        /// <summary>
        /// Restores the session of the domain logic.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sessionReason">Restoring reason of saved session.</param>
        public void RestoreSession(object session, SessionReason sessionReason)
        {
            // no need to restore session
        }

        #endregion
    }
}
