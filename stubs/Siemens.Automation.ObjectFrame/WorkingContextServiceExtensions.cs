// Stand-in for the host framework: the object frame's bulk mode of a working context (the stand-in's objects live in
// memory, so there is nothing to gather: the mode ends when the returned object is disposed). The services a working
// context keeps are its own (IWorkingContext is a service container).
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.ObjectFrame
{
    public static class WorkingContextServiceExtensions
    {
        public static IDisposable ActivateObjectFrameBulkMode(this IWorkingContext workingContext)
        {
            return new BulkMode();
        }

        sealed class BulkMode : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
