/*
 * Holds three unprefixed property name strings, each spelled exactly like the field that holds it.
 */
namespace Siemens.TechTrace.Editor.Common
{
    internal static class TraceDeviceLogicPropertyAdapterId
    {
        public static readonly string PvcContentDescriptions = "PvcContentDescriptions";
        public static readonly string ErrorDescriptions = "ErrorDescriptions";
        public static readonly string IsConnectionLegitimated = "IsConnectionLegitimated";
    }
}
