/*
 * Classifies and parses the names of local constants and propagation variables by matching them
 * against fixed regular expressions that the static constructor builds once. The Is* methods only
 * test a pattern, while the Extract* methods first require a match, throwing on a name that does
 * not fit, and then turn named groups into identifiers, indices, range types, fixed signature
 * types or array qualifiers. ExtractTempBSignatureData checks its own temp pattern and then the
 * general B-signature pattern, so a name must satisfy both. The class holds no instance state;
 * every pattern and the suffix map are static and read-only.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Text.RegularExpressions;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

  internal class IdentifierMappingNameConventions : IIdentifierMappingNameConventions
  {
    // consider not the type
    private static readonly Regex s_AnyBSignatureRegex;

    private static readonly Regex s_RegexForTrailingUnderscoreC;
    // {ArrayType}{ArrayIndex}_{Type}_B
    // _a12_t_B; -> never used
    // _1_t_B;
    // _t_B;
    private static readonly Regex s_RegexArrayBSignatureUserConstant;
    // {Name}_{ArrayIndex}_{TempIndex}_B
    // _a12_1_B
    // _1_12_B
    // a1_1_B
    private static readonly Regex s_RegexArrayTempUserConstant;
    // _dnLocalValue_E
    // _dnPE_LOCAL_
    // _dnPE_LOCAL_4
    private static readonly Regex s_RegexPropagationExpectaion;

    // #a_B
    // _a_12_B
    private static readonly Regex s_RegexTempUserConstant;
    // _#a_12_I_B
    private static readonly Regex s_RegexInstanceUserConstant;

    // constants for the suffix
    private static readonly IDictionary<string, FailsafeFixedBSignatureType> s_StringConstantTypeToFailsafeFixedBSignatureTypeMap;

    static IdentifierMappingNameConventions()
    {
      // The lazy capture takes everything before a final "_C", so "Valve_C" becomes "Valve" and
      // "_C" alone becomes an empty string.
      s_RegexForTrailingUnderscoreC = new Regex(@"^(.*?)_C$");
      s_AnyBSignatureRegex = new Regex(@"^_?(?<DataType>a?(n|dn|ln|r|b|by|w|dw|lw|ch|t|d|dtl|tod|str|v)?)(?<Name>[0-9a-zA-Z_]*?)(?<Range>_14BITA)?(_(?<ArrayIndex>\d+(?<=_a.+)))?(_(?<TempIndex>\d+(?!_[FLI])))?(_(?<Type>[LFI]))?_B$", RegexOptions.ExplicitCapture);
      // The pattern is not anchored at the start, so it matches any name ending in "_F_B" or
      // "_L_B". Because the match is tried from index 0 first, ArrayType captures only when the
      // name starts with "_a". For "_a12_3_F_B" this gives ArrayIndex "3" and Type "F", while
      // "_a12_F_B" matches with no ArrayIndex.
      s_RegexArrayBSignatureUserConstant = new Regex(@"(?<ArrayType>_a)?.*?(_(?<ArrayIndex>\d+))?_(?<Type>[FL])_B$", RegexOptions.ExplicitCapture);
      // Allows at most one optional underscore and at most one digit: "_dnPE_LOCAL" and
      // "_dnPE_LOCAL_4" match, "_dnPE_LOCAL_12" does not.
      s_RegexPropagationExpectaion = new Regex(@"^_dnPE_LOCAL_?(?<ExpectationIndex>\d?)$", RegexOptions.ExplicitCapture);
      // The name must start with "a" after the optional underscore and be followed by two
      // underscore-separated digit groups; "a1_2_3_B" yields Name "a1", ArrayIndex "2" and
      // TempIndex "3".
      s_RegexArrayTempUserConstant = new Regex(@"^_?(?<Name>a.*?)_(?<ArrayIndex>\d+)_(?<TempIndex>\d+)_B$");
      // Because Name is lazy and the end is anchored, TempIndex is the last digit group:
      // "_x_1_2_B" yields Name "x_1" and TempIndex "2".
      s_RegexTempUserConstant = new Regex(@"^[_#](?<Name>.*?)_(?<TempIndex>\d+)_B$");
      // The first character consumes only one "_" or "#", so "_#a_12_I_B" yields Name "#a" and
      // CallIndex "12".
      s_RegexInstanceUserConstant = new Regex(@"^[_#](?<Name>.*?)_(?<CallIndex>\d+)_I_B$");
      // constants for the suffix
      s_StringConstantTypeToFailsafeFixedBSignatureTypeMap = new Dictionary<string, FailsafeFixedBSignatureType>
        {
          { "F", FailsafeFixedBSignatureType.IntPrecalculatedBSignature },
          { "L", FailsafeFixedBSignatureType.RealPrecalculatedBSignature },
        };
    }

    public string RemoveTrailingUnderscoreC(string identifierName)
    {
      // Replace returns the input unchanged when there is no trailing "_C", so both branches of
      // the return yield the same text.
      var matchWithoutUnderscoreC = s_RegexForTrailingUnderscoreC.Replace(identifierName, "$1", 1);

      return !matchWithoutUnderscoreC.Equals(identifierName, StringComparison.Ordinal) ? matchWithoutUnderscoreC : identifierName;
    }

    public string ExtractIdentifier(string localConstantName)
    {
      // Throws InvalidOperationException before any replacement is attempted on a name outside the
      // general pattern.
      VerifiyBSignatureName(localConstantName);
      // The whole match is replaced by type and name alone, which drops the leading underscore,
      // range, indices, type and "_B": "_dnSpeed_14BITA_B" becomes "dnSpeed".
      var match = s_AnyBSignatureRegex.Replace(localConstantName, "${DataType}${Name}");
      return match;
    }

    public FailsafeBSignatureRangeType ExtractRangeType(string localConstantName)
    {
      VerifiyBSignatureName(localConstantName);
      var groups = s_AnyBSignatureRegex.Match(localConstantName).Groups;
      // The Range group can only hold the literal "_14BITA", so "_dnSpeed_14BITA_B" gives
      // Reduced14Bit and "_dnSpeed_B" gives Normal.
      if (groups["Range"].Success && !string.IsNullOrEmpty(groups["Range"].Value))
      {
        return FailsafeBSignatureRangeType.Reduced14Bit;
      }
      return FailsafeBSignatureRangeType.Normal;
    }

    public FailsafeFixedBSignatureType ExtractFixedType(string localConstantName)
    {
      // The name is not verified here: on a failed match, or a match without a type suffix, the
      // Type value is empty and the map lookup throws KeyNotFoundException.
      var groups = s_AnyBSignatureRegex.Match(localConstantName).Groups;
      return ResolveFixedBSignatureTypeFromSuffix(groups["Type"].Value);
    }

    public bool IsAnyBSignature(string localConstantName)
    {
      return s_AnyBSignatureRegex.IsMatch(localConstantName);
    }

    public bool IsArrayUserConstantBSignature(string localConstantName)
    {
      var match = s_RegexArrayBSignatureUserConstant.Match(localConstantName);

      // Both a leading "_a" and a digit group before the type suffix are required: "_a12_3_F_B" is
      // true, "_a12_F_B" and "x_3_F_B" are false.
      var isArrayBlock = match.Success && match.Groups["ArrayType"].Success && match.Groups["ArrayIndex"].Success;
      return isArrayBlock;
    }

    public bool IsUserConstantFixedBSignature(string localConstantName)
    {
      // Unlike the array check, any name ending in "_F_B" or "_L_B" qualifies.
      return s_RegexArrayBSignatureUserConstant.IsMatch(localConstantName);
    }

    public bool IsTempArrayBSignature(string localConstantName)
    {
      return s_RegexArrayTempUserConstant.IsMatch(localConstantName);
    }

    public bool IsInstanceBSignature(string localConstantName)
    {
      return s_RegexInstanceUserConstant.IsMatch(localConstantName);
    }

    public bool IsPropagationExpectation(string propagationName)
    {
      return s_RegexPropagationExpectaion.IsMatch(propagationName);
    }

    public int ExtractPropagationExpectationIndex(string propagationName)
    {
      if (!IsPropagationExpectation(propagationName))
      {
        throw new ArgumentOutOfRangeException("The specified name is no valid propagation value. " + propagationName);
      }

      // The group holds zero or one digit, so the result lies between 0 and 9 and int.Parse cannot
      // overflow; an empty group (no trailing digit) maps to 0.
      var expectationIndex = s_RegexPropagationExpectaion.Match(propagationName).Groups["ExpectationIndex"].Value;
      if (!string.IsNullOrEmpty(expectationIndex))
      {
        return int.Parse(expectationIndex);
      }
      return 0;
    }

    public void ExtractTempBSignatureData(string localConstantName, out string identifier, out int tempIndex, out FailsafeBSignatureRangeType rangeType)
    {
      var matches = s_RegexTempUserConstant.Match(localConstantName);
      // The temp pattern is checked first and throws ArgumentOutOfRangeException; the later range
      // and identifier calls apply the general pattern and throw InvalidOperationException
      // instead.
      AssertUserConstantMatches(localConstantName, matches);
      // TempIndex has no length limit, so a digit string too long for int makes int.Parse throw
      // OverflowException.
      tempIndex = int.Parse(matches.Groups["TempIndex"].Value);
      rangeType = ExtractRangeType(localConstantName);
      identifier = ExtractIdentifier(localConstantName);
    }

    public void ExtractInstanceBSignatureData(string localConstantName, out string identifier, out int callIndex)
    {
      var matches = s_RegexInstanceUserConstant.Match(localConstantName);
      AssertUserConstantMatches(localConstantName, matches);
      callIndex = int.Parse(matches.Groups["CallIndex"].Value);
      // The identifier is the raw Name group with no type processing and keeps a "#" when present:
      // "_#a_12_I_B" gives "#a" and callIndex 12.
      identifier = s_RegexInstanceUserConstant.Replace(localConstantName, "${Name}");
    }

    public void ExtractFixedArrayBSignatureData(string localConstantName, 
      out IArrayQualifier arrayQualifier, 
      out FailsafeFixedBSignatureType fixedBSignatureType)
    {
      var matches = s_RegexArrayBSignatureUserConstant.Match(localConstantName);
      AssertUserConstantMatches(localConstantName, matches);
      // When ArrayIndex did not match, as in "_a12_F_B", its value is empty and int.Parse throws
      // FormatException; IsArrayUserConstantBSignature returns true only when the group matched.
      arrayQualifier = ArrayQualifier.GetArrayQualifier(int.Parse(matches.Groups["ArrayIndex"].Value));
      fixedBSignatureType = ResolveFixedBSignatureTypeFromSuffix(matches.Groups["Type"].Value);
    }

    public void ExtractArrayTempSignatureData(string localConstantName, out IArrayQualifier arrayQualifier, out int tempIndex)
    {
      var matches = s_RegexArrayTempUserConstant.Match(localConstantName);
      AssertUserConstantMatches(localConstantName, matches);
      arrayQualifier = ArrayQualifier.GetArrayQualifier(int.Parse(matches.Groups["ArrayIndex"].Value));
      tempIndex = int.Parse(matches.Groups["TempIndex"].Value);
    }

    private void AssertUserConstantMatches(string localConstantName, Match match)
    {
      // Regex.Match returns a Match object even on failure, so the failure case is reported by
      // Success rather than by null.
      Debug.Assert(match != null, "match!=null");
      if (!match.Success)
      {
        throw new ArgumentOutOfRangeException("localConstantName=" + localConstantName);
      }
    }

    private void VerifiyBSignatureName(string localConstantName)
    {
      // This check throws InvalidOperationException, whereas AssertUserConstantMatches throws
      // ArgumentOutOfRangeException, so callers see different exception types depending on which
      // check rejects a name.
      if (!s_AnyBSignatureRegex.IsMatch(localConstantName))
      {
        throw new InvalidOperationException("The specified bsignature name is no valid bsignature. " + localConstantName);
      }
    }

    private FailsafeFixedBSignatureType ResolveFixedBSignatureTypeFromSuffix(string suffix)
    {
      return s_StringConstantTypeToFailsafeFixedBSignatureTypeMap [suffix];
    }
  }
}
