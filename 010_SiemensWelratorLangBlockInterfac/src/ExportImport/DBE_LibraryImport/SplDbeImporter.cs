using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport;
using Siemens.Welrator.Lang.BlockInterface.Properties;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.BlockInterface.Services.SplDbe;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Model.Base.Catalog;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.DBE_LibraryImport
{
    internal class SplDbeImporter : DbeImporterBase, ISplDbeImporter
    {
        private Queue<string> initValues;

        private IMlcMapper m_MlcMapper;

        private IIECPLObject m_BusinessLogicObject;
        /// <summary>
        /// Import to a block from Dbe Import data if there are no errors
        /// </summary>
        /// <param name="block">block to import to. Cannot be <c>null</c>.</param>
        /// <param name="blockInformation">block information to import from. Cannot be <c>null</c>.</param>
        /// <param name="errors">any errors from import process</param>
        /// <param name="messageCollector">message collector. Can be <c>null</c>.</param>
        /// <returns> <c>true</c> if the import was successful and no errors occurred, otherwise <c>false</c>.</returns>
        public bool ImportBlock(
            IIECPLObject block,
            IBlockInformation blockInformation,
            out ICompileMessageCollection errors,
            IDocumentMessageCollector messageCollector)
        {
            if (block == null)
            {
                throw new System.ArgumentNullException("block");
            }

            if (blockInformation == null)
            {
                throw new System.ArgumentNullException("blockInformation");
            }

            m_BusinessLogicObject = block;
            IDeclaration declaration = (IDeclaration)block.BlockInterface;

            // All additions run inside one interface transaction. The mapper is resolved inside it
            // because the member IDs it maps only exist there.
            using (declaration.Transaction())
            {
                IMlcEnvironmentFactory mlcEnviromentFactory = block.CoreObject.GetWorkingContext().DlcResolver.Get<IMlcEnvironmentFactory>();
                this.m_MlcMapper = mlcEnviromentFactory.GetMlcMapper(block.CoreObject.GetWorkingContext(), block.CoreObject);

                this.Import(declaration, blockInformation, messageCollector);
            }

            // Only errors on changeable properties decide success, and they are collected after
            // the transaction is closed.
            errors = declaration.ErrorStore.GetErrors(MemberProperty.Changeable);
            return errors.Count == 0;
        }

        /// <summary>
        /// Import a single variable using the information.
        /// </summary>
        /// <param name="parent">The parent member to place the new member under.</param>
        /// <param name="variableInformation">The information about what to import.</param>
        protected override void ImportMember(IMemberContainer parent, IVariableInformation variableInformation)
        {
            // Adding children requires the parent to accept new members. Otherwise the whole
            // import aborts with an exception.
            if (!parent.IsChangeable(MemberProperty.IsMember))
            {
                throw new ExportImportException("Children must be changeable!! " + parent.Name);
            }

            // Information that is not SPL-specific is skipped without creating a member.
            var splVariableInformation = variableInformation as ISplVariableInformation;
            if (splVariableInformation == null)
            {
                return;
            }

            // if necessary change versions of library elements
            SelectLibraryElementVersion(parent, splVariableInformation);

            // Imported members are always user-deletable. The other flags come from the file.
            var parameters = new CreationParameters(splVariableInformation.Name, splVariableInformation.Type)
                                 {
                                     Remanence = splVariableInformation.ParameterArea,
                                     IsUserVisible = splVariableInformation.IsUserVisible,
                                     IsUserDeletable = true,
                                     IsHMIReadOnly = splVariableInformation.IsHmiReadOnly,
                                     IsHMIRelevant = splVariableInformation.IsHmiAccessible,
                                     IsHMIVisible = splVariableInformation.IsHmiVisible,
                                     Comment = splVariableInformation.CommentInfo.Comment
                                 };

            IMember member = parent.AddChild(parameters);
            bool setpointResult;
            // The setpoint is applied only when the member allows it and the text parses with
            // bool.TryParse ("true" or "false", case-insensitive). Any other text leaves the
            // default silently rather than raising an error.
            if (member.IsChangeable(MemberProperty.SetPoint) && !string.IsNullOrEmpty(splVariableInformation.SetPoint) && bool.TryParse(splVariableInformation.SetPoint, out setpointResult))
            {
                member.SetPoint = setpointResult;
            }

            IList<ISplVariableInformation> structureElements = splVariableInformation.StructureElements;
            ICommentInfo memberCommentInfo = splVariableInformation.CommentInfo;

            // Validate the user entered name.
            this.VerifyMemberName(parameters, member);

            ProcessUDAs(splVariableInformation, member);

            if (structureElements != null && structureElements.Count > 0)
            {
                foreach (IVariableInformation child in structureElements)
                {
                    // Import stops at the first child added under an erroneous member, so later
                    // siblings are never created on a broken parent.
                    if (member.HasErrors)
                    {
                        // The error names the member and its location so the caller can report
                        // where the import failed.
                        throw new RecoverableOpennessXmlException("MsgOpennessImportFailed", new MultilingualText[] { XmlExportImport.CreateExceptionLocation(member), (MultilingualText)OfficialImportUtil.GetOpennessString("MsgMemberHasErrors", member.Name) });
                    }

                    this.ImportMember(member, child);
                }
            }

            // Trigger blocks skip init values and comments. For them, the MLC id is mapped to an
            // index-qualified member ID instead of the plain MemberID.
            if (m_BusinessLogicObject.Blocktype != BlockClass.Trigger)
            {
                if (!String.IsNullOrWhiteSpace(memberCommentInfo.MlcId))
                {
                    // update mapping id with value of MlcId
                    m_MlcMapper?.Update(member.MemberID.ToString(), memberCommentInfo.MlcId, MlcContextType.None);
                }

                this.ProcessMemberData(member, splVariableInformation.InitValue, memberCommentInfo);
            }

            // in trigger blocks, store MLC id along with Index
            if (m_BusinessLogicObject.Blocktype == BlockClass.Trigger && !string.IsNullOrWhiteSpace(memberCommentInfo.MlcId))
            {
                // getFirstMember is true, and the index path always points at index 0 of every
                // array ancestor. A null result is still passed on to the mapper.
                string memberId = GetMemberIdWithIndex(member, true);
                m_MlcMapper?.Update(memberId, memberCommentInfo.MlcId, MlcContextType.None);
            }

            // Read-only status is set after all values and comments are written. Setting it
            // earlier could block those writes.
            member.IsUserReadOnly = splVariableInformation.IsCodeReadOnly;

            IMemberLibraryAdapter memberLibraryAdapter = member.GetService<IMemberLibraryAdapter>();

            if (splVariableInformation.IsCodeReadOnly)
            {
                // This marks the children read-only for the library through a payload flag.
                memberLibraryAdapter.SetPayload("S7_ReadOnlyChildren", "true");
            }

            // This runs last, so the import's own edits do not count as user modifications of the
            // library element.
            memberLibraryAdapter.ResetModificationVersion();
        }

        protected override void ImportReturnSection(IMemberContainer retSection, IInterfaceSectionInformation sectionInfo)
        {
            // This assumes exactly one return variable and one existing return member. Only the
            // type is taken over.
            IVariableInformation splVar = sectionInfo.Variables[0];
            IMember ret = retSection.Children[0];
            ret.TypeName = splVar.Type;
        }

        /// <summary>
        /// Processing Spl User Defined Attribute field from the DBE File  
        /// </summary>
        /// <param name="splVariableInformation">Spl based members.</param>
        /// <param name="member"> Plc based member; used to get a PLC UserAttribute service.</param>
        private static void ProcessUDAs(ISplVariableInformation splVariableInformation, IMember member)
        {
            // Only the exact text "false" disables attribute import. Null or any other value
            // proceeds.
            if (splVariableInformation.IsUDAsAvailable == "false")
            {
                return;
            }

            var plcMemberUda = (IUserAttributeService)((IServiceProvider)member).GetService(typeof(IUserAttributeService));

            // Only attributes the member supports are considered. An empty value in the file keeps
            // the member's current value.
            foreach (UDA uda in plcMemberUda.SupportedAttributes)
            {
                switch (uda.Name)
                {
                    case "CFC_Visible":
                        if (string.IsNullOrEmpty(splVariableInformation.CFC_Visible))
                        {
                            break;
                        }

                        plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_Visible);
                        break;
                    case "CFC_Configurable":
                        if (string.IsNullOrEmpty(splVariableInformation.CFC_Configurable))
                        {
                            break;
                        }

                        plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_Configurable);
                        break;
                    case "CFC_EnableTagReadback":
                        if (string.IsNullOrEmpty(splVariableInformation.CFC_EnableTagReadback))
                        {
                            break;
                        }

                        plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_EnableTagReadback);
                        break;
                    case "CFC_EnumerationTexts":
                        if (string.IsNullOrEmpty(splVariableInformation.CFC_EnumerationTexts))
                        {
                            break;
                        }

                        plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_EnumerationTexts);
                        break;
                    case "CFC_ForTest":
                        if (string.IsNullOrEmpty(splVariableInformation.CFC_ForTest))
                        {
                            break;
                        }

                        plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_ForTest);
                        break;
                    case "CFC_Interconnectable":
                        if (string.IsNullOrEmpty(splVariableInformation.CFC_Interconnectable))
                        {
                            break;
                        }

                        plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_Interconnectable);
                        break;
                    case "CFC_EngineeringUnit":
                        if (string.IsNullOrEmpty(splVariableInformation.CFC_EngineeringUnit))
                        {
                            break;
                        }

                        plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_EngineeringUnit);
                        break;
                    case "CFC_HighLimit":
                        if (string.IsNullOrEmpty(splVariableInformation.CFC_HighLimit))
                        {
                            break;
                        }

                        plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_HighLimit);
                        break;
                    case "CFC_LowLimit":
                        if (!string.IsNullOrEmpty(splVariableInformation.CFC_LowLimit))
                        {
                            plcMemberUda.SetAttributeValue(uda.Name, splVariableInformation.CFC_LowLimit);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Process the member's data accordingly.  Comments or the initial setpoint values.
        /// </summary>
        /// <param name="member">The member to retrieve the initial values on.</param>
        /// <param name="initValue">The value to seed the member with.</param>
        /// <param name="commentInfo">The comment to display at the member interface.</param>
        private void ProcessMemberData(IMember member, string initValue, ICommentInfo commentInfo)
        {
            // An empty init value also skips comment processing, since ProcessMemberComment is
            // called only after this check.
            if (initValue.IsEmpty())
            {
                return;
            }

            List<string> initValuesAsList = initValue.Split(',').ToList();
            // find the list of all the members and nested members using a recursive function
            List<string> listOfChildMembers = GetDescendants(member).Where(x => x.Name != null && x.Name != null).Select(x => x.Name).ToList();
            // The field holds the original, uncleaned pieces.
            initValues = new Queue<string>(initValuesAsList);

            // Each comma piece is cleaned of its "{ S7_MLC := ...}" blocks and checked as a
            // name/value pair. The do-while repeats on the same piece until no marker is left,
            // because one piece can carry several MLC blocks.
            for (int count = 0; count < initValuesAsList.Count; count++)
            {
                // check whether the given value contains S7_MLC until it is not found
                do
                {
                    // This takes the text between the first "{" and the first "}" of the piece.
                    // The Replace below then removes exactly that "{...}" block, so each pass
                    // strips one block.
                    string mlcId = ExtractMlcId(initValuesAsList[count]);
                    if (!string.IsNullOrEmpty(mlcId))
                    {
                        initValuesAsList[count] = initValuesAsList[count].Replace("{" + mlcId + "}", string.Empty);
                        // initValue is rebuilt from the cleaned pieces so that the parser calls
                        // below never see the MLC blocks.
                        initValue = string.Join(",", initValuesAsList);
                    }

                    // The name check runs only when the member has descendants. Plain members have
                    // no child names to compare against, so it would reject every "name := value"
                    // piece.
                    if (!string.IsNullOrEmpty(initValuesAsList[count]) && listOfChildMembers.Count > 0)
                    {
                        // check whether all the initial values are in format of name and value pair
                        CheckIfAttributeIsValid(initValuesAsList[count], listOfChildMembers, member);
                    }
                }
                while (initValuesAsList[count].Contains("{ S7_MLC := "));
            }

            // Comments are applied before values. The comment queues are consumed here and are not
            // used again.
            this.ProcessMemberComment(member, commentInfo);

            IParserUtilities yourService = member.MemberView.BlockBL.PLC.Services.Get<IParserUtilities>();
            IInitInfo initInfo;
            // The first attempt parses the full cleaned text for the member's operand type and, if
            // it succeeds, sets all nested values at once.
            if (yourService.InitValue(initValue, member.TypeData.OperandType, out initInfo))
            {
                member.SetValue(initInfo, true);
                return;
            }

            // we should remove the string names, if exists 
            string removeName = Regex.Replace(initValue, @"""[^""]+""\s*:=", "");

            IInitInfo info;
            if (yourService.InitValue(removeName, member.TypeData.OperandType, out info))
            {
                member.SetValue(info, true);
                return;
            }

            // Both parse attempts failed. Arrays get a per-element attempt and everything else
            // stores the raw text.
            if (member.TypeData.IsArray)
            {
                ProcessArrayData(member, initValue);
            }
            else
            {
                member.SetValue(initValue, true);
            }
        }

        private static void CheckIfAttributeIsValid(string value, List<string> listOfChildMembers, IMember member)
        {
            if (string.IsNullOrEmpty(value) || !value.Contains(":="))
            {
                return;
            }

            string[] name = value.Split(new[] { ":=" }, StringSplitOptions.None);
            // exclude all sort of special empty characters from key
            string key = Regex.Replace(name[0], @"[\t\r\n(){}\[\]#"" ]", "");

            // skip keys that are empty or contain digits
            if (string.IsNullOrEmpty(key) || key.Any(char.IsDigit))
            {
                return;
            }

            string[] splitValue = value.Split(new[] { ":=" }, StringSplitOptions.None);

            // This throws when the key is neither S7_MLC nor the name of any descendant, or when
            // nothing follows ":=". For example, "x := 1" under a struct without member x fails,
            // and "a :=" fails even when a exists.
            bool result = (!key.Equals("S7_MLC", StringComparison.OrdinalIgnoreCase) && !listOfChildMembers.Contains(key))
                          || splitValue.Length == 1
                          || string.IsNullOrEmpty(splitValue[1]);
            if (result)
            {
                throw new RecoverableOpennessXmlException("MsgOpennessImportFailed",
                   new MultilingualText[]
                   {
                       XmlExportImport.CreateExceptionLocation(member),
                       (MultilingualText)OfficialImportUtil.GetOpennessString("MsgInvalidAttribute", key)
                   });
            }
        }

        /// <summary>
        /// Returns all direct and indirect child members.
        /// </summary>
        /// <param name="member">member under test</param>
        /// <returns>Descendants IEnumerable{IMember}</returns>
        private static IEnumerable<IMember> GetDescendants(IMember member)
        {
            // Returns the descendants depth-first, each child before its own children. Null
            // children are skipped.
            return member?.Children == null
                       ? Enumerable.Empty<IMember>()
                       : member.Children
                               .Where(child => child != null)
                               .SelectMany(child => new[] { child }.Concat(GetDescendants(child)));
        }

        /// <summary>
        /// Process the member, if it is an array by assigning each member of the array with the correct setpoint.
        /// 
        /// Normal  representation
        ///   StaticArray : ARRAY [0 .. 2] OF BOOL := [1, TRUE, 0];
        /// 
        /// Short-form perfomance
        ///  StaticArray : ARRAY [0 .. 2] OF BOOL := [0 (*comment*), 2(1), 1];
        /// 
        /// Assigning one value to all entries
        ///   StaticArray : ARRAY [0 .. 2] OF BOOL := [3(TRUE)];
        ///   
        /// Explicit entry initialization
        ///   StaticArray : ARRAY [0 .. 2] OF BOOL := [2: TRUE];
        /// </summary>
        /// <param name="member">The member.</param>
        /// <param name="initValue">The initial value.</param>
        private void ProcessArrayData(IMember member, string initValue)
        {
            // The element IDs and the data view come from the same member, so Find resolves each
            // element ID.
            var arrayIterator = new ArrayElementEnumeratorID(member);
            IList<MemberID> arrayElementsIDs = arrayIterator.AllMemberIDs().ToList();
            IMemberDataView data = member.MemberView.CreateDataView(ViewElements.All);

            List<string> valueAsList = initValue.Split(',').ToList();
            IParserUtilities parserUtilities = member.MemberView.BlockBL.PLC.Services.Get<IParserUtilities>();

            // if size of elements and size of arrays are same
            if (valueAsList.Count == arrayElementsIDs.Count)
            {
                for (int count = 0; count < arrayElementsIDs.Count; count++)
                {
                    IMember foundArray = data.Find(arrayElementsIDs[count]);

                    IInitInfo initInfo;
                    // Each element value is parsed with the element's own operand type. If parsing
                    // fails, the raw text is stored.
                    if (parserUtilities.InitValue(valueAsList[count], foundArray.TypeData.OperandType, out initInfo))
                    {
                        foundArray.SetValue(initInfo, true);
                    }
                    else
                    {
                        foundArray.SetValue(valueAsList[count], true);
                    }
                }
            }
            else
            {
                member.SetValue(initValue, true);
            }
        }

        /// <summary>
        /// Process comments based on the member data type.  This includes basic members, arrays, and structures.
        /// </summary>
        /// <param name="member">The member to set the comment on.</param>
        /// <param name="commentInfo">The comment to set on the member.</param>
        private void ProcessMemberComment(IMember member, ICommentInfo commentInfo)
        {
            // Arrays are checked first, so an array of structs is commented element by element.
            // Plain members get no comment here.
            if (member.TypeData.IsArray)
            {
                this.ProcessArrayComments(member, commentInfo);
            }
            else if (this.IsStructType(member))
            {
                this.ProcessStructComments(member, commentInfo);
            }
            else if (this.IsMultiFbType(member))
            {
                this.ProcessMultiFbComments(member, commentInfo);
            }
        }

        /// <summary>
        /// Process Structure comments such as structure and arrays.  Only set the comments of a particular field if they exist.
        /// Ignore all others.
        /// </summary>
        /// <param name="member">The member for which the comment to be set</param>
        /// <param name="memberCommentInfo">The comment of the member</param>
        private void ProcessArrayComments(IMember member, ICommentInfo memberCommentInfo)
        {
            var arrayIterator = new ArrayElementEnumeratorID(member);
            IList<MemberID> arrayElementsIDs = arrayIterator.AllMemberIDs().ToList();
            IMemberDataView data = member.MemberView.CreateDataView(ViewElements.All);

            for (int count = 0; count < arrayElementsIDs.Count; count++)
            {
                // The loop stops once the comment queue is empty, so surplus elements keep their
                // existing comments.
                if (memberCommentInfo.Children.Count == 0)
                {
                    break;
                }

                IMember foundMember = data.Find(arrayElementsIDs[count]);
                // In arrays, one comment is consumed per element in element order, with no name
                // check. Comments beyond the element count stay queued for the caller.
                ICommentInfo newCommentInfo = memberCommentInfo.Children.Dequeue();
                this.SetComment(foundMember, newCommentInfo);

                // Process comments that are part of a struct.
                if (this.IsStructType(foundMember))
                {
                    this.ProcessStructComments(foundMember, newCommentInfo);
                }
            }
        }

        /// <summary>
        /// Process Struct comments.  Set the comments of the member, and process subchildren.
        /// Ignores comments that don't have a struct member name.
        /// Assumes struct members are in order.
        /// Assumes we are not trying to set comments withs sizes we haven't parsed yet.
        /// </summary>
        /// <param name="member">The member for which the comment to be set</param>
        /// <param name="memberCommentInfo">The comment of the member</param>
        private void ProcessStructComments(IMember member, ICommentInfo memberCommentInfo)
        {
            if (member.Children != null)
            {
                for (int count = 0; count < member.ChildrenCount; count++)
                {
                    // An empty queue ends matching early. The remaining children keep their
                    // comments.
                    if (memberCommentInfo.Children.Count == 0)
                    {
                        break;
                    }

                    IMember child = member.Children[count];
                    // Peek, not Dequeue, is used here. A comment is consumed only when its struct
                    // member name matches the child. Children with no comment are skipped, and the
                    // queue must follow child order, or every later comment is left unassigned.
                    ICommentInfo newCommentInfo = memberCommentInfo.Children.Peek();

                    if (child.Name == newCommentInfo.StructMemberName.RemoveDoubleQuotes())
                    {
                        newCommentInfo = memberCommentInfo.Children.Dequeue();
                        this.SetComment(child, newCommentInfo);

                        // Process comments that are part of a struct.
                        if (this.IsStructType(child))
                        {
                            // Nested struct comments come from the matched child's own queue, not
                            // the parent's.
                            this.ProcessStructComments(child, newCommentInfo);
                        }

                        // Process comments of multidimensional array of structure elements.
                        if (child.TypeData.IsArray)
                        {
                            // Array children of a struct are passed on with their own comment to
                            // handle multidimensional arrays of structs.
                            this.ProcessNestedArrayElementComment(child, newCommentInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Process comments of nested array elements.
        /// </summary>
        /// <param name="member">Current member is not part of struct type.</param>
        /// <param name="memberCommentInfo">Comment of secondary array structures.</param>
        private void ProcessNestedArrayElementComment(IMember member, ICommentInfo memberCommentInfo)
        {
            // Only members whose ID carries indices, meaning elements inside an array, have their
            // children commented directly. An array declaration itself goes through
            // ProcessArrayComments.
            if (member.Children != null && member.MemberID.HasIndices)
            {
                for (int count = 0; count < member.ChildrenCount; count++)
                {
                    if (memberCommentInfo.Children.Count == 0)
                    {
                        return;
                    }

                    IMember child = member.Children[count];
                    ICommentInfo newCommentInfo = memberCommentInfo.Children.Dequeue();
                    this.SetComment(child, newCommentInfo);

                    // Process comments that are part of a struct.
                    if (this.IsStructType(child))
                    {
                        this.ProcessStructComments(child, newCommentInfo);
                    }
                }
            }
            else
            {
                // whether the member is of type array or single array
                this.ProcessArrayComments(member, memberCommentInfo);
            }
        }

        /// <summary>
        /// Process comments that are part of a Multi FB block, process subchildren.
        /// Ignores comments that don't have a member name.
        /// This method processes MultiFB Blocks and is different from struct blocks.
        /// </summary>
        /// <param name="member">The member for which the comment to be set</param>
        /// <param name="memberCommentInfo">The MultiFB comment of the member</param>
        private void ProcessMultiFbComments(IMember member, ICommentInfo memberCommentInfo)
        {
            // skipping the root node check
            if (member.Children != null)
            {
                for (int count = 0; count < member.ChildrenCount; count++)
                {
                    // break the recursion when there are no more comments
                    if (memberCommentInfo.Children.Count == 0)
                    {
                        break;
                    }

                    // Grandchildren are matched against this member's own comment queue. The
                    // comments of a multi-instance are laid out flat below it, not grouped per
                    // child.
                    ProcessChildElementsInMultiFbType(member.Children[count], memberCommentInfo);
                }
            }
        }

        private void ProcessChildElementsInMultiFbType(IMember member, ICommentInfo memberCommentInfo)
        {
            if (member.Children != null)
            {
                for (int count = 0; count < member.ChildrenCount; count++)
                {
                    if (memberCommentInfo.Children.Count == 0)
                    {
                        break;
                    }

                    IMember currentMember = member.Children[count];
                    ICommentInfo newCommentInfo = memberCommentInfo.Children.Peek();

                    if (currentMember.Name == newCommentInfo.StructMemberName.RemoveDoubleQuotes())
                    {
                        newCommentInfo = memberCommentInfo.Children.Dequeue();
                        this.SetComment(currentMember, newCommentInfo);

                        // A multi-instance is checked before array and struct, so its members are
                        // handled by the multi-instance rules.
                        if (this.IsMultiFbType(currentMember))
                        {
                            this.ProcessMultiFbComments(currentMember, newCommentInfo);
                        }
                        else if (currentMember.TypeData.IsArray)
                        {
                            this.ProcessNestedArrayElementComment(currentMember, newCommentInfo);
                        }
                        else if (this.IsStructType(currentMember))
                        {
                            this.ProcessStructComments(currentMember, newCommentInfo);
                        }
                    }
                }
            }
        }

        private bool IsStructType(IMember member)
        {
            // Both derived structs and organization types are treated as structs for comment
            // matching.
            if (member.TypeData.Kind == TypeDataKind.DerivedStruct || member.TypeData.Kind == TypeDataKind.Organization)
            {
                return true;
            }

            return false;
        }

        private bool IsMultiFbType(IMember member)
        {
            if (member == null)
            {
                return false;
            }

            return member.TypeData.Kind == TypeDataKind.MultiFBStructure;
        }

        private void SetComment(IMember member, ICommentInfo memberCommentInfo)
        {
            // Read-only comments and entries without a comment are skipped. In that case the MLC
            // id is not mapped either.
            if (member.IsChangeable(MemberProperty.Comment) && memberCommentInfo.Comment != null)
            {
                member.SetComment(memberCommentInfo.Comment);
                this.SetMlcId(member.MemberID.ToString(), memberCommentInfo);
            }
        }

        private void SetMlcId(String memberID, ICommentInfo memberCommentInfo)
        {
            // Entries without an MLC id leave the mapper unchanged.
            if (!string.IsNullOrEmpty(memberCommentInfo.MlcId))
            {
                // if memberCommentID exist then update the MlcID 
                this.m_MlcMapper?.Update(memberID.ToString(), memberCommentInfo.MlcId, MlcContextType.None);
            }
        }

        private string ExtractMlcId(string value)
        {
            string extractedString = null;
            // The extraction only applies when the piece contains the MLC marker. Otherwise the
            // result is null, so the caller skips the Replace.
            if (value.Contains("{ S7_MLC := "))
            {
                int beginIndex = value.IndexOf("{") + 1;
                int endIndex = value.IndexOf("}");
                extractedString = value.Substring(beginIndex, endIndex - beginIndex);
            }

            return extractedString;
        }

        /// <summary>
        /// GetMemberIdWithIndex based on the UAL format.
        /// </summary>
        /// <param name="member">UDT member of the structure for which MemberId is required.</param>
        /// <param name="getFirstMember">If this is the extraction of member ID not to edit methode.</param>
        /// <returns>MemberID of structure with index.</returns>
        private string GetMemberIdWithIndex(IMember member, bool getFirstMember)
        {
            var arrayIndexCreationHelperDbeImport = new ArrayIndexCreationHelperDbeImport();
            // The ID is built from the member outward to the first section. For example, LastId 5,
            // with parent Id 3 inside an array parent Id 2 whose first indices are 0,0, gives
            // "2[0,0]:3:5".
            var builder = new StringBuilder(member.MemberID.LastId.ToString(CultureInfo.InvariantCulture));
            IMember parentMember = (IMember)member.Parent;
            while (parentMember != null && !parentMember.IsSection)
            {
                if (parentMember.TypeData.IsArray)
                {
                    int arrayIndex = 0;
                    // A null index means no valid position for the array, so no ID is produced at
                    // all.
                    int[] indices = arrayIndexCreationHelperDbeImport.ConstructIndex(arrayIndex, parentMember);
                    if (indices == null)
                    {
                        return null;
                    }

                    string arrayIndices = string.Join(",", indices);
                    builder.Insert(0, FormattableString.Invariant($"{parentMember.Id}[{arrayIndices}]:"));
                }
                else
                {
                    builder.Insert(0, FormattableString.Invariant($"{parentMember.Id}:"));
                }

                // iteratve towards root
                parentMember = parentMember.Parent as IMember;
            }

            return builder.ToString();
        }
    }
}
