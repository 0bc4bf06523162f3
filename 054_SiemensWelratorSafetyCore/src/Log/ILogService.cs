/*
 * Declares a service provider for failsafe logging. It returns the logger of a CPU, finds a
 * current readable log by name prefix, and resolves typed services.
 */
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Core.Log
{
    /// <summary>
    /// Provides the logg service.
    /// </summary>
    internal interface ILogService : IServiceProvider
    {
        ILogger Get(IUnspecificCpu cpu);
		IReadableLog GetCurrentLog(string logNameStartsWith);
		T GetService<T>();
	}
}
