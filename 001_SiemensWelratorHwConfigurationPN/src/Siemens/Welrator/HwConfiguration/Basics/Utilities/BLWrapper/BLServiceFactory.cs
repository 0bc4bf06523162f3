using System;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// Makes the business logic service of a configuration object by its name: the class of that name (a
    /// <see cref="BLServiceBase"/>) of the loaded parts, made with the service name and the object.
    /// </summary>
    public class BLServiceFactory : DlcBase, IBLServiceFactory
    {
        /// <summary>The BL service of the name for the object; null when there is no object or no such service.</summary>
        public static IBLService GetBLService<TBehavior>(IConfigBase configObject, string blServiceName) where TBehavior : IBaseBehavior
        {
            if (configObject == null || string.IsNullOrEmpty(blServiceName))
            {
                return null;
            }
            Type serviceType = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(LoadableTypes)
                .FirstOrDefault(t => t.Name == blServiceName && !t.IsAbstract && typeof(BLServiceBase).IsAssignableFrom(t));
            if (serviceType == null)
            {
                return null;
            }
            return (IBLService)Activator.CreateInstance(serviceType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { blServiceName, configObject }, null);
        }

        IBLService IBLServiceFactory.GetBLService<TBehavior>(IConfigBase configObject, string blServiceName)
        {
            return GetBLService<TBehavior>(configObject, blServiceName);
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            return new BLServiceFactory();
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
