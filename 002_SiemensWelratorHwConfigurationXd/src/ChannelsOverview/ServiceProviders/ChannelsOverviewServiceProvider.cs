/*
 * Service lookup handed to the channels grid view. It answers with the working context, command
 * target, selection provider and view session state it was given when built. Session state is
 * served through a ServiceContainer that is created on the first request for it. Any other service
 * type gives null.
 */
using System;
using System.ComponentModel.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.FrameApplication.ViewManager.SubView;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.ServiceProviders
{
    /// <summary>
    /// The reference fields hold objects owned by the caller; Dispose disposes only the container
    /// that this class creates itself.
    /// </summary>
    internal class ChannelsOverviewServiceProvider : IServiceProvider, IDisposable
    {
        private IWorkingContext m_ViewWorkingContext;

        private ILocalSelectionProvider m_GridSelectionProvider;

        private ICommandTarget m_GridCommandTarget;

        private IViewSessionState m_GridViewSessionStateProvider;

        private ServiceContainer m_ServiceContainer;

        internal ChannelsOverviewServiceProvider(IWorkingContext viewWorkingContext, ICommandTarget gridCommandTarget, ILocalSelectionProvider gridSelectionProvider, IViewSessionState gridViewSessionStateProvider)
        {
            m_ViewWorkingContext = viewWorkingContext;
            m_GridCommandTarget = gridCommandTarget;
            m_GridSelectionProvider = gridSelectionProvider;
            m_GridViewSessionStateProvider = gridViewSessionStateProvider;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IWorkingContext))
            {
                return m_ViewWorkingContext;
            }
            // The container is built lazily on the first request for either type. Only
            // IViewSessionState is registered in it, so for IPersistSubView the answer depends on
            // the container's own lookup.
            if (serviceType == typeof(IPersistSubView) || serviceType == typeof(IViewSessionState))
            {
                if (m_ServiceContainer == null)
                {
                    m_ServiceContainer = new ServiceContainer();
                    m_ServiceContainer.AddService(typeof(IViewSessionState), m_GridViewSessionStateProvider);
                }
                // After Dispose the container field is null, so a later request here builds a new
                // container.
                return m_ServiceContainer.GetService(serviceType);
            }
            if (serviceType == typeof(ICommandTarget))
            {
                return m_GridCommandTarget;
            }
            if (serviceType == typeof(ILocalSelectionProvider))
            {
                return m_GridSelectionProvider;
            }
            return null;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        /// <summary>
        /// Clears the container and the selection provider. After this, ILocalSelectionProvider
        /// requests return null, while the working context and command target are still returned.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_ServiceContainer != null)
                {
                    m_ServiceContainer.Dispose();
                    m_ServiceContainer = null;
                }
                m_GridSelectionProvider = null;
            }
        }
    }
}
