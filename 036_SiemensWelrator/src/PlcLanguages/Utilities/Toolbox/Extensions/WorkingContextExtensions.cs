using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// The working context's services and DLCs as extension methods, handed on to <see cref="WorkingContextExtensionFacade"/>
    /// (as CoreExtensions hands the core object's on to its locater).
    /// </summary>
    public static class WorkingContextExtensions
    {
        /// <summary>The common service of the context; a missing one throws outside tests.</summary>
        public static T GetCommonService<T>(this IWorkingContext workingContext) where T : class
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<T>(workingContext);
        }

        /// <summary>The common service of the context, or null.</summary>
        public static T TryGetCommonService<T>(this IWorkingContext workingContext) where T : class
        {
            return WorkingContextExtensionFacade.Instance.TryGetCommonService<T>(workingContext);
        }

        public static T LoadDlc<T>(this IWorkingContext workingContext, string dlcServiceId) where T : class
        {
            return WorkingContextExtensionFacade.Instance.LoadDlc<T>(workingContext, dlcServiceId);
        }

        /// <summary>The DLC of that service id as a T (itself or a service it offers), or null.</summary>
        public static T TryLoadDlc<T>(this IWorkingContext workingContext, string dlcServiceId) where T : class
        {
            return WorkingContextExtensionFacade.Instance.TryLoadDlc<T>(workingContext, dlcServiceId);
        }

        /// <summary>The engineering state of the context (import, export, silent mode).</summary>
        public static Automation.Openness.State.IEngineeringState GetEngineeringState(this IWorkingContext workingContext)
        {
            return BlockLogic.OpnsStaticHelper.GetEngineeringState(workingContext);
        }

        /// <summary>The DLCs of the context that offer a T.</summary>
        public static System.Collections.Generic.IEnumerable<T> LoadDlcs<T>(this IWorkingContext workingContext) where T : class
        {
            return WorkingContextExtensionFacade.Instance.LoadDlcs<T>(workingContext);
        }

        /// <summary>Whether the context runs under a test application.</summary>
        public static bool IsUnderTest(this IWorkingContext workingContext)
        {
            return WorkingContextExtensionFacade.Instance.IsUnderTest(workingContext);
        }
    }
}
