using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Used to create Control Instances
    /// </summary>
    internal interface INoDilControllerFactory : INoDilFactoryBase
    {
        /// <summary>
        /// Used to create a UtilityController.
        /// </summary>
        /// <typeparam name="T">Must implement <see cref="INoDilControllerBase"/></typeparam>
        T CreateUtilityController<T>(IWorkingContext context) where T: class, INoDilControllerBase;

        /// <summary>
        /// Used to destroy a controller.
        /// </summary>
        bool DestroyController(INoDilControllerBase controller);
    }
}
