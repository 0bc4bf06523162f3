using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// The user format of an output format: the formats the debug values set for a user format give it
    /// back (DebugValueForRecalculation.SetOutputUserFormat); any other format has none.
    /// </summary>
    internal static class DebugValueUserFormatExtensions
    {
        public static DebugValueUserFormat ToUserFormat(this Format format)
        {
            switch (format)
            {
                case Format.DDTT_D_S7:
                    return DebugValueUserFormat.Decimal;
                case Format.HEXB_D_S7:
                    return DebugValueUserFormat.Hex;
                case Format.FLOAT_D_S7:
                    return DebugValueUserFormat.FloatingPoint;
                default:
                    return DebugValueUserFormat.Unknown;
            }
        }
    }
}
