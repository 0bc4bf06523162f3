/*
 * Collects stateless extension and helper methods for the block interface: flag tests, type and
 * member classification, path handling, section enumeration, remanence, error evaluation and
 * library lookups. Apart from one read-only lookup table, nothing here keeps state; each method
 * reads or updates the declarations, members and block objects passed to it. Several helpers build
 * on each other. The member checks share InsideAnyPredicate, parameter counting and retain checks
 * go through the private EnumerateLines iterator, and both public external-error checks end in one
 * private evaluation that returns at most one compiler message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Common;

namespace Siemens.Welrator.Lang.BlockInterface
{
    using DOLExternal;
    using DOLInternal.Block;
    using DOLInternal.Types;
    using Core.Storage;
    using Types.DOLExternal.TypeSystem;
    using TypeClass = Types.DOLExternal.TypeSystem.TypeClass;
    using MemberAccess;
    using Automation.ObjectFrame;
    using PlcLanguages.Public.BlockInterface;
    using Common;
    using PLInternal.BlockInterface;
    using PlcLanguages.Fingerprints;
    using PlcLanguages.BlockLogic.Regenerate;
    using PlcLanguages.BlockLogic.OpenModeProvider;
    using Build.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;

    /// <summary>
    /// Static holder for the extension methods; callers import the namespace and call them as
    /// members of declarations, members, flags and sections.
    /// </summary>
    internal static class Utilities
    {
        /// <summary>
        /// Joins the two path parts with a colon, so ("a", "b") gives "a:b". When either part is
        /// null, the other is returned unchanged, and when both are null the result is null.
        /// </summary>
        public static String CombinePath(String pathPrefix, String navPath)
        {
            if (pathPrefix == null) return navPath;

            if (navPath == null)
                return pathPrefix;

            return pathPrefix + ":" + navPath;
        }

        /// <summary>
        /// Sixteen-entry table read only by RoundUp, indexed by the low four bits of a TypeFlags
        /// value. The index can never leave the table because it is masked with 0xf.
        /// </summary>
        static readonly byte[] s_PaddedSize = new byte[16] {  8,  8,  0, 16,     // Special4, Byte,            Partial2Byte, Word
                                                              0,  0,  0, 32,     // PartialByte, Reserved3, Reserved2, DWord
                                                              0,  0,  0,  0,     // Reserved1, Reserved0, Reserved, Reserved4
                                                              0,  0,  0, 64};    // Reserved5, Reserved6, Reserved7, QWord 
        /// <summary>
        /// Marks the interface of the declaration as modified now.
        /// </summary>
        public static void UpdateInterfaceTimestamps(this IDeclaration decl)
        {
            decl.UpdateTimeStamps(Timestamps.InterfaceModified);
        }

        #region Operations on TypeFlags

        /// <summary>
        /// True only when every bit of mask is set in flags. For example, with flags 0110 and mask
        /// 0010 the result is true, and with mask 1010 it is false. An empty mask always yields
        /// true.
        /// </summary>
        public static bool Has(this TypeFlags flags, TypeFlags mask)
        {
            return (flags & mask) == mask;
        }

        /// <summary>
        /// True when at least one bit of mask is set in flags. Unlike Has, an empty mask always
        /// yields false.
        /// </summary>
        public static bool HasAny(this TypeFlags flags, TypeFlags mask)
        {
            return (flags & mask) != 0;
        }

        /// <summary>
        /// Builds a readable text for the flags by using the enum's flag-list ToString.
        /// </summary>
        public static String AsString(this TypeFlags flags)
        {
            string hasOffsetText = null;
            // With HasOffsets present, the bit is removed so it does not appear in the list.
            // Without it, a " - NO offsets" suffix is appended instead, so the missing bit is
            // still visible.
            if (flags.Has(DOLInternal.Types.TypeFlags.HasOffsets))
            {
                flags &= ~DOLInternal.Types.TypeFlags.HasOffsets;
            }
            else
            {
                hasOffsetText = " - NO offsets";
            }
            // Drops the "Undefined, " entry that the enum text can contain. A null hasOffsetText
            // adds nothing to the concatenation.
            return flags.ToString().Replace("Undefined, ", null) + hasOffsetText;
        }
        /// <summary>
        /// Describes only the alignment bits of the flags, or returns null when none of them is
        /// set.
        /// </summary>
        public static String AsAlignmentString(this TypeFlags flags)
        {
            // Keeps the low four bits, the same bits RoundUp uses to index s_PaddedSize.
            flags = (TypeFlags)((UInt16)flags & (UInt16)0xf);

            // HasOffsets is ORed in only so that AsString removes it and does not append the " -
            // NO offsets" suffix. The "Align" text is then stripped from each flag name.
            if (flags != 0)
                return ((TypeFlags)((UInt16)flags | (UInt16)DOLInternal.Types.TypeFlags.HasOffsets)).AsString().Replace("Align", null);
            return null;
        }
        #endregion

        /// <summary>
        /// Rounds size up through TypeDataUtilities.RoundUp, using the table entry selected by the
        /// low four bits of typeFlags as the rounding target.
        /// </summary>
        public static int RoundUp(this int size, TypeFlags typeFlags)
        {
            size = TypeDataUtilities.RoundUp(size, s_PaddedSize[(UInt16)typeFlags & 0xf]);
            return size;
        }

        #region ITypeData

        /// <summary>
        /// True for non-array types whose operand type is STRUCT, UDT, EXTTYPE or a system data
        /// type. An array of such a type is not structured by this test.
        /// </summary>
        public static bool IsStructured(this ITypeData td)
        {
            TypeClass operandType = td.OperandType;
            return !td.IsArray
                && (operandType == TypeClass.STRUCT
                     || operandType == TypeClass.UDT
                     || operandType == TypeClass.EXTTYPE
                     || operandType.IsSystemDataType());
        }

        /// <summary>
        /// Classifies only by data kind: Plain and Backup count, and every other kind does not.
        /// </summary>
        public static bool IsAnyStruct(this ITypeData td)
        {
            TypeDataKind kind = td.Kind;
            return kind == TypeDataKind.Plain
                   || kind == TypeDataKind.Backup;
        }

        /// <summary>
        /// Compares the operand type exactly, and when anyDerived is set also walks the DerivedFrom
        /// chain of predefined types. The walk ends with false as soon as PredefinedType.GetType
        /// finds no entry for the current class.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsType(this ITypeData td, TypeClass operandType, bool anyDerived)
        {
            TypeClass tc = td.OperandType;

            if (tc == operandType)
            {
                return true;
            }
            else if (!anyDerived)
            {
                return false;
            }

            // Each step moves one level up the derivation chain, so a type derived two levels
            // below operandType matches after two iterations.
            while (true)
            {
                PredefinedType pdt = PredefinedType.GetType(tc);
                if (pdt == null)
                    return false;

                tc = pdt.DerivedFrom;
                if (tc == operandType)
                    return true;
            }
        }

        #endregion

        #region IMember

        /// <summary>
        /// True when the member itself or any member ancestor is an array whose element type is a
        /// plain struct.
        /// </summary>
        public static bool InsideArrayOfStruct(this IMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            // The array flag and the plain-struct test are applied to the same member's type data,
            // so the two conditions must hold on one level, not on different levels.
            return member.InsideAnyPredicate(m => m.TypeData.IsArray && m.TypeData.IsPlainStruct());
        }

        /// <summary>
        /// True when the member itself or any member ancestor has plain-struct type data, whether
        /// or not it is an array.
        /// </summary>
        public static bool InsideStructure(this IMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            return member.InsideAnyPredicate(m => m.TypeData.IsPlainStruct());
        }

        /// <summary>
        /// Like InsideArrayOfStruct, but an array of an external type also counts.
        /// </summary>
        public static bool InsideArrayOfStructuredType(this IMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            return member.InsideAnyPredicate(m => m.TypeData.IsArray && (m.TypeData.IsPlainStruct() || m.TypeData.IsExternalType));
        }

        /// <summary>
        /// Shared upward search: tests the member first, then each parent while that parent is
        /// still an IMember. A null member returns false, and a null predicate throws.
        /// </summary>
        internal static bool InsideAnyPredicate(this IMember member, Func<IMember, bool> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            while (member != null)
            {
                if (predicate(member))
                    return true;

                // The walk stops at the first parent that is not an IMember, for example the root
                // view. Containers above that point are never tested.
                member = member.Parent as IMember;
            }
            return false;
        }

        /// <summary>
        /// Returns the nearest ancestor whose type data is an array. The member itself is not
        /// considered, and null is returned when no such member ancestor exists.
        /// </summary>
        internal static IMember FirstParentOfTypeArray(this IMember member)
        {
            while (member != null)
            {
                // The Parent is read before the cast, so the loop expects every visited member to
                // have a parent.
                if(member.Parent.TypeData.IsArray)
                {
                   return member.Parent as IMember;
                }
                member= member.Parent as IMember; 
            }
            return null;
        }

        /// <summary>
        /// Unlike FirstParentOfTypeArray, this also counts the member itself when it is an array.
        /// </summary>
        internal static bool IsArrayOrIsInsideArray(this IMember member)
        {
            return member.InsideAnyPredicate(m => m.TypeData.IsArray);
        }

        /// <summary>
        /// A member is inside an external type whenever its InsideExternal kind is anything other
        /// than Invalid.
        /// </summary>
        public static bool InsideExternalType(this IMember member)
        {
            return member.InsideExternal != Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Invalid;
        }

        /// <summary>
        /// Walks up from the parent, not from the member itself, and returns true at the first
        /// non-section ancestor that is a parameter instance.
        /// </summary>
        public static bool IsInsideParameterInstance(this IMember member)
        {
            // PreDeclArea can be ignored, member.Parent is not set during DESIGN_CREATE
            if (member.MemberID.Depth == 1)
                return false;

            // DB of Type can not have parameter instance in a parent member, so iterate up to root
            // For display of values the members of type DB of Type above the DB itself should also be not editable, otherwhise set of retain for the topmost parent member of the DB Type,  
            // set also text box of retain for all members of DB type read-only
            IMember parent = member.Parent as IMember;
            // Section containers are skipped by the IsSection test, but the walk continues through
            // them to reach their parents.
            while (parent != null)
            {
                if (!parent.IsSection && parent.IsParameterInstance())
                    return true;
                
                parent = parent.Parent as IMember;
            }

            return false;
        }

        /// <summary>
        /// A parameter instance is a multi-instance member outside the Static section. A null
        /// member returns false.
        /// </summary>
        public static bool IsParameterInstance(this IMember member)
        {
            return member != null && member.Section != Section.Static && member.TypeData.IsMultiInstance;
        }
        #endregion

        /// <summary>
        /// Normalizes type-name text typed without its element type: null becomes empty, and other
        /// values are trimmed. A bare "Array" (any case) becomes "Array[0..1] of Bool", and "REF_TO
        /// " becomes "REF_TO Byte".
        /// </summary>
        public static string StandardizeSpecialTypeNames(string value)
        {
            if (value == null)
                return String.Empty;

            string result = value.Trim();
            // The second and the REF_TO comparisons use the untrimmed value, so they match only
            // when the trailing space is still present. The "Array" comparison uses the trimmed
            // text.
            if (result.Equals("Array", StringComparison.OrdinalIgnoreCase)
             || value.Equals("Array[0..1] of ", StringComparison.OrdinalIgnoreCase))

                result = "Array[0..1] of Bool";

            else if (result.Equals("AT", StringComparison.OrdinalIgnoreCase))
            {
                // Any casing of "at" is rewritten in upper case.
                result = "AT";
            }

            else if (value.Equals("REF_TO ", StringComparison.OrdinalIgnoreCase))
            {
                result = "REF_TO Byte";
            }

            return result;
        }


        /// <summary>
        /// Returns true when user is allowed to define overlay variables and when overlay variables definitions should be parsed.
        /// </summary>
        public static bool AreOverlayMembersAllowed(this IDeclaration decl)
        {
            // The null-conditional makes a null declaration, or a block logic object that is not a
            // code block, return false.
            ICodeBlock codeBlock = decl?.BlockLogicObject as ICodeBlock;
            if (codeBlock == null)
                return false;
            
            // Overlays are allowed for PlusPLC declarations, or for code blocks written in one
            // specific programming language.
            return decl.IsPlusPLC || codeBlock.Language == Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Brivobex;
        }

        /// <summary>
        /// Calculate the absolute position in the data array
        /// </summary>
        public static int CalcElementPosition(PlcLanguages.Public.BlockInterface.IDimension[] dims, int[] currentIndices, bool isBoolArray)
        {
            // Computes a row-major linear index from per-dimension indices. Only the first
            // currentIndices.Length dimensions are used, so dims may be longer but not shorter.
            if (dims.Length < currentIndices.Length)
                throw new ArgumentException("Array dimension count and current indices count do not match");

            int [] dimCounts = new int[currentIndices.Length];
            int [] lowerBounds = new int[currentIndices.Length];
            int sum, dimMult;

            // first we will calculate the real array dimension count
            for (int i = 0;  i < currentIndices.Length; i++)
            {
                IDimension dim = dims[i];
                lowerBounds[i] = dim.LowerBound;

                // Element count of the dimension. For example, bounds 1..3 give 3 and bounds 0..4
                // give 5.
                dimCounts[i] = dim.UpperBound - lowerBounds[i] + 1;
            }

            // if array of bool, the last dimension is condensed by 8
            if (isBoolArray)
            {
                int index = currentIndices.Length - 1;
                // For bool arrays, only the innermost dimension's count is replaced by
                // TypeDataUtilities.RoundUpByte of it; this affects the stride of every outer
                // dimension.
                dimCounts[index] = TypeDataUtilities.RoundUpByte(dimCounts[index]);
            }
            
            // now calculate the offset of the element
            sum = 0;
            dimMult = 1;
            // Runs from the innermost dimension outward, growing the multiplier by each count. For
            // example, with dims [1..3, 0..4] and indices [2, 3]: i=1 adds 1*3=3 and the
            // multiplier becomes 5; i=0 adds 5*(2-1)=5; the result is 8.
            for (int i = currentIndices.Length; --i >= 0; )
            {
                sum += dimMult * (currentIndices[i] - lowerBounds[i]);
                dimMult *= dimCounts[i];
            }
            return sum;
        }
        /// <summary>
        /// Convert block interface block type into datatype name. Eg DB type will be converted to UDT
        /// </summary>
        /// <remarks>
        /// Note that if the block has its own specific TypeClass then function will return it.
        /// Otherwise it will be translated into "General datatype".
        /// </remarks>
        public static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass ToTypeClass(this IIECPLObject block)
        {
            // First maps the block type to an operand type; only a GENERAL result falls back to
            // name-based resolution.
            var blockType = block.Blocktype;
            var operandType = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.BlockType2OperandType(blockType, true);
            if(operandType == TypeClass.GENERAL)
            {
                //Especially for special blocks like SDT and specified ELCBs the Block Type cannot distinguesh
                //those different blocks. In this case the name of the block is 
                //the only way to get the correct type. See S70-SW-00875
                operandType = ResolveSpecialSDTTypes(block.Name);
                // If the full name is not a known type name, leading and trailing underscores and
                // digits are trimmed and the lookup is retried. For example, "ABC_12" is looked up
                // again as "ABC". If both lookups fail, GENERAL is returned.
                if(operandType == TypeClass.GENERAL)
                {
                    //in specified ELCBs the name is has added _i where i is a number. 
                    //Now without the "_i" the correct type can be found.
                    string trimmedName = block.Name.Trim('_', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
                    operandType = ResolveSpecialSDTTypes(trimmedName); 
                }
            }
            //SDTs
            return operandType;
        }

        /// <summary>
        /// True only for code blocks whose language is STL; other or null objects give false.
        /// </summary>
        public static bool IsCodeBlockSTL(this IIECPLObject block)
        {
            var codeBlock = block as ICodeBlock;
            return (codeBlock != null && codeBlock.Language == Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Stl);
        }

        /// <summary>
        /// Parses the name as an operand type and maps any parse failure to GENERAL, which
        /// ToTypeClass treats as "not resolved".
        /// </summary>
        private static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass ResolveSpecialSDTTypes(string typeName)
        {
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType;

            if (Siemens.Welrator.PlcLanguages.Public.BlockInterface.OperandTypeUtilites.TryParse(typeName, out operandType))
                return operandType;
            else
                return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.GENERAL;
        }

        /// <summary>Return the 'Major.Minor' part from a 'Major.Minor.SubMinor' format version string</summary>
        public static string StripSubMinor(PlcLanguages.Public.BlockInterface.LibBlockRef libRef)
        {
            string[] parts = libRef.Version.Split('.');
            if (parts.Length == 3)
            {
                return parts[0] + "." + parts[1];
            }
            return libRef.Version;
        }

        /// <summary>
        /// Returns the declaration of the block this instance DB was created from, or null when
        /// there is none. A null argument throws.
        /// </summary>
        internal static IDeclaration GetSourceDeclaration(this IDeclaration dataBlock)
        {
            if (dataBlock == null)
            {
                throw new ArgumentNullException("dataBlock");
            }

            var sourceBlock = dataBlock.SourceBlockOfIDB;
            if (sourceBlock == null)
            {
                return null;
            }

            return sourceBlock.GetDeclaration();
        }

        ///<summary>Returns true if block has parameter lines and all are of type Retained</summary>
        internal static bool AllLinesRetained(this IDeclaration decl)
        {
            // Only parameter sections are read, including Static. The sequence is produced lazily
            // and is enumerated twice, by Any and by All.
            IEnumerable<ILine> lines = decl.EnumerateParamSectionLines(true);
            // An empty parameter list gives false, not true as All alone would.
            return lines.Any() && lines.All(line => line.Remanence == ParameterArea.Retain);
        }

        /// <summary>
        /// True only when every bit of flags is set in family.
        /// </summary>
        internal static bool Has(this DOLInternal.Block.BlockTypeFamily family, DOLInternal.Block.BlockTypeFamily flags)
        {
            return (family & flags) == flags;
        }

        /// <summary>
        /// Temp, InOut and Return count as no-copy sections; every other section does not.
        /// </summary>
        internal static bool InsideNoCopySection(this Section section)
        {
            return section == Section.Temp 
                || section == Section.InOut 
                || section == Section.Return;
        }

        /// <summary>
        /// Temp and Return are hidden in instance DBs; the InterfacePartKind overload below applies
        /// the same rule to the function parameter parts.
        /// </summary>
        internal static bool HideSectionInIDB(this Section section)
        {
            return section == Section.Temp || section == Section.Return;
        }

        internal static bool HideSectionInIDB(this InterfacePartKind section)
        {
            return section == InterfacePartKind.FcParamTemp || section == InterfacePartKind.FcParamReturn;
        }

        /// <summary>
        /// The exact complement of HideSectionInIDB for Section: every section except Temp and
        /// Return needs a new version element.
        /// </summary>
        internal static bool SectionRequiresNewVersionElement(this Section section)
        {
            return section != Section.Temp && section != Section.Return;
        }

        /// <summary>
        /// Only the three OB system sections (constant, initial, input) match.
        /// </summary>
        public static bool IsOBSystemSection(this Section section)
        {
            return section == Section.OBSystemConstant
                || section == Section.OBSystemInitial
                || section == Section.OBSystemInput;
        }

        /// <summary>
        /// Fetches the declaration as the block's business logic registered under the
        /// "BlockInterface.Factory" key, returning null for a null block.
        /// </summary>
        [DebuggerStepThrough]
        public static IDeclaration GetDeclaration(this Siemens.Automation.ObjectFrame.ICoreObject block)
        {
            if (block == null)
            {
                return null;
            }

            return block.GetBusinessLogic<IDeclaration>("BlockInterface.Factory");
        }

        /// <summary>
        /// Reads the offsets-valid state from the block's IMakeData attribute set. A null block
        /// gives false.
        /// </summary>
        public static bool OffsetsValid(this Siemens.Automation.ObjectFrame.ICoreObject block)
        {
            if (block == null)
            {
                return false;
            }

            IMakeData makeData = block.GetAttributeSet<IMakeData>();
            return makeData.OffsetsValid;
        }

        /// <summary>
        /// Removes every bracketed index group from a path. For example, "a[1].b[2,3]" first
        /// becomes "a.b[2,3]" and then "a.b". An opening bracket with no closing one makes the
        /// whole result null.
        /// </summary>
        internal static string GetPathStringWithoutIndices(string path)
        {
            string result = path;

            int brPos = result.IndexOf('[');
            while (brPos >= 0)
            {
                int closingBr = result.IndexOf(']', brPos);
                if (closingBr < 0)
                {
                    return null;
                }

                // Removes the brackets and everything between them. The search then resumes at the
                // same position, because the text after the group has moved there.
                result = result.Remove(brPos, closingBr - brPos + 1);

                // Ends the loop when the removed group was at the end of the text, where IndexOf
                // would be given a start position past the end.
                if (brPos >= result.Length)
                {
                    break;
                }

                brPos = result.IndexOf('[', brPos);
            }

            return result;
        }

        /// <summary>
        /// Iterates up the path to root and returns the path string.
        /// Sections are ignored.
        /// </summary>
        /// <param name="item">The o.</param>
        public static List<string> GetNamePath(this PlcLanguages.Public.BlockInterface.IMemberContainer item)
        {
            // Collects names from the item up to, but excluding, the first IMemberView, leaving
            // out section containers. The list is reversed so the root comes first. For example,
            // view > Static > "a" > "b" gives ["a", "b"].
            if (item == null)
                throw new ArgumentNullException("item");

            List<String> parts = new List<string>();

            IMemberContainer container = item;
            while (container != null)
            {
                if (container is IMemberView)
                    break;

                if (!container.IsSection)
                {
                    String name = container.Name;
                    parts.Add(name);
                }

                container = container.Parent;
            }

            parts.Reverse();
            return parts;
        }

        /// <summary>
        /// Creates the data view for this declaration
        /// </summary>
        public static MemberDataView CreateDataView(this IDeclaration decl, ViewElements elements = ViewElements.All)
        {
            // Creates a new view on each call; the Lookup overload for IMemberView relies on this
            // when it is not given a data view.
            return new MemberDataView(decl, elements);
        }

        #region Member stuff
        public static IDeclaration GetDeclaration(this PlcLanguages.Public.BlockInterface.IMemberContainer m)
        {
            // The declaration is reached through the container's member view, which must implement
            // IMemberViewPrivate.
            return ((IMemberViewPrivate)m.MemberView).BlockDeclaration;
        }

        public static Core.Storage.IXmlPartLine GetLine(this PlcLanguages.Public.BlockInterface.IMember m)
        {
            // Requires the public member to be backed by an IMemberPrivate implementation.
            return ((IMemberPrivate)m).GetLine();
        }

        public static Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, string> GetUDAValues(this PlcLanguages.Public.BlockInterface.IMember m)
        {
            // The cast requires the concrete MemberAccess.Member type; the UDA values are looked
            // up by the member's ID in its declaration's UDA manager.
            MemberAccess.Member memberAccess = (MemberAccess.Member)m;

            return memberAccess.Declaration.UDAManager.GetAttributeValues(memberAccess.MemberID);
        }

        /// <summary>
        /// Returns true only for a library-type container whose children part is an XmlPartRoot
        /// with the ParamLimited library flag set. Non-library or untyped containers give false,
        /// and a null container throws.
        /// </summary>
        public static bool AllChildrenAreHiddenOfLibElement(this PlcLanguages.Public.BlockInterface.IMemberContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            var memberData = container.TypeData;
            if (memberData == null || !memberData.IsLibraryType)
            {
                return false;
            }

            var xmlPart = ((IMemberContainerPrivate)container).GetLineContainer().ChildrenPart as XmlPartRoot;
            var foundParamLimited = xmlPart != null && xmlPart.LibraryData.Flags.Has(Siemens.Welrator.Lang.Model.Structures.InterfaceLibraryFlag.ParamLimited);
            return foundParamLimited;
        }


        #endregion

        #region IDeclaration

        /// <summary>
        /// Only function block types have a return value. For them, the line is read by position:
        /// the fifth top-level line and its first child.
        /// </summary>
        public static ILine GetRetValLine(this IDeclaration decl)
        {
            if (!decl.BlockType.IsFunction())
            {
                //block has no return values
                return null;
            }

            //the return value is always in the first return line
            return decl.Lines[4].Lines[0];
        }

        /// <summary>
        /// Searches the top-level lines from last to first, so if a section occurs twice the later
        /// one is returned. Null is returned when the section is absent.
        /// </summary>
        public static ILine GetSection(this IDeclaration decl, Section section)
        {
            ILineCollection lines = decl.Lines;

            for (int index = lines.Count; --index >= 0; )
            {
                ILine line = lines[index];

                if (line.Section == section)
                {
                    return line;
                }
            }
            return null;
        }

        /// <summary>Return whether the declaration defines any Call Parameters </summary>
        /// <remarks>This will be true based on the number of lines in the parameter sections.</remarks>
        public static bool HasCallParameters(this IDeclaration decl, bool includeStaticSection = false)
        {
            // Library-family declarations are decided by the root part's total member count, not
            // by section lines.
            if (decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Library)	//UDT has no parameter but woulb be found by below test
                return decl.RootPart.TotalMemberCount != 0;

           // Uses the private iterator directly, bypassing the XmlBlockPart check in
           // EnumerateParamSectionLines. Any stops at the first yielded line.
           bool any = decl.EnumerateLines(includeStaticSection).Any();
           return any;
        }

        ///<summary> Enumerates lines if container of IDE (otherwise as this is a view of codeblock params, all lines are as well)</summary>
        /// <remarks>
        ///  0. Hides the return value
        ///  1. Hides section containers
        ///  2. Hides the static section
        ///  3. Hides the none section.
        /// </remarks>
        public static IEnumerable<ILine> EnumerateParamSectionLines(this ILineContainer container, bool includeStaticSection = false, Func<ILine, bool> sectionFilter = null)
        {
            // Containers whose children part is not an XmlBlockPart already hold only parameter
            // lines, so their direct lines are returned without filtering.
            if (!(container.ChildrenPart is XmlBlockPart))
            {
                return container.Lines;
            }

            return container.EnumerateLines(includeStaticSection, sectionFilter);
        }


        /// <summary>
        /// Lazy iterator over the section lines. Static is yielded only on request; SectionState,
        /// Temp, Return and Undefined are always skipped. Every other section passes through the
        /// optional filter before its child lines are yielded.
        /// </summary>
        private static IEnumerable<ILine> EnumerateLines(
            this ILineContainer container, 
            bool includeStaticSection = false, 
            Func<ILine, bool> sectionFilter = null)
        {
            ILineCollection lines = container.Lines;

            foreach (ILine section in lines)
            {
                switch (section.Section)
                {
                    // For indirectly callable declarations, the return-value line is yielded here,
                    // ahead of the output lines, unless its type is VOID. The break then lets the
                    // output lines themselves pass through the filter.
                    case Section.Output:
                        {
                            IDeclaration decl = container as IDeclaration;
                            if (decl != null && decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.IndirectCallable)
                            {
                                ILine retLine = decl.GetRetValLine();
                                if (retLine != null && !retLine.TypeData.IsType(TypeClass.VOID))
                                {
                                    yield return retLine;
                                }
                            }
                            break;
                        }

                    case Section.Static:
                        {
                            if (!includeStaticSection)
                            {
                                // continue moves to the next section, skipping the filter and
                                // child enumeration below the switch; break falls through to them.
                                continue;
                            }
                            break;
                        }

                    //skip the section state

                    case Section.SectionState:

                    case Section.Temp:

                    case Section.Return:

                    case Section.Undefined:
                        {
                            continue;
                        }
                }
                //Filter special lines (like VOID and SITE variable)
                if (sectionFilter == null || sectionFilter(section))
                {
                    //we are interested in the actual lines of section
                    foreach (ILine line in section.Lines)
                    {
                        yield return line;
                    }
                }
            }
        }

        #endregion

        #region AccessPath

        /// <summary>
        /// Resolves a path by child names only, starting at the view. Any part carrying array
        /// indices, or a missing child on the way, gives null. An empty path returns the view
        /// itself cast to IMember.
        /// </summary>
        public static IMember Lookup(this IMemberStructuralView view, AccessPath accessPath)
        {
            IMemberContainer container = view;

            foreach (Lang.Common.BlockInterface.AccessPathPart elm in accessPath)
            {
                
                if (elm.ArrayIndices != null)
                {
                    return null;
                }
                if (container?.Children == null)
                {
                    return null;
                }
                // A missing name yields null here. This is caught by the Children check on the
                // next part, or returned directly when it was the last part.
                container = container.Children[elm.Name];
            }

            return (IMember)container;
        }

        /// <summary>
        /// Looks the access path up in the data view of the member view (the view itself when it is one).
        /// </summary>
        public static AccessResult Lookup(this IMemberView view, AccessPath accessPath)
        {
            // Reuses the view when it already is a data view; otherwise a new data view with all
            // elements is created for this one lookup.
            IMemberDataView dataView = view as IMemberDataView ?? view.CreateDataView();
            return dataView.Lookup(accessPath);
        }
        #endregion

        #region IBlock related
        /// <summary>
        /// Maps the retained flag onto the DB's InitialWarmRestart attribute, which holds the
        /// inverse value. Non-data-block declarations are ignored, and a null declaration throws.
        /// </summary>
        internal static void SetDbRetainFlag(this IDeclaration decl,
            bool   retained)
        {
            if (decl == null)
                throw new System.ArgumentNullException("decl");

            IDataBlock db = decl.BlockLogicObject as IDataBlock;
            if (db == null)
                return;

            bool initialWarmRestart     =  !retained;
            bool curValue =  db.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.InitialWarmRestart);

            // The no-change check comes before the failsafe check, so a failsafe block that is
            // already in the requested state does not throw.
            if (curValue == initialWarmRestart)   // Jump out if no change (to speed up Retain invalidation)
                return;

            if (retained  &&  decl.IsFailsafe)
                throw new System.NotSupportedException("setting global remanence on Safety blocks: " +decl.Name);

            // The attribute is written first, then the timestamps are updated and the change event
            // is raised. Instance DBs get the IDB-specific change kind, and the event is reported
            // for the root member.
            db.SetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.InitialWarmRestart, initialWarmRestart);

            DeclarationChanges changes = DeclarationChanges.GlobalRemanence;
            if (decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.InstanceDB)
                changes = DeclarationChanges.GlobalRemanenceIdbOfType;
            decl.UpdateTimeStamps(changes);
            decl.EventBroker.RaiseChangedEvent(MemberID.Root, MemberProperty.Remanence,
                                               EventCause.OfflineUser);
        }

        /// <summary>
        /// Delegates entirely to the declaration's storage manager.
        /// </summary>
        internal static bool IsDbRetained(this IDeclaration decl)
        {
            return decl.StorageManager.IsDbRetained();
        }


        /// <summary>
        /// Determines whether remanence is set for a child. This value is not set in the
        /// xml of child but only in a parent member (but the natural default of remanence is used).
        /// </summary>
        /// <param name="member">The member or section.</param>
        internal static bool UseGlobalRemanence(this IMember member)
        {
            // Non-DB declarations, or DBs without global remanence, give false, and other DBs give
            // true. Instance DBs use the member's own remanence: Retain counts, and Classic counts
            // only when the DB is not symbolic-access-only.
            if (member == null)
                throw new System.ArgumentNullException("member");

            IDeclaration decl = member.GetDeclaration();
            if (!decl.IsDB || !decl.HasGlobalRemanence)
            {
                return false;
            }

            if (decl.BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.InstanceDB)
            {
                return true; // IDB of FB use global remanence always
            }

            ParameterArea ms      = member.Remanence;
            // && binds tighter than ||, so the SymbolicAccessOnly test applies only to the Classic
            // case.
            return ms == ParameterArea.Retain || ms == ParameterArea.Classic && !decl.SymbolicAccessOnly;
        }

        /// <summary>
        ///  Figures out which Struct Timestamp to use for health checks.
        ///  The block already has a InterfaceStructureModified.
        /// </summary>
        /// <param name="idb">The IDB.</param>
        /// <param name="sourceStructureModified">the InterfaceStructureModified that was peeled from the libblock (or UDT).</param>
        public static System.DateTime GetIDBStructModified(this IDeclaration idb, 
             System.DateTime sourceStructureModified)
        {
            // Delegates to TimestampUtilities with the IDB's block logic object and the given
            // source timestamp. A null IDB throws.
            if (idb == null)
                throw new ArgumentNullException("idb");

            return Lang.Utilities.TimestampUtilities.GetStructureModifiedFromType(
                idb.BlockLogicObject,
                sourceStructureModified);
        }
        #endregion


        #region CompilerMessage -------------

        /// <summary>
        /// Converts the Message into a multilanguage message
        /// </summary>
        /// <param name="resId">The res id.</param>
        /// <param name="parameters">The parameters.</param>
        internal static Siemens.Automation.Basics.MultiLanguageString GetResString(string resId, params object[] parameters)
        {
            // Builds a multilanguage string from the data-binding resource set; GetFeedbackString
            // differs only by using the feedback resource set. The parameters are passed on for
            // formatting.
            Siemens.Automation.Basics.MultiLanguageString retVal =
                new Siemens.Automation.Basics.MultiLanguageString(resId, "Siemens.Simatic.Lang.BlockInterface",
                "Siemens.Simatic.Lang.BlockInterface.Resources.DataBinding", parameters);

            return retVal;
        }

        public static Siemens.Automation.Basics.MultiLanguageString GetFeedbackString(string resId, params object[] parameters)
        {
            Siemens.Automation.Basics.MultiLanguageString retVal =
                new Siemens.Automation.Basics.MultiLanguageString(resId, "Siemens.Simatic.Lang.BlockInterface",
                "Siemens.Simatic.Lang.BlockInterface.Resources.Feedback", parameters);


            return retVal;
        }

        /// <summary>
        /// Linear search returning the first message whose feedback ID equals msgId (ordinal string
        /// equality), or null.
        /// </summary>
        public static ICompileMessage FindMsgId(this ICompileMessageCollection errors, string msgId)
        {
            foreach (ICompileMessage message in errors)
            {
                if (message.FeedbackMessageId == msgId)
                {
                    return message;
                }
            }

            return null;
        }

        /// <summary>
        /// Refreshes offsets and types of the external declaration, then reduces the resulting
        /// messages to at most one compiler message.
        /// </summary>
        internal static CompilerMessage UpdateExternal(this IDeclaration externalDecl)
        {
            ICompileMessageCollection errors = externalDecl.Update(MemberProperty.Offset | MemberProperty.Type);
            return externalDecl.CheckExternalErrors(errors);
        }

        /// <summary>
        /// Errors are evaluated only when the declaration is marked update-error dirty. If accessor
        /// errors are dirty, a value-validity update is run first, so GetErrors then sees current
        /// messages.
        /// </summary>
        internal static CompilerMessage CheckExternalErrors(this IDeclaration externalDecl)
        {
            // The Accessor messages for the linked IDB's are updated through the IdbUpdatedAccessorConnector ...
            // however this update is not done if the externalDecl is a unloaded part of a project (and we still
            // want to update the collected messages (make project e.g.).
            if (externalDecl.Has(InterfaceState.AccessorErrorDirty))
            {
                externalDecl.Update(MemberProperty.ValueInValid);
            }

            if (!externalDecl.Has(InterfaceState.UpdateErrorDirty))
            {
                return null;
            }

            ICompileMessageCollection errors = externalDecl.GetErrors(MemberProperty.ValueInValid);
            return externalDecl.CheckExternalErrors(errors);
        }

        /// <summary>
        /// Checks the error conditions in a fixed order and returns the first that applies: type
        /// recursion, then missing offsets, then an offset error in the declaration's own error
        /// store. An empty collection returns null at once.
        /// </summary>
        private static CompilerMessage CheckExternalErrors(
            this IDeclaration externalDecl, ICompileMessageCollection errors)
        {
            if (errors.Count == 0)
            {
                return null;
            }

            bool hasTypeRecursions = errors.FindMsgId("MsgTypeRecursion") != null;
            if (hasTypeRecursions)
            {
                return CompilerErrorFactory.CreateTypeError("MsgTypeRecursion", externalDecl.Name);
            }

            if (!externalDecl.HasOffsets)
            {
                return CompilerErrorFactory.CreateOffsetsMissingError(externalDecl);
            }

            // check if corresponding decl has error
            if (externalDecl.ErrorStore.HasError(MemberProperty.Offset))
            {
                return CompilerErrorFactory.CreateNotCompiledError(externalDecl);
            }
            return null;
        }

        /// <summary>
        /// Determines whether HasValue errors required by code editor.
        /// </summary>
        /// <param name="declaration">The declaration</param>
        /// <returns>
        /// True if HasValue errors, otherwise false. The blocktype Recursion is ignored, this should not open the editor.
        /// If type dependency of DB blocks has errors, these errors will not be shown in the block result.  
        /// </returns>
        internal static bool CheckHasValueErrors(this IDeclaration declaration)
        {
            // A null declaration reports no errors.
            if (declaration == null)
            {
                return false;
            }

            // Value errors are read only when the HasValue state is dirty and not yet valid. Only
            // messages flagged as errors count, not warnings.
            if (declaration.Has(InterfaceState.HasValueDirty)
            && !declaration.Has(InterfaceState.HasValueValid))
            {
                IEnumerable<ICompileMessage> hasValueErrors =
                    declaration.GetErrors(MemberProperty.HasValueInvalid).Where(message => message.Error);
                if (hasValueErrors.Any())
                {
                    return true;
                }
            }

            // Dependencies are checked only when external accessors are dirty. A type-recursion
            // offset message ends the check with false before any dependency is visited.
            if (declaration.Has(InterfaceState.AccessorExternalDirty))
            {
                // type list may not be computed
                if (declaration.GetErrors(MemberProperty.Offset)
                    .Any(message => message.FeedbackMessageId == "MsgTypeRecursion"))
                {
                    return false;
                }

                IStorageManager storageManager = declaration.StorageManager;

                // check instance and refs
                if (CheckHasValueErrorsInDependency(storageManager.ExternalTypeInstanceManager.ExternalTypes))
                {
                    return true;
                }

                // check usages
                if (CheckHasValueErrorsInDependency(storageManager.ExternalTypeReferenceManager.ExternalTypes))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each external type is resolved to its block interface declaration; types without one are
        /// skipped. The first dependency that reports errors ends the loop with true.
        /// </summary>
        private static bool CheckHasValueErrorsInDependency(IList<IExternalType> externalTypes)
        {
            foreach (IExternalType extType in externalTypes)
            {
                IDeclaration depDecl = extType.BlockBusinessLogic?.BlockInterface as IDeclaration;
                if (depDecl != null && CheckHasValueErrors(depDecl))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region TypeCheck
        /// <summary>
        /// Instance DBs and library blocks only revalidate their external type data and return
        /// null. Others return the cached validation extensions unless a rebuild is requested,
        /// external accessors are dirty, or the block is STL. In those cases, the type validator
        /// runs and its external validators are returned.
        /// </summary>
        public static PlcLanguages.Public.BlockInterface.IValidationExtension[] CheckTypes(this IDeclaration decl, bool rebuild, bool resetTypeErrors = true)
        {
            if (decl == null)
                throw new ArgumentNullException("decl");

            if (decl.IsInstanceDB || decl.IsLibraryBlockOrIDB)
            {
                decl.StorageManager.RevalidateExternalTypeData(null, true);
                return null;
            }

            if (!rebuild && !decl.Has(InterfaceState.AccessorExternalDirty) && !decl.BlockLogicObject.IsCodeBlockSTL())
            {
                return decl.GetExtensionManager().GetValidationExtensions();
            }

            // The refresh scope wraps the validator run and is disposed after its result is taken.
            using (decl.PrepareRefreshErrors(MemberProperty.DataTypeError, resetTypeErrors, rebuild))
            {
                Common._TypeDataImpl.TypeValidator typeValidator = new Common._TypeDataImpl.TypeValidator(decl);
                typeValidator.CheckTypes(rebuild, resetTypeErrors);
                return typeValidator.ExternalValidators;
            }
        }
        #endregion
        #region Lib Block Stuff

        /// <summary>
        /// Only data types, system data types and standard blocks that carry no library info count
        /// as user blocks. Null objects and all other block classes give false.
        /// </summary>
        public static bool IsValidUserBlock(IIECPLObject iecplObject)
        {
            BlockClass? blockClass = iecplObject?.Blocktype;

            if (blockClass.HasValue)
            {
                switch (blockClass.GetValueOrDefault())
                {
                    case BlockClass.DataType:
                    case BlockClass.SystemDataType:
                    case BlockClass.StandardBlock:

                        return iecplObject.PlcLibraryInfo == null;
                }
            }

            return false;
        }
        #endregion

        #region MemberFlags

        /// <summary>
        /// True only when every bit of check is set in flags.
        /// </summary>
        public static bool Has(this MemberFlags flags, MemberFlags check)
        {
            return (flags & check) == check;
        }

        #endregion

        #region MakeMode

        /// <summary>
        /// True only when every bit of check is set in flags; an empty check always yields true.
        /// </summary>
        public static bool Has(this MakeMode flags, MakeMode check)
        {
            return (flags & check) == check;
        }

        #endregion

        #region Extension Stuff

        /// <summary>
        /// Reads the ExtensionMemory state of the declaration builder.
        /// </summary>
        public static bool IsExtensionMemoryActive(this IDeclarationBuilder decl)
        {
            return decl.Has(InterfaceState.ExtensionMemory);
        }

        #endregion
        #region IDeclaration

        /// <summary>
        /// Gets a value indicating whether decl is opened in ReadOnly mode because of block was last saved in OffOnline.
        /// </summary>
        public static bool IsOpenModeReadOnly(this IDeclaration declaration)
        {
            // Each step is null-conditional, so a missing block, service, open mode or descriptor
            // type makes the result false.
            IIECPLObject bl = declaration.BlockLogicObject;
            IOpenModeProvider prov = bl?.GetLanguageService<IOpenModeProvider>();
            IOpenMode openMode = prov?.GetOpenMode();
            MessageIdBasedOpenModeDescriptor descriptor = openMode?.Descriptor as MessageIdBasedOpenModeDescriptor;
            // Both conditions must hold: the descriptor must carry this message ID, and the open
            // mode state must be ReadOnly. The state is read only after the message ID comparison
            // succeeds, which implies openMode is not null.
            return descriptor?.MessageId == "BL_BLOCK_READONLY_IDENTS_INCONSISTENT"
                   && openMode.State == PlcLanguages.BlockLogic.OpenMode.ReadOnly;
        }

        #endregion

        #region IIECPLObject

        /// <summary>
        /// Only when the interface is not yet frozen does it read the "FreezeInterface" expando
        /// attribute; it freezes the interface only if the attribute is a boxed bool true. Any
        /// other value, or no block logic object, leaves the state unchanged.
        /// </summary>
        public static void TrySetInterfaceFreezed(this IDeclaration decl)
        {
            if (!decl.IsFreezedInterface)
            {
                IExpandoAttributeAccess bl = decl.BlockLogicObject;
                object value = bl?.GetExpandoBlockAttribute("FreezeInterface");
                if (value is bool && (bool)value)
                {
                    decl.SetInterfaceFreezed();
                }
            }
        }

        public static void SetInterfaceFreezed(this IDeclaration decl)
        {
            // The block type family is refreshed after the frozen flag is set, so it is recomputed
            // with the new state in place.
            decl.Set(InterfaceState.FreezedInterface, true);
            decl.RefreshBlockTypeFamily();
        }

        #endregion
        /// <summary>
        /// Throws a BlockInterfaceException naming the block while bulk mode is active; otherwise
        /// it does nothing.
        /// </summary>
        public static void CheckBulkMode(this IDeclaration decl)
        {
            if (decl.BulkModus)
            {
                string hint = "Cannot compile the interface while it is in bulk mode (Block: " + decl.Name + ")";
                throw new BlockInterfaceException(hint);
            }
        }

        /// <summary>
        /// Any nonzero overlay member ID marks the line as an overlay.
        /// </summary>
        public static bool IsOverlay(this ILine line)
        {
            return line.OverlayMemberID != 0U;
        }

        #region Implementation of CodeSee locating lib blocks in you DataSee!
        /// <summary>
        /// Searches the PLC library of the declaration's block using a lookup context with the
        /// CreateFB option. Returns the concrete part of the found element, or null when nothing
        /// matches.
        /// </summary>
        public static IIECPLObject LookupLibBlock(this IDeclarationStorage decl, LookupCriteria criteria)
        {
            LookupContext lookupCtx = new LookupContext(
                       decl.BlockLogicObject,
                       LookupOption.CreateFB);

            VelvoTroLibElement plcLibraryBlockInfo = decl.BlockLogicObject.PLC.PlcLibrary.LookupInLibrary(criteria, lookupCtx);

            if (plcLibraryBlockInfo == null)
            {
                return null;
            }

            return plcLibraryBlockInfo.ConcretePart;
        }

        /// <summary>
        /// Builds a version-ID criterion from the attributes' VersionId and delegates to the
        /// criteria overload.
        /// </summary>
        public static IIECPLObject LookupLibBlock(this IDeclarationStorage decl, ICoreTypeObjectAttributes ctoa)
        {
            return decl.LookupLibBlock(new Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementVersionId(ctoa.VersionId));
        }


        /// <summary>
        /// Non-internal blocks give false. Online blocks only report whether they can be opened.
        /// Other blocks regenerate their interface through the language service, giving false when
        /// that service is absent.
        /// </summary>
        internal static bool RegenerateDependency(this IIECPLObject bl)
        {
            IBlockInternal blockInternal = bl as IBlockInternal;
            if (blockInternal == null)
            {
                return false;
            }
            if (BlockExtensions.IsOnlineBlock(blockInternal))
            {
                return blockInternal.CanOpen();
            }
            IRegenerateClassicBlock regenerateClassicBlock = blockInternal.GetLanguageService<IRegenerateClassicBlock>();
            return regenerateClassicBlock != null && regenerateClassicBlock.RegenerateInterface();
        }

        #endregion

        #region TypeFingerprintContainer

        /// <summary>
        /// Gets the fingerprint container as a service of the core object. If it is missing,
        /// unit-test runs get null and all other runs get a BlockInterfaceException.
        /// </summary>
        public static IFingerprintContainer GetFingerprintContainer(this IDeclaration decl)
        {
            IFingerprintContainer fingerprintContainer = decl.CoreObject.GetService<IFingerprintContainer>();

            if (fingerprintContainer == null)
            {
                if (BlockInterfaceContext.NUnitTest)
                {
                    return null;
                }
                else
                {
                    string errorMessage = decl + ": could not get fingerprint container";
                    throw new BlockInterfaceException(errorMessage);
                }
            }

            return fingerprintContainer;
        }

        #endregion
        /// <summary>
        /// Non-FBT types give false. For FBTs, the "MultiInstanceCapability" expando attribute of
        /// the external block logic is read; a missing attribute gives false, and any other value
        /// is cast to bool.
        /// </summary>
        public static bool IsFBTMultiinstanceCapable(this ITypeData td)
        {
            if(!td.IsFBT())
            {
                return false;
            }

            IIECPLObject fbt = td.GetExternalBlockLogic();
            object value = fbt?.GetExpandoBlockAttribute("MultiInstanceCapability");
            return value != null && (bool)value;
        }
    }
}
