/*
 * Creates business logic objects for CPU settings core objects and lives as a DLC in a working
 * context. Attach stores the context, PostAttach loads the RSE business logic service by name, and
 * Detach clears both references. Objects created before PostAttach or after Detach therefore get
 * neither business logic nor an IECPL facade. For a CPU settings core object it builds an
 * RseInstanceData, registers it on the core object under the service cookie and returns it; any
 * other object yields null.
 */
using System;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic.Factories
{
    /// <remarks>
    /// Allgemeines Implementierungsinterface für den RseBusinessLogicService.
    /// Hier muss der Aspekt, der RseCpuSettingsData ist behandelt werden.
    /// </remarks>
    public class RseBusinessLogicFactory : Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory, Siemens.Automation.Basics.IDlc
    {
        #region private fields      
        private Siemens.Automation.Basics.IWorkingContext? m_WorkingContext;
        private Siemens.Welrator.Rse.Interfaces.Logic.Services.IRseBusinessLogic? m_RseBusinessLogic;
        #endregion

        #region public methods                  
        public Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject? CreateBusinessLogicObject(Siemens.Automation.ObjectFrame.ICoreObject? coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                return null;
            }
            RseInstanceData? rseInstanceData = null;

            //Create a RSECpuSettingsData object for the specifed coreObject. 
            //coreObject must be the Cpu Settings Core Object
            if (coreObject.IsTypeOf(typeof(Siemens.Welrator.Rse.Model.RseCpuSettingsData)))
            {

                // Resolves the CPU core object that owns these settings. The facade is null unless
                // the loaded business logic is the concrete RseBusinessLogic.
                Siemens.Welrator.RSE.Interfaces.IRSECoreObject? cpuCoreObject = new Siemens.Welrator.Rse.Logic.Services.RSECoreObject(coreObject).GetRseCpuSettingsDataCpuCoreObject();
                rseInstanceData = new RseInstanceData(GetRseIecplFacade(m_RseBusinessLogic), cpuCoreObject, new Siemens.Welrator.Rse.Logic.Services.ObjectFrameAccessorService(), m_RseBusinessLogic, true);
            }

            // The cast throws InvalidCastException if the core object does not implement
            // IBusinessLogicConnector.
            if (rseInstanceData != null)
            {
                ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector)coreObject).SetBusinessLogic(serviceCookie, rseInstanceData);
                // The instance data keeps the same cookie it was registered under.
                rseInstanceData.ServiceCookie = serviceCookie;
            }

            return rseInstanceData;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Only the concrete RseBusinessLogic supplies the working context the facade is built
        /// from; any other provider, or null, gives no facade.
        /// </summary>
        private Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.IRSEIecplFacade? GetRseIecplFacade(IServiceProvider? serviceProvider)
        {
            Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.IRSEIecplFacade? iecplFacade = null;
            // get implementation of the iecpl facade service, provided by our own business logic
            Siemens.Welrator.Rse.Logic.Services.RseBusinessLogic? rseBusinessLogic = serviceProvider as Siemens.Welrator.Rse.Logic.Services.RseBusinessLogic;
            if (rseBusinessLogic != null)
            {
                iecplFacade = new Siemens.Welrator.RSE.Logic.BusinessLogic.RseIecplFacade(rseBusinessLogic.WorkingContext);
            }
            return iecplFacade;
        }
        #endregion

        #region IDlcImplementation

        #region IDlcMethods
        /// <returns>False: DLC is aborting attach</returns>
        public bool Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        public void PostAttach()
        {
            // Attach has to run first, because the working context supplies the DLC manager; a
            // load result of another type leaves the reference null.
            m_RseBusinessLogic = m_WorkingContext.DlcManager.Load("Siemens.Welrator.Rse.Logic.Services.RseBusinessLogic") as Siemens.Welrator.Rse.Interfaces.Logic.Services.IRseBusinessLogic;
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            m_WorkingContext = null;
            m_RseBusinessLogic = null;
        }
        #endregion

        #region IDlcProperties

        public Siemens.Automation.Basics.IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        public Siemens.Automation.Basics.PreDetachResults CanUnload
        {
            // Unloading is never refused.
            get { return Siemens.Automation.Basics.PreDetachResults.OK; }
        }

        public string ClassName
        {
            // The full name of the runtime type, so a subclass reports its own name.
            get { return this.GetType().ToString(); }
        }
        #endregion

        #region IDlcClone

        public Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // The clone is attached to the new context, but PostAttach is not called here, so its
            // business logic stays null until the host calls it.
            RseBusinessLogicFactory instance = new RseBusinessLogicFactory();
            instance.Attach(workingContext);
            return instance;
        }

        #endregion

        #endregion
    }
}
