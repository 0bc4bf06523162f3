/*
 * Attaches to a working context and hands out password protection managers. Attach stores the
 * context and always reports success, and PostAttach does nothing.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CpuPasswordProtection
{
    class CpuPasswordProtectionManagerFactory : ICpuPasswordProtectionManagerFactory, IAttachable
    {
        private IWorkingContext m_WorkingContext;


        #region IAttachable Members
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        void IAttachable.PostAttach()
        {
        }

        #endregion

        /// <summary>
        /// Creates a new password protection manager.
        /// </summary>
        ICpuPasswordProtectionManager ICpuPasswordProtectionManagerFactory.Create()

        {
            // Each call returns a new instance, and because the manager holds no state, any
            // instance can be used.
            return new CpuPasswordProtectionManager();
        }
    }
}
