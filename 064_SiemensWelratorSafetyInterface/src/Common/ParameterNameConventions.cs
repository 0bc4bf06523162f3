/*
 * Defines how block interface parameter names are built and parsed: small pattern constants are
 * joined into regular expressions, and the captured pieces are mapped to section, data-type,
 * signature and context values. A caller matches a name against one of the public Regex
 * properties, reads named groups whose names are the public GroupName constants, and passes each
 * captured string to the matching Map method. Most Map methods index a static dictionary and throw
 * KeyNotFoundException for text the dictionary lacks. The inverse maps turn sections and data
 * types back into name text, and GetBSignatureConstantName builds a name of the form
 * BSignatureWithName accepts. Static readonly fields initialize in textual order, so each pattern
 * string must be declared before any field or property that concatenates it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.Common
{
    static class ParameternameConventions
    {
        // PropagationType
        private const string GroupNamePropagationType = "PropagationType";

        // Ingredients
        public const string GroupNameDataType = "DataType";
        public const string GroupNameSection = "Section";
        public const string GroupNameSectionIndex = "SectionIndex";
        public const string GroupNameCodedVariableType = "CodedVariableType";
        public const string GroupNameFutureCodedVariableType = "FutureCodedVariableType";
        /// <summary>
        /// Outer group wrapping the whole uncoded part (prefix plus name) of a pattern without a
        /// section, so a caller can recover that part from a B-signature or propagation match.
        /// </summary>
        public const string GroupNameUncodedWithoutSectionName = "UncodedWithoutSectionSectionName";
        // BSignature
        public const string GroupNameBSignatureType = "BSignatureType";
        public const string GroupNameBSignatureRestriction = "BSignatureRestriction";
        // Tracer
        public const string GroupNameTracerConstantNumber = "ConstantNumber";
        public const string GroupNameTracerExpectationType = "ExpectationType";
        // DSignature
        public const string GroupNameDSignatureType = "DSigType";
        // Propagation
        public const string GroupNamePropagationParameterType = "PropagationParameterType";
        // UncodedInterface
        public const string GroupNameUncodedWithSectionName = "UncodedWithSectionSectionName";

        /// <summary>
        /// The optional leading "a" lies outside the inner DataType group, so it marks an array
        /// while the group holds only the element code; both parts are optional, so a name with no
        /// prefix still matches.
        /// </summary>
        private const string DataTypes = "a?(?<DataType>n|un|dn|udn|ln|r|b|by|w|dw|lw|t|d|dtl|tod|str|v|call|c)?";
        /// <summary>
        /// Lazy, so the name takes as few characters as the rest of the pattern allows; underscores
        /// are allowed, which is why the suffix parts have to be located from the end of the
        /// string.
        /// </summary>
        private const string GroupName = "(?<Name>[0-9a-zA-Z_]*?)";
        /// <summary>
        /// Also allows double quotes and dots, so quoted and dotted instance names can be matched;
        /// GetBSignatureConstantName later strips the quotes but keeps the dots.
        /// </summary>
        private const string QualifiedGroupName = "(?<Name>[0-9a-zA-Z_\"\\.]*?)";
       
        /// <summary>
        /// Lists exactly the seven keys of s_SectionMap, so any Section capture can be passed to
        /// MapSection.
        /// </summary>
        private const string SectionS = "IN|OUT|VKE|OP|INOUT|CALL|TRACER";
        /// <summary>
        /// The literal "n" stands for an open index, which MapSectionIndex turns into int.MaxValue.
        /// </summary>
        private const string SectionIndex = "n|\\d+";
        private const string CodedVariableType = "[CHL]";
        private const string FutureCodedVariableType = "[HL]";
        private const string PropagationType = "[PUN]";
        /// <summary>
        /// Accepts digits, I, IF, IL, F or L; GetFixedBSignatureType returns only F or L, which
        /// fall inside this set.
        /// </summary>
        private const string BSignatureType = "\\d+|I[FL]?|[FL]";
        private const string PropagationParameterType = "L|G|E|EG";

        /// <summary>
        /// Turns a Section capture into the section value; used by MapSection and, through
        /// s_SectionInverseMap, in the reverse direction.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, InterfaceSection> s_SectionMap = new Dictionary<string, InterfaceSection>
        {
            { "IN", InterfaceSection.Input },
            { "OUT", InterfaceSection.Output },
            { "INOUT", InterfaceSection.InOut },
            { "OP", InterfaceSection.Operand },
            { "VKE", InterfaceSection.Vke },
            { "CALL", InterfaceSection.Call },
            { "TRACER", InterfaceSection.Tracer }
        };

        /// <summary>
        /// Adds a second section that is written as "OUT" in names, so the inverse map sends both
        /// Output and Dynamic to "OUT" while the forward map still reads "OUT" as Output.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, InterfaceSection> s_SpecialSectionMap = new Dictionary<string, InterfaceSection>
        {
            { "OUT", InterfaceSection.Dynamic }
        };

        /// <summary>
        /// Keyed by value, so it holds one entry per section value: seven from s_SectionMap plus
        /// Dynamic.
        /// </summary>
        private static readonly IReadOnlyDictionary<InterfaceSection, string> s_SectionInverseMap = s_SectionMap.Concat(s_SpecialSectionMap).ToDictionary(t => t.Value, t => t.Key);

        /// <summary>
        /// Keys are the element codes from DataTypes, their "a"-prefixed array forms, the bare "a",
        /// the empty key and "pudt"; IsCodedPrefix also checks membership against these keys.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, DataType> s_DatatypeMap = new Dictionary<string, DataType>()
        {
            {"", DataType.Struct},
            {"pudt", new DataType(TypeClass.TypeClass_VoidOrParameter, null)},
            {"a", DataType.ArrayOfStruct},
            {"call", DataType.Call},
            {"n", DataType.Int},
            {"un", DataType.UInt},
            {"dn", DataType.DInt},
            {"udn", DataType.UDInt},
            {"ln", DataType.LInt},
            {"r", DataType.Real},
            {"b", DataType.Bool},
            {"by", DataType.Byte},
            {"w", DataType.Word},
            {"dw", DataType.DWord},
            {"lw", DataType.LWord},
            {"c", DataType.Char},
            {"t", DataType.Time},
            {"d", DataType.Date},
            {"dtl", DataType.Dtl},
            {"tod", DataType.TimeOfDay},
            {"str", DataType.String},
            {"v", DataType.Variant},
            {"an", DataType.ArrayOfInt},
            {"aun", DataType.ArrayOfUInt},
            {"adn", DataType.ArrayOfDInt},
            {"audn", DataType.ArrayOfUDInt},
            {"aln", DataType.ArrayOfLInt},
            {"ar", DataType.ArrayOfReal},
            {"ab", DataType.ArrayOfBool},
            {"aby", DataType.ArrayOfByte},
            {"aw", DataType.ArrayOfWord},
            {"adw", DataType.ArrayOfDWord},
            {"alw", DataType.ArrayOfLWord},
            {"ac", DataType.ArrayOfChar},
            {"at", DataType.ArrayOfTime},
            {"ad", DataType.ArrayOfDate},
            {"adtl", DataType.ArrayOfDtl},
            {"atod", DataType.ArrayOfTimeOfDay},
            {"astr", DataType.ArrayOfString},
            {"av", DataType.ArrayOfVariant},
        };

        /// <summary>
        /// Built by inverting s_DatatypeMap and then adding data types that have no prefix, all
        /// mapped to an empty string; any DataType outside both sets makes MapDatatypeToString
        /// throw KeyNotFoundException.
        /// </summary>
        private static readonly IReadOnlyDictionary<DataType, string> s_DatatypeInverseMap = new Dictionary<DataType, string>(s_DatatypeMap.ToDictionary(t => t.Value, t => t.Key))
        {
            [DataType.MultiFb] = string.Empty,
            [DataType.Undef] = string.Empty,
            [DataType.Void] = string.Empty,
            [DataType.F48INT] = string.Empty,
            [DataType.ArrayOfUndef] = string.Empty,
            [DataType.ArrayOfVoid] = string.Empty,
            [DataType.ArrayOfF48INT] = string.Empty,
            [DataType.Block_SDT] = string.Empty
        };

        private static readonly string s_GroupDataType = "(?<" + GroupNameDataType + ">" + DataTypes + ")";

        /// <summary>
        /// Section code followed by an optional index, e.g. "IN3" gives Section "IN" and
        /// SectionIndex "3", and "OUT" gives an empty SectionIndex.
        /// </summary>
        private static readonly string s_GroupSection = "((?<" + GroupNameSection + ">" + SectionS + ")(?<" + GroupNameSectionIndex + ">(" + SectionIndex + ")?))";
        private static readonly string s_GroupCodedVariableType = "(?<" + GroupNameCodedVariableType + ">" + CodedVariableType + ")";
        private const string DSignatureTypes = "D|D_OFFSET|D_SUB|D_ADD|D_CORR|D_T";
        /// <summary>
        /// The "??" makes the optional "_H"/"_L" suffix lazy, so it is left empty unless the rest
        /// of the pattern needs it.
        /// </summary>
        private static readonly string s_GroupFutureCodedVariableType = "(?<" + GroupNameFutureCodedVariableType + ">(_" + FutureCodedVariableType + ")??)";
        /// <summary>
        /// The propagation letter is optional, so a coded name can end directly in its C, H or L
        /// letter.
        /// </summary>
        private static readonly string s_GroupPropagationType = "(?<" + GroupNamePropagationType + ">" + PropagationType + "?)";



        /// <summary>
        /// Uncoded names with a section have the form prefix, name, "_", section, e.g.
        /// "nSpeed_IN1".
        /// </summary>
        private static readonly string s_UncodedWithSection =
            s_GroupDataType + GroupName + @"_" + s_GroupSection;
        private static readonly string s_UncodedWithSectionFuture =
            s_GroupDataType + GroupName + @"_" + s_GroupSection + s_GroupFutureCodedVariableType;
        private static readonly string s_UncodedWithoutSection =
            s_GroupDataType + GroupName;

        private static readonly string s_GroupUncodedWithSection = @"(?<" + GroupNameUncodedWithSectionName + @">" + s_UncodedWithSection + ")";
        private static readonly string s_GroupUncodedWithSectionFuture = @"(?<" + GroupNameUncodedWithSectionName + @">" + s_UncodedWithSectionFuture + ")";
        private static readonly string s_GroupUncodedWithoutSection = @"(?<" + GroupNameUncodedWithoutSectionName + @">" + s_UncodedWithoutSection + ")";

        /// <summary>
        /// Coded names add "_", a C/H/L letter and an optional P/U/N letter, e.g. "nSpeed_IN1_C"
        /// gives DataType "n", Name "Speed", Section "IN", SectionIndex "1" and CodedVariableType
        /// "C".
        /// </summary>
        private static readonly string s_CodedInterface =
            s_GroupUncodedWithSection + @"_" + s_GroupCodedVariableType + s_GroupPropagationType;

        /// <summary>
        /// Tracer constant numbers are limited to K1 through K5.
        /// </summary>
        private static readonly string s_GroupConstantNumber = "K(?<" + GroupNameTracerConstantNumber + ">[1-5])";
        private static readonly string s_GroupExpectationType = "(?<" + GroupNameTracerExpectationType + ">(TRUE|THEN|ELSE))";

        private static readonly string s_UncodedInterface = s_GroupUncodedWithSection;

        /// <summary>
        /// Uses the enum member's name text as the only accepted restriction, so renaming that
        /// member changes which names the B-signature patterns accept.
        /// </summary>
        private static readonly string s_BSignatureRestriction = FailsafeBSignatureRangeType._14BITA.ToString();
        private static readonly string s_GroupBSignatureRestriction = "(?<" + GroupNameBSignatureRestriction + ">(" + s_BSignatureRestriction + ")?)";
        private static readonly string s_GroupBSignatureType = "(?<" + GroupNameBSignatureType + ">" + BSignatureType + ")";
        /// <summary>
        /// Example: "_nSpeed_IN1_3_B" matches with Section "IN", SectionIndex "1", an empty
        /// restriction and BSignatureType "3".
        /// </summary>
        private static readonly string s_BSignatureWithSection = "_" + s_GroupUncodedWithSectionFuture
                                                                                 + s_GroupBSignatureRestriction + "_" + s_GroupBSignatureType + "_B";
        /// <summary>
        /// These correction patterns embed the uncoded pattern without its outer named group and
        /// are matched left to right, e.g. "nSpeed_IN1_BCORR"; the fake variant needs "_F" before
        /// "_BCORR".
        /// </summary>
        private static readonly string s_CodedBSignatureCorrection = s_UncodedWithSection + "_BCORR";
        private static readonly string s_CodedBSignatureCorrectionFake = s_UncodedWithSection + "_F" + "_BCORR";
        private static readonly string s_BSignatureWithoutSection = "_" + s_GroupUncodedWithoutSection
                                                                         + s_GroupBSignatureRestriction + "_" + s_GroupBSignatureType + "_B";

        private static readonly string s_GroupPropagationParameterType = "(?<" + GroupNamePropagationParameterType + ">" + PropagationParameterType + ")";
        /// <summary>
        /// The leading underscore is optional and the suffix is L, G, E or EG followed by "_P",
        /// e.g. "_nSpeed_EG_P" gives PropagationParameterType "EG".
        /// </summary>
        private static readonly string s_PropagationWithSection = "_?" + s_GroupUncodedWithSectionFuture + "_" + s_GroupPropagationParameterType + "_P";
        private static readonly string s_PropagationWithOutSection = "_?" + s_GroupUncodedWithoutSection + "_" + s_GroupPropagationParameterType + "_P";

        /// <summary>
        /// Tracer constants look like "_n_K3" and tracer expectations like "_bTR_THEN".
        /// </summary>
        private static readonly string s_TracerConstant = "_" + s_GroupDataType + "_" + s_GroupConstantNumber;
        private static readonly string s_TracerExpectation = "_" + s_GroupDataType + "TR_" + s_GroupExpectationType;

        /// <summary>
        /// DSignatureTypes lists exactly these six keys, so any DSigType capture can be mapped.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, DSignatureType> s_DSignatureTypeMap = new Dictionary<string, DSignatureType>
        {
            {"D", DSignatureType.Signature },
            {"D_OFFSET", DSignatureType.Offset},
            {"D_SUB", DSignatureType.Sub},
            {"D_ADD", DSignatureType.Add},
            {"D_CORR", DSignatureType.Corr},
            {"D_T", DSignatureType.SignatureTemp}
        };


        /// <summary>
        /// Only the empty capture has an entry, so MapFutureCodedVariableType throws
        /// KeyNotFoundException when the future group captured "_H" or "_L".
        /// </summary>
        private static readonly IReadOnlyDictionary<string, CodedType> s_FutureCodedVariableTypeMap = new Dictionary<string, CodedType>
        {
            {"", CodedType.Normal}
        };

        /// <summary>
        /// Matched against whole parameter names with the default ordinal comparer; two spellings,
        /// with and without "_GCTX", map to BitOffset.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, ContextType> s_GlobalContextTypesMap = new Dictionary<string, ContextType>()
        {
            {"dnDB_NR_GCTX", ContextType.DbNumber},
            {"dnDB_LEN_GCTX", ContextType.DbLength},
            {"dnBIT_OFFSET_GCTX", ContextType.BitOffset},
            {"dnBIT_OFFSET", ContextType.BitOffset},
            {"dnBYTE_LEN_GCTX", ContextType.ByteLength},
            {"vOUT_GCTX", ContextType.Out},
            {"vIN", ContextType.In},
            {"wAREA", ContextType.Area},
            {"strCALLED_FC_GCTX", ContextType.GctxAdaptionBlock},
        };

        /// <summary>
        /// Holds an entry for every context value that s_GlobalContextTypesMap can produce, so
        /// GetDataTypeForContext succeeds for any result of TryMapContext.
        /// </summary>
        private static readonly IReadOnlyDictionary<ContextType, DataType> s_GlobalContextDataTypes = new Dictionary<ContextType, DataType>()
        {
            {ContextType.DbNumber, DataType.DInt},
            {ContextType.DbLength, DataType.DInt},
            {ContextType.BitOffset, DataType.DInt},
            {ContextType.ByteLength, DataType.DInt},
            {ContextType.Out, DataType.Variant},
            {ContextType.GctxAdaptionBlock, DataType.String},
            {ContextType.In, DataType.Variant},
            {ContextType.Area, DataType.Word},
        };


        private static readonly string s_GroupDSignatureType = "(?<" + GroupNameDSignatureType + ">" + DSignatureTypes + ")";
        private static readonly string s_DSignature = s_GroupDataType + s_GroupDSignatureType;
        /// <summary>
        /// Accepts a D-signature name followed by "_BCORR", e.g. "dnD_OFFSET_BCORR".
        /// </summary>
        private static readonly string s_DSignatureBSignatureCorrection =
            s_DSignature + "_BCORR";


        /// <summary>
        /// Allows an optional leading "#" and optional quotes around the name, which must end in
        /// "_C" before any closing quote, e.g. "#\"dnSpeed_C\"" gives DataType "dn" and Name
        /// "dnSpeed" without the prefix, i.e. "Speed".
        /// </summary>
        private static readonly Regex s_ExtractCodedVariableNameWithDataType = new Regex(@"^#?""?" + DataTypes + QualifiedGroupName + @"_C""?$", RegexOptions.Compiled);

        /// <summary>
        /// Gives the prefix used for the coded form of a value; an Int is coded under "dn" and a
        /// DInt under "ln".
        /// </summary>
        private static readonly IReadOnlyDictionary<TypeClass, string> s_CodedPrefixMap = new Dictionary<TypeClass, string>
        {
            {TypeClass.TypeClass_Int, "dn"},
            {TypeClass.TypeClass_S5Timer, "dn"},
            {TypeClass.TypeClass_Dint, "ln"},
            {TypeClass.TypeClass_Dtl, "ln"},
            {TypeClass.TypeClass_Time, "dn"},
            {TypeClass.TypeClass_Time_of_Day, "ln"},
        };


        /// <summary>
        /// RightToLeft makes the engine match the suffix groups from the end first and grow the
        /// lazy Name leftward only as far as needed, so the prefix takes the longest code that
        /// still reaches the start: "dnX_IN" yields DataType "dn" and Name "X".
        /// </summary>
        public static Regex UncodedVariable { get; } = new Regex(@"^" + s_UncodedInterface + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.RightToLeft);
        public static Regex CodedVariable { get; } = new Regex(@"^" + s_CodedInterface + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.RightToLeft);
        public static Regex BSignatureWithSection { get; } = new Regex(@"^" + s_BSignatureWithSection + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.RightToLeft);
        public static Regex BSignatureWithName { get; } = new Regex(@"^" + s_BSignatureWithoutSection + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.RightToLeft);
        /// <summary>
        /// These patterns run left to right without RightToLeft; ExplicitCapture still keeps only
        /// the named groups.
        /// </summary>
        public static Regex CodedBSignatureCorrection { get; } = new Regex(@"^" + s_CodedBSignatureCorrection + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        public static Regex CodedBSignatureCorrectionFake { get; } = new Regex(@"^" + s_CodedBSignatureCorrectionFake + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        public static Regex DSignature { get; } = new Regex(@"^" + s_DSignature + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        public static Regex DSignatureBSignatureCorrection { get; } = new Regex(@"^" + s_DSignatureBSignatureCorrection + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        /// <summary>
        /// Matches only the exact name "strLABEL_LBL".
        /// </summary>
        public static Regex LabelParameter { get; } = new Regex(@"^strLABEL_LBL$", RegexOptions.Compiled);

        /// <summary>
        /// Not anchored at the start and without ExplicitCapture; it only tests whether a name ends
        /// in "_C", "_H" or "_L".
        /// </summary>
        public static Regex CodedInterfaceVariable { get; } = new Regex("_[CHL]$", RegexOptions.Compiled | RegexOptions.RightToLeft);

        public static Regex PropagationWithSection { get; } = new Regex(@"^" + s_PropagationWithSection + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.RightToLeft);
        public static Regex Propagation { get; } = new Regex(@"^" + s_PropagationWithOutSection + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.RightToLeft);
        public static Regex TracerConstant { get; } = new Regex(@"^" + s_TracerConstant + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        public static Regex TracerExpectation { get; } = new Regex(@"^" + s_TracerExpectation + "$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        /// <summary>
        /// Unlike s_ExtractCodedVariableNameWithDataType, this accepts neither "#" nor quotes and
        /// only unqualified names.
        /// </summary>
        public static Regex ExtractCodedVariableName { get; } = new Regex(@"^" + DataTypes + GroupName + @"_C$", RegexOptions.Compiled);

        public static Regex GetPlainVariableNameRegex(string variableNameWithoutDataType)
        {
            // The name text goes into the pattern unescaped, so any regex metacharacters in it act
            // as pattern syntax. In string.Format, "{{1,1}}" is escaped and becomes the regex
            // quantifier "{1,1}".
            return new Regex(string.Format("^({0}){{1,1}}{2}$", DataTypes, DataTypes, variableNameWithoutDataType));
        }

        /// <summary>
        /// Example: "#\"dnSpeed_C\"" with F gives "_dnSpeed_F_B", and with any other value
        /// "_dnSpeed_L_B"; a name not ending in "_C" throws InvalidOperationException.
        /// </summary>
        public static string GetBSignatureConstantName(string calledInstanceName, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            var match = s_ExtractCodedVariableNameWithDataType.Match(calledInstanceName);
            if (!match.Success)
            {
                throw new InvalidOperationException("Could not extract coded name of variable name " + calledInstanceName);
            }

            // Quotes captured by the qualified name are removed so the result contains only the
            // characters that the B-signature patterns accept.
            return "_" + match.Groups[GroupNameDataType].Value + match.Groups["Name"].Value.Replace("\"",string.Empty) + "_" + GetFixedBSignatureType(fixedBSignatureType) + "_B";
        }

        /// <summary>
        /// Every value other than F falls to the default branch and yields "L".
        /// </summary>
        public static string GetFixedBSignatureType(FailsafeFixedBSignatureType fixedBSignatureType)
        {
            switch (fixedBSignatureType)
            {
                case FailsafeFixedBSignatureType.F:
                    return "F";
                default:
                    return "L";
            }
        }

        public static InterfaceSection MapSection(string section)
        {
            return s_SectionMap[section];
        }

        public static DataType MapDatatype(string datatype)
        {
            return s_DatatypeMap[datatype];
        }

        public static DSignatureType MapDSignatureType(string dsignatureType)
        {
            return s_DSignatureTypeMap[dsignatureType];
        }

        /// <summary>
        /// "3" gives 3 and "n" gives int.MaxValue; for Vke an empty or null index gives
        /// int.MaxValue and any other index throws.
        /// </summary>
        public static int MapSectionIndex(InterfaceSection section, string sectionIndex)
        {
            if (section == InterfaceSection.Vke)
            {
                if (string.IsNullOrEmpty(sectionIndex) == false )
                {
                    throw new InvalidOperationException("vke must not be supplied with section index");
                }
                return int.MaxValue;
            }
            // An empty index for a section other than Vke, as when the optional SectionIndex
            // capture is empty, reaches int.Parse and throws a FormatException.
            if (sectionIndex == "n")
            {
                return int.MaxValue;
            }
            else
            {
                return int.Parse(sectionIndex, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Dynamic and Output both give "OUT".
        /// </summary>
        public static string MapSectionToSectionString(InterfaceSection section)
        {
            return s_SectionInverseMap[section];
        }

        public static string MapDatatypeToString(DataType dataType)
        {
            return s_DatatypeInverseMap[dataType];
        }

        public static CodedType MapFutureCodedVariableType(string variableType)
        {
            return s_FutureCodedVariableTypeMap[variableType];
        }

        /// <summary>
        /// Tests the literal ending "_C", so a name ending in "_CCORR" is not reported as coded;
        /// IsCodedCorrectionOnBlockInterface covers that case.
        /// </summary>
        public static bool IsCodedOnBlockInterface(IInterfaceMember parameterName)
        {
            return EndsWithOnBlockInterface(parameterName, ItfEndings.Coded);
        }

        public static bool IsCodedCorrectionOnBlockInterface(IInterfaceMember parameterName)
        {
            return EndsWithOnBlockInterface(parameterName, ItfEndings.CodedCorrection);
        }

        private static bool EndsWithOnBlockInterface(IInterfaceMember parameterName, string ending)
        {
            // Array elements are tested by their array's name, so every element of a coded array
            // is treated the same as the array itself.
            var parameterToMatch = (parameterName.AreYouA(DataMemberContext.MemberOfArray)) ? parameterName.ArrayName : parameterName.Name;
            return parameterToMatch.EndsWith(ending);
        }

        /// <summary>
        /// Returns false for any name not spelled exactly as a key of s_GlobalContextTypesMap,
        /// leaving contextType at its default.
        /// </summary>
        public static bool TryMapContext(string parameterName, out ContextType contextType)
        {
            return s_GlobalContextTypesMap.TryGetValue(parameterName, out contextType);
        }

        public static DataType GetDataTypeForContext(ContextType contextType)
        {
            return s_GlobalContextDataTypes[contextType];
        }

        /// <summary>
        /// Throws KeyNotFoundException for any type class outside the six in s_CodedPrefixMap.
        /// </summary>
        public static string GetCodedPrefix(TypeClass typeClass)
        {
            return s_CodedPrefixMap[typeClass];
        }

        /// <summary>
        /// Accepts any data-type map key, including array forms such as "adn" and the "pudt" entry
        /// that the DataTypes pattern does not list.
        /// </summary>
        public static bool IsCodedPrefix(string prefix)
        {
            return s_DatatypeMap.Keys.Contains(prefix);
        }

        public static class ItfEndings
        {
            public const string Coded = "_C";
            public const string CorrectionAppendix = "CORR";
            public const string CodedCorrection = "_CCORR";
            /// <summary>
            /// Marks a B-signature correction that the fake correction pattern expects as "_F"
            /// directly before "_BCORR".
            /// </summary>
            public const string BSignatureCorrectionWhichNeedsMacroMachineReplacement = "_F";
            public const string BSignatureCorrectionAppendix = "_BCORR";
        }
    }
}
