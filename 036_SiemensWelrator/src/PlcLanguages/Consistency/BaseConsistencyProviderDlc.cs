/*
 * Supplies the shared plumbing for consistency providers that are loaded as DLCs: each explicit
 * IDlc and IConsistencyProvider member forwards to a protected member that subclasses can override
 * or set. Attach stores the working context and reports success, so WorkingContext stays null
 * until Attach runs; cloning is left to the abstract CloneDlc, and unloading is never refused.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    public abstract class BaseConsistencyProviderDlc : IDlc, IConsistencyProvider
    {
        /// <summary>
        /// Returned unchanged through IConsistencyProvider.ComponentIdentifier; it stays
        /// "Undefined" unless a subclass sets it.
        /// </summary>
        protected string ComponentIdentifier { get; set; } = "Undefined";

        protected string ComponentShortId { get; set; } = string.Empty;

        public IWorkingContext WorkingContext { get; private set; }

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            return this.Attach(workingContext);
        }

        /// <summary>
        /// Always Ok and independent of any state, so this base never blocks unloading.
        /// </summary>
        PreDetachResults IDlc.CanUnload
        {
            get
            {
                return PreDetachResults.Ok;
            }
        }

        string IDlc.ClassName
        {
            get
            {
                // Uses the runtime type, so each subclass reports its own name instead of this
                // base class name.
                return GetType().Name;
            }
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return this.CloneDlc(workingContext);
        }

        void IDlc.Detach()
        {
        }

        void IDlc.PostAttach()
        {
            this.PostAttach();
        }

        void IDlc.PreDetach()
        {
            this.PreDetach();
        }

        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                return this.WorkingContext;
            }
        }

        protected abstract IDlc CloneDlc(IWorkingContext workingContext);

        protected virtual bool Attach(IWorkingContext workingContext)
        {
            // An override that skips the base call must store the context itself, otherwise
            // WorkingContext stays null.
            WorkingContext = workingContext;
            return true;
        }

        protected virtual void PostAttach()
        {
        }

        protected virtual void PreDetach()
        {
        }

        string IConsistencyProvider.ComponentIdentifier
        {
            get
            {
                return ComponentIdentifier;
            }
        }

        string IConsistencyProvider.ComponentShortId
        {
            get
            {
                return ComponentShortId;
            }
        }
    }
}
