/*
 * Builds the attribute block written next to one block interface member. RetrieveItemAttributes
 * fills a single dictionary in a fixed order: HMI visibility and access, then setpoint, then
 * user-defined attributes, then the multilingual comment id. It then hands the dictionary to
 * AttributeOrder, which sorts the keys and renders them in braces. The MLC step also has a side
 * effect: for a member with an operand comment and a resolvable MLC id, it adds a resource part to
 * the passed resource document content. The block interface is fetched once at construction and
 * reused for every member.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
    using Siemens.Welrator.Lang.SharedServices;
    using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;

    internal class MemberAttributeContentBuilder : IMemberAttributeContentBuilder
    {
        private readonly IBLBlockInterfaceInternal m_BlockInterface;
        private readonly IIECPLObject m_BusinessLogicObject;
        /// <summary>
        /// User-defined attribute names, matched without regard to case, that
        /// AddSdaAndUdaAttributes leaves out of the member attributes. The match is made against
        /// the full key before any dot splitting.
        /// </summary>
        private HashSet<string> BlockUdaAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "S7_HiddenAssignment",
            "S7_ShowAssignmentIfParamsNotIdentical",
            "S7_PredefinedAssignment"
        };

        internal MemberAttributeContentBuilder(
            IIECPLObject businessLogicObject)
        {
            m_BusinessLogicObject = businessLogicObject;
            // Looked up once per builder from the block's core object; GetUDAValues on it supplies
            // the user-defined attributes of each member.
            m_BlockInterface = BlockUtil.GetBusinessLogicBlockInterfacePlus(businessLogicObject.CoreObject);
        }

        /// <inheritdoc/>
        public string PrepareContent(
            IMember member,
            IResourceDocumentContent resourceDocumentContent,
            int indentationLevel = 1,
            bool isParentMemberArray = false)
        {
            // The default indentation of one level becomes four spaces before the opening brace in
            // AttributeOrder.
            return RetrieveItemAttributes(member, resourceDocumentContent, indentationLevel, isParentMemberArray);
        }

        /// <summary>
        /// Method for retrieving all the member attributes for the filed passed.
        /// </summary>
        /// <param name="member">Business logic members.</param>
        /// <param name="resourceDocumentContent">Resource document content.</param>
        /// <param name="indentationLevel">Required indentation level.</param>
        /// <param name="isParentMemberArray">Boolean value whether the parent member of the passed member is an array.</param>
        /// <returns>Returns the attributes for the passed member.</returns>
        private string RetrieveItemAttributes(
            IMember member,
            IResourceDocumentContent resourceDocumentContent,
            int indentationLevel,
            bool isParentMemberArray = false)
        {
            PEDictionary<string, string> attributeDictionary = new PEDictionary<string, string>();

            // The HMI step writes with the indexer, while the setpoint, UDA and MLC steps use Add
            // on the same dictionary.
            AddHmiAttributes(member, attributeDictionary);

            AddSetPointAttributes(member, attributeDictionary);

            AddSdaAndUdaAttributes(member, attributeDictionary);

            HandleMlcComments(member, resourceDocumentContent, attributeDictionary, isParentMemberArray);

            // Data blocks go to the data block formatter. In AttributeOrder both formatters
            // produce the same text: an empty string for no attributes, one line for a single
            // attribute, and otherwise one key per line, sorted ascending and separated by
            // semicolons.
            if (m_BusinessLogicObject.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.Db)
            {
                return AttributeOrder.DataBlockPrepareAttributesInAscendingOrder(attributeDictionary, indentationLevel);
            }

            return AttributeOrder.PrepareAttributesInAscendingOrder(attributeDictionary, indentationLevel);
        }

        /// <summary>
        /// Method for handling the HMI specific attributes.
        /// </summary>
        /// <param name="member">Business logic member.</param>
        /// <param name="attributeDictionary">Attribute dictionary.</param>
        private void AddHmiAttributes(IMember member, PEDictionary<string, string> attributeDictionary)
        {
            var hmiAccess = member.IsHmiAccessible;
            var hmiVisibility = member.IsHmiVisible;
            var hmiWriteAccess = !member.IsHmiReadonly;

            // Nothing is written when the member is accessible, visible and writable from HMI.
            if (!hmiAccess || !hmiVisibility || !hmiWriteAccess)
            {
                ParameterAccess parameterAccess = member.ParameterAccess;

                // Only members with Block or InOut parameter access get HMI attributes; other
                // access kinds are skipped even when their HMI flags are restricted.
                if (parameterAccess == ParameterAccess.Block || parameterAccess == ParameterAccess.InOut)
                {
                    // Not being accessible outranks the other flags. Both attributes are written,
                    // so an inaccessible but visible member still gets S7_Visibility Hidden and
                    // S7_Access ReadOnly.
                    if (!hmiAccess)
                    {
                        attributeDictionary["S7_Visibility"] = "Hidden := External";
                        attributeDictionary["S7_Access"] = "ReadOnly := External";
                    }
                    else if (!hmiWriteAccess)
                    {
                        // An accessible but read-only member gets S7_Access, and S7_Visibility
                        // becomes Unlisted only if it is also not visible.
                        attributeDictionary["S7_Access"] = "ReadOnly := External";

                        if (!hmiVisibility)
                        {
                            attributeDictionary["S7_Visibility"] = "Unlisted := External";
                        }
                    }
                    else
                    {
                        // Reached only when the member is accessible and writable, so the
                        // restriction that remains is that it is not visible.
                        attributeDictionary["S7_Visibility"] = "Unlisted := External";
                    }
                }
            }
        }

        /// <summary>
        /// Method for handling the setpoint attributes.
        /// </summary>
        /// <param name="member">Business logic memeber.</param>
        /// <param name="attributeDictionary">Attribute dictionary.</param>
        private void AddSetPointAttributes(IMember member, PEDictionary<string, string> attributeDictionary)
        {
            // Only members whose settable property may be changed get a setpoint attribute.
            if (member.IsChangeable(MemberProperty.IsSettable))
            {
                bool isIEC = TypeDataUtilities.IsExternalTypeExceptOfDtl(member.TypeData);
                var setpoint = member.SetPoint;

                // The attribute is written only when the setpoint flag disagrees with the type
                // group. True is written for a set flag on a type that is not external (DTL counts
                // as not external here), and False for a cleared flag on an external type. The two
                // matching combinations write nothing.
                if (setpoint && !isIEC)
                {
                    attributeDictionary.Add("S7_Setpoint", "True");
                }
                else if (!setpoint && isIEC)
                {
                    attributeDictionary.Add("S7_Setpoint", "False");
                }
            }
        }

        /// <summary>
        /// Method for adding SDA an UDA attribute.
        /// </summary>
        /// <param name="member">Business logic member.</param>
        /// <param name="attributeDictionary">Dictionary to which the SDA and UDA is to be added.</param>
        private void AddSdaAndUdaAttributes(IMember member, PEDictionary<string, string> attributeDictionary)
        {
            PEDictionary<string, string> udaAttributes = m_BlockInterface.GetUDAValues(member);
            // User defined attributes of block interface member.
            if (udaAttributes != null && udaAttributes.Count != 0)
            {
                foreach (KeyValuePair<string, string> keyValuePair in udaAttributes)
                {
                    if (!BlockUdaAttributes.Contains(keyValuePair.Key))
                    {
                        // Only the text after the last dot is kept as the attribute name, e.g.
                        // "A.B.Name" becomes "Name"; a key without a dot is used whole.
                        string[] keyTokens = keyValuePair.Key.Split('.');
                        string attributeKey = keyTokens[keyTokens.Length - 1];
                        string attributeValue = keyValuePair.Value;
                        attributeDictionary.Add(attributeKey, attributeValue);
                    }
                }
            }
        }

        /// <summary>
        /// Method for handling the MLC comments.
        /// </summary>
        /// <param name="member">Business logic member.</param>
        /// <param name="resourceDocumentContent">Resource document content.</param>
        /// <param name="attributeDictionary">Attribute dictionary.</param>
        /// <param name="isParentMemberArray">Boolean value whether the parent member of the passed member is an array.</param>
        private void HandleMlcComments(
            IMember member,
            IResourceDocumentContent resourceDocumentContent,
            PEDictionary<string, string> attributeDictionary,
            bool isParentMemberArray)
        {
            var programmingLanguage = m_BusinessLogicObject.CoreObject.GetBlockLanguage();
            var createMlcVar = false;
            // Decides by block language whether interface members may get MLC ids. Function block,
            // safety global code and BRIVOBEX always qualify. FBD and FBD safety qualify only
            // while the FBD export/import feature toggle is on. Any other language does not
            // qualify.
            switch (programmingLanguage)
            {
                case ProgrammingLanguage.FunctionBlock:
                case ProgrammingLanguage.SafetyGlobalCode:
                    createMlcVar = true;
                    break;
                case ProgrammingLanguage.Fbd:
                    if (FeatureToggles.FeatureFbdExportImport.IsFeatureEnabled())
                    {
                        createMlcVar = true;
                    }
                    break;
                case ProgrammingLanguage.FbdSafety:
                    if (FeatureToggles.FeatureFbdExportImport.IsFeatureEnabled())
                    {
                        createMlcVar = true;
                    }
                    break;
                case ProgrammingLanguage.BRIVOBEX:
                    createMlcVar = true;
                    break;
                default:
                    break;
            }
            // This branch covers members not inside an array in a qualifying language. Within it,
            // only FB, FC and OB blocks create an MLC, and only when the interface is not shown in
            // the textual view.
            if (!isParentMemberArray && createMlcVar)
            {
                // True only when the block supports a textual interface and is currently shown in
                // it.
                var isTextualInterfaceView = Utilities.IsTextualInterfaceSupported(m_BusinessLogicObject) && Utilities.IsTextualView(m_BusinessLogicObject);

                if (m_BusinessLogicObject.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.Fb ||
                    m_BusinessLogicObject.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.Fc
                    || m_BusinessLogicObject.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.Ob)
                {
                    // Only the operand comment is read; a member without one gets no MLC
                    // attribute.
                    var memberComment = member.GetComments(CommentSource.Operand, false);
                    if (memberComment != null && !isTextualInterfaceView)
                    {
                        CreateMlc(member, memberComment, resourceDocumentContent, attributeDictionary);
                    }
                }
            }
            else if (m_BusinessLogicObject.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.Udt && !isParentMemberArray)
            {
                var memberComment = member.GetComments(CommentSource.Operand, false);
                if (memberComment != null)
                {
                    CreateMlc(member, memberComment, resourceDocumentContent, attributeDictionary);
                }
            }
            else if (m_BusinessLogicObject.Blocktype == Types.DOLExternal.TypeSystem.BlockClass.Db)
            {
                var memberComment = member.GetComments(CommentSource.Operand, false);
                if (memberComment != null)
                {
                    CreateMlc(member, memberComment, resourceDocumentContent, attributeDictionary);
                }
            }
        }

        /// <summary>
        /// Method for creating the MLC.
        /// </summary>
        /// <param name="member">Business logic member.</param>
        /// <param name="comment">Comment of the member.</param>
        /// <param name="resourceDocumentContent">Resource document content.</param>
        /// <param name="attributeDictionary">Dictionary.</param>
        private void CreateMlc(
            IMember member,
            CoreTextAttribute comment,
            IResourceDocumentContent resourceDocumentContent,
            PEDictionary<string, string> attributeDictionary)
        {
            // Creating the MLC result.
            string memberMlcId = m_BusinessLogicObject.GetWorkingContext()
                .DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(
                m_BusinessLogicObject.GetWorkingContext(),
                m_BusinessLogicObject.CoreObject).GetMlcId(member.MemberID.ToString(), MlcContextType.Member);

            // The id comes from an MLC mapper for this block, looked up by the member id as text
            // in member context. A null or empty id adds neither a resource part nor an S7_MLC
            // attribute.
            if (!string.IsNullOrEmpty(memberMlcId))
            {
                CreateMlcResourceDocumentContentPart(memberMlcId, comment, resourceDocumentContent, attributeDictionary);
            }
        }

        /// <summary>
        /// Method to create an instance of the resource document content part.
        /// </summary>
        /// <param name="memberMlcId">MLC of the member.</param>
        /// <param name="comment">Comment of the member.</param>
        /// <param name="resourceDocumentContent">Resource document content.</param>
        /// <param name="attributeDictionary">Dictionary.</param>
        private void CreateMlcResourceDocumentContentPart(
            string memberMlcId,
            CoreTextAttribute comment,
            IResourceDocumentContent resourceDocumentContent,
            PEDictionary<string, string> attributeDictionary)
        {
            // The part pairs the member's MLC id with its comment texts.
            ResourceDocumentContentPart resourceDocumentPart = ResourceDocumentHelper.CreateResourceDocumentContentPart(m_BusinessLogicObject, memberMlcId, comment);

            // Adding the part and the S7_MLC entry together means every id written into the member
            // attributes has a matching part in the resource content.
            resourceDocumentContent.AddResourceDocumentPart(resourceDocumentPart);
            attributeDictionary.Add("S7_MLC", memberMlcId);
        }
    }
}
