using DatablockTypeEnum = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using CoreTextAttribute = Siemens.Automation.ObjectFrame.CoreTextAttribute;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Provides service to create <see cref="ISplInterfaceMemberContentBuilder"/>
    /// </summary>
    internal partial class SplInterfaceMemberContentBuilder : ISplInterfaceMemberContentBuilder
    {
        /// <summary>
        /// Accumulates the whole data block text across ProcessDB calls and is returned by
        /// reference, so a second ProcessDB call on the same instance appends to the earlier
        /// output.
        /// </summary>
        private readonly StringBuilder m_Content;
        private readonly IPropertyHandler m_PropertyHandler;
        private readonly IMemberAttributeContentBuilder m_MemberAttributeContentBuilder;
        private readonly ISplDocumentFactory m_SplDocumentFactory;
        private readonly IIECPLObject m_BusinessLogicObject;
        /// <summary>
        /// Recreated at the start of each ProcessDB; ProcessMemberOfDB and the DB value helpers
        /// write into it, so they must only run after ProcessDB has set it, or they fail on null.
        /// </summary>
        private StringBuilder m_InitializerBuilder;
        private IRestrictedSymbolsDataProvider m_RestrictedSymbolsDataProvider;
        /// <summary>
        /// Holds the name of the section opened last, as ParameterArea.Retain or
        /// ParameterArea.InputOutput text; ProcessDB compares each child's Remanence against it to
        /// decide when to close the open section with END_VAR.
        /// </summary>
        private string m_DataBlockRetainNonRetainType;
        /// <summary>
        /// m_IsRetain and m_IsNotRetain are never both true; the pair makes sure a VAR RETAIN or
        /// VAR header is written only when the remanence switches, not for every member.
        /// </summary>
        private bool m_IsRetain;
        private bool m_IsNotRetain;
        private readonly IMemberDataView m_DataView;
        /// <summary>
        /// When true, ProcessMemberOfDB opens VAR or VAR RETAIN sections per member; when false,
        /// ProcessDB writes one section header for the whole block, chosen from the NonRetain
        /// attribute.
        /// </summary>
        private bool m_OptimizedAccess;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplInterfaceMemberContentBuilder"/> class.
        /// </summary>
        /// <param name="businessLogicObject">IECPLObject object for which the document needs to be generated</param>
        /// <param name="propertyHandler">IPropertyHandler instance to provide standard API services</param>
        /// <param name="splDocumentFactory">Utility factory to create different SPL code document builders</param>
        internal SplInterfaceMemberContentBuilder(IIECPLObject businessLogicObject, IPropertyHandler propertyHandler, ISplDocumentFactory splDocumentFactory)
        {
            // businessLogicObject and splDocumentFactory are required, but propertyHandler is not
            // checked; a null handler fails later, at the first member that is processed.
            m_BusinessLogicObject = businessLogicObject ?? throw new ArgumentNullException(nameof(businessLogicObject));
            m_SplDocumentFactory = splDocumentFactory ?? throw new ArgumentNullException(nameof(splDocumentFactory));
            m_Content = new StringBuilder();
            m_PropertyHandler = propertyHandler;
            // This may return null; ProcessMember then returns null for non-DB blocks instead of
            // generating text.
            m_MemberAttributeContentBuilder = m_SplDocumentFactory.GetMemberAttributeBuilder(m_BusinessLogicObject);
            // Attachments are excluded from the view; the array-DB helpers read the "THIS" child
            // from it.
            m_DataView = m_BusinessLogicObject.BlockInterface.CreateDataView(ViewElements.All & ~ViewElements.Attachments);
            m_OptimizedAccess = m_BusinessLogicObject.OnlySymbolicAccess;
            // The as cast gives null when the loaded object does not implement
            // IRestrictedSymbolsDataProvider; ProcessDbNameForInitializer and
            // CreateQuotedNameForAccessPart call it without a null check.
            m_RestrictedSymbolsDataProvider = m_BusinessLogicObject.CoreObject.GetWorkingContext().DlcManager.Load("Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc") as IRestrictedSymbolsDataProvider;
        }

        /// <summary>
        /// Method to process the member of the interface provided and generate the SPL code for that member.
        /// Internally very specific methods are called to handle the different member types (like UDT, Array of structs etc)
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents.</param>
        /// <param name="indentationLevel">Indentation level for the member</param>
        /// <param name="isParentMemberArray">Indicates if the parent member is of type array</param>
        /// <returns>Returns generated SPL code for the given member</returns>
        public StringBuilder ProcessMember(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel = 3, bool isParentMemberArray = false)
        {
            // For data blocks, control always returns inside the branch below, so this builder is
            // used only for the array-DB case and for non-DB members.
            var result = new StringBuilder();

            //for DB ProcessMemberOfDB method is the starting point
			if (m_BusinessLogicObject.Blocktype == BlockClass.DataBlock)
			{
				// The as cast assumes every block of class DataBlock implements IDataBlock; if it
				// does not, the property access throws a null reference.
				var typeStructure = (m_BusinessLogicObject as IDataBlock).DatablockType;
				
				//optimization for Array DB
				if (typeStructure.Type == DatablockTypeEnum.Array)
				{
                    // The array-DB text is made of the HMI attributes of "THIS" followed by one
                    // initializer line per element that has a value or a comment; the member
                    // argument is not used on this path.
                    result.Append(GetHmiAttributesForArrayDB(resourceDocumentContent, indentationLevel));
                    result.Append(ArrayDbElementsValue(resourceDocumentContent, indentationLevel));

                    return result.AppendLine();
                }
				//Idb and System Data blocks(TIA specific) needs to be processed completly here.
				else if ((m_BusinessLogicObject as IDataBlock).IsIDB || (m_BusinessLogicObject as IDataBlock).IsSystem)
				{
                    // Instance DBs and system DBs are written only as a flat list of initializers
                    // for descendants that carry a value or comment; no VAR sections are emitted.
                    return ProcessIDbAndSystemDBs(member, resourceDocumentContent, indentationLevel);
                }
                else
                {
                    // The indentation level is not passed on; ProcessDB works with its own fixed
                    // four-space section indentation.
                    return ProcessDB(member, resourceDocumentContent);
                }
            }

            // Without an attribute builder no attribute or MLC text can be produced, so null is
            // returned; callers appending the result add nothing for this member.
            if (m_MemberAttributeContentBuilder == null)
                return null;
            
            // Attributes, including any S7_MLC reference, come before the member name, so they
            // must be appended before the indentation and name.
            var attributesContainingMlc = m_MemberAttributeContentBuilder.PrepareContent(member, resourceDocumentContent, indentationLevel, isParentMemberArray);

            result.Append(attributesContainingMlc);

            AttributeOrder.Indent(result, indentationLevel);

            result.Append(m_PropertyHandler.ProcessMemberName(member));

            result.Append(" : ");

            var memberDataType = m_PropertyHandler.ProcessDataType(member);
            var memberTypeData = member.TypeData;
            var isArray = memberTypeData.IsArray;
            // TypeClass.Any members are treated as inline structures and get an upper-cased type
            // name with a nested member list.
            var isSpecialMember = memberTypeData.OperandType == TypeClass.Any;
            var value = string.Empty;
            if (isArray)
            {
                // Strings have children (characters) but count as scalar, so a string array is not
                // treated as complex.
                var isComplexType = !TypeDataUtilities.IsElementary(memberTypeData) && memberTypeData.OperandType != TypeClass.String;

                if (TypeDataUtilities.IsPlainStruct(memberTypeData))
                {
                    // The type text is expected to contain "Struct"; it is upper-cased to the
                    // STRUCT keyword so END_STRUCT from AppendStructMemberContent matches it.
                    memberDataType = memberDataType.Replace("Struct", "STRUCT");
                    result.Append(memberDataType);

                    // For an array of structs only the first element's members are written as the
                    // struct layout (see MakeMemberStringForStructArray).
                    AppendStructMemberContent(member, resourceDocumentContent, indentationLevel, result, true);
                }
                else
                {
                    result.Append(memberDataType);
                }
                // Inside an array the parent's value list already covers this member, so no start
                // value is repeated here.
                value = isParentMemberArray ? string.Empty : MakeValueStringForArray(member, resourceDocumentContent, isComplexType, indentationLevel + 1);

            }
            else if (isSpecialMember)// It is always assumed as upper cast for any, pointer, DT,  non-elementary. Hence, members are being cast to uppercase.
            {
                // InvariantCulture is used, so the result does not depend on the machine culture
                // for letters such as 'i'.
                memberDataType = memberDataType.ToUpper(CultureInfo.InvariantCulture);
                result.Append(memberDataType);

                AppendStructMemberContent(member, resourceDocumentContent, indentationLevel, result, false, isParentMemberArray);
                // Inline structures get no " := " value; their members carry their own start
                // values.
                value = string.Empty;
            }
            else
            {
                if (IsComplexType(member))
                {
                    result.Append(memberDataType);
                    value = isParentMemberArray ? string.Empty : MakeValueStringForComplexType(member, resourceDocumentContent, indentationLevel + 1);
                }
                else
                {
                    result.Append(memberDataType);
                    if (member.DisplayValue != null)
                    {
                        // The property handler formats the start value; an empty result means no "
                        // := " is written below.
                        value = isParentMemberArray ? string.Empty : m_PropertyHandler.ProcessDefaultValue(member);
                    }
                }
            }

            // An empty value means "use the type default", so no assignment is emitted at all.
            if (!string.IsNullOrEmpty(value))
            {
                result.Append(" := ");
                result.Append(value);
            }
            
            // The plain default-language comment is written as a trailing "//" comment only in the
            // textual interface view; other views rely on the S7_MLC attribute instead.
            if (PLInternal.BlockInterface.Utilities.IsTextualInterfaceSupported(m_BusinessLogicObject) && PLInternal.BlockInterface.Utilities.IsTextualView(m_BusinessLogicObject))
            {
                string memberComment = member.GetComments(CommentSource.InterfaceMember)?.DefaultText;
                if (!string.IsNullOrEmpty(memberComment))
                {
                    // A comment line needs its own line break, so this returns early and skips the
                    // AppendLine(";") below.
                    result.Append(";");
                    result.AppendLine(" //" + memberComment);
                    return result;
                }
            }
            
            result.AppendLine(";");
            return result;
        }

        /// <summary>
        /// This method is used to process the both IDB and System default DBs and generate SPL code.
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents.</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <returns>SPL code for the IDB and System DB</returns>
        private StringBuilder ProcessIDbAndSystemDBs(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel)
        {
            var result = new StringBuilder();
            // Walks every descendant of member, not only direct children, so nested and
            // array-element members each get their own full-path initializer line.
            foreach (IMember nestedMember in MemberUtilities.RecursiveAll(member).Where(HasDisplayValueOrComment))
            {
                // value stays empty if DisplayValue is null; only the comment branch below can
                // then produce output.
                string value = String.Empty;
                var memberComments = nestedMember.GetComments(CommentSource.InterfaceMember);
                if (nestedMember.DisplayValue != null)
                {
                    value = m_PropertyHandler.ProcessDefaultValue(nestedMember);
                }

                if (value.IsNotNullOrEmpty())
                {
                    // The MLC attribute line must come before the initializer line it belongs to.
                    if(memberComments != null)
                    {
                        string mlcContent = AddMlcCommentToResourceDocument(nestedMember.MemberID.ToString(), memberComments, resourceDocumentContent);
                        if (mlcContent.IsNotNullOrEmpty())
                        {
                            AttributeOrder.Indent(result, indentationLevel);
                            result.AppendLine(mlcContent);
                        }
                    }
                        

                    AttributeOrder.Indent(result, indentationLevel);
                    result.Append(ProcessDbNameForInitializer(nestedMember));
                    result.Append(" := ");
                    result.Append(value);
                    result.AppendLine(";");
                }
                else if(memberComments != null)
                {
                    string mlcContent = AddMlcCommentToResourceDocument(nestedMember.MemberID.ToString(), memberComments, resourceDocumentContent);
                    if (mlcContent.IsNotNullOrEmpty())
                    {
                        AttributeOrder.Indent(result, indentationLevel);
                        result.AppendLine(mlcContent);
                    }
                    // Unlike ArrayDbElementsValue, this initializer line is written even when no
                    // MLC id was found.
                    AttributeOrder.Indent(result, indentationLevel);
                    result.Append(ProcessDbNameForInitializer(nestedMember));
                    result.Append(" := ");
                    result.Append("()");
                    result.AppendLine(";");
                }
            }
            return result;
        }

        /// <summary>
        /// This method is used for processing custom dbs and generates initial spl code for database with VAR/VAR RETAIN block
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents.</param>
        /// <returns>SPL code for db members with var and var retain block</returns>
        private StringBuilder ProcessDB(IMember member, IResourceDocumentContent resourceDocumentContent)
        {
            // Reset here because the helpers it calls append every start value here instead of
            // into the declaration text.
            m_InitializerBuilder = new StringBuilder();
            // Stays true when the NonRetain attribute is absent, so the default section is plain
            // VAR.
            var keepActualValues = true;

            // Only used for blocks without symbolic-only access; optimized blocks get per-member
            // sections from ProcessMemberOfDB.
            if(!m_OptimizedAccess)
                {
                var expandoData = m_BusinessLogicObject.CoreObject.GetAttributeSet(typeof(IExpandoInformationData), false) as IGenericAttributeSet;
                var nonRetainData = expandoData?.GetAttribute("NonRetain");
                if (nonRetainData != null)
                    {
                    // Direct unboxing cast: the stored attribute must be a bool, otherwise
                    // InvalidCastException.
                    keepActualValues = (bool)nonRetainData;
                }

                // NonRetain = true gives VAR and false gives VAR RETAIN.
                string dbType = keepActualValues ? "VAR" : "VAR RETAIN";

                m_Content.AppendLine("    " + dbType);
                } 

            foreach (IMember childmember in member) {
                // Empty until ProcessMemberOfDB opens its first section, so no END_VAR is written
                // before the first member.
                if (m_DataBlockRetainNonRetainType.IsNotNullOrEmpty())
                {
                    if (childmember.Remanence.ToString() != m_DataBlockRetainNonRetainType)
                    {
                        // A member whose Remanence is None following a VAR section (stored as
                        // InputOutput) stays in that section; any other remanence change closes
                        // the open section. The new header itself is written by ProcessMemberOfDB.
                        if ((childmember.Remanence != ParameterArea.None || m_DataBlockRetainNonRetainType != ParameterArea.InputOutput.ToString()))
                        {
                            m_Content.AppendLine("    END_VAR");
                            m_Content.AppendLine();
                        }
                    }
                }

                m_Content.Append(ProcessMemberOfDB(childmember, resourceDocumentContent));
            }

            // Closes the last open section; a block without members gets END_VAR only when a
            // VAR header was written above.
            if(member.Children.Count != 0 || !m_OptimizedAccess)
                m_Content.AppendLine("    END_VAR");

            // Start values follow the declarations as a separate block, separated by blank lines.
            if (m_InitializerBuilder.Length != 0)
            {
                m_Content.AppendLine();
                m_Content.Append(m_InitializerBuilder);
                m_Content.AppendLine();
            }

            return m_Content;
        }

        /// <summary>
        /// Method to process the member of generic DB provided and generate the SPL code for that member.
        /// Internally very specific methods are called to handle the different member types (like UDT, Array of structs etc)
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents.</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <param name="isParentMemberArray">Indicates if the parent member is of type array</param>
        /// <returns>Returns generated SPL code for the given member</returns>
        private StringBuilder ProcessMemberOfDB(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel = 2, bool isParentMemberArray = false)
        {
            var result = new StringBuilder();

            if(m_OptimizedAccess)
                {
                // Example: members Retain, Retain, None gives "VAR RETAIN" before the first and
                // "VAR" before the third, with ProcessDB inserting END_VAR between them.
                if (member.Remanence == ParameterArea.Retain && !m_IsRetain)
                {
                        result.AppendLine("    VAR RETAIN");
                        m_IsRetain = true;
                        m_IsNotRetain = false;
                        m_DataBlockRetainNonRetainType = ParameterArea.Retain.ToString();
                }
                else if(member.Remanence != ParameterArea.Retain && !m_IsNotRetain)
                {
                        result.AppendLine("    VAR");
                        m_IsNotRetain = true;
                        m_IsRetain = false;
                        m_DataBlockRetainNonRetainType = ParameterArea.InputOutput.ToString();
                }
            }
            // Assumes an attribute builder exists; unlike ProcessMember there is no null check
            // here.
            var attributesContainingMlc = m_MemberAttributeContentBuilder.PrepareContent(member, resourceDocumentContent, indentationLevel, isParentMemberArray).ToString();

            result.Append(attributesContainingMlc);

            AttributeOrder.Indent(result, indentationLevel);

            result.Append(m_PropertyHandler.ProcessMemberName(member));

            result.Append(" : ");

            // memberComments is read but not used further in this method.
            var memberComments = member.GetComments(CommentSource.InterfaceMember);

            var namedType = m_PropertyHandler.ProcessDataType(member);
            var memberTypeData = member.TypeData;
            var isArray = memberTypeData.IsArray;
            var isSpecialMember = memberTypeData.OperandType == TypeClass.Any;
            var value = string.Empty;
            // For array and complex members the values go into m_InitializerBuilder from the
            // helper methods, so value stays empty and nothing is assigned on the declaration
            // line.
            if (isArray)
            {
                var isComplexType = !TypeDataUtilities.IsElementary(memberTypeData) && memberTypeData.OperandType != TypeClass.String;

                if (TypeDataUtilities.IsPlainStruct(memberTypeData))
                {
                    namedType = namedType.Replace("Struct", "STRUCT");
                    result.Append(namedType);

                    AppendStructMemberContent(member, resourceDocumentContent, indentationLevel, result, true);
                }
                else
                {
                    result.Append(namedType);
                }

                if (isParentMemberArray)
                {
                    value = string.Empty;
                }
                else
                {
                    // The return value is not used; this call only writes into
                    // m_InitializerBuilder.
                    MakeValueStringForDBForArray(member, resourceDocumentContent, isComplexType, indentationLevel + 1);
                }
            }
            else if (isSpecialMember)// It is always assumed as upper cast for any, pointer, DT, non-elementary and nested struct. Hence, members are being cast to uppercase.
            {
                namedType = namedType.ToUpper(CultureInfo.InvariantCulture);
                result.Append(namedType);

                AppendStructMemberContent(member, resourceDocumentContent, indentationLevel, result, false, isParentMemberArray);
                value = string.Empty;
            }
            else
            {
                if (IsComplexType(member))
                {
                    result.Append(namedType);
                    if (isParentMemberArray)
                    {
                        value = string.Empty;
                    }
                    else
                    {
                        // Writes initializer lines for the nested members directly into
                        // m_InitializerBuilder.
                        MakeValueStringForDBForComplexType(member, resourceDocumentContent, indentationLevel + 1);
                    }
                }
                else
                {
                    result.Append(namedType);
                    if (member.DisplayValue != null)
                    {
                        value = isParentMemberArray ? string.Empty : m_PropertyHandler.ProcessDefaultValue(member);
                    }
                }
            }

            // namedType is not read again after this point.
            if (string.IsNullOrEmpty(namedType))
            {
                namedType = "\"\"";
            }

            // Scalar start values of DB members are not put on the declaration line; they are
            // collected into the initializer block that ProcessDB writes after END_VAR.
            if (value.IsNotNullOrEmpty())
            {
                // 4 = to indent initializers in DB properly
                m_InitializerBuilder.Append(' ', 4);
                m_InitializerBuilder.Append(ProcessDbNameForInitializer(member));
                m_InitializerBuilder.Append(" := ");
                m_InitializerBuilder.Append(value);
                m_InitializerBuilder.AppendLine(";");
            }

            result.AppendLine(";");
            return result;
        }

        /// <summary>
        /// This method is used for complex type processing of DB and gets the value for the complex type of DBs for structure. 
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        private void MakeValueStringForDBForComplexType(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel)
        {
            // Recurses through nested structures and arrays, writing one initializer line per leaf
            // with a value, using the member's full path as name.
            if (member.Children != null)
            {
                foreach (IMember child in member.Children)
                {
                    var value = string.Empty;
                    var typeData = child.TypeData;
                    var memberComment = child.GetComments(CommentSource.InterfaceMember);
                    if (typeData.IsArray)
                    {
                        var isComplexType = !TypeDataUtilities.IsElementary(typeData) && typeData.OperandType != TypeClass.String;

                        MakeValueStringForDBForArray(child, resourceDocumentContent, isComplexType, indentationLevel + 1);
                    }
                    else if (IsComplexType(child))
                    {
                        MakeValueStringForDBForComplexType(child, resourceDocumentContent, indentationLevel + 1);
                    }
                    else if (!string.IsNullOrEmpty(child.DisplayValue))
                    {
                        value = m_PropertyHandler.ProcessDefaultValue(child);
                    }

                    // A member with no value is written only with an MLC comment and only when its
                    // value or raw value cannot be changed; it then gets "()" so the comment has
                    // an anchor.
                    if (value.IsNullOrEmpty())
                    {
                        if (memberComment != null && (!child.IsChangeable(MemberProperty.Value) || (memberComment != null && child.CanHaveValue() && !child.IsChangeable(MemberProperty.RawValue))))
                        {
                            string mlcContent = AddMlcCommentToResourceDocument(child.MemberID.ToString(), memberComment, resourceDocumentContent);
                            if (mlcContent.IsNotNullOrEmpty())
                            {
                                // Nested initializer lines are indented eight spaces, against four
                                // for top-level DB initializers.
                                m_InitializerBuilder.Append(' ', 8);
                                m_InitializerBuilder.AppendLine(mlcContent);

                                m_InitializerBuilder.Append(' ', 8);
                                m_InitializerBuilder.Append(ProcessDbNameForInitializer(child));
                                m_InitializerBuilder.Append(" := ");
                                m_InitializerBuilder.Append("()");
                                m_InitializerBuilder.AppendLine(";");
                            }
                        }
                    }
                    else
                    {
                        // With a value, the MLC attribute is added only for members whose value
                        // and raw value are both fixed; the initializer line is written anyway.
                        if (memberComment != null && (!child.IsChangeable(MemberProperty.Value) && !child.IsChangeable(MemberProperty.RawValue)))
                        {
                            string mlcContent = AddMlcCommentToResourceDocument(child.MemberID.ToString(), memberComment, resourceDocumentContent);
                            if (mlcContent.IsNotNullOrEmpty())
                            {
                                m_InitializerBuilder.Append(' ', 8);
                                m_InitializerBuilder.AppendLine(mlcContent);
                            }
                        }

                        m_InitializerBuilder.Append(' ', 8);
                        m_InitializerBuilder.Append(ProcessDbNameForInitializer(child));
                        m_InitializerBuilder.Append(" := ");
                        m_InitializerBuilder.Append(value);
                        m_InitializerBuilder.AppendLine(";");
                    }
                }
            }
        }

        /// <summary>
        /// This method is used for getting the value of array type of DB.
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <param name="isComplexType">Indicates if the array type datatype is complex type</param>
        private void MakeValueStringForDBForArray(IMember member, IResourceDocumentContent resourceDocumentContent, bool isComplexType, int indentationLevel)
        {
            // result only gets line breaks and is never returned; the output of this method is
            // what it appends to m_InitializerBuilder.
            StringBuilder result = new StringBuilder();

            if (member.Children != null)
            {
                foreach (IMember child in member.Children)
                {
                    string childValue = string.Empty;
                    // For complex element types the nested members are written first, then the
                    // element itself if it has a display value.
                    if (isComplexType)
                    {
                        MakeValueStringForDBForComplexType(child, resourceDocumentContent, indentationLevel + 1);
                    }
                    if (child.DisplayValue != null)
                    {
                        childValue = m_PropertyHandler.ProcessDefaultValue(child);
                    }

                    var memberComment = child.GetComments(CommentSource.InterfaceMember);

                    result.AppendLine();

                    if (childValue.IsNullOrEmpty())
                    {
                        if (memberComment != null && (!child.IsChangeable(MemberProperty.Value) || (memberComment != null && child.CanHaveValue() && !child.IsChangeable(MemberProperty.RawValue))))
                        {
                            string mlcContent = AddMlcCommentToResourceDocument(child.MemberID.ToString(), memberComment, resourceDocumentContent);
                            if (mlcContent.IsNotNullOrEmpty())
                            {
                                m_InitializerBuilder.Append(' ', 8);
                                m_InitializerBuilder.AppendLine(mlcContent);

                                m_InitializerBuilder.Append(' ', 8);
                                m_InitializerBuilder.Append(ProcessDbNameForInitializer(child));
                                m_InitializerBuilder.Append(" := ");
                                m_InitializerBuilder.Append("()");
                                m_InitializerBuilder.AppendLine(";");
                            }
                        }
                    }
                    else
                    {
                        if (memberComment != null && (!child.IsChangeable(MemberProperty.Value) && !child.IsChangeable(MemberProperty.RawValue)))
                        {
                            string mlcContent = AddMlcCommentToResourceDocument(child.MemberID.ToString(), memberComment, resourceDocumentContent);
                            if (mlcContent.IsNotNullOrEmpty())
                            {
                                m_InitializerBuilder.Append(' ', 8);
                                m_InitializerBuilder.AppendLine(mlcContent);
                            }
                        }

                        m_InitializerBuilder.Append(' ', 8);
                        m_InitializerBuilder.Append(ProcessDbNameForInitializer(child));
                        m_InitializerBuilder.Append(" := ");
                        m_InitializerBuilder.Append(childValue);
                        m_InitializerBuilder.AppendLine(";");
                    }
                }
            }
        }

        /// <summary>
        /// This method is used for processing the member name for DB
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <returns>Processed member name for a given member</returns>
        private string ProcessDbNameForInitializer(IMember member)
        {
            // Builds the left-hand side of an initializer line, quoting each part of the path that
            // would otherwise not parse.
            string memberName = member.Name;
            string fullName = MemberUtilities.GetFullName(member);
            bool isArray = member.MemberID.IsArrayElement;

            // '$' is the escape character in quoted names, so it is doubled first and then '"'
            // becomes $"; swapping the two Replace calls would double the '$' added for quotes.
            if (fullName.Contains('$') || fullName.Contains("\""))
            {
                fullName = fullName.Replace("$", "$$").Replace("\"", "$\"");
            }

            // If the DataBlock Type is Array DB
            if ((m_BusinessLogicObject as IDataBlock).DatablockType.Type == DatablockTypeEnum.Array)
            {
                // Only names starting with "THIS" are rebuilt here; others fall through to
                // CreateQuotedName at the end.
                List<string> membersList = new List<string>();

                // Member should not have THIS in the name as of now. It should be replaced with array index.
                if (fullName.StartsWith("THIS"))
                {
                    // First member
                    membersList.Add(member.AccessPath.AccessParts[0].ToString());
                    for (int i = 1; i < member.AccessPath.AccessParts.Length; i++)
                    {
                        if (member.AccessPath.AccessParts[i].ArrayIndices != null)
                        {
                            // Once any part has array indices, isArray stays true for all later
                            // parts, so each of those also gets its own ArrayIndices appended
                            // (nothing when they are null).
                            isArray = true;
                        }
                        string memberMatch = CreateQuotedNameForAccessPart(member.AccessPath.AccessParts[i], member.AccessPath.AccessParts[i].Name, member, isArray);
                        membersList.Add(memberMatch);
                    }

                    return string.Join(".", membersList);
                }
            }
            else
            {
                // If the member is nested members then create quoted name for each member in the access part
                if (member.AccessPath.AccessParts.Length > 1)
                {
                    List<string> membersList = new List<string>();
                    foreach (AccessPathPart accessPathPart in member.AccessPath.AccessParts)
                    {
                        if (accessPathPart.ArrayIndices != null)
                        {
                            isArray = true;
                        }
                        string memberMatch = CreateQuotedNameForAccessPart(accessPathPart, accessPathPart.Name, member, isArray);
                        membersList.Add(memberMatch);
                    }
                    return string.Join(".", membersList);
                }

                else if (m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(memberName, RestrictedSymbolsGlobalScope.Instance) || HasDataTypeAsName(memberName))
                {
                    return memberName.QuoteBlockName();
                }
            }
            
            return CreateQuotedName(fullName, member);
        }

        /// <summary>
        /// This method is used in creating quoted name
        /// </summary>
        /// <param name="accessPathPart">AccessPathPart instance representing access to interface member</param>
        /// <param name="inputName">Input string to quote</param>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="isArray">Flag to indicate if the member is array</param>
        /// <returns>Quoted name for the given member</returns>
        private string CreateQuotedNameForAccessPart(AccessPathPart accessPathPart, string inputName, IMember member, bool isArray)
        {
            // A null name is passed back unchanged instead of being quoted.
            if (inputName == null)
                return inputName;

            if (inputName.Contains('$') || inputName.Contains("\""))
            {
                inputName = inputName.Replace("$", "$$").Replace("\"", "$\"");
            }

            // Without the parser service, keyword checks cannot be done, so a missing member or
            // service throws.
            IParserUtilities parserUtilities = member != null ? member.MemberView.Block.GetCommonService<IParserUtilities>() : null;

            if (parserUtilities == null)
            {
                throw new Siemens.Welrator.Lang.Toolbox.BusinesslogicException("Failed to retrieve ParserUtilities DLC");
            }

            // Block type abbreviations are quoted whatever their case, for example a member named
            // "db".
            HashSet<String> dataTypeMatch = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "OB", "FB", "FC", "DB" };
            var isRestrictedSymbol = m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(inputName, RestrictedSymbolsGlobalScope.Instance);

            if (((inputName.Contains(' ') || parserUtilities.IsKeywordInInterface(inputName) ||
                  inputName.HasSpecialCharacter() || (dataTypeMatch.Contains(inputName)) || HasDataTypeAsName(inputName))) || isRestrictedSymbol)
            {
                inputName = inputName.QuoteBlockName();
            }
            // Indices come after the closing quote, so a quoted name looks like "my name"[1].
            if (isArray)
            {
                var inputNameBuilder = new StringBuilder(inputName);
                inputNameBuilder.AppendArray(accessPathPart.ArrayIndices);
                inputName = inputNameBuilder.ToString();
            }

            return inputName;
        }

        /// <summary>
        /// This method is used in creating quoted name
        /// </summary>
        /// <param name="inputName">Input string to quote</param>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <returns>Quoted name for the given member</returns>
        private string CreateQuotedName(string inputName, IMember member)
        {
            if (inputName == null)
                return inputName;

            IParserUtilities parserUtilities = member != null ? member.MemberView.Block.GetCommonService<IParserUtilities>() : null;

            if (parserUtilities == null)
            {
                throw new Siemens.Welrator.Lang.Toolbox.BusinesslogicException("Failed to retrieve ParserUtilities DLC");
            }

            HashSet<String> dataTypeMatch = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "OB", "FB", "FC", "DB" };
            // For an array element the parent's name is used, so the element is written as parent
            // name plus index.
            var isArray = member.MemberID.IsArrayElement;

            if(isArray)
            {
                // Need to fetch parent member if it is array
                inputName = member.Parent.Name;
            }

            if (inputName.Contains(' ') || parserUtilities.IsKeywordInInterface(inputName) ||
                  inputName.HasSpecialCharacter() || (dataTypeMatch.Contains(inputName)))
            {
                inputName = inputName.QuoteBlockName();
                // Only the quoted name needs its index added here; an unquoted array element takes
                // its full path from GetFullName.
                if (isArray)
                {
                    var inputNameBuilder = new StringBuilder(inputName);
                    inputNameBuilder.AppendArray(member.MemberID.LastIndexNoClone);
                    inputName = inputNameBuilder.ToString();
                }
            }
            else if (isArray)
            {
                inputName = MemberUtilities.GetFullName(member);
            }

            return inputName;
        }

        /// <summary>
        /// This method is used for struct type datatype. This method uses MakeMemberStringForStructArray. If it's not array type datatype directly calls MakeMemberStringForStructDataType
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <param name="content">Existing SPL string</param>
        /// <param name="isArrayOfStruct">Boolean to indicate if the struct is an array of struct</param>
        /// <param name="isParentMemberArray">Indicates if the parent member is of type array</param>
        private void AppendStructMemberContent(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel, StringBuilder content, bool isArrayOfStruct, bool isParentMemberArray = false)
        {
            // The member list starts on its own line after the type name, and END_STRUCT goes on
            // its own indented line after the members.
            content.AppendLine();
            string memberStructMultiLibrary = isArrayOfStruct ? MakeMemberStringForStructArray(member, resourceDocumentContent, indentationLevel) : MakeMemberStringForStructDataType(member, resourceDocumentContent, indentationLevel, isParentMemberArray);

            if (!string.IsNullOrEmpty(memberStructMultiLibrary))
            {
                content.Append(memberStructMultiLibrary);
            }
            AttributeOrder.Indent(content, indentationLevel);
            content.Append("END_STRUCT");
        }

        /// <summary>
        /// This method is for struct type of datatype and gets the value for the struct. It is a generic method used for processing all the struct types 
        /// (Simple User Defined Type(UDT), UDT, Unspecified DT or multi-library struct type)
        /// </summary>
        /// <param name="structMember">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <param name="isParentMemberArray">Indicates if the parent member is of type array</param>
        /// <returns>Processed SPL code for a given member of struct type</returns>
        private string MakeMemberStringForStructDataType(IMember structMember, IResourceDocumentContent resourceDocumentContent, int indentationLevel, bool isParentMemberArray = false)
        {
            var memberStructMultiLibrary = new StringBuilder();
            if (structMember?.Children != null)
            {
                // DB blocks go through ProcessMemberOfDB so section tracking and the initializer
                // collection stay consistent; other blocks use ProcessMember.
                foreach (IMember childMember in (IEnumerable<IMember>)structMember.Children)
                {
					if (m_BusinessLogicObject.Blocktype == BlockClass.DataBlock)
					{
						memberStructMultiLibrary.Append(ProcessMemberOfDB(childMember, resourceDocumentContent, indentationLevel + 1, isParentMemberArray));
					}
					else
					{
						memberStructMultiLibrary.Append(ProcessMember(childMember, resourceDocumentContent, indentationLevel + 1, isParentMemberArray));
					}
				}
            }

            return memberStructMultiLibrary.Length <= 0 ? string.Empty : memberStructMultiLibrary.ToString();
        }
        
        /// <summary>
        /// This method is used for struct type of array. 
        /// </summary>
        /// <param name="arrMember">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <returns>Processed SPL code for a given member of struct array type</returns>
        private string MakeMemberStringForStructArray(IMember arrMember, IResourceDocumentContent resourceDocumentContent, int indentationLevel)
        {
            // Uses the first element as the layout of all elements; an array without children
            // throws here, and a null member gives an empty member list.
            IMember structMember = (IMember)((IList<IMember>)(arrMember?.Children))?[0];
            // Here isArray is passed to true as a flag to indicate that parent member is Array.
            return MakeMemberStringForStructDataType(structMember, resourceDocumentContent, indentationLevel, true);
        }


        /// <summary>
        /// This method is used for array type datatype and gets the value for the array. 
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <param name="isComplexType">Indicates if the array type datatype is complex type</param>
        /// <returns>Processed SPL code for a given member of array type</returns>
        private string MakeValueStringForArray(IMember member, IResourceDocumentContent resourceDocumentContent, bool isComplexType, int indentationLevel)
        {
            StringBuilder result = new StringBuilder();
            if (member.Children != null)
            {
                IMember previousChild = null;
                string previousChildValue = string.Empty;
                CoreTextAttribute previousChildComment = null;
                int repetitionFactor = 1;
                foreach (IMember child in member.Children)
                {
                    // Missing element values become "()" so runs of default elements can be
                    // compared and counted like any other value.
                    string childValue = isComplexType ? MakeValueStringForComplexType(child, resourceDocumentContent, indentationLevel + 1) : child.DisplayValue;
                    // Comment of the element processed before this one; elements with a comment
                    // are never merged into a repetition.
                    CoreTextAttribute previousChildComment1 = previousChild != null ? previousChild.GetComments(CommentSource.InterfaceMember) : null;
                    previousChildComment = child.GetComments(CommentSource.InterfaceMember);
                    if (string.IsNullOrEmpty(childValue))
                    {
                        childValue = "()";
                    }
                    
                    if (previousChild != null)
                    {
                        // Equal neighbours without comments are counted instead of written, giving
                        // output like 3(0) for three equal zeros.
                        if (string.Compare(previousChildValue, childValue, StringComparison.InvariantCulture) == 0 && previousChildComment1 == null && previousChildComment == null)
                        {
                            repetitionFactor++;
                        }
                        else
                        {
                            // A different value or a comment closes the run of the previous
                            // element; ConstructValueToAppend resets repetitionFactor to 1.
                            var valuePiece = ConstructValueToAppend(previousChildValue, previousChild, ref repetitionFactor, previousChildComment1, resourceDocumentContent, indentationLevel);
                            result.AppendLine();
                            AttributeOrder.Indent(result, indentationLevel);
                            result.Append(valuePiece);
                            result.Append(",");
                        }
                    }

                    previousChild = child;
                    previousChildValue = childValue;
                }
                // The last run is written unless it is uncommented "()"; a trailing run of
                // defaults is left out so the remaining elements keep their defaults.
                // previousChildComment here holds the comment of the last element.
                if (previousChildComment != null || previousChildValue != "()")
                {
                    var valuePiece = ConstructValueToAppend(previousChildValue, previousChild, ref repetitionFactor, previousChildComment, resourceDocumentContent, indentationLevel);
                    result.AppendLine();
                    AttributeOrder.Indent(result, indentationLevel);
                    result.Append(valuePiece);
                }
            }

            if (result.Length != 0)
            {
                var correctTotalValue = new StringBuilder();
                // Trims the trailing comma and space left by the loop, then closes the bracket on
                // its own line one level out.
                correctTotalValue.AppendLine(result.ToString().TrimEnd(new char[] { ',', ' ' }));
                AttributeOrder.Indent(correctTotalValue, indentationLevel - 1);

                return "[" + correctTotalValue + "]";
            }
            return string.Empty;
        }


        /// <summary>
        /// This method is used for array elements. This method calls separate method to create resource document content part and returns the value required.
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <returns>Processed SPL code for the array element. Also, adds MLC comments to resource document part.</returns>
        private string ConstructValueToAppend(string value, IMember child, ref int repetitionFactor, CoreTextAttribute childComment, IResourceDocumentContent resourceDocumentContent, int indentationLevel)
        {
            var valuePiece = value;
            // Formats the element's own display value instead of the raw text; for the repeated
            // case this is the last element of the run, which has the same value.
            if (!string.IsNullOrEmpty(child.DisplayValue))
            {
                valuePiece = m_PropertyHandler.ProcessDefaultValue(child);
            }
            if (repetitionFactor > 1)
            {
                valuePiece = string.Format("{0}({1})", repetitionFactor, valuePiece);
                // Reset through ref so the caller starts a new count of 1 for the next run.
                repetitionFactor = 1;
            }

            if (childComment != null)
            {
                StringBuilder element = new StringBuilder();

                string memberId = child.MemberID.ToString();

                string resourceDocMlc = AddMlcCommentToResourceDocument(memberId, childComment, resourceDocumentContent);

                if (resourceDocMlc.IsNotNullOrEmpty())
                {
                    AttributeOrder.Indent(element, indentationLevel);
                    element.Append(valuePiece);

                    // Puts the S7_MLC attribute on its own line above the indented element value.
                    valuePiece = resourceDocMlc + "\n" + element;
                }
            }
            return valuePiece;
        }

        /// <summary>
        /// This method is used for adding MLC to resource document.
        /// </summary>
        /// <param name="memberId">Unique member ID to identify particular member in AstBuilder. In XML it can be found as AstKey</param>
        /// <param name="memberComment">Comment of the member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <returns>MLC id which is required to create MLC attribute.</returns>
        private string AddMlcCommentToResourceDocument(string memberId, CoreTextAttribute memberComment, IResourceDocumentContent resourceDocumentContent)
        {
            string resourceDocMlc = string.Empty;
            var blockLanguage = m_BusinessLogicObject.CoreObject.GetBlockLanguage();
            // For these languages, MLC comments are only created for functions, module classes and
            // classes; function blocks and data blocks get them only in other languages.
            var cppBlockLanguages = new List<ProgrammingLanguage>
            {
                ProgrammingLanguage.ControlStructuredText,
                ProgrammingLanguage.ControlStructuredTextAwl,
                ProgrammingLanguage.Cpp,
                ProgrammingLanguage.ControlStructuredTextCalm,
                ProgrammingLanguage.TiaControlStructuredText
            };
            var isCppBlockLanguage = cppBlockLanguages.Contains(blockLanguage);
            if (isCppBlockLanguage)
            {
                var typeClass = m_BusinessLogicObject.Blocktype;
                if (typeClass == BlockClass.Function || typeClass == BlockClass.ModuleClass || typeClass == BlockClass.Class)
                {
                    if (memberComment != null)
                        resourceDocMlc = CreateMlc(memberId, memberComment, resourceDocumentContent);
                }
            }
            else if(m_BusinessLogicObject.Blocktype == BlockClass.FunctionBlock )
                {
                if (memberComment != null)
                    {
                    resourceDocMlc = CreateMlc(memberId, memberComment, resourceDocumentContent);
                    }
            }
            else if (m_BusinessLogicObject.Blocktype == BlockClass.DataBlock)
            {
                if (memberComment != null)
                {
                    resourceDocMlc = CreateMlc(memberId, memberComment, resourceDocumentContent);
                }
            }
            return resourceDocMlc;
        }

        /// <summary>
        /// This method check whether MLC needs to be created and then calls separate method to create resource document content part.
        /// </summary>
        /// <param name="memberId">Unique member ID to identify particular member in AstBuilder. In XML it can be found as AstKey</param>
        /// <param name="memberComment">Comment of the member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <returns>MLC attribute, or an empty string if no MLC id exists</returns>
        private string CreateMlc(string memberId,  CoreTextAttribute memberComment, IResourceDocumentContent resourceDocumentContent)
        {
            var resourceDocMlc = string.Empty;
            // No MLC id means nothing is recorded in the resource document and no attribute is
            // written.
            var mlcId = m_BusinessLogicObject.GetWorkingContext().DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(m_BusinessLogicObject.GetWorkingContext(), m_BusinessLogicObject.CoreObject).GetMlcId(memberId, MlcContextType.Internal);
            if (!string.IsNullOrEmpty(mlcId))
            {
                resourceDocMlc = CreateMlcResourceDocumentContentPartForInternalElement(memberComment, resourceDocumentContent, mlcId);
            }
            return resourceDocMlc;
        }


        /// <summary>
        /// This method is used for creating resource document part. Also, this methods returns the MLC attribute which to be added for particular member.
        /// </summary>
        /// <param name="memberComment">Comment of the member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="memberMlcId">MLC id</param>
        /// <returns>MLC attribute</returns>
        private string CreateMlcResourceDocumentContentPartForInternalElement(CoreTextAttribute memberComment, IResourceDocumentContent resourceDocumentContent, string memberMlcId)
        {
            var resourceDocumentContentPart = ResourceDocumentHelper.CreateResourceDocumentContentPart(m_BusinessLogicObject, memberMlcId, memberComment);
            // Adding the text to the resource document here is a side effect; each call adds one
            // more part, even for the same id.
            resourceDocumentContent.AddResourceDocumentPart(resourceDocumentContentPart);
            // Example: mlc id M1 gives { S7_MLC := "M1" }.
            return "{ S7_MLC := \"" + memberMlcId + "\" }";
        }

        /// <summary>
        /// This method is for complex type of datatype and gets the value for the complex type. It is a generic method used for processing all the complex types 
        /// (Simple User Defined Type(UDT), UDT, Unspecified DT or multi-library struct type)
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required Indentation level</param>
        /// <returns>Processed SPL code for a given member of Complex type</returns>
        private string MakeValueStringForComplexType(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel)
        {
            // Multi-instances are handled only when the feature toggle is on; otherwise they are
            // written as ordinary nested structures.
            if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.SplMultiInstanceSupport) && IsMultiInstance(member))
            {
                return MakeValueStringForMultiInstanceDefaultValueType(member, resourceDocumentContent, indentationLevel);
            }

            var result = new StringBuilder();
            if (member.Children != null)
            {
                foreach (IMember child in member.Children)
                {
                    var childComment = child.GetComments(CommentSource.InterfaceMember);
                    var childValue = string.Empty;
                    var typeData = child.TypeData;
                    var memberId = child.MemberID.ToString();

                    if (typeData.IsArray)
                    {
                        bool isComplexType = !TypeDataUtilities.IsElementary(typeData) && typeData.OperandType != TypeClass.String;
                        childValue = MakeValueStringForArray(child, resourceDocumentContent, isComplexType, indentationLevel + 1);
                    }
                    else if (IsComplexType(child))
                    {
                        childValue = MakeValueStringForComplexType(child, resourceDocumentContent, indentationLevel + 1);

                    }
                    else if (!string.IsNullOrEmpty(child.DisplayValue))
                    {
                        childValue = m_PropertyHandler.ProcessDefaultValue(child);
                    }

                    // "()" marks a member without a value; it is written only when the member has
                    // a comment, so the comment has something to attach to.
                    string value = !string.IsNullOrEmpty(childValue) ? childValue : "()";
                    if (childComment != null)
                    {
                        string resourceDocMlc = AddMlcCommentToResourceDocument(memberId, childComment, resourceDocumentContent);
                        if (resourceDocMlc.IsNotNullOrEmpty())
                        {
                            result.AppendLine();
                            AttributeOrder.Indent(result, indentationLevel);
                            result.AppendLine(resourceDocMlc);
                            AttributeOrder.Indent(result, indentationLevel);
                        }
                        // When the MLC id is missing, name and value follow the previous text with
                        // no new line.
                        AddMemberNameAndValue(child, result, value);
                        result.Append(",");
                    }
                    else if (value != "()")
                    {
                        result.AppendLine();
                        AttributeOrder.Indent(result, indentationLevel);
                        AddMemberNameAndValue(child, result, value);
                        result.Append(",");
                    }
                }
            }

            if (result.Length != 0)
            {
                var correctMemberList = new StringBuilder();
                // Example: member values a := 1 and b := 2 become "(\n a := 1,\n b := 2\n)" with
                // the last comma removed.
                correctMemberList.AppendLine(result.ToString().TrimEnd(new char[] { ',', ' ' }));
                AttributeOrder.Indent(correctMemberList, indentationLevel - 1);

                return "(" + correctMemberList + ")";
            }
            return string.Empty;
        }

        /// <summary>
        /// Method to process the member of the interface provided in a multi-instance having parameters of type 
        /// user-defined type and default value, and generate the SPL code for that member.
        /// Array typed members are written with their name and their value in the delimiters for arrays.
        /// For other parameters, call ProcessMember to generate SPL code.
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Indentation level for the member</param>
        /// <returns>Returns generated SPL code for the given member</returns>
        private string MakeValueStringForMultiInstanceDefaultValueType(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel)
        {
            var result = new StringBuilder();
            if (member.Children != null)
            {
                foreach (IMember child in member.Children)
                {
                    var childComment = child.GetComments(CommentSource.InterfaceMember);
                    var childValue = string.Empty;
                    var typeData = child.TypeData;
                    var memberId = child.MemberID.ToString();

                    if (typeData.IsArray)
                    {
                        bool isComplexType = !TypeDataUtilities.IsElementary(typeData) && typeData.OperandType != TypeClass.String;
                        childValue = MakeValueStringForArray(child, resourceDocumentContent, isComplexType, indentationLevel + 1);
                    }
                    else if (IsComplexType(child))
                    {
                        childValue = MakeValueStringForMultiInstanceDefaultValueType(child, resourceDocumentContent, indentationLevel + 1);
                    }
                    else if (!string.IsNullOrEmpty(child.DisplayValue))
                    {
                        childValue = m_PropertyHandler.ProcessDefaultValue(child);
                    }

                    string value = !string.IsNullOrEmpty(childValue) ? childValue : "()";
                    if (childComment != null)
                    {
                        string resourceDocMlc = AddMlcCommentToResourceDocument(memberId, childComment, resourceDocumentContent);
                        if (resourceDocMlc.IsNotNullOrEmpty())
                        {
                            result.AppendLine();
                            AttributeOrder.Indent(result, indentationLevel);
                            result.AppendLine(resourceDocMlc);
                            AttributeOrder.Indent(result, indentationLevel);
                        }
                        AddMemberNameAndValue(child, result, value);
                        result.Append(",");
                    }
                    else if (child.TypeData.Kind == TypeDataKind.Array && value != "()")
                    {
                        // An array member is written as any other: on its own line, with its
                        // member name and its value in square brackets.
                        result.AppendLine();
                        AttributeOrder.Indent(result, indentationLevel);
                        AddMemberNameAndValue(child, result, value);
                        result.Append(",");
                    }
                    else if (value != "()")
                    {
                        result.AppendLine();
                        AttributeOrder.Indent(result, indentationLevel);
                        AddMemberNameAndValue(child, result, value);
                        result.Append(",");
                    }
                }
            }

            if (result.Length != 0)
            {
                var correctMemberList = new StringBuilder();
                // The opening '(' is added here directly, because the first member already starts
                // with a line break.
                correctMemberList.Append('(');
                correctMemberList.Append(result.ToString().TrimEnd(new char[] { ',', ' ' }));
                correctMemberList.AppendLine();
                AttributeOrder.Indent(correctMemberList, indentationLevel - 1);
                correctMemberList.Append(')');
                return correctMemberList.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Check if the member is a multi-instance.
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <returns>True if the member is a multi-instance, otherwise False</returns>
        private bool IsMultiInstance(IMember member)
        {
            // Only blocks and interfaces that have child members count as multi-instances.
            return member.Children != null &&
                (member.TypeData.OperandType == TypeClass.Block || member.TypeData.OperandType == TypeClass.Interface);
        }

        /// <summary>
        /// Method to append the processed SPL code for a member into a StringBuilder.
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <param name="memberBuilder">StringBuilder containing the SPL code for a given member's name and value</param>
        /// <param name="memberValue">SPL code for the value of a given member</param>
        private void AddMemberNameAndValue(IMember member, StringBuilder memberBuilder, string memberValue)
        {
            string childMemberName = m_PropertyHandler.ProcessMemberName(member);
            memberBuilder.Append(childMemberName);
            memberBuilder.Append(" := ");
            memberBuilder.Append(memberValue);
        }

        /// <summary>
        /// This function checks the member type is complex type or not
        /// </summary>
        /// <param name="member">IMember instance representing the interface member</param>
        /// <returns>True if the member has children and is not a string, otherwise False</returns>
        private static bool IsComplexType(IMember member)
        {
            // Any member with children counts as complex, except strings, whose children are
            // characters.
            return member.Children != null && member.TypeData.OperandType != TypeClass.String;
        }

        /// <summary>
        /// Retrieves the member name and desired value form the interface of array datablock
        /// </summary>
        /// <param name="resourceDocumentContent">Provides access to all current mlc resource document string contents</param>
        /// <param name="indentationLevel">Required indentation level</param>
        /// <returns>generated string</returns>
        private string GetHmiAttributesForArrayDB(IResourceDocumentContent resourceDocumentContent, int indentationLevel)
        {
            StringBuilder StringBuilder = new StringBuilder();
            if (m_BusinessLogicObject.CoreObject != null)
            {
                // The array data block keeps its elements under the member named "THIS"; the
                // indexer assumes it exists.
                var member = m_DataView.Children["THIS"];
                var attributesMlc = m_MemberAttributeContentBuilder.PrepareContent(member, resourceDocumentContent, indentationLevel, true).ToString();
                StringBuilder.Append(attributesMlc);

                // The "THIS := ();" line exists only so the attributes have a member to apply to;
                // without attributes it is left out.
                if (attributesMlc.IsNotNullOrEmpty())
                {
                    AttributeOrder.Indent(StringBuilder, indentationLevel);
                    StringBuilder.Append(member.Name);
                    StringBuilder.Append(" := ");
                    StringBuilder.Append("()");
                    StringBuilder.AppendLine(";");
                }
                return StringBuilder.ToString();
            }
            return string.Empty;
        }

        private StringBuilder ArrayDbElementsValue(IResourceDocumentContent resourceDocumentContent, int indentationLevel)
        {
            var result = new StringBuilder();
            // Same walk as ProcessIDbAndSystemDBs, except that for a member with a comment and no
            // value, the "()" line is written only when an MLC id was found.
            foreach (IMember nestedMember in m_DataView.Children["THIS"].RecursiveAll().Where(HasDisplayValueOrComment))
            {
                string value = String.Empty;
                var memberComments = nestedMember.GetComments(CommentSource.InterfaceMember);
                if (nestedMember.DisplayValue != null)
                {
                    value = m_PropertyHandler.ProcessDefaultValue(nestedMember);
                }

                if (value.IsNotNullOrEmpty())
                {
                    if (memberComments != null)
                    {
                        string mlcContent = AddMlcCommentToResourceDocument(nestedMember.MemberID.ToString(), memberComments, resourceDocumentContent);
                        if (mlcContent.IsNotNullOrEmpty())
                        {
                            AttributeOrder.Indent(result, indentationLevel);
                            result.AppendLine(mlcContent);
                        }
                    }


                    AttributeOrder.Indent(result, indentationLevel);
                    result.Append(ProcessDbNameForInitializer(nestedMember));
                    result.Append(" := ");
                    result.Append(value);
                    result.AppendLine(";");
                }
                else if (memberComments != null)
                {
                    string mlcContent = AddMlcCommentToResourceDocument(nestedMember.MemberID.ToString(), memberComments, resourceDocumentContent);
                    if (!string.IsNullOrEmpty(mlcContent))
                    {
                        AttributeOrder.Indent(result, indentationLevel);
                        result.AppendLine(mlcContent);
                        AttributeOrder.Indent(result, indentationLevel);
                        result.Append(ProcessDbNameForInitializer(nestedMember));
                        result.Append(" := ");
                        result.Append("()");
                        result.AppendLine(";");
                    }
                }
            }
            return result;
        }

        private static bool HasDisplayValueOrComment(IMember member)
        {
            // Uses the raw Comment property, while the writers read GetComments; a member can pass
            // this filter and still produce no line.
            return member.DisplayValue != null || member.Comment != null;
        }
    }
}
