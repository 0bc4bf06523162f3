using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Reads and writes the attributes of configuration objects that many parts ask for.</summary>
    public static class AttributeUtilities
    {
        /// <summary>The object's name; empty when it has none.</summary>
        public static string GetName(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty);
        }

        /// <summary>The object's position (slot or subslot) in its container; -1 when it has none.</summary>
        public static int GetPositionNumber(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), -1);
        }

        /// <summary>How the PROFINET interface works (IO controller, IO device ...), as its attribute holds it.</summary>
        public static PnIoOperatingMode GetOperatingMode(this IConfigBase configObject)
        {
            return (PnIoOperatingMode)configObject.AttributeAccess.GetAnyAttribute("PnIoOperatingMode", new AttributeAccessCode(), 0U);
        }

        /// <summary>The PROFINET subslot number of the submodule; 0 when it has none.</summary>
        public static int GetPnSubslotNumber(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("PnSubslotNumber", new AttributeAccessCode(), 0);
        }

        public static T GetAnyAttribute<T>(this IConfigBase configObject, string name, T defaultValue)
        {
            return configObject.AttributeAccess.GetAnyAttribute(name, new AttributeAccessCode(), defaultValue);
        }

        public static T GetAnyAttribute<T>(this IConfigBase configObject, string name, AttributeAccessCode accessCode, T defaultValue)
        {
            return configObject.AttributeAccess.GetAnyAttribute(name, accessCode, defaultValue);
        }

        public static AttributeAccessCode SetAnyAttribute<T>(this IConfigBase configObject, string name, T value)
        {
            return configObject.AttributeAccess.SetAnyAttribute(name, value);
        }
    }
}
