/*
 * Sorts library identifiers and comment lines into IF element kinds by matching them against
 * anchored regular expressions, and pulls the IF name and VKE_B parts out of IF begin and end
 * markers. InitializeRegex wraps each pattern, and each wrapped pattern becomes a detector that
 * returns one IfElementType or Unknown. GetIfElementType runs all six detectors and allows at most
 * one of them to claim the text. The static pattern strings are built in declaration order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library
{
    internal class LibraryIdentifierMappingNameConventions : IdentifierMappingNameConventions,
        ILibraryIdentifierMappingNameConventions
    {
        #region Field(s)

        /// <summary>
        /// Type prefix of an identifier: an optional a, then one of the listed codes, with the
        /// alternatives tried from left to right.
        /// </summary>
        private const string DataTypeRegex = "(?<DataType>a?(n|dn|ln|r|b|by|w|dw|lw|ch|t|d|dtl|tod|str|v))";
        private const string IfTracerTrueSuffix = "TR_TRUE";
        private const string IfTracerThenSuffix = "TR_THEN";
        private const string IfTracerElseSuffix = "TR_ELSE";
        /// <summary>
        /// The IfIndex digits after K choose the IfConstant kind through s_NodeTypeMap.
        /// </summary>
        private const string IfConstantSuffixRegex = "(K(?<IfIndex>\\d+))";
        /// <summary>
        /// Static initializers run in textual order, so these strings must stay above the Regex
        /// fields built from them; otherwise those fields would read null.
        /// </summary>
        private static readonly string s_NameRegex = GetNameGroupPattern("Name");

        private static readonly string s_EndIf = "//##\\s+IF-E" + GetNameGroupPattern("IfName") + "\\s+.*";

        /// <summary>
        /// Example: //## IF-BLoop1 (Vke1) x matches with IfName Loop1 and VKE_B Vke1, because each
        /// lazy group stops at the following whitespace or closing parenthesis.
        /// </summary>
        private static readonly string s_BeginIf =
            "//##\\s+IF-B" + GetNameGroupPattern("IfName") + "\\s+\\(" + GetNameGroupPattern("VKE_B") + "\\).*";

        private static readonly Regex s_IfConstantRegex =
            InitializeRegex("_", DataTypeRegex, s_NameRegex, "_", IfConstantSuffixRegex);

        private static readonly Regex s_EndIfRegex = InitializeRegex(EndIfDetector);

        private static readonly Regex s_BeginIfRegex = InitializeRegex(BeginIfDetector);

        /// <summary>
        /// Only the indices 1 to 5 are mapped; IfConstantDetector throws for any other index.
        /// </summary>
        private static readonly IDictionary<int, IfElementType> s_NodeTypeMap =
            new Dictionary<int, IfElementType>
            {
                [1] = IfElementType.IfConstant1,
                [2] = IfElementType.IfConstant2,
                [3] = IfElementType.IfConstant3,
                [4] = IfElementType.IfConstant4,
                [5] = IfElementType.IfConstant5
            };

        private static string[] BeginIfDetector
        {
            get { return new[] {s_BeginIf}; }
        }

        private static string[] EndIfDetector
        {
            get { return new[] {s_EndIf}; }
        }

        /// <summary>
        /// The tracer patterns differ only in their fixed suffix; for example, _bFlag_TR_THEN
        /// matches only the IfTracerThen pattern.
        /// </summary>
        private static string[] IfTracerTrueDetector
        {
            get { return new[] {"_", DataTypeRegex, s_NameRegex, "_", IfTracerTrueSuffix}; }
        }

        private static string[] IfTracerThenDetector
        {
            get { return new[] {"_", DataTypeRegex, s_NameRegex, "_", IfTracerThenSuffix}; }
        }

        private static string[] IfTracerElseDetector
        {
            get { return new[] {"_", DataTypeRegex, s_NameRegex, "_", IfTracerElseSuffix}; }
        }

        private readonly IEnumerable<Func<string, IfElementType>> m_ConstantTypeDetectors =
            new List<Func<string, IfElementType>>
            {
                SimpleDetector(IfElementType.BeginIf, s_BeginIfRegex),
                SimpleDetector(IfElementType.EndIf, s_EndIfRegex),
                SimpleDetector(IfElementType.IfTracerTrue, InitializeRegex(IfTracerTrueDetector)),
                SimpleDetector(IfElementType.IfTracerThen, InitializeRegex(IfTracerThenDetector)),
                SimpleDetector(IfElementType.IfTracerElse, InitializeRegex(IfTracerElseDetector)),
                IfConstantDetector
            };

        #endregion Field(s)

        #region Method(s)

        private static string GetNameGroupPattern(string nameOfGroup)
        {
            if (string.IsNullOrEmpty(nameOfGroup))
            {
                throw new ArgumentOutOfRangeException("nameOfGroup=" + nameOfGroup);
            }
            return "(?<" + nameOfGroup + ">[0-9a-zA-Z_]*?)";
        }

        /// <summary>
        /// Builds ^, an optional double quote captured as quote, an optional #, the parts, the same
        /// quote again and $, so the whole text must match and an opening quote needs a closing
        /// one. ExplicitCapture keeps only the named groups.
        /// </summary>
        private static Regex InitializeRegex(params string[] regexPatterns)
        {
            var pattern = new StringBuilder(@"^(?<quote>[""]?)#?");
            foreach (string s in regexPatterns)
            {
                pattern.Append(s);
            }
            pattern.Append(@"\k<quote>$");

            return new Regex(pattern.ToString(), RegexOptions.ExplicitCapture);
        }

        /// <summary>
        /// Single throws InvalidOperationException when two detectors both match, and yields
        /// Unknown when none does. Example: _nFoo_K3 is claimed only by IfConstantDetector and
        /// gives IfConstant3.
        /// </summary>
        public IfElementType GetIfElementType(string identifier)
        {
            return
                m_ConstantTypeDetectors.Select(x => x(identifier))
                    .Where(x => x != IfElementType.Unknown)
                    .DefaultIfEmpty(IfElementType.Unknown)
                    .Single();
        }

        public string GetIfName(string identifier)
        {
            string resultVariable;
            // Begin markers are tried before end markers, and both patterns define an IfName
            // group.
            if (!TryGetGroup("IfName", s_BeginIfRegex, identifier, out resultVariable) &&
                !TryGetGroup("IfName", s_EndIfRegex, identifier, out resultVariable))
            {
                string message = "Identifier '" + identifier + "' does not have an ifName!";
                throw new InvalidOperationException(message);
            }
            return resultVariable;
        }

        public string GetVkeName(string identifier)
        {
            string resultVariable;
            // Only begin markers carry a VKE_B group, so an end marker throws here.
            if (!TryGetGroup("VKE_B", s_BeginIfRegex, identifier, out resultVariable))
            {
                string message = "Identifier '" + identifier + "' does not have an VKE_B!";
                throw new InvalidOperationException(message);
            }
            return resultVariable;
        }

        private bool TryGetGroup(string group, Regex regex, string identifier, out string result)
        {
            Match match = regex.Match(identifier);
            if (match.Success)
            {
                result = match.Groups[@group].Value;
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// Unknown is kept as the no-match result, so it cannot also be the value a detector
        /// returns on a match.
        /// </summary>
        private static Func<string, IfElementType> SimpleDetector(IfElementType ifConstantType, Regex regex)
        {
            if (ifConstantType == IfElementType.Unknown)
            {
                throw new ArgumentOutOfRangeException("ifConstantType");
            }
            return s => regex.IsMatch(s) ? ifConstantType : IfElementType.Unknown;
        }

        private static IfElementType IfConstantDetector(string s)
        {
            Match match = s_IfConstantRegex.Match(s);
            if (match.Success)
            {
                var ifIndexString = match.Groups["IfIndex"].Value;
                // NumberStyles.None accepts plain digits only, and a digit run too long for int
                // makes int.Parse throw OverflowException.
                int ifIndex = int.Parse(ifIndexString, NumberStyles.None, CultureInfo.InvariantCulture);

                if (!s_NodeTypeMap.ContainsKey(ifIndex))
                {
                    throw new InvalidOperationException(string.Format("The index {0} of the if constant is out of range.", ifIndex));
                }
                return s_NodeTypeMap[ifIndex];
            }
            return IfElementType.Unknown;
        }

        #endregion Method(s)
    }
}
