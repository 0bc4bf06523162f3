/*
 * Assembles the data-access, domain and UI parts of a TO proxy for one core object. The
 * constructor creates the data-access part from the core object, then the domain part from it with
 * this container as its service provider. The UI part is created only on first request. GetService
 * answers only a request for the property container extender, returning the UI part, and returns
 * null for any other service type.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Tech.MultiInstanceSupport.DAC;
using Siemens.Welrator.Tech.MultiInstanceSupport.DACPrivate;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLInternal;
using Siemens.Welrator.Tech.MultiInstanceSupport.UIL;
using Siemens.Welrator.Tech.MultiInstanceSupport.UILPrivate;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    /// <summary>
    /// Dependency-Injection-Container class for TOProxy.
    /// Do not use directly but always through COM interface TOProxyDAC.ConstructionContainerFactory.
    /// </summary>
    class TOProxyDIContainer : IServiceProvider
    {
        #region Construction

        ITOProxyDAC m_TOProxyDAC;
        ITOProxyDOL m_TOProxyDOL;
        ITOProxyUIL m_TOProxyUIL;
        ITOProxyUILFactory m_TOProxyUILFactory;

        internal TOProxyDIContainer(ICoreObject coreObject
            , ITOProxyDACFactory toProxyDACFactory
            , ITOProxyDOLFactory toProxyDOLFactory
            , ITOProxyUILFactory toProxyUILFactory)
        {
            m_TOProxyDAC = toProxyDACFactory.Create(coreObject);
            // Depends on the data-access part assigned just above; passing this lets the domain
            // part resolve services back through the container.
            m_TOProxyDOL = toProxyDOLFactory.Create(TOProxyDAC, this);
            
            m_TOProxyUILFactory = toProxyUILFactory;
        }
        #endregion

        #region Services

        public Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject GetBusinessLogicObject { get { return TOProxyDOL.GetInterface<Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject>(); } }

        object IServiceProvider.GetService(Type serviceType)
        {
            if(serviceType == typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainerExtender))
            {                
                return TOProxyUIL;
            }
            return null;
        }

        #endregion

        #region Runtime Values and Services

        ITOProxyDAC TOProxyDAC => m_TOProxyDAC;

        /// <summary>
        /// Created from the domain part on first access, then cached in the field for later calls.
        /// </summary>
        ITOProxyUIL TOProxyUIL => m_TOProxyUIL ?? (m_TOProxyUIL = m_TOProxyUILFactory.Create(m_TOProxyDOL));

        ITOProxyDOL TOProxyDOL => m_TOProxyDOL;

        #endregion
    }    
}
