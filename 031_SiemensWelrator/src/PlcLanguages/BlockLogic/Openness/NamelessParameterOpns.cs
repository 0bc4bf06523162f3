/*
 * Converts an unnamed call parameter of structured text between the language support's node tree
 * and its XML feedback form. Fill copies a parameter node's call data and quote flag into
 * attributes, then turns its direct children into structured items in child order. Export writes
 * the result as a NamelessParameter element. ImportBRIVOBEX reads such an element back as source
 * text: it first requires a UId, then passes each child element to the shared structured-item
 * reader or the StringAttribute check. The generic Import, and the constructor that calls it,
 * throw for every language.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Opns.XMLUtil;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Feedback tree element for an unnamed call parameter in structured text; it is only built
    /// through Fill and read through ImportBRIVOBEX, and the generic Import always throws.
    /// </summary>
    public class NamelessParameterOpns : StructuredOpnsClass
    {
        #region Import methods

        #region BRIVOBEX Language

        /// <summary>
        /// Convenience overload that collects the BRIVOBEX text of one parameter into a fresh buffer and
        /// returns it.
        /// </summary>
        internal static string ImportBRIVOBEX(XmlReader xmlReader,
          ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
        {
            // The buffer belongs to this call alone, so the returned text holds only this
            // parameter's children.
            StringBuilder sb = new StringBuilder();

            ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, parentUId);

            return sb.ToString();
        }

        /// <summary>
        /// Appends the BRIVOBEX text of the parameter's children to sb; any child element that is
        /// neither a common structured item nor an informative StringAttribute is rejected.
        /// </summary>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader,
            ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
        {

            NamelessParameterAttributesOpns namelessParameterAttributes = new NamelessParameterAttributesOpns();
            // This runs before the loop below moves the reader, while the reader is still on the
            // parameter element that carries the attributes.
            namelessParameterAttributes.Import(xmlReader, parentUId);

            // Without a UId the parameter cannot be named in errors raised for its children, so
            // the import stops here. The error names the element and the outer parent's UId.
            if (!namelessParameterAttributes.IsUIdDefined)
            {
                throw new UserException(
                  "FeedbackOpenness",
                  "Openness_FeedBack_MissingAttribute",
                  new MultilingualText("UId"), new MultilingualText(xmlReader.Name), new MultilingualText(parentUId));
            }

            // From here on, parentUId names this parameter, so errors raised for its children
            // point at it rather than at its parent.
            parentUId = namelessParameterAttributes.UId.ToString();

            // Set when a handler has already left the reader on the next node. The loop then
            // examines that node without calling Read, which would step over it.
            bool doNotRead = false;

            // Read to the next tag. Note: After xmlReader is created, it is at start of the element "OpenesssAttributesOpns".
            while (doNotRead || xmlReader.Read())
            {
                // The flag only applies to the one node that follows, so it is cleared before that
                // node is examined.
                doNotRead = false;
                // Read only start nodes
                if (xmlReader.IsStartElement())
                {
                    // A true result means the shared reader accepted the element. The next pass
                    // then examines the current node without a further Read.
                    doNotRead = ImportCommonStructuredItemsBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, parentUId);

                    if (!doNotRead)
                    {
                        if (xmlReader.Name == "StringAttribute")
                        {
                            var xmlSubTree = xmlReader.ReadSubtree();

                            // Read to content to be located in the element content
                            xmlSubTree.MoveToContent();

                            AttributeTagHandlerOpns<InterfaceFlags> stringAttr = AttributeTagHandlerOpns<InterfaceFlags>.Import(xmlReader, parentUId);
                            // Informative StringAttributes are tolerated and contribute no text;
                            // any other one is rejected. A null result, or null Attributes, passes
                            // and is skipped like an informative one.
                            if (stringAttr != null && stringAttr.Attributes != null && !stringAttr.Attributes.IsInformative)
                            {
                                throw new UserException(
                                    "FeedbackOpenness",
                                    "Opns_Fbk_NotSupportedTagOrAttr",
                                    new MultilingualText(xmlReader.Name), new MultilingualText(parentUId));
                            }
                            // Skip moves past the whole StringAttribute element to its next
                            // sibling. Setting the flag stops the loop from reading past that
                            // sibling.
                            doNotRead = true;
                            xmlReader.Skip();
                        }
                    }

                    // A start element that neither the shared reader nor the StringAttribute
                    // branch accepted ends the import, with an error that names this parameter's
                    // UId.
                    if (!doNotRead)
                    {
                        throw new UserException(
                            "FeedbackOpenness",
                            "Opns_Fbk_NotSupportedTagOrAttr",
                            new MultilingualText(xmlReader.Name), new MultilingualText(parentUId));
                    }
                }
            }   
        }
             
        #endregion

        #endregion

        #region Fill methods
        /// <summary>
        /// Copies one BRIVOBEX parameter node and its direct children into parameter and returns the
        /// same instance.
        /// </summary>
        internal static NamelessParameterOpns Fill(ISCLOpennessNode oNode, UIdProvider uidprovider, NamelessParameterOpns parameter)
        {

            // Only a parameter node supplies call data and a quote flag; for any other node, only
            // its children are copied.
            if (oNode is ISCLOpennessParameter)
            {
                // If it is Nameless -> Create boolean Attribute                
                if (((ISCLOpennessParameter)oNode).CallParameterData != null)
                {
                    // The flags are stored as the text of their value. When CallParameterData is
                    // null, no InterfaceFlags attribute is written.
                    parameter.StructuredItems.Add(new AttributeTagHandlerOpns<string>(
                  "InterfaceFlags",
                   ((ISCLOpennessParameter)oNode).CallParameterData.InterfaceFlags.ToString(),
                   true,
                    AttributeTypeOpns.String));
                }
                // The quote flag is filled for every parameter node, whether or not it has call
                // data.
                BooleanAttributeOpns.FillQuote(
                      parameter, ((ISCLOpennessParameter)oNode).HasQuotes, uidprovider);
            }

            // Only direct children are walked, through NextSib; their own children are not visited
            // by this loop.
            ISCLOpennessNode node = oNode.FirstChild;
            if (node != null)
            {
                oNode = oNode.LastChild;
            }

            while (node != null)
            {
                switch (node.NodeType)
                {
                    // Plain and inserted line comments both become the same line-comment item.
                    case BRIVOBEXOpennessNodeType.LineComment:
                    case BRIVOBEXOpennessNodeType.LineCommentInserted:
                        LineCommentOpns lineComments = new LineCommentOpns(node, uidprovider, ProgrammingLanguage.BRIVOBEX, new BRIVOBEXLineCommentLogicV16());
                        parameter.StructuredItems.Add(lineComments);
                        break;
                    case BRIVOBEXOpennessNodeType.CommentInserted:
                        CommentOpns comment = new CommentOpns(new CommentTOpns(node, uidprovider),
                          ProgrammingLanguage.BRIVOBEX, new BRIVOBEXCommentLogicV16());
                        parameter.StructuredItems.Add(comment);
                        break;
                    case BRIVOBEXOpennessNodeType.NewLine:
                        // NewLine and Blank items each take a UId from the provider, so UIds are
                        // handed out in child order and reordering the cases' input changes which
                        // item gets which UId.
                        NewLineOpns newLineOpns = new NewLineOpns(new NewLineAttributesOpns(uidprovider.GetUId(), node.NumLines));
                        parameter.StructuredItems.Add(newLineOpns);
                        break;
                    case BRIVOBEXOpennessNodeType.Blank:
                        BlankOpns blankOpns = new BlankOpns(new BlankAttributesOpns(uidprovider.GetUId(), node.NumBlanks));
                        parameter.StructuredItems.Add(blankOpns);

                        break;
                    case BRIVOBEXOpennessNodeType.Constant:
                    case BRIVOBEXOpennessNodeType.LocalVariable:
                    case BRIVOBEXOpennessNodeType.GlobalVariable:
                    case BRIVOBEXOpennessNodeType.PredefinedVariable:
                    case BRIVOBEXOpennessNodeType.NamedValueConstant:
                    case BRIVOBEXOpennessNodeType.CallInfo:
                    case BRIVOBEXOpennessNodeType.Instruction:

                        // t is null for node types that are not operands; the null-conditional
                        // then yields null and the node is judged only by its type.
                        ISCLOpennessOperand t = node as ISCLOpennessOperand;
                        // An operand without OperandData is dropped silently, except that
                        // Instruction and PredefinedVariable nodes are always filled. For example,
                        // a Constant node whose OperandData is null adds nothing.
                        if (t?.OperandData != null || node.NodeType == BRIVOBEXOpennessNodeType.Instruction || node
                          .NodeType == BRIVOBEXOpennessNodeType.PredefinedVariable)
                        {
                            AccessOpns accessOpns = AccessOpns.Fill(node, uidprovider);
                            parameter.StructuredItems.Add(accessOpns);
                        }
                        break;
                    case BRIVOBEXOpennessNodeType.Token:
                    case BRIVOBEXOpennessNodeType.Operator:
                    case BRIVOBEXOpennessNodeType.Keyword:
                    case BRIVOBEXOpennessNodeType.Delimiter:
                        // Tokens, operators, keywords and delimiters keep only their text and a
                        // new UId.
                        parameter.StructuredItems.Add(TokenOpns.Fill(node.Text, uidprovider.GetUId()));
                        break;
                    // Node types not listed above add no item.
                    default:
                        break;
                }
                node = node.NextSib;
            }

            return parameter;
        }
        #endregion
        
        #region Method Overridden from base
        /// <summary>
        /// StructuredItems are left as they are; only the attributes and language are reset.
        /// </summary>
        public override void Clear()
        {
            Attributes = null;
            Language = ProgrammingLanguage.NONE;
        }
        public override object Clone()
        {
            return new NamelessParameterOpns(this);
        }

        /// <summary>
        /// An object of another type, or null, is not equal; a null Attributes on this side is
        /// compared through the other object's Equals.
        /// </summary>
        public override bool Equals(object obj, bool isImport)
        {
            NamelessParameterOpns namelessParameterOpns = obj as NamelessParameterOpns;

            // Attributes and language are checked first, so objects that differ there return false
            // before the item lists are compared.
            if (namelessParameterOpns == null || !namelessParameterOpns.Attributes.Equals(Attributes) ||
               namelessParameterOpns.Language != Language)
            {
                return false;
            }

            if (!OpnsStaticHelper2.AreObjectsEquals(namelessParameterOpns.StructuredItems, StructuredItems))
            {
                return false;
            }

            // The base comparison runs last, only after both sides agree on attributes, language
            // and items.
            if (!base.Equals(namelessParameterOpns, isImport))
            {
                return false;
            }

            return true;
        }

        public override void Export(XmlWriter xmlWriter, BlockLogic.CompileUnitExportFlags flags)
        {
            Export("NamelessParameter",null, xmlWriter, flags, this);
        }

        /// <summary>
        /// Generic import is never supported: BRIVOBEX must go through ImportBRIVOBEX, and every other
        /// language gets a user error.
        /// </summary>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.NONE, string parentUId = "", object extraParams = null)
        {
            // The check comes first because both error paths below read xmlReader.Name.
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException(nameof(xmlReader));
            }

            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                // BRIVOBEX reaching this path is an internal misuse, hence the internal exception
                // rather than user feedback.
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
            // Every language other than BRIVOBEX ends here, including the default NONE.
            throw new UserException(
                    "FeedbackOpenness",
                    "Opns_Fbk_NotSupportedNode",
                    new MultilingualText(xmlReader.Name), new MultilingualText("CallInfo"), new MultilingualText(language.ToString()), new MultilingualText(parentUId));        
        }
        #endregion

        #region Constructors Overloads

        /// <summary>
        /// Fill starts from an instance built here and adds attributes and items to it.
        /// </summary>
        public NamelessParameterOpns() { }

        public NamelessParameterOpns(NamelessParameterAttributesOpns attribute,
           List<IOpnsClass> structuredItems, ProgrammingLanguage language)
        {
            Attributes = attribute;
            StructuredItems = structuredItems;
            Language = language;            
        }

        /// <summary>
        /// Import throws for every input, so this constructor never returns an instance.
        /// </summary>
        public NamelessParameterOpns(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            Import(xmlReader, language, parentUId, extraParams);
        }

        // Clone constructor
        protected NamelessParameterOpns(NamelessParameterOpns namelessParameterOpns)
          : base(namelessParameterOpns)
        {
        }


        #endregion

    }
}
