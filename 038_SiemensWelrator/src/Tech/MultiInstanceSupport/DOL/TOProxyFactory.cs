/*
 * Supplies the business logic objects for TO proxies and upgrades stored proxies during project
 * conversion. Each request for a business logic object builds a DI container from the core object
 * and the three injected factories, and returns that container's object. The conversion hook does
 * work only in hook pass 22, where it reads the old stored version of the
 * TechnologicalDataBlockProxyData type and decides whether to delete and/or recreate all proxies.
 * The constructor sets all state, and Dispose clears it.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Tech.MultiInstanceSupport.DAC;
using Siemens.Welrator.Tech.MultiInstanceSupport.DACPrivate;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLInternal;
using Siemens.Welrator.Tech.MultiInstanceSupport.UILPrivate;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    /// <summary>
    /// BusinessLogicObjectFactory for TO proxy business logic objects.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.Tech.MultiInstanceSupport.DOL.TOProxyFactory")]
    internal partial class TOProxyFactory : IBusinessLogicObjectFactory, IConvertPhaseHook, ICoreHook, IDisposable
    {
        #region Private members

        /// <summary>
        /// These fields are set only by the constructor and nulled by Dispose, so calling
        /// CreateBusinessLogicObject or OnConvert after Dispose would pass or dereference nulls.
        /// </summary>
        private ICorePersistence m_CorePersistence = null;
        private ITOProxyDACFactory m_TOProxyDACFactory = null;
        private ITOProxyDOLFactory m_TOProxyDOLFactory = null;
        private ITOProxyUILFactory m_TOProxyUILFactory = null;

        #endregion

        #region Protected members

        private ICorePersistence CorePersistence
        {
            get { return m_CorePersistence; }
        }

        #endregion

        #region IbusinessLogicObjectFactory Members

        /// <summary>
        /// serviceCookie is ignored, and each call builds a fresh container, so repeated calls for
        /// the same core object go through separate containers.
        /// </summary>
        IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            TOProxyDIContainer container = new TOProxyDIContainer(coreObject, m_TOProxyDACFactory, m_TOProxyDOLFactory, m_TOProxyUILFactory);
            return container.GetBusinessLogicObject;
        }

        #endregion

        #region IConvertPhaseHook Members 
        /// <summary>
        /// Implementation of IConvertPhaseHook.OnConvert.
        /// </summary>
        /// <param name="conversionInfo">Passes detailed information about the current conversion session to the hook function</param>
        /// <returns>true in case of success, false by error situation</returns>
        bool IConvertPhaseHook.OnConvert(IConvertInfo conversionInfo)
        {
            int passNo = GetPassNo(conversionInfo);
            
            // Pass numbers below 22, including the -1 from GetPassNo when no environment root
            // exists, report false; later passes report true without doing anything.
            if (passNo != 22)
            {
                return passNo > 22;  
            }

            var version800 = new Version("8.0.0.0");
            var version8012 = new Version("8.0.0.12");
            IObjectTypeInfo typeInfo = m_CorePersistence.Meta.GetObjectType("Siemens.Simatic.Lang.Model.Blocks.TechnologicalDataBlockProxyData");
            // The version is the one recorded for the proxy type before this conversion, looked up
            // through the persistence metadata by the type's full name.
            Version oldVersion = conversionInfo?.GetOldVersion(typeInfo);

            if (oldVersion == version800)
            {
                foreach (ICoreObject obj in MultiInstanceChecks.GetAllObjects(m_CorePersistence, "TechnologicalDataBlockProxyData"))
                {
                    obj.Delete();
                }
            }

            if (oldVersion < version8012)
            {
                TOProxyCreator.CreateAllTOProxies(CorePersistence);
            }

            return true; // success
        }

        #endregion

        #region IDisposable members

        void IDisposable.Dispose()
        {
            m_CorePersistence = null;
            m_TOProxyDACFactory = null;
            m_TOProxyDOLFactory = null;
            m_TOProxyUILFactory = null;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="corePersistence">service for persisting the data (CorePersistenceService)</param>
        /// <param name="toProxyDACFactory">factory for producing data access classes</param>
        internal TOProxyFactory(ICorePersistence corePersistence, ITOProxyDACFactory toProxyDACFactory, ITOProxyDOLFactory toProxyDOLFactory, ITOProxyUILFactory toProxyUILFactory)
        {
            m_CorePersistence = corePersistence;
            m_TOProxyDACFactory = toProxyDACFactory;
            m_TOProxyDOLFactory = toProxyDOLFactory;
            m_TOProxyUILFactory = toProxyUILFactory;
        }

        #endregion

        #region private methods

        /// <summary>
        /// The project context's environment root is preferred, with the library context's root as
        /// a fallback. The pass count is read against that root.
        /// </summary>
        private int GetPassNo(IConvertInfo conversionInfo)
        {
            ICoreObject environment = null;
            if (CorePersistence.ProjectContext?.EnvironmentRootObject != null)
            {
                environment = CorePersistence.ProjectContext.EnvironmentRootObject;
            }
            else if (CorePersistence.LibraryContext != null)
            {
                environment = CorePersistence.LibraryContext.EnvironmentRootObject;
            }

            if (environment == null)
            {
                return -1;
            }

            return conversionInfo.GetAlreadyPassedHookCycle(environment);
        }

        #endregion
    }
}
