namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers
{
    using Siemens.Automation.Basics;

    /// <summary>
    /// Nodil base class controller interface
    /// </summary>
    internal interface INoDilControllerBase
    {
        /// <summary>
        /// Gets or sets the controller context.
        /// </summary>
        /// <value> The controller context.</value>
        /// <remarks> Value returns null if the service is offline</remarks>
        IWorkingContext ControllerContext { get; set; }
    }
}
