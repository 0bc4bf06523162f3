/*
 * Derives the names, operand types and interface sections of coded variables from their plain
 * counterparts, and maps back from coded to plain. The naming rules center on the "_C" suffix,
 * which is placed before a closing enclosure or before a trailing array index. The member lookups
 * walk a member's parent chain level by level, resolving each ancestor first and then the member
 * itself. A forward plain-to-coded type table is built in the constructor, and a reverse table
 * derived from it lets a coded member's name be matched against every plain type prefix that maps
 * to its coded type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.Common
{
    internal class PlainCodedVariableConventions : IPlainCodedVariableConventions
    {
        /// <summary>
        /// The single coded suffix kept as a read-only list so IsCodedVariable can test against all
        /// suffixes; the naming methods use only the first entry.
        /// </summary>
        private static readonly IList<string> s_CodedSuffixes = new List<string>(new[] { "_C" }).AsReadOnly();
        private static readonly string s_CodedSuffix = s_CodedSuffixes[0];
        /// <summary>
        /// Group 1 is everything before a trailing index such as "[3]", "[ 2 ]" or "[*]"; group 2
        /// is that index. Because group 1 is greedy, "a[1][2]" splits into "a[1]" and "[2]".
        /// </summary>
        private static readonly Regex s_RegexArray = new Regex(@"(\""?[\w\W]+)(\[\s*[\d|\*]+\s*\])$", RegexOptions.Compiled);

        /// <summary>
        /// Closing character sequence of enclosed names; a name ending with it gets the suffix
        /// inserted just before its last character.
        /// </summary>
        private readonly string m_VariableEnclosure;
        private const string VKEPrefix = "VKE_";
        private const Section VKESection = Section.Static;

        /// <summary>
        /// Plain operand type to coded operand type; a type without an entry is rejected by
        /// GetCodedOperandType.
        /// </summary>
        private readonly Dictionary<TypeClass, TypeClass> m_PlainCodedOperandTypeMap;

        /// <summary>
        /// Reverse of the plain-to-coded table, rebuilt in InitOperandMaps; each coded type lists
        /// every plain type that maps to it.
        /// </summary>
        private Dictionary<TypeClass, IEnumerable<TypeClass>> m_CodedPlainOperandTypeMap;

        [Obsolete("Must be taken out of knowledgebase")]
        private readonly Dictionary<TypeClass, TypeClass> m_AllowedImplicitConverts;

        public PlainCodedVariableConventions(
            string variableEnclosure = "\"")
        {
            if (variableEnclosure == null)
            {
                throw new ArgumentNullException(nameof(variableEnclosure));
            }

            m_VariableEnclosure = variableEnclosure;

            m_PlainCodedOperandTypeMap = new Dictionary<TypeClass, TypeClass>();
            m_CodedPlainOperandTypeMap = new Dictionary<TypeClass, IEnumerable<TypeClass>>();
            m_AllowedImplicitConverts = new Dictionary<TypeClass, TypeClass>();

            // The forward operand map must be filled before its reverse is derived, which
            // InitOperandMaps does internally.
            InitAllowedImplicitConverts();
            InitOperandMaps();
        }

        public string GetCodedVariableName(string plainVariableName, bool isArray = false)
        {
            if (plainVariableName == null)
            {
                throw new ArgumentNullException(nameof(plainVariableName));
            }

            string codedVariableName;
            // Array names are matched first so that "Data[3]" becomes "Data_C[3]", with the suffix
            // kept ahead of the index.
            Match regexMatch = isArray ? s_RegexArray.Match(plainVariableName) : null;

            if (isArray && regexMatch.Success)
            {
                codedVariableName = regexMatch.Groups[1].Value + s_CodedSuffix + regexMatch.Groups[2].Value;
            }
            else
            {
                // Example with the default enclosure: "\"Speed\"" becomes "\"Speed_C\"", while an
                // unenclosed "Speed" becomes "Speed_C". Arrays whose name has no trailing index
                // also take this path.
                if (plainVariableName.EndsWith(m_VariableEnclosure))
                {
                    codedVariableName = plainVariableName.Insert(
                        plainVariableName.Length - 1,
                        s_CodedSuffix);
                }
                else
                {
                    codedVariableName = plainVariableName + s_CodedSuffix;
                }
            }

            return codedVariableName;
        }

        public string GetCodedCorrectionVariableName(string plainVariableName)
        {
            return plainVariableName + "_CCORR";
        }

        public string GetVkeVariableName(
            TypeClass operandType,
            IFNode fNode,
            string vkeAppendix)
        {
            // Example: Bool with appendix "1" gives "VKE_Bool_1"; a Structure whose node
            // identifies a UDT uses the UDT's name instead of the enum name.
            return VKEPrefix + GetTypeName(operandType, fNode) + "_" + vkeAppendix;
        }

        public bool PlainOperandTypeDefined(TypeClass plainOperandType)
        {
            return m_PlainCodedOperandTypeMap.ContainsKey(plainOperandType);
        }

        public TypeClass GetCodedOperandType(TypeClass plainOperandType)
        {
            // Throws InvalidOperationException for any type without a table entry, such as LInt,
            // instead of a KeyNotFoundException.
            ValidatePlainOperandType(plainOperandType);
            return m_PlainCodedOperandTypeMap[plainOperandType];
        }

        public Section SectionForVke => VKESection;

        public bool IsCodedVariable(string variable)
        {
            if (variable == null)
            {
                throw new ArgumentNullException(nameof(variable));
            }

            // Only an unenclosed trailing "_C" counts, so "Speed_C" is coded but "\"Speed_C\"" is
            // not.
            return s_CodedSuffixes.Any(variable.EndsWith);
        }

        public string GetPlainVariableName(
            string codedVariableName,
            bool isArray = false,
            bool useCodedVariableNameAsDefault = false)
        {
            // Array input "Speed_C[3]" splits into "Speed_C" and "[3]" and returns "Speed[3]".
            Match regexMatch = isArray ? s_RegexArray.Match(codedVariableName) : null;
            string plainParameterName;

            // When an array name matches the index pattern but its base lacks the suffix, the
            // method throws even if useCodedVariableNameAsDefault is set; the default only applies
            // on the non-array path.
            if (isArray && regexMatch.Success)
            {
                if (TryGetPlainParameterName(regexMatch.Groups[1].Value, out plainParameterName))
                {
                    return plainParameterName + regexMatch.Groups[2].Value;
                }
            }
            else
            {
                if (TryGetPlainParameterName(codedVariableName, out plainParameterName))
                {
                    return plainParameterName;
                }
                else if (useCodedVariableNameAsDefault)
                {
                    return codedVariableName;
                }
            }

            // Reached whenever no suffix could be stripped and no fallback applies.
            throw new ArgumentOutOfRangeException("codedVariableName=" + codedVariableName);
        }

        private bool TryGetPlainParameterName(
            string codedVariableName,
            out string plainVariableName)
        {
            plainVariableName = null;

            // Strips exactly one trailing "_C": "Speed_C" gives "Speed", while "Speed" yields
            // false with a null output.
            if (codedVariableName.EndsWith(s_CodedSuffix))
            {
                plainVariableName = codedVariableName.Substring(
                    0,
                    codedVariableName.Length - s_CodedSuffix.Length);
            }

            return (plainVariableName != null);
        }

        public string GetCodedCorrectionVariableNameFromCodedName(
            string codedVariableName)
        {
            if (codedVariableName == null)
            {
                throw new ArgumentNullException(nameof(codedVariableName));
            }

            // Example: "Speed_C" becomes "Speed" and then "Speed_CCORR"; a name without the suffix
            // throws ArgumentOutOfRangeException from GetPlainVariableName.
            return GetCodedCorrectionVariableName(
                GetPlainVariableName(codedVariableName));
        }

        public bool IsImplicitConvertAllowed(TypeClass srcType, TypeClass destType)
        {
            // Only the two pairs set in InitAllowedImplicitConverts pass, Int to Word and Word to
            // Int; identical source and destination types return false.
            return m_AllowedImplicitConverts.ContainsKey(srcType)
                && m_AllowedImplicitConverts[srcType] == destType;
        }

        public bool TryGetCodedDataMember(
            IEnumerable<ICompileInterfaceMember> searchMembers,
            ICompileInterfaceMember plainMemberToSearch,
            out ICompileInterfaceMember foundCodedMember)
        {
            return TryGetParameter(
                TryGetCoded,
                searchMembers,
                plainMemberToSearch,
                out foundCodedMember);
        }

        public bool TryGetPlainDataMemberWithHungarianNotation(
            IEnumerable<ICompileInterfaceMember> searchMembers,
            ICompileInterfaceMember codedMemberToSearch,
            out ICompileInterfaceMember foundPlainMember)
        {
            return TryGetParameter(
                TryGetPlain,
                searchMembers,
                codedMemberToSearch,
                out foundPlainMember);
        }

        /// <summary>
        /// Shared by the coded and plain lookups, with the matching rule supplied as
        /// tryGetMemberFunc.
        /// </summary>
        public bool TryGetParameter(
            Func<IEnumerable<ICompileInterfaceMember>, ICompileInterfaceMember, ICompileInterfaceMember>
                tryGetMemberFunc,
            IEnumerable<ICompileInterfaceMember> searchMembers,
            ICompileInterfaceMember memberToSearch,
            out ICompileInterfaceMember foundMember)
        {
            foundMember = null;

            // Parents are visited in reversed order. Each ancestor found narrows the search to its
            // Children, so the final lookup runs only among the siblings at the member's own
            // level.
            foreach (ICompileInterfaceMember parentMemberToSearch in memberToSearch.Parents.Reverse())
            {
                ICompileInterfaceMember foundParentMember = tryGetMemberFunc(searchMembers, parentMemberToSearch);
                if (foundParentMember == null)
                {
                    // A missing ancestor ends the search immediately, leaving foundMember null.
                    return false;
                }

                searchMembers = foundParentMember.Children;
            }

            foundMember = tryGetMemberFunc(searchMembers, memberToSearch);

            return foundMember != null;
        }

        private ICompileInterfaceMember TryGetCoded(
            IEnumerable<ICompileInterfaceMember> searchMembers,
            ICompileInterfaceMember plainMemberToSearch)
        {
            // Materialized once because the collection may be enumerated up to three times below.
            IEnumerable<ICompileInterfaceMember> compileInterfaceMembers = searchMembers as ICompileInterfaceMember[] ?? searchMembers.ToArray();

            string codedName = plainMemberToSearch.Name + "_C";
            string codedNameWithHungarianNotation =
                ParameterNameWithNotation(plainMemberToSearch, false) + "_C";
            // Accepts either the plain name plus "_C" or the name carrying the coded type prefix
            // plus "_C". SingleOrDefault throws if both forms, or duplicates, are present.
            ICompileInterfaceMember codedMember = compileInterfaceMembers.SingleOrDefault(t => t.Name == codedName || t.Name == codedNameWithHungarianNotation);

            // A return value without a direct match is looked up first under the block's original
            // name plus "_C", then under "Ret_Val_C".
            if (plainMemberToSearch.Section == Section.Return && codedMember == null)
            {
                codedName = plainMemberToSearch.Block.OriginalBlockName + "_C";
                codedNameWithHungarianNotation =
                    ParameterNameWithNotation(plainMemberToSearch, false) + "_C";
                codedMember = compileInterfaceMembers.SingleOrDefault(t => t.Name == codedName || t.Name == codedNameWithHungarianNotation);

                if (codedMember == null)
                {
                    codedName = "Ret_Val_C";
                    codedNameWithHungarianNotation =
                        ParameterNameWithNotation(plainMemberToSearch, false) + "_C";
                    codedMember = compileInterfaceMembers.SingleOrDefault(t => t.Name == codedName || t.Name == codedNameWithHungarianNotation);
                }
            }

            return codedMember;
        }

        public Section GetCodedSection(
            TypeClass plainDataType,
            Section plainSection,
            ICompileInterface codedInterface)
        {
            // Example: a Return section with a known data type, in a coded interface that has no
            // Return section, is placed in Output.
            if (SectionMustBeReplacedForFcReturnsToFbOutputs(plainDataType, plainSection, codedInterface))
            {
                return Section.Output;
            }

            return plainSection;
        }

        public ICompileInterfaceMember GetPrefixedCodedCompileInterfaceMember(
            IEnumerable<ICompileInterfaceMember> compileInterfaceMembers,
            string codedMemberNameWithoutPrefix)
        {
            ICompileInterfaceMember prefixedMember = null;

            // Candidates are members whose names end with the unprefixed name, and the remainder
            // in front of it is tested as a coded prefix. If several qualify, the last one in
            // enumeration order is returned; if none qualify, null is returned.
            foreach (ICompileInterfaceMember candidate in compileInterfaceMembers.Where(t => t.Name.EndsWith(codedMemberNameWithoutPrefix)))
            {
                string prefix = candidate.Name.Remove(candidate.Name.Length - codedMemberNameWithoutPrefix.Length);
                if (ParameternameConventions.IsCodedPrefix(prefix))
                {
                    prefixedMember = candidate;
                }
            }

            return prefixedMember;
        }

        private bool SectionMustBeReplacedForFcReturnsToFbOutputs(
            TypeClass plainDataType,
            Section section,
            ICompileInterface codedInterface)
        {
            // Unknown types keep their Return section even when the coded interface lacks one.
            return section == Section.Return
                && plainDataType != TypeClass.Unknown
                && !codedInterface.HasSection(section);
        }

        private string GetTypeName(
            TypeClass operandType,
            IFNode fNode)
        {
            if (operandType == TypeClass.Structure && fNode != null && fNode.HasIdent && fNode.Ident.HasUdt)
            {
                return fNode.Ident.Udt.Name;
            }

            return operandType.ToString();
        }

        private ICompileInterfaceMember TryGetPlain(
            IEnumerable<ICompileInterfaceMember> searchMembers,
            ICompileInterfaceMember codedMemberToSearch)
        {
            searchMembers = searchMembers as ICompileInterfaceMember[] ?? searchMembers.ToArray();

            // Candidate names are the bare plain name plus each plain type prefix that maps to the
            // coded member's type. For a DInt coded member that includes the prefixes for Bool,
            // Byte, Int, Word, UInt and the other types listed for DInt.
            string plainName = GetPlainName(codedMemberToSearch);
            HashSet<string> plainNames = new HashSet<string> { plainName };
            plainNames.AddRange(
                GetPossiblePlainOperandTypeAsHungarianNotation(codedMemberToSearch).Select(t => t + plainName));

            // More than one matching member makes SingleOrDefault throw; no match returns null.
            return searchMembers.SingleOrDefault(t => plainNames.Contains(t.Name));
        }

        private string GetPlainName(
            ICompileInterfaceMember codedMemberToSearch)
        {
            // Array-like members get index-aware stripping, and multi-instance members fall back
            // to the unchanged name when no suffix is present.
            string plainName = GetPlainVariableName(
                codedMemberToSearch.Name,
                codedMemberToSearch.AreYouA(DataMemberContext.Array) || codedMemberToSearch.AreYouA(DataMemberContext.MemberOfArray),
                codedMemberToSearch.IsMemberOfMultiInstanceDeep || codedMemberToSearch.AreYouA(DataMemberContext.MultiInstance));

            // The coded member's own type prefix is removed so that TryGetPlain can add plain type
            // prefixes in its place.
            string plainDatatypeAsStr = ParameternameConventions.MapDatatypeToString(
                new Trees.Coded.DataType(codedMemberToSearch.TypeData.OperandType, GetDefaultArrayBounds(codedMemberToSearch)));

            if (plainName.StartsWith(plainDatatypeAsStr))
            {
                plainName = plainName.Substring(
                    plainDatatypeAsStr.Length,
                    plainName.Length - plainDatatypeAsStr.Length);
            }

            return plainName;
        }

        private void InitOperandMaps()
        {
            // Small scalar types widen to DInt and 32-bit ones to LInt; structural types map to
            // themselves, with Structure collapsing to Struct.
            m_PlainCodedOperandTypeMap.Add(TypeClass.Unknown, TypeClass.DInt);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Literal, TypeClass.DInt);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Bool, TypeClass.DInt);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Byte, TypeClass.DInt);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Int, TypeClass.DInt);

            m_PlainCodedOperandTypeMap.Add(TypeClass.DInt, TypeClass.LInt);
            m_PlainCodedOperandTypeMap.Add(TypeClass.UDInt, TypeClass.LInt);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Tod, TypeClass.LInt);

            m_PlainCodedOperandTypeMap.Add(TypeClass.Word, TypeClass.DInt);

            m_PlainCodedOperandTypeMap.Add(TypeClass.DWord, TypeClass.LInt);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Time, TypeClass.LInt);

            m_PlainCodedOperandTypeMap.Add(TypeClass.Pointer, TypeClass.Pointer);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Struct, TypeClass.Struct);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Instance, TypeClass.Instance);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Structure, TypeClass.Struct);
            m_PlainCodedOperandTypeMap.Add(TypeClass.UInt, TypeClass.DInt);
            m_PlainCodedOperandTypeMap.Add(TypeClass.Array, TypeClass.Array);
            m_PlainCodedOperandTypeMap.Add(TypeClass.DbAny, TypeClass.DbAny);

            // GroupBy keeps first-appearance order, so DInt maps to Unknown, Literal, Bool, Byte,
            // Int, Word and UInt, and Struct maps to Struct and Structure.
            m_CodedPlainOperandTypeMap = m_PlainCodedOperandTypeMap.GroupBy(t => t.Value)
                .ToDictionary(t => t.Key, x => (IEnumerable<TypeClass>)x.Select(t => t.Key).ToList());
        }

        private void InitAllowedImplicitConverts()
        {
            m_AllowedImplicitConverts.Add(TypeClass.Int, TypeClass.Word);

            m_AllowedImplicitConverts.Add(TypeClass.Word, TypeClass.Int);
        }

        private void ValidatePlainOperandType(TypeClass plainOperandType)
        {
            if (!PlainOperandTypeDefined(plainOperandType))
            {
                // Signals an unsupported plain type, so callers should check
                // PlainOperandTypeDefined first when a failure is not wanted.
                throw new InvalidOperationException(
                    $"OperandType '{plainOperandType}' is not defined for PlusCpu!"
                );
            }
        }

        private string ParameterNameWithNotation(
            ICompileInterfaceMember dataMember,
            bool divideDataType = false)
        {
            // The type prefix goes directly in front of the member name with no separator.
            return GetCodedOperandTypeAsHungarianNotation(dataMember, divideDataType) + dataMember.Name;
        }

        private string GetCodedOperandTypeAsHungarianNotation(
            ICompileInterfaceMember dataMember,
            bool divideDataType)
        {
            // For an unmapped operand type the member's own name is used as the prefix.
            if (!m_PlainCodedOperandTypeMap.ContainsKey(dataMember.TypeData.OperandType))
            {
                return dataMember.Name;
            }

            TypeClass operandType = GetCodedOperandType(dataMember.TypeData.OperandType);

            // Steps the coded type down one width: LInt becomes DInt, DInt becomes Int, DWord
            // becomes Word and LWord becomes DWord. Other types are left unchanged.
            if (divideDataType)
            {
                switch (operandType)
                {
                    case TypeClass.LInt:
                        operandType = TypeClass.DInt;
                        break;
                    case TypeClass.DInt:
                        operandType = TypeClass.Int;
                        break;
                    case TypeClass.DWord:
                        operandType = TypeClass.Word;
                        break;
                    case TypeClass.LWord:
                        operandType = TypeClass.DWord;
                        break;
                    default:
                        break;
                }
            }

            return ParameternameConventions.MapDatatypeToString(
                new Trees.Coded.DataType(operandType, GetDefaultArrayBounds(dataMember)));
        }

        private IEnumerable<string> GetPossiblePlainOperandTypeAsHungarianNotation(
            ICompileInterfaceMember codedDataMember)
        {
            IEnumerable<ArrayBounds> arrayBounds = GetDefaultArrayBounds(codedDataMember);

            // Indexes the reverse table directly, so the coded member's operand type must appear
            // there as a coded type.
            return m_CodedPlainOperandTypeMap[codedDataMember.TypeData.OperandType].Select(t =>
                ParameternameConventions.MapDatatypeToString(new Trees.Coded.DataType(t, arrayBounds)));
        }

        private IEnumerable<ArrayBounds> GetDefaultArrayBounds(
            ICompileInterfaceMember dataMember)
        {
            // Array and array-member types use the default bounds so that their type string
            // reflects an array; all other members pass null bounds.
            if (dataMember.AreYouA(DataMemberContext.Array) || dataMember.AreYouA(DataMemberContext.MemberOfArray))
            {
                return Trees.Coded.DataType.DefaultArrayBounds;
            }

            return null;
        }
    }
}
