using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    /// <summary>
    /// Provides any <see cref="BLCompositeTag"/>, <see cref="BLDerivedTag"/>, or <see cref="BLTag"/>.
    /// </summary>
    internal interface ITagsProvider
    {
        /// <summary>
        /// Returns all system constants for the given hardware module X or a Tag in 
        /// any Tag in between X and the HWTags.
        /// If the given object is not a hardware module, then the next hardware module
        /// of this object is used. If there is no hardware module within the assoziations
        /// of the given object, then the global hardware modules are used.
        /// </summary>
        /// <param name="hardwareModule">The hardware module or tag, which has as owner a hardware module.</param>
        /// <returns>All system constants of the hardware module.</returns>
        IEnumerable<IBLTag> GetSystemTags(ICoreObject hardwareModule);
    }
}
