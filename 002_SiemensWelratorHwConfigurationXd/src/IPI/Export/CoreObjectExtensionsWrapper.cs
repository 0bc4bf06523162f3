using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// This class is a wrapper around CoreObjectExtensions.
    /// </summary>
    internal class CoreObjectExtensionsWrapper : ICoreObjectExtensionsWrapper
    {
        /// <summary>
        /// Gets ConfigBase object for the ICoreObject.
        /// </summary>
        /// <param name="coreObject">Core object.</param>
        /// <returns>ConfigBase Object.</returns>
        public IConfigBase GetConfigObject(ICoreObject coreObject)
        {
            // This wrapper exists so the static extension call can be replaced through
            // ICoreObjectExtensionsWrapper.
            return CoreObjectExtensions.GetConfigObject(coreObject);
        }
    }
}
