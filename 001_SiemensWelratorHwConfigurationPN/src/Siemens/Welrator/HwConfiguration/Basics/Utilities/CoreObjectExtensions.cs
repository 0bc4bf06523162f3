using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>The hardware configuration reached from a core object of the object frame.</summary>
    public static class CoreObjectExtensions
    {
        /// <summary>The id the facade is loaded by from a working context's DLC manager.</summary>
        public const string HwcnBasicsFacadeDlcId = "Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade";

        /// <summary>The service of type <typeparamref name="T"/> the core object offers (as a service provider); null for none.</summary>
        public static T GetService<T>(this ICoreObject coreObject) where T : class
        {
            return (coreObject as System.IServiceProvider)?.GetService(typeof(T)) as T;
        }

        /// <summary>The facade of the working context the core object belongs to; null when it has none.</summary>
        public static IHwcnBasicsFacade LoadHwcnBasicsFacadeDlc(this ICoreObject coreObject)
        {
            return coreObject?.Context?.WorkingContext?.DlcManager.Load(HwcnBasicsFacadeDlcId) as IHwcnBasicsFacade;
        }

        /// <summary>The DLC resolver of the working context the core object belongs to; null when it has none.</summary>
        public static Siemens.Automation.Basics.IResolver GetResolver(this ICoreObject coreObject)
        {
            return coreObject?.Context?.WorkingContext?.DlcResolver;
        }

        /// <summary>The DLC of type <typeparamref name="T"/> of the working context the configuration object belongs to; null when it has none.</summary>
        public static T ResolveDlc<T>(this IConfigBase configObject) where T : class
        {
            return configObject?.CoreObject.GetResolver()?.Get<T>();
        }

        /// <summary>The facade of the working context; null when it has none.</summary>
        public static IHwcnBasicsFacade LoadHwcnBasicsFacadeDlc(this Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            return workingContext?.DlcManager.Load(HwcnBasicsFacadeDlcId) as IHwcnBasicsFacade;
        }

        /// <summary>The configuration object of the core object, from the facade of its working context; null for no object or no facade.</summary>
        public static IConfigObject GetConfigObject(this ICoreObject coreObject)
        {
            return coreObject == null ? null : coreObject.LoadHwcnBasicsFacadeDlc()?.GetConfigObject(coreObject);
        }

        /// <summary>The configuration object of the core object where its facade has made one already (its business logic is loaded); else null.</summary>
        public static IConfigObject GetExistingConfigObject(this ICoreObject coreObject)
        {
            return (coreObject?.LoadHwcnBasicsFacadeDlc() as HwcnBasicsFacade)?.GetExistingConfigObject(coreObject);
        }

        /// <summary>The configuration object of the core object, from the facade given; null for no object.</summary>
        public static IConfigObject GetConfigObject(this ICoreObject coreObject, IHwcnBasicsFacade facade)
        {
            return coreObject == null ? null : (facade ?? coreObject.LoadHwcnBasicsFacadeDlc())?.GetConfigObject(coreObject);
        }

        /// <summary>The full name of the object's type (its model class); empty when none is known.</summary>
        public static string GetConfigObjectTypeName(this ICoreObject coreObject)
        {
            return coreObject?.GetObjectType()?.FullName ?? string.Empty;
        }
    }
}
