/*
 * Abstract base for the service's access-control providers that also takes part in the DLC
 * attach/detach lifecycle. The explicit interface members forward both authorization requests to
 * protected abstract overloads, which each subclass implements with its own policy. Attach stores
 * the working context, and subclasses read it back through the protected WorkingContext property.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Welrator.PlcLanguages.VatService.AccessControl
{
    /// <summary>
    /// Base class for VatService access control providers
    /// </summary>
    abstract class VatServiceAccessControlProviderBase : IDlc, IAccessControlProvider
    {
        /// <summary>
        /// Assigned only in Attach, so it stays null until the DLC has been attached.
        /// </summary>
        IWorkingContext _workingContext;

        #region IAccessControlProvider Members

        protected abstract AccessControlProviderResult RequestAuthorization(ICommand command);

        protected abstract AccessControlProviderResult RequestAuthorization(string token);

        /// <summary>
        /// The explicit implementation keeps the interface overloads off the class's public
        /// surface; each one simply forwards to the protected abstract overload with the same
        /// parameter.
        /// </summary>
        AccessControlProviderResult IAccessControlProvider.RequestAuthorization(string token)
        {
            return RequestAuthorization(token);
        }

        AccessControlProviderResult IAccessControlProvider.RequestAuthorization(ICommand command)
        {
            return RequestAuthorization(command);
        }

        #endregion

        #region IDlc Members

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            _workingContext = workingContext;
            // Attach reports success for any context, including null, which is stored as given.
            return true;
        }

        PreDetachResults IDlc.CanUnload
        {
            // Reports the provider as unloadable in every state, since it holds nothing beyond the
            // context reference.
            get { return PreDetachResults.Unloadable; }
        }

        string IDlc.ClassName
        {
            get { return this.GetType().FullName; }
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return null;    // class is no clone source, so it does not implement clone function 
        }

        void IDlc.Detach()
        {
        }

        void IDlc.PostAttach()
        {

        }

        void IDlc.PreDetach()
        {
        }

        IWorkingContext IDlc.WorkingContext
        {
            get { return _workingContext; }
        }
        #endregion

        /// <summary>
        /// Returns the same field as IDlc.WorkingContext, so it yields null when read before
        /// Attach.
        /// </summary>
        protected IWorkingContext WorkingContext
        {
            get
            {
                return _workingContext;
            }
        }
    }
}
