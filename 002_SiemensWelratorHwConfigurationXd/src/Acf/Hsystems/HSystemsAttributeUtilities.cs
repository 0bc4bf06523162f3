using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Hsystems
{
    /// <summary>Attributes of the CPUs of an H system.</summary>
    internal static class HSystemsAttributeUtilities
    {
        /// <summary>
        /// The invariant type names of the central modules that may be plugged beside the CPU (the type attribute
        /// "AllowedPluggableCentralModules"); false where the CPU's type names none, and every module may be plugged.
        /// </summary>
        internal static bool GetAllowedPluggableCentralModulesAttribute(ICoreObject plc, out string allowedTypeName)
        {
            allowedTypeName = null;
            IConfigObject configObject = plc?.GetConfigObject();
            return configObject != null
                && configObject.ConfigObjectType.GetTypeAttributeAsString("AllowedPluggableCentralModules", out allowedTypeName)
                && !string.IsNullOrEmpty(allowedTypeName);
        }
    }
}
