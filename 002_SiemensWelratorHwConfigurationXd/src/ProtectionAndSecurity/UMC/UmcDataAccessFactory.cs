/*
 * Creates UmcDataAccess wrappers over a config object's attribute access. As an attachable service
 * it only requires a non-null working context.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using global::Siemens.Automation.Basics;

    internal class UmcDataAccessFactory : IAttachable, IUmcDataAccessFactory
    {
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new global::System.ArgumentNullException(nameof(workingContext));
            }

            return true;
        }

        void IAttachable.PostAttach()
        {
        }

        /// <summary>
        /// A null config object throws. Each call returns a new wrapper, and the wrappers keep no
        /// values of their own, so every read goes to the attributes.
        /// </summary>
        IUmcDataAccess IUmcDataAccessFactory.Create(global::Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject configObject)
        {
            if (configObject == null)
            {
                throw new global::System.ArgumentNullException(nameof(configObject));
            }

            return new UmcDataAccess(configObject.AttributeAccess);
        }
    }
}
