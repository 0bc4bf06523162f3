/*
 * Resolves a textual type name to a software type. Names that the operand-type lookup recognizes
 * are converted directly, and string or wstring with a bracketed length become a wrapped string
 * type. Anything else gives null, and both array overloads pass straight through to ArrayParser.
 */
using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.API.TypeSystem.BasicTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public static class TypeParser
    {
        /// <summary>
        /// Pattern whitespace is ignored, so the spaces in the pattern are not literal; "WString[
        /// 254 ]" matches, and the lazy group captures "254".
        /// </summary>
        private static readonly Regex s_StringRegEx = new Regex(@"^w?string \s* \[ \s* (.+?) \s* \]$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        public static ISplSwType ParseType(string input)
        {
            var type = input.AsOperandType();
            if (type != TypeClass.Undefined)
                return type.AsOperandSoftwareType();
            var match = s_StringRegEx.Match(input);
            if (match.Success)
            {
                // The pattern allows only an optional leading w, so any match that does not start
                // with string is wstring.
                type = input.StartsWith("string", StringComparison.OrdinalIgnoreCase) ? TypeClass.String : TypeClass.WString;
                return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, (uint)new RId2(type), input);
            }
            return null;
        }

        public static ArrayDimension[] ParseArray(ref string input, out string arrayPart)
        {
            return ArrayParser.ParseArray(ref input, out arrayPart);
        }

        public static bool ParseArray(string input, out string subType, out string dimensionsString)
        {
            return ArrayParser.ParseArray(input, out subType, out dimensionsString);
        }
    }
}
