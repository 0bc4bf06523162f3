using System;
using Siemens.Welrator.Safety.Interface.FOM.Common;

namespace Siemens.Welrator.Safety.Interface.FOM.Internal
{
    /// <summary>
    /// Takes a service out of an object of the failsafe object model through the service provider the object
    /// hands out inside the safety parts (<see cref="IHasServiceProvider"/>, e.g. the F-program's failsafe info
    /// object); null for no object, an object without a service provider, or a service it does not give.
    /// </summary>
    internal static class FomServiceExtraction
    {
        public static T GetServiceOf<T>(object fomObject) where T : class
        {
            IServiceProvider serviceProvider = (fomObject as IHasServiceProvider)?.ServiceProvider;
            return serviceProvider?.GetService(typeof(T)) as T;
        }
    }
}
