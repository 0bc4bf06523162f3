/*
 * Holds plain string constants for instruction tree categories and compiler types. It also has an
 * extension that turns a controller's installed version info into a library family name, and a
 * delegate type for filter callbacks.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static class LCSDefines
    {
        public const string TreeTypeBasicInstructions = "Basic Instructions";
        public const string TreeTypeExtendedInstructions = "Extended Instructions";
        public const string TreeTypeTechnology = "Technology";
        public const string TreeTypeCommunication = "Communication";
        public const string TreeTypeOptionalInstructions = "Optional Instructions";
        public const string TreeTypeAddNewDB = "Add New DB";
        public const string TreeTypeNotVisibleInATree = "Not Visible In A Tree";

        public const string TypeOfCompilerIECPL = "Siemens.Simatic.IECPL";
        public const string TypeOfCompilerFEngine = "Siemens.Simatic.FPlus.FEngine";
        public const string TypeOfCompilerBRIVOBEX = "Siemens.Simatic.Lang.BRIVOBEX";
        public const string TypeOfCompilerIECPLSysInternal = "Siemens.Simatic.IECPL_SysInternal";

        /// <summary>
        /// Returns the fallback "LCSUnknown" when the target is null, when its target info is null,
        /// or when that info has no version info. Otherwise it returns the name of the
        /// PlcLibraryFamily enum value.
        /// </summary>
        public static string GetLibraryPLCFamily(this ICoreObject controllerTarget)
        {
            // GetTargetInfo is called only for a non-null target, and `?.` also covers a null
            // target info, so all three missing cases end in a null version info.
            VelvoTroVersionInfo installedPlcVersionInfo =
                (controllerTarget != null) ? (IecplUtilities.GetTargetInfo(controllerTarget))?.VersionInfo : null;
            if (installedPlcVersionInfo != null)
            {
                var plcLibraryFamily = installedPlcVersionInfo.PlcLibraryFamily;
                // EnumConverter turns the PlcFamily value into its string form, which is the
                // result for a known family.
                return EnumConverter.ToString<PlcFamily>(plcLibraryFamily);
            }
            return "LCSUnknown";
        }

        /// <summary>
        /// A filter callback takes one filter element and returns an LCSFilterResults verdict for
        /// it.
        /// </summary>
        public delegate LCSFilterResults FilterCallBack(IFilterElement filterElement);
    }
}
