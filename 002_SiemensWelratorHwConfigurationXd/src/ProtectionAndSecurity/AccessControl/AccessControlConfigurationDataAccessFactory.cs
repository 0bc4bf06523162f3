using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    /// <summary>
    /// Factory for creating access control configuration data access objects.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This factory creates an instance of <see cref="IAccessControlConfigurationDataAccess"/>. 
    /// The DAO is based on the given configuration object.
    /// </para>
    /// </remarks>
    internal class AccessControlConfigurationDataAccessFactory : IAttachable, IAccessControlConfigurationDataAccessFactory
    {
        /// <summary>
        /// Only validates the context; nothing is resolved from it.
        /// </summary>
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            return true;
        }

        void IAttachable.PostAttach()
        {
            //nothing to do here
        }

        IAccessControlConfigurationDataAccess IAccessControlConfigurationDataAccessFactory.Create
        (
            IConfigObject configObject
        )
        {
            if (configObject == null)
            {
                throw new ArgumentNullException(nameof(configObject));
            }

            // Passes the module's AttributeAccess, which AccessControlConfigurationDataAccess
            // later casts back to IConfigObject, so that object must implement both.
            return new AccessControlConfigurationDataAccess (configObject.AttributeAccess);
        }
    }
}
