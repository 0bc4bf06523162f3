using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.DataBinding.Containers;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// gets notified when a download occors. All alarm templates are checked if they must changed.
    /// There is a method to collect all alarm templates that were modified by central settings.
    /// </summary>
    public class RseDownloadCleanChecker : IRseDownloadCleanChecker, IDlc
    {
        #region private members

        /// <summary>
        /// Keeps the templates that slave GUIs have subscribed to; each one appears at most once.
        /// </summary>
        private System.IServiceProvider m_ServiceProvider;
        private IWorkingContext m_WorkingContext;
        private bool m_InitAlreadyCalled;

        IList<IAlarmDataTemplate> m_AlarmDataTemplates = new List<IAlarmDataTemplate>();
        private IRSECoreObject m_ProjectDataCoreObject;

        private IRseAlarmService m_RseAlarmService;

        #endregion

        #region Public methods for operating on the components

        /// <summary>
        /// the init routine, called after construction of this component
        /// </summary>
        /// <param name="serviceProvider"></param>
        public void Init(System.IServiceProvider serviceProvider)
        {
            // Only the first Init call stores a service provider; later calls are ignored.
            if(m_InitAlreadyCalled)
            {
                return;
            }

            this.m_ServiceProvider = serviceProvider;
            m_InitAlreadyCalled = true;
        }

        /// <summary>
        /// The slave GUIs has subscribed on events, where each alarm sfm template is changed
        /// or deleted. The changes are analyzed and inform DSE about that, so that it
        /// can change the diagnostic alarms.
        /// </summary>
        /// <param name="containerList">A list containing a "AlarmEventsDataPropertyContainer".
        /// which links to the current alarm data templates.</param>
        /// <param name="subscribe">true - subscribe; false - unsubscribe</param>
        public void SubscribeOnAlarmDataTemplate(List<IPropertyContainer> containerList, Boolean subscribe)
        {
            // Every element must be an AlarmEventsDataPropertyContainer, otherwise the foreach
            // cast throws InvalidCastException. A null or empty list does nothing.
            if (containerList != null && containerList.Count > 0)
            {
                // for each template, look if it can be found in container
                foreach (AlarmEventsDataPropertyContainer propertyContainer in containerList)
                {
                    foreach (IAlarmDataTemplate alarmDataTemplate in propertyContainer.FaultCategories.Values)
                    {
                        // Unsubscribing a template that is not held, or subscribing one twice,
                        // does nothing.
                        if (subscribe != true)
                        {
                            if (m_AlarmDataTemplates.Contains(alarmDataTemplate))
                            {
                                m_AlarmDataTemplates.Remove(alarmDataTemplate);
                            }
                        }
                        else
                        {
                            if (!m_AlarmDataTemplates.Contains(alarmDataTemplate))
                            {
                                m_AlarmDataTemplates.Add(alarmDataTemplate);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the project data object on first use and returns quietly if there is none. It
        /// needs Init to have run so that the service provider is set.
        /// </summary>
        public void SetAllDevicesToDirty()
        {
            if (m_ProjectDataCoreObject == null)
            {
                if (!SetProjectDataCoreObject())
                    return;
            }
            // The alarm service is passed by ref so the callee can fill in the cached field.
            m_ProjectDataCoreObject.SetAllDevicesToDirty(m_WorkingContext, ref m_RseAlarmService, m_ServiceProvider);
        }

        #endregion

        #region IDlc Members

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        public string ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Only the first working context is kept; later attaches are accepted but ignored.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            if (m_WorkingContext == null)
            {
                m_WorkingContext = workingContext;
            }
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        /// <summary>
        /// Returns no copy; a clone is not supported.
        /// </summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.Ok; }
        }

        public void Detach()
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Succeeds only when the environment root is of type ProjectData. Otherwise the cached
        /// field is left untouched.
        /// </summary>
        private bool SetProjectDataCoreObject()
        {
            Boolean result = false;
            ICoreContext coreContext = m_ServiceProvider.GetService(typeof(ICoreContext)) as ICoreContext;
            if (coreContext != null)
            {
                ICoreObject currentProject = coreContext.EnvironmentRootObject;
                if (currentProject != null)
                {
                    IRSECoreObject rseCoreObject =
                        new Siemens.Welrator.Rse.Logic.Services.RSECoreObject(currentProject);
                    if (rseCoreObject.IsTypeOf("Siemens.Automation.DomainModel.ProjectData"))
                    {
                        m_ProjectDataCoreObject = rseCoreObject;
                        result = true;
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
