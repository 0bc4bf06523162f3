// Stands in for the host framework's Siemens.Automation.Openness.State.StateFactory: hands out the engineering state of
// a working context, one for each context.
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;

namespace Siemens.Automation.Openness.State
{
    public static class StateFactory
    {
        private static readonly ConditionalWeakTable<IWorkingContext, EngineeringState> s_States = new ConditionalWeakTable<IWorkingContext, EngineeringState>();

        /// <summary>The engineering state of the working context; without a context, null or (with <paramref name="throwOnError"/>) an exception.</summary>
        public static IEngineeringState CreateEngineeringStateInstance(IWorkingContext workingContext, bool throwOnError = true)
        {
            if (workingContext == null)
            {
                if (throwOnError)
                    throw new ArgumentNullException(nameof(workingContext));
                return null;
            }
            return s_States.GetValue(workingContext, context => new EngineeringState());
        }
    }
}
