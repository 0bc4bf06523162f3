// Stand-in for the host framework: the services a working context keeps for its users (added and found by their
// type), and the object frame's bulk mode of a working context (the stand-in's objects live in memory, so there is
// nothing to gather: the mode ends when the returned object is disposed).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;

namespace Siemens.Automation.ObjectFrame
{
    public static class WorkingContextServiceExtensions
    {
        static readonly ConditionalWeakTable<IWorkingContext, Dictionary<Type, object>> s_Services =
            new ConditionalWeakTable<IWorkingContext, Dictionary<Type, object>>();

        public static void AddService(this IWorkingContext workingContext, Type serviceType, object service)
        {
            Dictionary<Type, object> services = s_Services.GetOrCreateValue(workingContext);
            lock (services)
            {
                services.Add(serviceType, service);
            }
        }

        /// <summary>The service added under the type, or null.</summary>
        public static object GetService(this IWorkingContext workingContext, Type serviceType)
        {
            if (!s_Services.TryGetValue(workingContext, out Dictionary<Type, object> services))
            {
                return null;
            }
            lock (services)
            {
                return services.TryGetValue(serviceType, out object service) ? service : null;
            }
        }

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
