// Stands in for the host framework's Siemens.Automation.Basics.Threading class ThreadConfiguration: the name of a
// worker thread, the scope of its working context and the work it runs.
using System;

namespace Siemens.Automation.Basics.Threading
{
    public class ThreadConfiguration
    {
        public string Name { get; set; }

        public string WorkingContextScope { get; set; }

        public Action<IWorkingContext> Run { get; set; }
    }
}
