/*
 * Holds attribute names of hardware objects as string constants, each value spelled exactly like
 * its identifier, so code that reads these attributes shares one spelling.
 */
namespace Siemens.Welrator.Hwcn.Resources
{
    /// <summary>Names of attributes of the hardware objects.</summary>
    public static class Attributes
    {
        public const string AsRackNumber = "AsRackNumber";

        public const string BaseUnitType_Value = "BaseUnitType_Value";

        public const string DeviceItemType = "DeviceItemType";

        public const string DeviceItemWidth = "DeviceItemWidth";

        public const string DoubleWidthTerminalBlock = "DoubleWidthTerminalBlock";

        public const string Is_ModuleContainsFailsafeSubmodule = "Is_ModuleContainsFailsafeSubmodule";

        public const string ModuleType = "ModuleType";

        /// <summary>
        /// Being const, these values are built into the code that uses them, so changing one needs
        /// those callers rebuilt.
        /// </summary>
        public const string TypeName = "TypeName";
    }
}
