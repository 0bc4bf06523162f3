using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.ClientApi
{
    /// <summary>
    /// Entry to the software project of a working context for callers outside the PLC languages.
    /// </summary>
    public class CaSoftwareProjectEnvironment
    {
        private readonly IWorkingContext m_WorkingContext;

        public CaSoftwareProjectEnvironment(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new System.ArgumentNullException(nameof(workingContext));
        }

        /// <summary>
        /// The software project of the working context.
        /// </summary>
        public CaSoftwareProject GetSoftwareProject()
        {
            return new CaSoftwareProject(m_WorkingContext);
        }
    }
}
