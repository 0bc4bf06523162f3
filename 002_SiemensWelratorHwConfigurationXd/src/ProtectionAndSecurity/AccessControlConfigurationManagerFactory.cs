/*
 * Creates access control configuration managers once the factory is attached to a working context.
 * Attach stores the context and resolves the data access factory from its resolver. Create then
 * builds one data access object per CPU common module and hands that same instance to both a new
 * BL adapter factory and the manager. Values written through the manager and values read through
 * the adapters therefore go to the same attributes.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity
{
    /// <summary>
    /// Factory for creating access control configuration manager instances.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This factory creates an instance of <see cref="IAccessControlConfigurationManager"/>.
    /// The manager is based on the given configuration object.
    /// </para>
    /// </remarks>
    internal class AccessControlConfigurationManagerFactory : IAttachable, IAccessControlConfigurationManagerFactory
    {
        private IWorkingContext m_WorkingContext;
        private IAccessControlConfigurationDataAccessFactory m_AccessControlConfigurationDataAccessFactory;

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = 
                workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            // Resolved only here, so Create must not be called before Attach; otherwise this field
            // is null and Create fails with a NullReferenceException.
            m_AccessControlConfigurationDataAccessFactory =
                m_WorkingContext.DlcResolver.Get<IAccessControlConfigurationDataAccessFactory>();
            return true;
        }

        void IAttachable.PostAttach()
        {
            //nothing to do here
        }

        IAccessControlConfigurationManager IAccessControlConfigurationManagerFactory.Create
        (
            IConfigObject cpuCommonModule
        )
        {
            if (cpuCommonModule == null)
            {
                throw new ArgumentNullException(nameof(cpuCommonModule));
            }

            // A new data access object is made per call, so managers for different modules share
            // no data access state.
            IAccessControlConfigurationDataAccess accessControlConfigDataAccess =
                m_AccessControlConfigurationDataAccessFactory.Create(cpuCommonModule);

            IAccessControlConfigBLAdapterFactory accessControlConfigBLAdapterFactory =
                new AccessControlConfigBLAdapterFactory (accessControlConfigDataAccess);

            //Create a new Instance
            return new AccessControlConfigurationManager
            (
                cpuCommonModule,
                accessControlConfigBLAdapterFactory,
                accessControlConfigDataAccess
            );
        }
    }
}
