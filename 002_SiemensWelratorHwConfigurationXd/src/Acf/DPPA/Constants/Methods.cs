/*
 * Holds the ten method names as string constants; every value is spelled exactly like its
 * constant's name, including case, so the text a caller passes by name is the identifier seen
 * here, and editing a value changes the name passed on.
 */
namespace Siemens.Welrator.HwConfiguration.Constants
{
    /// <summary>
    /// Names of the model methods the DP/PA master calls by name.
    /// </summary>
    internal static class Methods
    {
        public const string GetUsedPositionNumbers = "GetUsedPositionNumbers";

        public const string CreateMastersystem = "CreateMastersystem";

        public const string CreateSubnet = "CreateSubnet";

        public const string CreatePAInterface = "CreatePAInterface";

        public const string CreateDPInterface = "CreateDPInterface";

        public const string CreateSecondIM = "CreateSecondIM";

        public const string MastersystemConnectionChanged = "MastersystemConnectionChanged";

        public const string SubnetConnectionChanged = "SubnetConnectionChanged";

        public const string CheckConsistency = "CheckConsistency";

        public const string NetBusparameterCalculation = "NetBusparameterCalculation";
    }
}
