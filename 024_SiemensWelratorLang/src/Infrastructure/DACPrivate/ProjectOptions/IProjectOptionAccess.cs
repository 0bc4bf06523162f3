/*
 * Declares the option keys, a factory that resolves a key to a typed accessor, and the accessor
 * contract: name, value type, get, set and read-only query.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.ProjectOptions
{
    internal enum ProjectOptions
    {
        SimulationEnabled,
        VirtualPlcEnabled,
    }

    internal interface IProjectOptionAccessFactory
    {
        IProjectOptionAccess<T> GetProjectOptionAccess<T>(IWorkingContext workingContext, ProjectOptions access);
    }

    internal interface IProjectOptionAccess<T>
    {
        string Name { get; }
        Type Type { get; }
        void SetValue(T value);
        T GetValue();
        bool IsReadOnly();
    }
}
