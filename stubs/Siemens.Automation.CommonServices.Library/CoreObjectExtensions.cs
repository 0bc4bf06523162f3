// Stands in for the host framework's Siemens.Automation.CommonServices.Library class CoreObjectExtensions, as the PLC
// languages name it: the library's extensions of core objects (beside the object frame's own CoreObjectExtensions).
namespace Siemens.Automation.CommonServices.Library
{
    public static class CoreObjectExtensions
    {
        /// <summary>The library logic object (type, version, instance) of the core object, or null when it is none.</summary>
        public static T GetLogicObject<T>(this Siemens.Automation.ObjectFrame.ICoreObject coreObject) where T : class
        {
            return Siemens.Automation.Basics.ServiceProviderHelper.AccessService<T>(coreObject);
        }
    }
}
