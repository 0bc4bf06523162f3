using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Creates the controllers of the failsafe no-DIL business logic (the utility and the feedback controller) by
    /// the controller interface asked for, and destroys them again.
    /// </summary>
    internal sealed class NoDilControllerFactory : INoDilControllerFactory
    {
        private static readonly NoDilControllerFactory s_Instance = new NoDilControllerFactory();

        private NoDilControllerFactory()
        {
        }

        /// <summary>The factory NoDilFactoryProvider hands out for INoDilControllerFactory.</summary>
        internal static object GetNoDilControllerFactory()
        {
            return s_Instance;
        }

        public T CreateUtilityController<T>(IWorkingContext context) where T : class, INoDilControllerBase
        {
            if (typeof(T).IsAssignableFrom(typeof(UtilityController)))
                return new UtilityController(context) as T;
            if (typeof(T).IsAssignableFrom(typeof(NoDilFeedbackController)))
                return new NoDilFeedbackController(context) as T;
            return null;
        }

        public bool DestroyController(INoDilControllerBase controller)
        {
            if (controller == null)
                return false;
            (controller as IDisposable)?.Dispose();
            return true;
        }
    }
}
