/*
 * Maps each ProjectOptions value to a new accessor bound to the given working context, so no
 * instance is shared between calls. Before casting, it checks that the requested T equals the
 * option's declared type. An unknown enum value throws ArgumentOutOfRangeException.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.ProjectOptions
{
    internal class ExpandoProjectOptionAccessFactory : IProjectOptionAccessFactory
    {
        public IProjectOptionAccess<T> GetProjectOptionAccess<T>(IWorkingContext workingContext, ProjectOptions access)
        {
            switch (access)
            {
                case ProjectOptions.SimulationEnabled:
                    var simulationSupportedExpandoAccess = new DAC.ProjectOptions.SimulationSupportedExpandoAccess(workingContext);
                    // The check runs before the cast. A wrong T, such as int for this bool option,
                    // then fails with an InvalidOperationException that names the option and both
                    // types, instead of an InvalidCastException.
                    CheckCorrectType<T>(simulationSupportedExpandoAccess.Type, simulationSupportedExpandoAccess.Name);
                    return (IProjectOptionAccess<T>)simulationSupportedExpandoAccess;
                case ProjectOptions.VirtualPlcEnabled:
                    var virtualPlcExpandoAccess = new DAC.ProjectOptions.VirtualPlcSupportedExpandoAccess(workingContext);
                    CheckCorrectType<T>(virtualPlcExpandoAccess.Type, virtualPlcExpandoAccess.Name);
                    return (IProjectOptionAccess<T>)virtualPlcExpandoAccess;
                default:
                    throw new ArgumentOutOfRangeException(nameof(access), access, null);
            }
        }

        private void CheckCorrectType<T>(Type expectedType, string projectOption)
        {
            if (typeof(T) != expectedType)
            {
                throw new InvalidOperationException($"Try to get the '{expectedType}' option '{projectOption}' as type '{typeof(T)}'");
            }
        }
    }
}
