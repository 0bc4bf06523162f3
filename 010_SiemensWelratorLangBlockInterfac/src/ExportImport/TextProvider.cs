namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    using System;
    using System.Linq;
    using System.Text;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface;
    using Siemens.Welrator.Lang.BlockInterface.Common;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using RuntimeId = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Helper class.
    /// Provides the declaration text for the exporter.
    /// </summary>
    internal sealed class TextProvider
    {
        /// BlockSection words in optimized kind.
        private const string SECTION_BEGIN_IN = "VAR_INPUT";
        private const string SECTION_BEGIN_INOUT = "VAR_IN_OUT";
        private const string SECTION_BEGIN_OUT = "VAR_OUTPUT";
        private const string SECTION_BEGIN_STATIC = "VAR";
        private const string SECTION_BEGIN_TEMP = "VAR_TEMP";
        private const string SECTION_BEGIN_CONSTANT = "VAR CONSTANT";
        private const string SECTION_END = "END_VAR";

        /// Section words FB, Structure DB in optimized kind.
        private const string SECTION_DB_OPTIMIZED_BEGIN = "VAR";
        private const string SECTION_DB_OPTIMIZED_END = "END_VAR";
        private const string SECTION_DB_CLASSIC_BEGIN = "STRUCT";
        private const string SECTION_DB_CLASSIC_END = "END_STRUCT;";

        /// Header words.
        private const string BEGIN = "BEGIN";
        private const string STRUCT_BEGIN = "STRUCT";
        private const string STRUCT_END = "END_STRUCT;";

        /// ATConstruct
        private const string ATCONSTRUCT = " AT ";

        /// Attribute words
        private const string RETAIN = "RETAIN";
        private const string LEGACY_RETAIN = "DB_SPECIFIC";

        private readonly IDeclaration m_Declaration;
        private readonly IMemberDataView m_DataView;

        private string m_CurrentSection;
        private string m_CurrentRetain;

        /// Flag to indicate optimized storage is used for the global data block.
        private readonly bool m_IsOptimizedBlock;

        /// The StringBuilder for the structure part.
        private readonly StringBuilder m_StructureBuilder;

        /// The StringBuilder with the initialization statements for an instance DB or an SSDB.
        private StringBuilder m_InstanceDBBuilder;

        private readonly bool m_IsSharedDB;

        private readonly bool m_IsKnowHowProtected;
        private bool IsSharedDB => m_IsSharedDB;
        private bool IsKnowHowProtected => m_IsKnowHowProtected;

        #region public static functions

        public static void GenerateText(IDeclaration decl, StringBuilder sb)
        {
            if (decl == null)
            {
                // Both arguments are required. A null argument throws ArgumentNullException before
                // anything is written.
                throw new ArgumentNullException("decl");
            }
            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }
            var tp = new TextProvider(decl, sb);
            tp.Write();
        }

        #endregion public static functions

        /// <summary>
        /// Initializes a new instance of the <see cref="TextProvider"/> class.
        /// </summary>
        /// <param name="decl">Block interface definition.</param>
        /// <param name="sb">The StringBuilder for the whole block.</param>
        private TextProvider(IDeclaration decl, StringBuilder sb)
        {
            m_Declaration = decl;
            m_DataView = Utilities.CreateDataView(decl, ViewElements.All);

            m_IsOptimizedBlock = m_Declaration.SymbolicAccessOnly;
            m_IsSharedDB = m_Declaration.IsSharedDB;
            m_IsKnowHowProtected = m_Declaration.IsKnowHowProtected;

            // For an instance DB, the caller's builder receives only the initialization
            // statements. The structure text goes into a private builder that is never copied
            // back.
            if (m_Declaration.IsInstanceDB)
            {
                // Instance DBs are not store-able. They belong to a FB.
                m_InstanceDBBuilder = sb;
                m_StructureBuilder = new StringBuilder(4096);
            }
            else
            {
                // For every other block, the structure text goes directly into the caller's
                // builder.
                m_StructureBuilder = sb;
            }
        }

        /// <summary>
        /// Write the whole block declaration text.
        /// </summary>
        private void Write()
        {
            // The actual structure is not written as member data, so we need to handle it separately
            switch (m_Declaration.BlockTypeFamily)
            {
                case BlockTypeFamily.TypeBlock:
                    // Type blocks wrap every member in a single STRUCT at level 1, with the
                    // members at level 2.
                    StringBuilderExtender.AppendLineWithIndention(m_StructureBuilder, STRUCT_BEGIN, 1);
                    VisitChildren(m_DataView, 2);
                    StringBuilderExtender.AppendLineWithIndention(m_StructureBuilder, STRUCT_END, 1);
                    m_StructureBuilder.AppendLine();
                    return;

                case BlockTypeFamily.ArrayBlock:
                    WriteArrayDB();
                    return;

                default:

                    if (m_Declaration.IsDB)
                    {
                        // For instance DBs, the built initialization statements are stored
                        // separately, so we need to make sure the StringBuilder exists.
                        if (m_InstanceDBBuilder == null)
                        {
                            // Non-instance DBs get their own builder here, so WriteValue always
                            // has a target.
                            m_InstanceDBBuilder = new StringBuilder(4096);
                        }

                        // ensure passing of formatting test.
                        m_InstanceDBBuilder.AppendLine();

                        StringBuilderExtender.AppendLineWithIndention(m_InstanceDBBuilder, BEGIN, 0);
                    }

                    // For DBs, we need to represent the structure one layer deeper
                    if (m_Declaration.BlockTypeFamily == BlockTypeFamily.GlobalDB)
                    {
                        VisitChildren(m_DataView, 1);
                    }
                    else
                    {
                        // Visit the sections
                        foreach (IMember section in m_DataView)
                        {
                            if (section.IsSection)
                            {
                                // Organization blocks skip their system sections, while every
                                // other block writes them.
                                if (!Utilities.IsOBSystemSection(section.Section)
                                    || m_Declaration.BlockType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Organization)
                                {
                                    ProcessSection(section);
                                }
                            }
                            else // GlobalDB or knowhow protected block
                            {
                                // A non-section child means the view is flat. The whole view is
                                // written once and the loop stops, so the items are not repeated.
                                VisitChildren(m_DataView, 1);
                                break;
                            }
                        }
                    }

                    // Add the initialization statements if existing
                    if (IsSharedDB)
                    {
                        // Only a shared DB appends its BEGIN block of initialization statements
                        // after the structure. Other DBs that are neither instance nor shared keep
                        // these lines in a builder that is not emitted.
                        string initDB = m_InstanceDBBuilder.ToString();
                        m_StructureBuilder.Append(initDB);
                    }
                    else if (m_Declaration.IsInstanceDB)
                    {
                        // Empty line after the initialization for better readability
                        // Test of formatting requires an empty line.
                        m_InstanceDBBuilder.AppendLine();
                    }

                    m_StructureBuilder.AppendLine();
                    return;
            }
        }

        /// <summary>
        /// Writes the array data block (ADB) defined content.
        /// </summary>
        private void WriteArrayDB()
        {
            // As there is no editable structural information for ADBs, we handle this separately
            m_StructureBuilder.AppendLine(BEGIN);

            // array
            IMember dataView = m_DataView.Children["THIS"];
            // Only members with a display value are written, and each becomes one "name := value;"
            // line under BEGIN.
            var dbMembers = dataView.RecursiveAll().Where(HasDisplayValue);
            // Visit the subblocks recursivley to create the string representation
            foreach (IMember subMember in dbMembers)
            {
                StringBuilderExtender.Indent(m_StructureBuilder, 1);
                m_StructureBuilder.Append(' ');
                m_StructureBuilder.Append(MemberUtilities.GetFullName(subMember, '.'));
                m_StructureBuilder.Append(" := ");
                // The IMemberPrivate.Value does not report all values for an array and thus is not usable
                m_StructureBuilder.Append(subMember.DisplayValue);
                m_StructureBuilder.AppendLine(";");
            }
        }

        /// <summary>
        /// helper to find members with a display value
        /// </summary>
        /// <param name="member">A block member</param>
        /// <returns>trueIfMemberHasDisplayValue</returns>
        private static bool HasDisplayValue(IMember member)
        {
            return member.DisplayValue != null;
        }

        /// <summary>
        /// Evaluate the section depending on its Interface section (VAR_IN VAR etc.) and
        /// adds the section begin and section end tag.
        /// </summary>
        /// <param name="section">Current section member.</param>
        private void ProcessSection(IMember section)
        {
            // A non-section member passed here causes an ArgumentException.
            if (section.IsSection == false)
            {
                throw new ArgumentException("no section: " + section.Name);
            }

            // An empty section writes nothing, not even its header.
            if (section.ChildrenCount == 0)
            {
                return;
            }

            // First check if we have a different retain for that section
            m_CurrentRetain = RetrieveRetainInformation(section.First());

            switch (section.Section)
            {
                case Section.Parameter:      /* VAR_IN */
                    m_CurrentSection = SECTION_BEGIN_IN;
                    break;
                case Section.InOut:      /* VAR_IN_OUT */
                    m_CurrentSection = SECTION_BEGIN_INOUT;
                    break;
                case Section.Output:     /* VAR_OUT */
                    m_CurrentSection = SECTION_BEGIN_OUT;
                    break;
                case Section.Static:     /* VAR */
                    // The static section of a classic shared DB opens with STRUCT and closes with
                    // END_STRUCT;. Optimized and non-DB blocks use VAR and END_VAR.
                    m_CurrentSection = IsSharedDB ?
                            m_IsOptimizedBlock ? SECTION_BEGIN_STATIC : STRUCT_BEGIN
                            : SECTION_BEGIN_STATIC;
                    break;
                case Section.Temp:      /* VAR_TEMP */
                    // Temporary variables and constants are left out of know-how protected blocks.
                    if (IsKnowHowProtected) { return; }
                    m_CurrentSection = SECTION_BEGIN_TEMP;
                    break;
                case Section.Constant:       /* CONSTANTS */
                    if (IsKnowHowProtected) { return; }
                    m_CurrentSection = SECTION_BEGIN_CONSTANT;
                    break;
                case Section.Return:      /* RET_VAL */
                case Section.StaticTemp:     /* STAT */
                case Section.DummySection:     // Void datablock (SDB structure id '255'), Empty section (e.g. Dynamic IDBs)
                default:
                    return;
            }

            // When the retain string is empty, the header ends in a trailing space, for example
            // "VAR_INPUT ".
            string sectionBegin = m_CurrentSection + " " + m_CurrentRetain;
            StringBuilderExtender.AppendLineWithIndention(m_StructureBuilder, sectionBegin, 1);

            VisitChildren(section, 2 /* we're in a section now */);

            StringBuilderExtender.AppendLineWithIndention(m_StructureBuilder, IsSharedDB ? (m_IsOptimizedBlock ? SECTION_DB_OPTIMIZED_END : SECTION_DB_CLASSIC_END) : SECTION_END, 1);

            m_StructureBuilder.AppendLine();
        }

        /// <summary>
        /// Appends the members.
        /// </summary>
        /// <param name="parentMember">The parent member.</param>
        /// <param name="indentionLevel">The indention level.</param>
        /// <param name="isDataViewValue">if set to <c>true</c>, the members value is read from DataView.</param>
        private void VisitChildren(IMemberContainer parentMember, int indentionLevel, bool isDataViewValue = false)
        {
            foreach (IMember member in parentMember)
            {
                if (member.IsSection)
                {
                    // A nested section adds one indention level without writing any header.
                    VisitChildren(member, indentionLevel + 1);
                }
                else if (member.TypeData.IsArray)
                {
                    ProcessArrayMember(member, indentionLevel, isDataViewValue);
                }
                else if (member.Children?.Count > 0 || Utilities.IsStructured(member.TypeData))
                {
                    var assignedData = member.TypeData;
                    if (assignedData.IsExternalType)
                    {
                        if (m_Declaration.IsInstanceDB)
                        {
                            // A flat instance DB holds a structured external member as one start
                            // address only when it is not an array. Arrays are expanded into their
                            // children instead.
                            if (assignedData.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct  // Flat IDB does contain structured external member start address only if not array.
                               && !assignedData.IsArray)
                            {
                                ProcessItem(member, indentionLevel, isDataViewValue);
                            }
                            else
                            {
                                VisitChildren(member, indentionLevel + 1);
                            }
                        }
                        else if (IsSharedDB)
                        {
                            // In a shared DB the children contribute values first, then the member
                            // itself is declared.
                            VisitChildren(member, indentionLevel + 1, true);
                            ProcessItem(member, indentionLevel, isDataViewValue);
                        }
                        else    // OBs
                        {
                            ProcessItem(member, indentionLevel, isDataViewValue);
                        }
                    }
                    else
                    {
                        if (!isDataViewValue)
                        {
                            // An inline struct is declared without ';', then its children are
                            // written one level deeper, and then END_STRUCT closes it.
                            ProcessItem(member, indentionLevel, false, noSemi: true);
                            VisitChildren(member, indentionLevel + 1);
                            StringBuilderExtender.AppendLineWithIndention(m_StructureBuilder, STRUCT_END, indentionLevel);
                        }
                        else
                        {
                            // In value-only mode the struct header and footer are skipped, and
                            // only child values are gathered.
                            VisitChildren(member, indentionLevel + 1, true);
                        }
                    }
                }
                else
                {
                    ProcessItem(member, indentionLevel, isDataViewValue);
                }
            }
        }

        /// <summary>
        /// Processes the array.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <param name="indentionLevel">The indention level.</param>
        /// <param name="isDataViewValue">if set to <c>true</c> the members value is read from DataView.</param>
        private void ProcessArrayMember(IMember member, int indentionLevel, bool isDataViewValue)
        {
            var memberData = member.TypeData;
            if (memberData.IsElementary() || memberData.IsAnyString)
            {
                // Process elementary or STRING data types
                ProcessItem(member, indentionLevel, isDataViewValue);
            }
            else if (memberData.IsPlainStruct())
            {
                if (m_Declaration.IsDB)
                {
                    var inOpenStructs = false;

                    if (IsSharedDB)
                    {
                        // We're about to visit a new struct here. Let's use the parent struct variable's type.
                        inOpenStructs = ProcessItem(member, indentionLevel, isDataViewValue, noSemi: true);
                    }

                    var appendToStructDef = false;
                    foreach (IMember subMember in member)
                    {
                        VisitChildren(subMember, indentionLevel + 1, appendToStructDef || isDataViewValue);
                        if (IsSharedDB)
                        {
                            // After the first element, the remaining elements of a shared DB only
                            // contribute values, not a second struct definition.
                            appendToStructDef = true; // SSDB contains optimized structs only.
                        }
                    }

                    // Close only the struct that we declared in the method start. The inner structs are closed awkwardly in code above.
                    if (inOpenStructs)
                    {
                        StringBuilderExtender.AppendLineWithIndention(m_StructureBuilder, STRUCT_END, indentionLevel);
                    }
                }
                else
                {
                    // FIXED ARRAY of PLAIN struct (empty or not): declare the array first, then don't append ';' before '['
                    ProcessItem(member, indentionLevel, isDataViewValue, noSemi: true);

                    if (member.Any())
                    {
                        // Process the first element of array to get the referential specification by whole struct. (OPN/PLC/PL/202877)
                        var firstElement = member.First();

                        // 'ArrayMember_[0].StructInStructMember' with depth>1 only have to explore one index.
                        // Struct = Explore the struct in array   VS    EndStruct = Not explore the array children each the time again.
                        VisitChildren(firstElement, indentionLevel + 1);
                    }

                    // We should choose deeper '[' to append ';'. see LAD_010-005.db2
                    StringBuilderExtender.AppendLineWithIndention(m_StructureBuilder, STRUCT_END, indentionLevel);
                }
            }
            else
            {
                if (m_Declaration.IsDB)
                {
                    // An array whose operand type is Struct is written as a single item rather
                    // than element by element.
                    if (member.TypeData.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct) // 12180 Restore complex datatype out of a DB-Flat
                    {
                        // Process the member
                        ProcessItem(member, indentionLevel, isDataViewValue);
                        return;
                    }

                    foreach (IMember subMember in member)
                    {
                        // Element values are collected as initialization statements only. No
                        // declarations are produced for them.
                        VisitChildren(subMember, indentionLevel + 1, isDataViewValue: true);
                    }

                    if (IsSharedDB) // Remedies Btf00975694: making flat arrays work per SSDB
                    {
                        // Process the member
                        ProcessItem(member, indentionLevel, isDataViewValue);
                    }
                }
                else
                {
                    // Process the member
                    ProcessItem(member, indentionLevel, isDataViewValue);
                }
            }
        }

        /// <summary>
        /// This processes the item.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <param name="indentionLevel">The indention level.</param>
        /// <param name="isDataViewValue">if set to <c>true</c> the members value is read from DataView.</param>
        /// <param name="noSemi">Only for an open struct. If set no ';' is used.</param>
        /// <returns>True, if a struct is declared but not closed.</returns>
        private bool ProcessItem(IMember member, int indentionLevel, bool isDataViewValue, bool noSemi = false)
        {
            var sb = m_StructureBuilder;

            if (m_Declaration.IsDB)
            {
                // Add InstanceDB initialization if necessary
                if (!member.TypeData.IsPlainStruct())
                {
                    if (member.TypeData.IsArray)
                    {
                        // We have to make sure that we do not initialize plain structs with their members here.
                        // Read-only members are not initialized.
                        foreach (IMember subMember in member.Where(item => !item.IsUserReadOnly))
                        {
                            WriteValue(subMember);
                        }
                    }
                    else if (!member.IsUserReadOnly)
                    {
                        WriteValue(member);
                    }
                }

                // Leave here, as no structure information is to be generated for IDBs, SDBs and members.
                if (m_Declaration.IsInstanceDB || isDataViewValue || (m_Declaration.IsSharedDB && member.InsideExternal != Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.ExternalMember))
                {
                    return false;
                }
            }

            if (m_Declaration.BlockTypeFamily != BlockTypeFamily.TypeBlock)
            {
                // Check if we have a new retain for the current item
                string itemRetain = RetrieveRetainInformation(member);
                // Non-optimized blocks always get an empty retain string, so the section is only
                // ever split for optimized blocks.
                if (itemRetain.Equals(m_CurrentRetain) == false)
                {
                    ChangeRetainWithinSection(sb, itemRetain, indentionLevel);
                }
            }

            StringBuilderExtender.Indent(sb, indentionLevel);

            string name = member.CreateQuotedName();
            sb.Append(name);
            string strAttributes = RetrieveItemAttributes(member);
            sb.Append(strAttributes);

            if (member.IsOverlayMember)
            {
                sb.Append(ATCONSTRUCT);
                sb.Append(member.OverlayOfMember.CreateQuotedName());
            }
            sb.Append(" : ");
            sb.Append((member as IMemberPrivate).TypeDisplay);

            // Initial values are only written inline for non-DB blocks. DB values go to the
            // initialization statements instead.
            if (m_Declaration.IsDB == false)
            {
                // No Initialization for struct components allowed here
                if (!member.IsUserReadOnly)
                {
                    string displayValue = RetrieveValueRepresentation(member);
                    if (!IsEmptyInitialization(displayValue))
                    {
                        sb.Append(" := ");
                        sb.Append(displayValue);
                    }
                }
            }

            if (noSemi == false)
            {
                sb.Append(';');
            }

            // insert text provider
            CoreTextAttribute comment = member.GetComments(CommentSource.LocalComment);
            // The comment is taken in the global editing culture, and it is omitted when it is
            // missing or empty.
            string text = comment?[m_Declaration.CommentManager.GlobalEditingCulture];
            if (text.IsNotNullOrEmpty())
            {
                sb.Append("   // " + text);
            }

            sb.AppendLine();
            // True is returned here even when noSemi is false. Callers only rely on it when noSemi
            // is true, to know a STRUCT still needs END_STRUCT.
            return true;
        }

        /// <summary>
        /// Determines whether the specified displayed value is an empty initialization.
        /// </summary>
        /// <param name="val">The displayed value.</param>
        /// <returns>True, if the value is empty.</returns>
        private bool IsEmptyInitialization(string val)
        {
            if (val == null)
            {
                return true;
            }
            // Brackets, parentheses and commas are blanked out before the check. A value made only
            // of them, such as "[()]" from the array default or "(, )" from empty children, counts
            // as no initialization, so no " := " is written.
            return val.Replace('[', ' ').Replace(']', ' ').Replace('(', ' ').Replace(')', ' ').Replace(',', ' ').Trim().IsEmpty();
        }

        /// <summary>
        /// Retrieves the item attributes.
        /// </summary>
        /// <param name="member">The member.</param>s
        /// <returns>Determined attributes.</returns>
        private static string RetrieveItemAttributes(IMember member)
        {
            StringBuilder sb = new StringBuilder();
            var libBlockRef = member.TypeData.LibBlockRef;
            if (libBlockRef != null)
            {
                var td = member.TypeData;
                // For a library type alias, the instruction name is taken from the element type.
                if (td.RefTo == RuntimeId.RefToKind.LibraryTypeAlias)
                {
                    td = td.ElementType;
                }

                sb.Append("InstructionName := '" + (td as ITypeDataPrivate).ElementName + "'; ");
                sb.Append("LibVersion := '" + Utilities.StripSubMinor(libBlockRef) + "';");
            }

            // if any attribute has non-default values, add braces and attributes
            bool isVisible = member.IsHmiVisible;
            bool isAccessible = member.IsHmiAccessible;
            // A true value means the member is marked read-only for HMI, and it leads to
            // ExternalWritable := 'False'.
            bool isWritable = member.IsHmiReadonly;

            if (!isAccessible || !isVisible || isWritable)
            {
                var dirCategory = member.ParameterAccess;
                // HMI attributes are written only for input and in-out parameters, and only when
                // at least one of them differs from its default.
                if (dirCategory == ParameterAccess.InOut || dirCategory == ParameterAccess.Input)
                {
                    // Only generate for input+inout
                    if (!isAccessible)
                    {
                        sb.Append(" ExternalAccessible := 'False';");
                    }

                    if (!isVisible)
                    {
                        sb.Append(" ExternalVisible := 'False';");
                    }

                    if (isWritable || !isAccessible)
                    {
                        // $$$ ExternalWritable is irrelevant with ExternalAccessible=false. This could be optimized.
                        sb.Append(" ExternalWritable := 'False';");
                    }
                }
            }

            // Only generate attribute if changeable, i.e. not part of standard library.
            if (member.IsChangeable(MemberProperty.SetPoint))
            {
                var isType = member.TypeData.IsExternalTypeExceptOfDtl();
                var setpoint = member.SetPoint;

                // S7_SetPoint is written only when it differs from the type's default, which is
                // true for external types and false for all others.
                if (setpoint && !isType)
                {
                    sb.Append(" S7_SetPoint := 'True';");
                }
                else if (!setpoint && isType)
                {
                    sb.Append(" S7_SetPoint := 'False';");
                }
            }

            // UDAs
            var uDAValues = Utilities.GetUDAValues(member);
            if (uDAValues != null && uDAValues.Count != 0)
            {
                foreach (var uda in uDAValues)
                {
                    // Only the last dot-separated part of the UDA key is used as the attribute
                    // name.
                    var key = uda.Key.Split('.');
                    sb.Append(' ');
                    sb.Append(key[key.Length - 1]);
                    sb.Append(" := ");
                    sb.Append(StringUtils.EscapeStringAccordingToSimaticRules(uda.Value));
                    sb.Append(";");
                }
            }

            if (sb.Length != 0)
            {
                // add braces
                sb.Insert(0, ' ');
                sb.Insert(1, '{');
                // Every fragment appended above ends with ';', so the last character is always ';'
                // and is swapped for the closing brace. For example, " S7_SetPoint := 'True';"
                // becomes " { S7_SetPoint := 'True'}". This relies on each fragment keeping its
                // trailing ';'.
                sb[sb.Length - 1] = '}';
            }
            return sb.ToString();
        }

        /// <summary>
        /// Retrieves the string representation of data value.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>The string representation of data value.</returns>
        private static string RetrieveValueRepresentation(IMember member)
        {
            if (member.IsUserReadOnly) return string.Empty;

            var typeData = member.TypeData;

            // Date, date-and-time and higher-ISA non-struct types list their children's values.
            // Arrays of them use "[...]" and single values use "(...)".
            bool useParenthesis = (typeData.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct && (typeData.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Date_And_Time || typeData.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Date
                        || Utilities.Has((typeData as ITypeDataPrivate).TypeFlags, TypeFlags.InternalHigherISA))); // see TypeInfo_StructWithInitSupport_LocalDB.cs, AskToAddTypeInfoTests.InitialArrayStructVariableTest is wrong
            if (typeData.IsArray)
            {
                if (useParenthesis)
                {
                    return '[' + MakeValueStringForChilds(member) + ']';
                }
                else
                {
                    var res = MakeValueStringForArrays(member);
                    if (res.IsEmpty())
                    {
                        // An array with no initial values still gets "()", which gives "[()]".
                        // IsEmptyInitialization treats that as empty, so the declaration ends up
                        // without an initializer.
                        res = "()"; // provide default init for non-simple type arrays
                    }
                    return '[' + res + ']';
                }
            }
            else
            {
                if (useParenthesis)
                {
                    return '(' + MakeValueStringForChilds(member) + ')';
                }
                else
                {
                    return (member as IMemberPrivate).GetRelativeValueDisplay(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ValueSource.Block);
                }
            }
        }

        /// <summary>
        /// if value appears as "(v1,v2,...)"
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>The string representation of the members values.</returns>
        private static string MakeValueStringForChilds(IMember member)
        {
            StringBuilder sb = new StringBuilder();
            if (member.Children != null)
            {
                bool first = true;
                foreach (IMember child in member.Children)
                {
                    if (!first)
                    {
                        sb.Append(", ");
                    }
                    first = false;

                    string v = RetrieveValueRepresentation(child);
                    if (v.IsEmpty())
                    {
                        // An empty child value is written as "()" so that its position in the list
                        // is kept.
                        sb.Append("()");
                    }
                    else
                    {
                        sb.Append(v);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <param name="member">The member.</param>
        private void WriteValue(IMember member)
        {
            var dv = member as IMemberPrivate;
            var value = dv.GetRelativeValueDisplay(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ValueSource.Block);
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            var name = MemberUtilities.GetFullName(member, '.', MemberExtensions.CreateQuotedName);

            StringBuilderExtender.Indent(m_InstanceDBBuilder, 1);
            m_InstanceDBBuilder.Append(name);
            m_InstanceDBBuilder.Append(" := ");
            m_InstanceDBBuilder.Append(value);
            m_InstanceDBBuilder.AppendLine(";");
        }

        /// <summary>
        /// Returns the RETAIN / DB_SPECIFIC depending on the retain flags
        /// </summary>
        /// <param name="member">The member data.</param>
        /// <returns>The keyword for retain missions</returns>
        private string RetrieveRetainInformation(IMember member)
        {
            // Precondition:
            // Retain information is allowed only for optimized blocks
            if (!m_IsOptimizedBlock || member == null)
            {
                return string.Empty;
            }

            switch (member.Remanence)
            {
                case DOLExternal.ParameterArea.Classic:
                    return LEGACY_RETAIN;
                case DOLExternal.ParameterArea.Retain:
                    return RETAIN;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Makes the string for arrays.
        /// </summary>
        /// <param name="arrayItem">The array item.</param>
        /// <returns>The initialization string.</returns>
        private static string MakeValueStringForArrays(IMember arrayItem)
        {
            System.Collections.Generic.List<ValueUtilities.ArrayInitialValues> arrayInitialValues;

            var IMemVal = arrayItem.GetValueContent(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ValueSource.Block);
            if (IMemVal != null && IMemVal.IsBulkValue)
            {
                arrayInitialValues = ValueUtilities.InitialValuesForBulkArray(arrayItem);
            }
            else
            {
                // No bulk value, but check if we have at least a partial initialization (= real member children)
                arrayInitialValues = ValueUtilities.IsInitialArrayValuesAvailable(arrayItem, true);
            }

            if (arrayInitialValues == null || arrayInitialValues.Count == 0)
            {
                // Returning null instead of an empty string lets the caller's IsEmpty check
                // replace it with "()".
                return null;
            }

            StringBuilder instancedbBuilder = new StringBuilder();
            string separator = null;
            foreach (ValueUtilities.ArrayInitialValues subItem in arrayInitialValues)
            {
                instancedbBuilder.Append(separator);
                if (subItem.Multiplicator != 1)
                {
                    // A run of equal values is written with its repeat count. For example, a run
                    // of 3 zeros followed by a single 5 gives "3(0), 5".
                    instancedbBuilder.Append(subItem.Multiplicator.ToString() + "(" + subItem.InitialValue + ")");
                }
                else
                {
                    instancedbBuilder.Append(subItem.InitialValue);
                }

                separator = ", ";
            }

            return instancedbBuilder.ToString();
        }

        /// <summary>
        /// Changes the retain state in the middle of a section. Will generate appropriate section ends/new sections.
        /// </summary>
        /// <param name="stringBuilder">where to add string</param>
        /// <param name="retainStr">The new retain string</param>
        /// <param name="indentionLevel">The indention level</param>
        private void ChangeRetainWithinSection(StringBuilder stringBuilder, string retainStr, int indentionLevel)
        {

            // Update status
            m_CurrentRetain = retainStr;

            // End current section
            StringBuilderExtender.AppendLineWithIndention(stringBuilder, SECTION_DB_OPTIMIZED_END, indentionLevel - 1);

            // Append new section begin
            string sectionBegin = m_CurrentSection + " " + m_CurrentRetain;
            StringBuilderExtender.AppendLineWithIndention(stringBuilder, sectionBegin, indentionLevel - 1);
        }
    }
}
