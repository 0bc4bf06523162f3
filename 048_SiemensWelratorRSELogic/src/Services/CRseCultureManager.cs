/*
 * Supplies the project's culture manager by asking the persistence service, found through the
 * working context, for the ICultureManager service of the environment root object.
 */
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Messaging;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainServices;

using Siemens.Automation.Basics.Utilities.Tools;

using Siemens.Automation.RSE.AwlCodeGen;

using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.Constants;
using Siemens.Welrator.Rse.Interfaces;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// implementation of the ICultureManager of the PersistenceSerivce
    /// using the CoreData
    /// </summary>
    
    internal class CRseCultureManager : IRseCultureManager
    {
        /// <summary>
        /// Working context handed in by the creator; it is the only state and serves only to
        /// resolve the persistence service.
        /// </summary>
        private IWorkingContext m_PersistenceWorkingContext;

        public CRseCultureManager(IWorkingContext workingContext)
        {
            m_PersistenceWorkingContext = workingContext;
        }

        /// <summary>
        /// loads the CultureManager instance 
        /// </summary>
        public object CultureManager
        {
            get
            {
                // Resolved on every read and never cached, so the value follows the current
                // project context; the GetService result is returned untyped.
                ICorePersistence persistenceService = (ICorePersistence)m_PersistenceWorkingContext.DlcResolver.Get<ICorePersistence>();
                object result = persistenceService.ProjectContext.EnvironmentRootObject.GetService(typeof(ICultureManager));
                return result;
            }
        }
    }
}
