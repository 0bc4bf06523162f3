using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Hwcn.MCServices.Common.Util;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Meta.EAUserType.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.Extensions;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.References;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.Cache;
using Siemens.Welrator.Lang.Types.Interfaces.ValueUpdate;
using Siemens.Welrator.Lang.Types.ValueUpdate;
using Siemens.Welrator.Lang.Workflow.ParserRuleSupport.ErrorHandling;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.DOLMapper;
using Siemens.Welrator.PlcLanguages.DomainObjects.Cooperation;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DesignPatterns;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Online.Internal.OnlineLogic.Representation.Construction;
using Siemens.Welrator.PlcLanguages.Build.TIA.Internal;
using Siemens.Welrator.PlcLanguages.TooltipDisplay;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// This handler is responsible for handling special cases for member properties like 
    /// name, default value, data type etc. 
    /// </summary>
    internal partial class PropertyHandler : IPropertyHandler
    {
        /// <summary>
        /// Pattern for a single array bound: a signed integer, or else a lazily matched symbolic
        /// name, optionally led by '#', that stops before "..", "]" or ",". The same text is
        /// repeated inline in m_AdvancedArrayRegEx, so keep the two in step.
        /// </summary>
        const string m_dimensionEx = @"[+-]?\d+|[\#]?.+?(?=\s*\.\.|\s*\]|\s*,)";

        /// <summary>
        /// Regex for member value and type.
        /// </summary>
        private static readonly Regex m_RegexForMemberValueAndType = new Regex("[^a-zA-Z0-9]", RegexOptions.CultureInvariant);

        /// <summary>
        /// Regex for checking advanced array.
        /// </summary>
        private static readonly Regex m_AdvancedArrayRegEx = new Regex(
            @"^array(?<dimensions>           # Dimension of array from 1 - 6
                 \s*\[\s*                     # Opening brace, the possible whitespace does not need to be a capture
                 (?:(?<dyndimension>\*)\s*    # Dynamic dimension
                    (?:,\s*(?<dyndimension>\*)\s*)* # Consecutive dynamic dimension
                | (?<lowdimension>(?:[+-]?\d+|[\#]?.+?(?=\s*\.\.|\s*\]|\s*,))) # Lower or static dimension
                   \s*\.\.\s* # dot dot delimiter
                   (?<highdimension>(?:[+-]?\d+|[\#]?.+?(?=\s*\.\.|\s*\]|\s*,))) # Upper or static dimension
                   \s*(?:,\s*(?<lowdimension>(?:[+-]?\d+|[\#]?.+?(?=\s*\.\.|\s*\]|\s*,)))\s*
                   \.\.\s*
                    (?<highdimension>(?:[+-]?\d+|[\#]?.+?(?=\s*\.\.|\s*\]|\s*,)))\s*)* # Consecutive static dimensions
                 )\] # Closing brace                   
                 )\s* # There might be some space between array type and word of
                 of # Mandatory keyword
                 \s* # Some spaces separating 'of' from element type
                 (?<elementtype>.*)$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Restricted symbol provider.
        /// </summary>
        private IRestrictedSymbolsDataProvider m_RestrictedSymbolsDataProvider;

        /// <summary>
        /// Processes the member name for the given member.
        /// </summary>
        /// <param name="member">Member for which name needs to be updated as per requirements.</param>
        /// <returns>Updated member name.</returns>
        public string ProcessMemberName(IMember member)
        {
            // member is dereferenced here, so the null check further down never protects this
            // line.
            var memberName = member.Name;

            // Names holding '$' or '"' get escaped by doubling '$' and writing '"' as '$"'. The
            // '$' must be replaced first, or the '$' added for each quote would be doubled as
            // well. Escaped names skip the keyword check.
            if (memberName.Contains('$') || memberName.Contains("\""))
            {
                memberName = memberName.Replace("$", "$$").Replace("\"", "$\"");
            }
            else
            {
                if (member != null)
                {
                    // The provider is loaded again on every call and stored in the field, so the
                    // check below always uses the current member's working context.
                    m_RestrictedSymbolsDataProvider = member.MemberView.Block.GetWorkingContext().DlcManager.Load(
                        "Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc") as IRestrictedSymbolsDataProvider;
                }

                // Names that clash with a restricted symbol or a data type name are block-quoted,
                // so the text is not read as a keyword or a type.
                if (m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(memberName, RestrictedSymbolsGlobalScope.Instance) || HasDataTypeAsName(memberName))
                {
                    return TypeDataUtilities.QuoteBlockName(memberName);
                }
            }

            return memberName.CreateQuotedName(member);
        }

        /// <summary>
        /// Processes the default value for the given member.
        /// </summary>
        /// <param name="member">Member for which default value needs to be updated as per requirements.</param>
        /// <returns>Updated member default value.</returns>
        public string ProcessDefaultValue(IMember member)
        {
            // Default values are only rewritten when the member has no default-value errors. With
            // errors, the raw text goes straight to ProcessMemberProperty for escaping and
            // quoting.
            var defaultValue = member.DisplayValue.Trim();
            var hasErrors = HasMemberPropertyErrors(member, MemberProperty.DefaultValue);
            var dataType = ((IMemberInternal)member).TypeDisplay;

            if (!hasErrors)
            {
                // Values of block and pointer types are written inside double quotes exactly as
                // displayed, and skip all other processing.
                if (GetListOfSpecialDataType().Any(x => dataType.ToUpper(CultureInfo.InvariantCulture).Equals(x)))
                {
                    return defaultValue.SurroundWith(@"""");
                }

                // Spaces are stripped before the prefix test, so "DW#16# 12" and similar spaced
                // forms are still recognised. A prefix listed here makes the value be parsed and
                // then formatted again.
                if (GetListOfNotSupportedFormats().Any(x =>
                    defaultValue.Replace(" ", "").ToUpper(CultureInfo.InvariantCulture).StartsWith(x)))
                {
                    defaultValue = GetHexFormattedValue(member, defaultValue);
                }
            }

            return ProcessMemberProperty(defaultValue, hasErrors);
        }

        /// <summary>
        /// Gets list of special data types. i.e. data type of value that can be written with quotes
        /// </summary>
        /// <returns>List of special data types.</returns>
        private List<string> GetListOfSpecialDataType()
        {
            return new List<string> { "BLOCK_FB", "BLOCK_DB", "BLOCK_FC",
                "BLOCK_SDB", "BLOCK_SFB", "BLOCK_SFC", "BLOCK_OB", "POINTER"};
        }

        /// <summary>
        /// Processes the data type for the given member.
        /// </summary>
        /// <param name="member">Member for which data type needs to be updated as per requirements.</param>
        /// <returns>Updated member data type.</returns>
        public string ProcessDataType(IMember member)
        {
            var dataType = ((IMemberInternal)member).TypeDisplay;
            var hasErrors = HasMemberPropertyErrors(member, MemberProperty.Type);

            // If the type has errors but is still a plain keyword type, it is returned unchanged,
            // because quoting it would turn a valid keyword into a name.
            if (hasErrors && IsKeyword(dataType))
            {
                return dataType;
            }

            // "array" is matched without regard to case, in line with the IgnoreCase option on
            // m_AdvancedArrayRegEx.
            if (dataType.StartsWith("array", StringComparison.InvariantCultureIgnoreCase))
            {
                return ProcessArrayMemberDataType(dataType, hasErrors);
            }

            return ProcessMemberProperty(dataType, hasErrors);
        }

        /// <summary>
        /// Determines wheteher input string a keyword.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns>True when input string is a keyword else false.</returns>
        private bool IsKeyword(string input)
        {
            TypeClass dummyType;

            return OperandTypeUtilites.TryParse(input, out dummyType, true);
        }
        
        /// <summary>
        /// Gets whether the member has error.
        /// </summary>
        /// <param name="member">Member.</param>
        /// <param name="memberProperty">Member property.</param>
        /// <returns>Returns true if errors are present else returns false.</returns>
        private static bool HasMemberPropertyErrors(IMember member, MemberProperty memberProperty)
        {
            ICompileMessageCollection errors = member.GetErrors(memberProperty, false);
            // A null collection counts as no errors.
            return errors != null && errors.HasErrors;
        }

        /// <summary>
        /// Checks whether the member value has special characters.
        /// </summary>
        /// <param name="memberName">Member Name need to check for special character.</param>
        /// <returns>True if it contains special characters</returns>
        private static bool HasSpecialCharactersInName(string memberName)
        {
            return StringUtils.HasSpecialCharacter(memberName);
        }

        /// <summary>
        /// Checks whether the member value or type has special characters.
        /// </summary>
        /// <param name="memberAttribute">Member Attribute need to check for special character.</param>
        /// <returns>True if it contains special characters</returns>
        private static bool HasSpecialCharacters(string memberAttribute)
        {
            return m_RegexForMemberValueAndType.IsMatch(memberAttribute);
        }

        /// <summary>
        /// Gets processed member property.
        /// </summary>
        /// <param name="memberPropertyValue">Value of the member property.</param>
        /// <param name="hasErrors">Whether the member has errors.</param>
        /// <returns></returns>
        private string ProcessMemberProperty(string memberPropertyValue, bool hasErrors = false)
        {
            if (hasErrors)
            {
                // '$' must be doubled before each '"' becomes '$"', otherwise the escape
                // characters just added would be doubled a second time.
                if (memberPropertyValue.Contains("\"") ||
                        memberPropertyValue.Contains("$"))
                {
                    memberPropertyValue = memberPropertyValue.Replace("$", "$$").Replace("\"", "$\"");
                }
                if (HasSpecialCharacters(memberPropertyValue))
                {
                    memberPropertyValue = memberPropertyValue.SurroundWith(@"""");
                }
            }
            else
            {
                //for error free member
                if (memberPropertyValue.IsDoubleQuoted())
                {
                    var value = memberPropertyValue.RemoveDoubleQuotes();

                    if (string.IsNullOrEmpty(value) ||
                        value.Contains("\"") ||
                        value.Contains("$"))
                    {
                        value = value.Replace("$", "$$").Replace("\"", "$\"");
                    }

                    if (HasSpecialCharactersInName(value))
                    {
                        value = value.SurroundWith("\"");
                    }

                    memberPropertyValue = "_." + value;
                }

            }

            return memberPropertyValue;
        }

        /// <summary>
        /// Gets list of not supported formats of value.
        /// </summary>
        /// <returns>List of not supported formats.</returns>
        private List<string> GetListOfNotSupportedFormats()
        {
            // Prefixes for octal or decimal based literals and some older short forms. Values
            // starting with one of these are parsed and written again in the standard format for
            // their type.
            return new List<string>
            {
                "8#", "BYTE#8#", "B#8#", "WORD#8#", "W#8#", "DWORD#8#", "DW#8#", "LWORD#8#", "LW#8#",
                "INT#8#", "DINT#8#", "SINT#8#", "UINT#8#", "LINT#8#", "ULINT#8#", "USINT#8#", "UDINT#8#",
                "10#", "BYTE#10#", "B#10#", "WORD#10#", "W#10#", "DWORD#10#", "DW#10#", "LWORD#10#", "LW#10#",
                "INT#10#", "DINT#10#", "SINT#10#", "UINT#10#", "LINT#10#", "ULINT#10#", "USINT#10#", "UDINT#10#",
                "DW#+", "LW#+", "C#", "B#(", "L#"
            };
        }

        /// <summary>
        /// Gets hex formatted value.
        /// </summary>
        /// <param name="member">Member for which value needs to be updated.</param>
        /// <param name="valueString">Default value string of the member.</param>
        /// <returns>Updated value string.</returns>
        private string GetHexFormattedValue(IMember member, string valueString)
        {
            IInitInfo initInfo;
            bool isParsedSuccessfully = member.MemberView.BlockBL
                .PLC
                .Services.Get<IParserUtilities>()
                .InitValue(valueString, member.TypeData.OperandType, out initInfo);

            // If parsing fails, the original text is kept unchanged rather than treated as an
            // error.
            if (isParsedSuccessfully && initInfo != null)
            {
                return WorkingContextExtensionFacade.Instance.LoadDlc<IValueFormatterFactory>(member.MemberView.Block.GetWorkingContext(), "Siemens.Welrator.Lang.ValueFormatting.ValueFormatter")
                    .CreateValueFormatter().Format(initInfo.GetValueReader(), member.TypeData.OperandType, Format.FracMsecs, FormatFlags.None);

            }

            return valueString;
        }

        /// <summary>
        /// Process data type for array member.
        /// </summary>
        /// <param name="dataType">Data Type of the member.</param>
        /// <param name="hasErrors">Whether the member has errors.</param>
        /// <returns>Returns data type of array member.</returns>
        private string ProcessArrayMemberDataType(string dataType, bool hasErrors)
        {
            string elementTypeName;
            DocumentsArrayDimension[] arrayDimensions;

            var arrayHasDimension = GetArrayDimensionsAndElementName(dataType, out arrayDimensions, out elementTypeName);

            if (hasErrors)
            {
                // With errors, the type is still rebuilt if every symbolic bound is already
                // double-quoted and the element type is a keyword or a quoted name. Any other case
                // falls back to escaping the whole type text as one value.
                if (arrayHasDimension && (IsKeyword(elementTypeName) || elementTypeName.IsDoubleQuoted()) &&
                     arrayDimensions.All(d => (!d.LowerBoundary.IsSymbolicConstantBoundary || d.LowerBoundary.Display.IsDoubleQuoted()) &&
                     (!d.UpperBoundary.IsSymbolicConstantBoundary || d.UpperBoundary.Display.IsDoubleQuoted())))
                {
                    return HandleArrayMemberDatatype(dataType, arrayDimensions, elementTypeName);
                }

                if (dataType.Contains("\"") || dataType.Contains("$"))
                {
                    dataType = dataType.Replace("$", "$$").Replace("\"", "$\"");
                }

                if (HasSpecialCharacters(dataType))
                {
                    dataType = dataType.SurroundWith(@"""");
                }

                return dataType;
            }

            // A type that only begins with "array", e.g. a user type so named, is no array
            // declaration and is processed as any other type.
            return arrayHasDimension ? HandleArrayMemberDatatype(dataType, arrayDimensions, elementTypeName) : ProcessMemberProperty(dataType);
        }

        /// <summary>
        /// Handle array member data type.
        /// </summary>
        /// <param name="dataType">Data Type of the member.</param>
        /// <param name="elementTypeName">Element type name.</param>
        /// <param name="arrayDimensions">Arry dimensions.</param>
        /// <returns>Returns data type of member.</returns>
        private string HandleArrayMemberDatatype(string dataType, DocumentsArrayDimension[] arrayDimensions, string elementTypeName)
        {
            StringBuilder dataTypeBuilder = new StringBuilder("Array[");
            var arrayMatch = Regex.Match(dataType, @"Array\[(.*?)\]", RegexOptions.IgnoreCase);

            // With no parsed bounds, for example "Array[*] of Int", the text between the brackets
            // is copied as written, whatever the case of "array".
            if (arrayDimensions.Count() == 0 && arrayMatch.Success)
            {
                string dimension = arrayMatch.Groups[1].Value;
                dataTypeBuilder.Append(dimension);
            }
            else
            {
                for (int i = 0; i < arrayDimensions.Length; ++i)
                {
                    var dimension = arrayDimensions[i];

                    string lowerBoundary = dimension.LowerBoundary.Display;
                    if (dimension.LowerBoundary.IsSymbolicConstantBoundary)
                    {
                        // Symbolic bounds go through the same quoting as error-free values, so
                        // "\"MAX\"" becomes "_.MAX".
                        lowerBoundary = ProcessMemberProperty(lowerBoundary);
                    }

                    string upperBoundary = dimension.UpperBoundary.Display;
                    if (dimension.UpperBoundary.IsSymbolicConstantBoundary)
                    {
                        upperBoundary = ProcessMemberProperty(upperBoundary);
                    }

                    dataTypeBuilder.Append(lowerBoundary + ".." + upperBoundary);
                    // Dimensions are joined with ", ", for example "Array[0..9, 1..\"N\"]" becomes
                    // "Array[0..9, 1.._.N]".
                    if (i != (arrayDimensions.Length - 1))
                    {
                        dataTypeBuilder.Append(", ");
                    }
                }
            }

            dataTypeBuilder.Append("] of ");
            elementTypeName = ProcessMemberProperty(elementTypeName);
            dataTypeBuilder.Append(elementTypeName);

            return dataTypeBuilder.ToString();
        }

        /// <summary>
        /// Gets the dimensions of an Array as arrayDimensions.
        /// </summary>        
        /// <param name="typeDataDisplayName">DataType of the member.</param>
        /// <param name="arrayDimensions">Array type dimensions.</param>
        /// <param name="elementTypeName">Type of the element.</param>
        /// <returns>True if member is array, false otherwise.</returns>
        private bool GetArrayDimensionsAndElementName(string typeDataDisplayName, out DocumentsArrayDimension[] arrayDimensions, out string elementTypeName)
        {
            arrayDimensions = null;
            elementTypeName = string.Empty;

            var advancedArrayMatch = m_AdvancedArrayRegEx.Match(typeDataDisplayName);
            if (!advancedArrayMatch.Success)
            {
                return false;
            }

            elementTypeName = advancedArrayMatch.Groups["elementtype"].Value;
            // An empty element type, as in "Array[0..1] of", counts as not parsed.
            if (string.IsNullOrEmpty(elementTypeName))
            {
                return false;
            }

            arrayDimensions = GetDimensions(advancedArrayMatch.Groups["lowdimension"].Captures,
                advancedArrayMatch.Groups["highdimension"].Captures);

            return arrayDimensions != null;
        }

        /// <summary>
        /// Gets array dimension.
        /// </summary>
        /// <param name="lowerDimensions">Collection of capture for lower dimension.</param>
        /// <param name="upperDimensions">Collection of capture for upper dimension.</param>
        /// <returns>Returns array dimension.</returns>
        private static DocumentsArrayDimension[] GetDimensions(
            CaptureCollection lowerDimensions, CaptureCollection upperDimensions)
        {
            // Each dimension needs both bounds, so unequal capture counts mean the text cannot be
            // split into dimensions.
            if (lowerDimensions.Count != upperDimensions.Count)
            {
                return null;
            }

            DocumentsArrayDimension[] arrayDimentions = new DocumentsArrayDimension[lowerDimensions.Count];
            for (int i = 0; i < lowerDimensions.Count; i++)
            {
                var lowerDimensionBoundary = lowerDimensions[i].Value;
                var upperDimensionBoundary = upperDimensions[i].Value;
                if (string.IsNullOrEmpty(lowerDimensionBoundary) || string.IsNullOrEmpty(upperDimensionBoundary))
                {
                    return null;
                }

                DocumentsArrayBoundary onelowerBoundary =
                    new DocumentsArrayBoundary(lowerDimensionBoundary);
                DocumentsArrayBoundary oneupperBoundary =
                    new DocumentsArrayBoundary(upperDimensionBoundary);

                arrayDimentions[i] = new DocumentsArrayDimension(onelowerBoundary, oneupperBoundary);
            }

            return arrayDimentions;
        }
    }
}
