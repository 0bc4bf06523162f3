// Stands in for the host framework's DLC base of its own services: the attach to the project's working context that each
// of the framework's service stand-ins in the start shares (attached where a context is given, unloadable at any time).
using Siemens.Automation.Basics;

namespace Start.Entries
{
    public abstract class ServiceDlc : IDlc
    {
        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public virtual bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        /// <summary>The start keeps one instance of each service.</summary>
        public IDlc Clone(IWorkingContext workingContext) => this;
    }
}
