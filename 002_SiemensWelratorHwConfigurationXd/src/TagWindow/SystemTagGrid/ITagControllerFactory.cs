using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid
{
    /// <summary>
    /// Factory to create a new instance of the tag controller.
    /// </summary>
    internal interface ITagControllerFactory
    {
        /// <summary>
        /// Creates a new instance of the tag controller for the given core object.
        /// </summary>
        /// <param name="coreObject">The core object the tag controller should be created for.</param>
        /// <returns>A new instance of the tag controller.</returns>
        ISystemTagController CreateTagController(ICoreObject coreObject);
    }
}
