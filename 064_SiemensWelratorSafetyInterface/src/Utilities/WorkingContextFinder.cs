using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Finds the project's working context from any working context the safety parts are attached to
    /// (057's facade, 073's compare and release management, the changelog navigator).
    /// </summary>
    public static class WorkingContextFinder
    {
        /// <summary>
        /// The context itself or the first of its parents whose environment is the project; when there
        /// is none, the working context of the project persistence the context loads (the fallback the
        /// callers accept). False when neither exists.
        /// </summary>
        public static bool TryGetProjectWorkingContextAndPersistenceAsFallback(IWorkingContext workingContext, out IWorkingContext projectWorkingContext)
        {
            for (var context = workingContext; context != null; context = context.ParentWorkingContext)
            {
                if (context.WorkingContextEnvironment == WorkingContextEnvironment.Project)
                {
                    projectWorkingContext = context;
                    return true;
                }
            }

            var persistence = workingContext?.DlcManager?.Load("Siemens.Automation.ObjectFrame.CorePersistence") as ICorePersistence;
            projectWorkingContext = persistence?.WorkingContext;
            return projectWorkingContext != null;
        }
    }
}
