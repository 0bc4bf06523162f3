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

        /// <summary>A controller of the interface asked for, its service loaded (the utilities, the feedback service), as destroying it unloads it.</summary>
        public T CreateUtilityController<T>(IWorkingContext context) where T : class, INoDilControllerBase
        {
            INoDilBLService controller = null;
            if (typeof(T).IsAssignableFrom(typeof(UtilityController)))
                controller = new UtilityController(context);
            else if (typeof(T).IsAssignableFrom(typeof(NoDilFeedbackController)))
                controller = new NoDilFeedbackController(context);
            controller?.LoadService();
            return controller as T;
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
