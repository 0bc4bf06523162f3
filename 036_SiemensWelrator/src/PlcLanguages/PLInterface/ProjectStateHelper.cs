using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Tells whether objects and commands belong to a project that is open read-only (a reference project):
    /// such a project's objects live in a read-only context.
    /// </summary>
    public static class ProjectStateHelper
    {
        /// <summary>
        /// True when the object belongs to a reference project, i.e. its context is read-only.
        /// </summary>
        public static bool IsFromReferenceProject(this ICoreObject coreObject)
        {
            return coreObject?.Context != null && coreObject.Context.IsReadOnly;
        }

        /// <summary>
        /// True when the object belongs to a project that is open read-only.
        /// </summary>
        public static bool IsFromReadonlyProject(this ICoreObject coreObject)
        {
            return IsFromReferenceProject(coreObject);
        }

        /// <summary>
        /// False when one of the command's objects belongs to a project that is open read-only: the command may not run
        /// there (every caller leaves its command undone when this gives false).
        /// </summary>
        public static bool IsCommandInReadonlyProject(ICommand command)
        {
            if (command?.CommandObjects == null)
            {
                return true;
            }

            foreach (object commandObject in command.CommandObjects)
            {
                if (commandObject is ICoreObject coreObject && IsFromReadonlyProject(coreObject))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
