// Stand-in for the host framework: the working context class of Siemens.Automation.Basics, which the PLC languages
// name to reach its assembly and its static lock (their start-up preload reads the lock to run its type's static
// initialization early), and to find the working context objects belong to.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.Basics
{
    public class WorkingContext
    {
        private static readonly object s_LockObject = new object();

        /// <summary>The application's working context of the business logic, as the host sets it.</summary>
        public static IWorkingContext ApplicationWorkingContextInBusinessLogic { get; set; }

        /// <summary>
        /// The working context the objects belong to: that of the first object which has one (the object's own
        /// provider, else its context's); null for no such object.
        /// </summary>
        public static IWorkingContext FindWorkingContextForGivenObjects(IEnumerable<ICoreObject> objects)
        {
            if (objects == null)
            {
                return null;
            }
            foreach (ICoreObject coreObject in objects)
            {
                IWorkingContext workingContext = (coreObject as IWorkingContextProvider)?.WorkingContext ?? coreObject?.Context?.WorkingContext;
                if (workingContext != null)
                {
                    return workingContext;
                }
            }
            return null;
        }
    }
}
