/*
 * Finds the F-modules an ident access uses, lazily. The first query of UsesFModule or UsedFModules
 * resolves once and caches the outcome. Only a global data block member access that resolves an
 * F-module through its data block contributes one.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class UsedIOModuleDetector : IUsedIOModuleDetector
    {
        private IIdentDataAccess m_IdentDataAccess;
        private HashSet<IFModule> m_UsedFModules;
        private bool m_Resolved;

        public UsedIOModuleDetector(IIdentDataAccess identDataAccess)
        {
            m_IdentDataAccess = identDataAccess;
        }

        /// <summary>
        /// Replaces the access but does not clear m_Resolved, so after the first query the earlier
        /// result stays.
        /// </summary>
        public void Initialize(IIdentDataAccess identDataAccess)
        {
            m_IdentDataAccess = identDataAccess;
        }

        public bool UsesFModule
        {
            get
            {
                Resolve();
                // The set is created only when a module is added, so null means none. UsedFModules
                // then returns null, not an empty sequence.
                return m_UsedFModules != null;
            }
        }

        public IEnumerable<IFModule> UsedFModules
        {
            get 
            {
                Resolve();
                return m_UsedFModules;
            }
        }

        private void Resolve()
        {
            if (!m_Resolved)
            {
                if (m_IdentDataAccess == null)
                {
                    // m_Resolved stays false here, so a query after Initialize with a non-null
                    // access resolves normally.
                    throw new FunctionalSignatureException("Access to an uninitialized UsedIoModuleDetector occured.");
                }

                IFModule fModule;
                if (m_IdentDataAccess is IGlobalDbMemberIdentDataAccess && 
                    ((IGlobalDbMemberIdentDataAccess)m_IdentDataAccess).TryGetAccessedFPeriphyOverDb(out fModule))
                {
                    Add(fModule);
                }

                m_Resolved = true;
            }
        }

        private void Add(IFModule fModule)
        {
            if (m_UsedFModules == null)
            {
                m_UsedFModules = new HashSet<IFModule>();
            }

            m_UsedFModules.Add(fModule);
        }
    }
}
