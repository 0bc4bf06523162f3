/*
 * Exposes two per-object services, an online unit cache and a PLC entity access, through
 * GetService, building each on first request and keeping it for later requests. The constructor
 * only stores the core object and the three facades, and nothing is created until a caller asks
 * for ISplSwUnitOnlineCache or ISplSwUnitPlcEntityAccess. Any other service type gets null.
 * Dispose releases the online cache only if it was ever built.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.OnlineServices;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.ProgUnit.BusinessLogic
{
    internal sealed class ProgUnitOnlineBlProxy : IBusinessLogicObject
    {
        private OnlineUnitCache m_OnlineUnitCache;
        private UnitPlcEntityAccess m_UnitPlcEntityAccess;

        private readonly IIecplFacade m_IecplAccessor;
        private readonly ICoreExtensionFacade m_CoreExtensionAccessor;
        private readonly IWorkingContextExtensionFacade m_WorkingContextAccessor;

        internal ProgUnitOnlineBlProxy(ICoreObject coreObject,
               IIecplFacade iecplAccessor,
               ICoreExtensionFacade coreExtensionAccessor,
               IWorkingContextExtensionFacade workingContextAccessor)
        {
            CoreObject = coreObject;
            m_IecplAccessor = iecplAccessor;
            m_CoreExtensionAccessor = coreExtensionAccessor;
            m_WorkingContextAccessor = workingContextAccessor;
        }

        /// <summary>
        /// Created lazily on first access and reused afterwards; it is built from CoreObject as it
        /// is at that moment, so replacing CoreObject later does not affect an instance already
        /// created.
        /// </summary>
        private ISplSwUnitPlcEntityAccess UnitPlcEntityAccess => m_UnitPlcEntityAccess 
            ?? (m_UnitPlcEntityAccess = new UnitPlcEntityAccess(CoreObject, m_CoreExtensionAccessor));

        private ISplSwUnitOnlineCache OnlineUnitCache
        {
            get
            {

                if (m_OnlineUnitCache == null)
                {
                    // The target info is fetched only here, the first time the cache is needed,
                    // and only its Environment is passed on.
                    var velvoTroInfo = m_IecplAccessor.GetTargetInfo(CoreObject);
                    m_OnlineUnitCache = new OnlineUnitCache(CoreObject, velvoTroInfo.Environment, m_CoreExtensionAccessor, m_WorkingContextAccessor);
                }

                return m_OnlineUnitCache;
            }            
        }

        public ICoreObject CoreObject { get; set; }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ISplSwUnitOnlineCache))
            {
                return OnlineUnitCache;
            }
            
            if (serviceType == typeof(ISplSwUnitPlcEntityAccess))
            {
                return UnitPlcEntityAccess;
            }

            return null;
        }

        public void Dispose()
        {
            m_OnlineUnitCache?.Dispose();
        }
    }
}
