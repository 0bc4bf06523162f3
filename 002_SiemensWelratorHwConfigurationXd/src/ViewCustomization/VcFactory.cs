/*
 * Serves as the component registered for the CPU410_5H_VC device editor view, and hands out a new
 * SessionVcFilter for each request of the catalog filter strategy service. Its IDlc lifecycle
 * works like this: Attach stores a non-null working context, PostAttach only checks state, and
 * Detach sets a flag. After Detach, Attach, PostAttach, Clone and the interface's WorkingContext
 * getter throw ObjectDisposedException. Clone builds a fresh instance and runs Attach and then
 * PostAttach on it.
 */
using System;

using Siemens.Automation.Basics;

using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ViewCustomization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ViewCustomization
{
    [Identification("CPU410_5H_VC.DeviceEditor.View")]
    internal sealed class VcFactory : IDlc, IServiceProvider
    {
        public IWorkingContext WorkingContext { get; private set; }
        /// <summary>
        /// The constructor is private, so in this class new instances come only from Clone. The
        /// full type name is cached for ClassName.
        /// </summary>
        private VcFactory()
        {
            m_ClassName = GetType().FullName;
        }

        /// <summary>
        /// Each request returns a new filter instance, so filter state is never shared between
        /// callers. Other service types get null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ICatalogFilterStrategy))
            {
                return new SessionVcFilter();
            }

            return null;
        }

        #region IDlc implementation

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            // The detached check runs before the null check, so a detached instance throws
            // ObjectDisposedException even for a null argument.
            CheckForDetach();
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            WorkingContext = workingContext;
            return true;
        }

        void IDlc.PostAttach()
        {
            CheckForDetach();
        }

        void IDlc.PreDetach()
        {
        }

        PreDetachResults IDlc.CanUnload
        {
            get { return PreDetachResults.Perform; }
        }

        void IDlc.Detach()
        {
            // Detach cannot be undone; the guarded members of this instance throw from now on.
            m_DetachCalled = true;
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            CheckForDetach();
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The clone starts undetached and receives the new context through the same
            // Attach/PostAttach sequence.
            IDlc dlcClone = new VcFactory();

            if (dlcClone.Attach(workingContext))
            {
                dlcClone.PostAttach();
            }

            return dlcClone;
        }

        string IDlc.ClassName
        {
            get
            {
                return m_ClassName;
            }
        }

        IWorkingContext IDlc.WorkingContext
        {
            get {
                CheckForDetach();
                return WorkingContext;
            }
        }

        /// <summary>
        /// Shared guard for the IDlc members that must not run after Detach.
        /// </summary>
        void CheckForDetach()
        {
            if (m_DetachCalled)
            {
                throw new ObjectDisposedException("Class DiagnosticsSdalPluginDlc", "Detach already called");
            }
        }
        #endregion

        readonly string m_ClassName;
        bool m_DetachCalled;
    }
}
