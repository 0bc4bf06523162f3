/*
 * Reads a Component element from XML and appends its text form to a StringBuilder, and tells
 * whether an exported component node carries an array index. ImportBRIVOBEX first reads the
 * component's attributes through ComponentAttributesOpns.Import and rejects unsupported access
 * modifiers. It then walks the child elements: shared items go to
 * StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX in a temporary buffer, and
 * BooleanAttribute children set the hash and quote flags. After the loop, Validate checks the
 * collected flags, DecorateName adjusts the name by the component's position and the operand
 * scope, and the name is written ahead of the buffered child text.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    internal class BRIVOBEXComponentLogic : ICalculateInterface
    {
        /// <summary>
        /// Export method for BRIVOBEX language.
        /// </summary>
        /// <param name="opns">IOpnsClass.</param>
        /// <param name="xmlWriter">XmlWriter.</param>
        /// <param name="flags">Export flags.</param>
        public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // The cast requires a ComponentOpns; any other IOpnsClass passed here makes the cast
            // throw InvalidCastException.
            StructuredOpnsClass.Export("Component", null, xmlWriter, flags, (ComponentOpns)opns);
        }

        /// <summary>
        /// Import method for all Language except BRIVOBEX.
        /// </summary>
        /// <param name="opns">IOpnsClass.</param>
        /// <param name="xmlReader">xmlReader.</param>
        /// <param name="language">language type.</param>
        /// <param name="parentUId">parentUId.</param>
        /// <param name="extraParams">extraParams.</param>
        public void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams = null)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // For BRIVOBEX this entry point throws, and the static ImportBRIVOBEX below handles
            // that language; for other languages the method returns after the argument checks
            // without reading the XML.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
        }

        /// <summary>
        /// Import BRIVOBEX feature for Component opns.
        /// </summary>
        /// <param name="sb">BRIVOBEX stringBuilder.</param>
        /// <param name="xmlReader">xmlReader.</param>
        /// <param name="BRIVOBEXOpennessSupport">BRIVOBEXOpennessSupport.</param>
        /// <param name="scope">opns operand scope.</param>
        /// <param name="compCount">temporary component count.</param>
        /// <param name="parentUId">parentUId.</param>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, ref int compCount, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // These locals are passed by ref to ComponentAttributesOpns.Import, and the
            // is...Defined flags record which attributes it reported as present.
            string name = string.Empty;
            bool isAccessModifierDefined = false;
            DereferenceKindOPNS accessModifier = DereferenceKindOPNS.None;
            bool isSliceAccessModifierDefined = false;
            Ident.AccessModifier symbolicAccessModifier = Ident.AccessModifier.Symbolic;
            bool isSimpleAccessModifierDefined = false;
            Ident.SimpleAccessModifier simpleAccessModifier = default(Ident.SimpleAccessModifier);
            bool isUidFound = false;
            int iUId = 0;
            ComponentAttributesOpns.Import(xmlReader, parentUId, ref isUidFound, ref iUId, ref name, ref isAccessModifierDefined, ref accessModifier, ref isSliceAccessModifierDefined, ref symbolicAccessModifier, ref isSimpleAccessModifierDefined, ref simpleAccessModifier);

            // UId is mandatory, and the error names the current element and the parent's UId,
            // since the component's own UId is unknown.
            if (!isUidFound)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Openness_FeedBack_MissingAttribute,
                       "UId",
                       xmlReader.Name,
                       parentUId);
            }

            // From here on parentUId holds the component's own UId, so later errors and child
            // imports refer to this component.
            parentUId = iUId.ToString();

            // Any AccessModifier attribute is rejected here, whatever its value.
            if (isAccessModifierDefined)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                       "AccessModifier",
                       parentUId);
            }

            // A SliceAccessModifier with a non-default value is rejected at once; one with the
            // default value passes this check but is still rejected by Validate after the children
            // are read.
            if (isSliceAccessModifierDefined && symbolicAccessModifier != default(Ident.AccessModifier))
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                       "SliceAccessModifier",
                       parentUId);
            }

            // Children are written into sbTemp, not sb, so that the decorated name can be appended
            // first, because the decoration depends on flags that are found only in the children.
            StringBuilder sbTemp = new StringBuilder();
            bool isHashed = false;
            bool isHashDefined = false;
            bool hasAccess = false;
            bool processed = false;
            int tokenCount = 0;
            bool isQuoted = false;
            bool isQuoteDefined = false;

            // After an element was handled in the last pass, Read is not called again; in the
            // BooleanAttribute case Skip has already moved the reader to the next node, which a
            // second Read would pass over.
            while (processed || xmlReader.Read())
            {
                processed = false;
                if (xmlReader.IsStartElement())
                {
                    // Access and Token are only noted here and are still handed to the common
                    // importer below; hasAccess and tokenCount feed Validate.
                    if (xmlReader.Name == "Access" && !hasAccess)
                    {
                        hasAccess = true;
                    }

                    // The int.MaxValue guard keeps the counter from overflowing, and Validate only
                    // needs to know whether at least two tokens occurred.
                    if (xmlReader.Name == "Token" && tokenCount < int.MaxValue)
                    {
                        ++tokenCount;
                    }

                    processed = StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX(sbTemp, xmlReader, BRIVOBEXOpennessSupport, parentUId);
                    if (!processed)
                    {
                        switch (xmlReader.Name)
                        {
                            case "BooleanAttribute":
                                // The subtree reader confines BooleanAttributeOpns to this one
                                // element, and MoveToContent positions it on the BooleanAttribute
                                // start tag.
                                XmlReader xmlReaderSubTree = xmlReader.ReadSubtree();
                                xmlReaderSubTree.MoveToContent();
                                BooleanAttributeOpns booleanAttributeOpns = new BooleanAttributeOpns(xmlReaderSubTree, ProgrammingLanguage.BRIVOBEX, parentUId);

                                // A second BooleanAttribute that again defines the hash flag is a
                                // duplicate and throws, and the quote flag below follows the same
                                // rule. For example, Hash then Quote is accepted, while Hash then
                                // Hash throws.
                                if (booleanAttributeOpns.IsHashDefined)
                                {
                                    if (isHashDefined)
                                    {
                                        throw new UserException(
                                                FeedBackOpenness.LocalizationContext,
                                                FeedBackOpenness.Opns_Fbk_DuplicatedNode,
                                                "Component",
                                                parentUId);
                                    }

                                    isHashed = booleanAttributeOpns.IsHashed;
                                    isHashDefined = booleanAttributeOpns.IsHashDefined;
                                }

                                if (booleanAttributeOpns.IsQuoteDefined)
                                {
                                    if (isQuoteDefined)
                                    {
                                        throw new UserException(
                                                FeedBackOpenness.LocalizationContext,
                                                FeedBackOpenness.Opns_Fbk_DuplicatedNode,
                                                "Component",
                                                parentUId);
                                    }

                                    isQuoted = booleanAttributeOpns.IsQuoted;
                                    isQuoteDefined = booleanAttributeOpns.IsQuoteDefined;
                                }

                                // A BooleanAttribute that defines neither hash nor quote is
                                // unsupported; when it has its own UId, that UId replaces
                                // parentUId so the error points at the attribute.
                                if (booleanAttributeOpns != null && !booleanAttributeOpns.IsQuoteDefined && !booleanAttributeOpns.IsHashDefined)
                                {
                                    if (booleanAttributeOpns.Attributes != null && booleanAttributeOpns.Attributes.IsUIdDefined)
                                    {
                                        parentUId = booleanAttributeOpns.Attributes.UId.ToString();
                                    }

                                    throw new UserException(
                                         FeedBackOpenness.LocalizationContext,
                                         FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                                         "BooleanAttribute",
                                         parentUId);
                                }

                                processed = true;
                                // Skip moves the outer reader past the whole BooleanAttribute
                                // element, and processed = true stops the loop from reading again.
                                xmlReader.Skip();
                                break;
                        }
                    }

                    // Any start element that neither the common importer nor the switch accepted
                    // ends the import with an error naming that element.
                    if (!processed)
                    {
                        throw new UserException(
                                FeedBackOpenness.LocalizationContext,
                                FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                                xmlReader.Name,
                                parentUId);
                    }
                }
            }

            // Validation runs only after the loop because hasAccess, tokenCount, isHashed and
            // isQuoted are all gathered from the children.
            Validate(isAccessModifierDefined, accessModifier, hasAccess, tokenCount, isSliceAccessModifierDefined, compCount, scope, isHashed, isQuoted, parentUId);
            name = DecorateName(name, BRIVOBEXOpennessSupport, compCount, scope, isHashed, isQuoted);

            sb.Append(name);
            sb.Append(sbTemp);
        }

        /// <summary>
        /// compCount is the component's position in the symbol path. The first component (1) is
        /// decorated by scope: LocalVariable through DecorateLocalName with the quote flag,
        /// GlobalVariable and Address both through DecorateGlobalName, and any other scope as a
        /// label. Every later component is a member decorated with both flags. For example,
        /// compCount 2 with isHashed true calls DecorateMember(name, true, isQuoted).
        /// </summary>
        private static string DecorateName(string name, ISCLOpennessSupport BRIVOBEXOpennessSupport, int compCount, OpnsOperandScope scope, bool isHashed, bool isQuoted)
        {
            // May need to decorate the first component
            if (compCount == 1)
            {
                if (scope == OpnsOperandScope.LocalVariable)
                {
                    name = BRIVOBEXOpennessSupport.DecorateLocalName(name, isQuoted);
                }
                else if (scope == OpnsOperandScope.GlobalVariable)
                {
                    name = BRIVOBEXOpennessSupport.DecorateGlobalName(name);
                }
                else if (scope == OpnsOperandScope.Address)
                {
                    name = BRIVOBEXOpennessSupport.DecorateGlobalName(name);
                }
                else
                {
                    name = BRIVOBEXOpennessSupport.DecorateLabel(name, isQuoted);
                }
            }
            else
            {
                name = BRIVOBEXOpennessSupport.DecorateMember(name, isHashed, isQuoted);
            }

            return name;
        }

        /// <summary>
        /// Throws on the first rule broken: an Array access modifier needs an Access child, an
        /// Access child needs at least two Token children, any SliceAccessModifier is refused, and
        /// the first component may not be hashed.
        /// </summary>
        private static void Validate(bool isAccessModifierDefined, DereferenceKindOPNS accessModifier, bool hasAccess, int tokenCount, bool isSliceAccessModifierDefined, int compCount, OpnsOperandScope scope, bool isHashed, bool isQuoted, string uId)
        {
            if (isAccessModifierDefined && accessModifier == DereferenceKindOPNS.Array && !hasAccess)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Openness_FeedBack_MissingNode,
                       "Access",
                       uId);
            }

            // For example, an Access with a single Token (tokenCount 1) is the short form and is
            // refused, while two Tokens pass.
            if (hasAccess && tokenCount < 2)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Opns_Fbk_ShortFormDoesNotSupported,
                       "Component",
                       uId);
            }

            if (isSliceAccessModifierDefined)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Openness_Feedback_AttributeNotSupported,
                       "SliceAccessModifier",
                       uId);
            }

            // Hashing is allowed only on later components, which matches DecorateName passing
            // isHashed only to DecorateMember.
            if (compCount == 1)
            {
                if (isHashed)
                {
                    throw new UserException(
                           FeedBackOpenness.LocalizationContext,
                           FeedBackOpenness.Opns_Fbk_NotSupportedTagOrAttr,
                           "Component",
                           uId);
                }
            }
        }

        /// <summary>
        /// Is Array Component. Will be used for exporting array component.
        /// </summary>
        /// <param name="oNode">BRIVOBEX Openness Node.</param>
        /// <returns>Returns true/false.</returns>
        internal static bool IsArrayComponent(ISCLOpennessNode oNode)
        {
            // Returns true when the node is a component whose first index entry has an expression
            // with a constant value or a UID. A null anywhere in the chain, including a node that
            // is not a component, makes both comparisons false.
            ISCLOpennessComponent BRIVOBEXOpennessComponent = oNode as ISCLOpennessComponent;
            return BRIVOBEXOpennessComponent?.SymbolPathData?.IndexData?.FirstOrDefault()?.Expression?.ConstantValue != null
                || BRIVOBEXOpennessComponent?.SymbolPathData?.IndexData?.FirstOrDefault()?.Expression?.BRIVOBEX_UID != null;
        }
    }
}
