/*
 * Parses array type text such as "REF_TO Array[0..3, 1..#N] of Int" (case-insensitive) into
 * ArrayDimension values. s_ArrayEx first splits the text into an optional ref_to marker, the
 * bracketed dimension list and the subtype. s_DimensionEx then captures each comma-separated
 * dimension; quoted sections may hold commas or brackets. Each dimension must be "*" or
 * "low..high", and ParseDimensions rebuilds a normalized prefix string from the parsed values.
 */
using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    /// <summary>
    /// ArrayParser
    /// </summary>
    public static class ArrayParser
    {
        private const string s_ArrayPrefix = "Array[";
        private const string s_RefToPrefix = "REF_TO ";
        private const string s_ArrayPostfix = "] of ";

        /// <summary>
        /// The dimension group stops lazily at the first "]" outside a quoted section, and the
        /// subtype group takes everything after "of" to the end of the input.
        /// </summary>
        private static readonly Regex s_ArrayEx = new Regex(@"^(?<refto>ref_to)?\s*array\s*(?<dimensions>\[(\"".+?\""|[^\]]|\s)+?\s*\])\s*of\s*(?<subtype>.*)$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
        /// <summary>
        /// The named group "dim" repeats, so its Captures hold every dimension in order; for
        /// "[0..3, 1..#N]" they are "0..3" and "1..#N".
        /// </summary>
        private static readonly Regex s_DimensionEx = new Regex(@"\[\s*(?<dim>(\"".+?\""|[^,\]]|\s)+?(?=\s*,|\s*\]))\s*(,\s*(?<dim>(\"".+?\""|[^,\]]|\s)+?(?=\s*,|\s*\]))\s*)*\s*\]", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
        private const string s_Dimension = @"(\"".+?\""|[^,\]]|\s)+?(?=\s*,|\s*\])";
        private const string s_BoundaryNumeric = @"[-+]?\d+";
        private const string s_BoundaryLocalConstant = @"[#](""[^""]+""|\w+?)";
        /// <summary>
        /// Accepts an optional "_." prefix, dotted plain or quoted segments and an optional "#name"
        /// suffix, or a single quoted name.
        /// </summary>
        private const string s_BoundaryGlobalConstant = @"(_\.)?((""\w+""\.|\w+\.)*((""\w+"")+?|(\w+)+?)(\#\w+)?|""[^""]+"")";

        // HOST GLOBAL_CONSTANTS
        // HOST_GLOBAL_CONSTANTS._HOST.OMC#CONSTANT_1
        // "HOST_GLOBAL_CONSTANTS"._HOST.OMC#CONSTANT_1
        // TC_PLC_GLOBAL_CONSTANTS."TC_PLC.MAX_CHILD_AXES"
        // TC_PLC_GLOBAL_CONSTANTS.TC_PLC."MAX_CHILD_AXES"
        // TC_PLC_GLOBAL_CONSTANTS._.MAX_CHILD_AXES
        // _._TC_PLC_GLOBAL_CONSTANTS."TC_PLC.MAX_CHILD_AXES"
        // _._TC_PLC_GLOBAL_CONSTANTS."TC_PLC"."MAX_CHILD_AXES"
        // _._TC_PLC_GLOBAL_CONSTANTS.TC_PLC."MAX_CHILD_AXES"
        // _.TC_PLC_GLOBAL_CONSTANTS.OMC_PLC."MAX_CHILD_AXES"
        // _.TC_PLC_GLOBAL_CONSTANTS.OMC_PLC.MAX_CHILD_AXES
        // _._TC_PLC_GLOBAL_CONSTANTS."TC_PLC.OMC_PLC"."MAX_CHILD_AXES"
        // _."TC_PLC.TC_PLC_GLOBAL_CONSTANTS"."TC_PLC.OMC_PLC"."CCC#MAX_CHILD_AXES"
        // _."TC_PLC"."TC_PLC_GLOBAL_CONSTANTS"."TC_PLC.OMC_PLC.CCC"#MAX_CHILD_AXES"
        // _."TC_PLC"."TC_PLC_GLOBAL_CONSTANTS"."TC_PLC.OMC_PLC.CCCMAX_CHILD_AXES"
        // "TC_PLC"."TC_PLC._-GL.GLOBALES_CONSTANT_MIT_UNDERSCORE_PEAK"
        private static readonly string s_BoundaryNamespaces = s_BoundaryNumeric + "|" + s_BoundaryLocalConstant + "|" + s_BoundaryGlobalConstant;
        // "\"#SQ[*]\"
        // "\"#SQ[-1:10,-1:10]\"
        // "\"#SQ[#DB1.SampleData[0].DataArray,-1:10]\"
        private static readonly Regex s_BoundaryExNamespaces = new Regex(@"^((?<dyn>\*)|((?<low>" + s_BoundaryNamespaces + @")\s*\.\.\s*(?<high>" + s_BoundaryNamespaces + @")\s*))$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// ParseArray
        /// </summary>
        public static ArrayDimension[] ParseArray(ref string input, out string arrayPart)
        {
            arrayPart = string.Empty;

            // On a failed match, input stays unchanged and null is returned.
            Match arrayMatch = s_ArrayEx.Match(input);
            if (!arrayMatch.Success)
                return null;

            // input is rewritten to the subtype before the dimensions are checked, so a later null
            // return still leaves the caller with the subtype.
            input = arrayMatch.Groups["subtype"].Value;
            string dimensions = arrayMatch.Groups["dimensions"].Value;
            Match dimMatch = s_DimensionEx.Match(dimensions);
            if (!dimMatch.Success)
                return null;

            ArrayDimension[] AD = ParseDimensions(dimMatch.Groups["dim"].Captures, out arrayPart, arrayMatch.Groups["refto"].Success);

            return AD;
        }

        /// <summary>
        /// Only splits the text without checking the bounds; on failure both outputs are empty
        /// strings.
        /// </summary>
        public static bool ParseArray(string input, out string subType, out string dimensionsString)
        {
            Match arrayMatch = s_ArrayEx.Match(input);
            if (!arrayMatch.Success)
            {
                subType = string.Empty;
                dimensionsString = string.Empty;
                return false;
            }

            subType = arrayMatch.Groups["subtype"].Value;
            dimensionsString = arrayMatch.Groups["dimensions"].Value;
            return true;
        }

        #region Private

        private static ArrayDimension[] ParseDimensions(CaptureCollection dimensions, out string arrayPart, bool isReference)
        {
            // Concatenating a null string adds nothing, so the prefix is either "REF_TO Array[" or
            // "Array[".
            arrayPart = (isReference ? s_RefToPrefix : null) + s_ArrayPrefix;
            string sep = null;
            ArrayDimension[] AD = new ArrayDimension[dimensions.Count];
            for (int i = 0; i < dimensions.Count; i++)
            {
                Match dimMatch = s_BoundaryExNamespaces.Match(dimensions[i].Value);
                if (!dimMatch.Success)
                {
                    // A single invalid dimension discards all of them: the result is null and
                    // arrayPart is empty.
                    arrayPart = string.Empty;
                    return null;
                }
                // "*" maps to the shared dynamic dimension; otherwise the low and high texts are
                // passed through unevaluated.
                var dim = dimMatch.Groups["dyn"].Success ? ArrayDimension.DynamicArrayDimension : new ArrayDimension(dimMatch.Groups["low"].Value, dimMatch.Groups["high"].Value);
                AD[i] = dim;
                // sep is null on the first pass, so two dimensions give "Array[" + first + ", " +
                // second, closed by "] of " after the loop.
                arrayPart = arrayPart + sep + dim?.ToString();
                sep = ", ";
            }
            arrayPart = arrayPart + s_ArrayPostfix;
            return AD;
        }
        #endregion
    }
}
