using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.Lang.Platform.DOLInternal.AutoLoad;

namespace Siemens.Welrator.Lang.Platform.DOL.AutoLoad
{
    /// <summary>
    /// Loads all the components that are involved in spl specific processes
    /// </summary>
    internal class AutoLoaderDlc : IDisposable
    {
        #region Members

        private readonly IWorkingContext m_WorkingContext;
        private readonly ITiaProjectManager m_ProjectManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes at construction time; Dispose must be called to unsubscribe if no matching
        /// project ever opens.
        /// </summary>
        public AutoLoaderDlc(IWorkingContext workingContext, ITiaProjectManager projectManager)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            m_ProjectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));

            m_ProjectManager.Opened += ProjectManager_Opened;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            m_ProjectManager.Opened -= ProjectManager_Opened;
        }

        #endregion

        #region Event handlers


        /// <summary>
        /// Is raised when opened a TIA project.
        /// </summary>
        private void ProjectManager_Opened(object sender, TiaProjectEventArgs e)
        {
            // Projects opened in other contexts are ignored and the subscription stays.
            if(IsLoadedIn(e.TiaProject))
            {
                // Unsubscribes before initializing, so the components are started at most once per
                // instance, even for an unsupported application.
                m_ProjectManager.Opened -= ProjectManager_Opened;

                if (IsSupportedApplication(m_WorkingContext.ApplicationId))
                {
                    InitializeComponents();
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Checks whether this DLC is loaded in the ITiaProject context.
        /// </summary>
        private bool IsLoadedIn(ITiaProject project)
        {
            // Returns false when no project is registered in this working context.
            if(!m_WorkingContext.DlcResolver.TryGet(out ITiaProject contextProject)) 
                return false;

            if (contextProject.Equals(project))
                return true;

            return false;
        }

        /// <summary>
        /// Initializes all components that are auto loadable and register via ISplAutoLoadable.
        /// </summary>
        private void InitializeComponents()
        {
            // Components are initialized in the order the resolver returns them; an exception in
            // one stops the rest.
            var autoLoadableServices = m_WorkingContext.DlcResolver.GetAll<ISplAutoLoadable>();
            foreach (var service in autoLoadableServices)
            {
                service.Initialize();
            }
        }


        /// <summary>
        /// This method checks if the application is not supported 
        /// to exit the check before the caching is loaded and everything else what depends on it. 
        /// 
        /// No project merge and creation of a system library is supported.
        /// </summary>
        private static bool IsSupportedApplication(object applicationId)
        {
            var id = (string)applicationId;
            // Only these two application ids are excluded; every other id counts as supported.
            return id != @"CreateSysLib" && id != @"MergeSysLib";
        }
        #endregion
    }
}
