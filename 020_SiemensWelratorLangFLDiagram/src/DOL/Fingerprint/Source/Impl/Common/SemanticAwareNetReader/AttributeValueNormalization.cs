/*
 * Maps a fixed set of gate names to one spelling each, so that the same gate read with different
 * spellings yields the same attribute value; any other input, null included, is returned
 * unchanged.
 */
#region Usings

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader
{
    internal static class AttributeValueNormalization
    {
        public static string NormalizeGateValue(string valueToTransform)
        {
            // Matching is exact and case-sensitive: "And" becomes "and", but "AND" matches no case
            // and falls through to default. Target spellings differ per entry: some are lower
            // case, some upper case, some mixed, e.g. "TON" becomes "Ton".
            switch (valueToTransform)
            {
                case "And":
                    return "and";
                case "Calc":
                    return "CALC";
                case "Ceil":
                    return "ceil";
                case "Lower_Bound":
                    return "LOWER_BOUND";
                case "OK":
                    return "Ok";
                case "Or":
                    return "or";
                case "RBitfield":
                    return "RBitField";
                case "Runtime":
                    return "RUNTIME";
                case "SBitfield":
                    return "SBitField";
                case "S_Move":
                    return "S_MOVE";
                case "TOF":
                    return "Tof";
                case "TON":
                    return "Ton";
                case "TONR":
                    return "Tonr";
                case "TP":
                    return "Tp";
                case "Trunc":
                    return "trunc";
                case "Upper_Bound":
                    return "UPPER_BOUND";
                case "Xor":
                    return "xor";
                default:
                    return valueToTransform;
            }
        }
    }
}
