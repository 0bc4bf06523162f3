/*
 * Turns one CallInfo XML element into BRIVOBEX source text, and resets a CallInfoOpns to defaults.
 * The string overload only wraps the StringBuilder overload. That overload reads the call's own
 * attributes first, rejects every block type except OB and FB calls, then walks the child elements
 * in document order. Instance, Parameter and NamelessParameter subtrees go to their own importers,
 * which all append to the same builder. Integer and date attributes are validated but write
 * nothing, and any other element goes to the shared structured-item importer. An element that no
 * handler accepts raises a user-facing feedback error.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;

    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;

    /// <summary>
    /// Call info used in BRIVOBEX.
    /// </summary>
    public partial class CallInfoOpns
    {
        /// <summary>
        /// Imports BRIVOBEX code from XML.
        /// </summary>
        /// <param name="xmlReader">Xml stream reader.</param>
        /// <param name="BRIVOBEXOpennessSupport">BRIVOBEX object model for Openness.</param>
        /// <param name="scope">Operand scope.</param>
        /// <param name="parentUId">UID of parent.</param>
        /// <returns>BRIVOBEX code.</returns>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, OpnsOperandScope scope, string parentUId)
        {
            // The builder starts empty, so the result holds only what the child importers append;
            // a CallInfo whose children produce no text yields an empty string.
            StringBuilder sb = new StringBuilder();
            ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, parentUId);
            return sb.ToString();
        }

        /// <summary>
        /// Imports BRIVOBEX code from XML.
        /// </summary>
        /// <param name="sb">String builder where the BRIVOBEX code is accumulated.</param>
        /// <param name="xmlReader">Xml stream reader.</param>
        /// <param name="brivobexSupport">BRIVOBEX object model for Openness.</param>
        /// <param name="scope">Operand scope.</param>
        /// <param name="parentUId">UID of parent.</param>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport brivobexSupport, OpnsOperandScope scope, string parentUId)
        {
            // The attributes must be parsed before the children, because the UId, block type and
            // name they yield are used by every branch of the loop below.
            CallInfoAttributesOpns attr = new CallInfoAttributesOpns();
            attr.Import(xmlReader, parentUId);
            if (!attr.IsUIdDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", "UId", xmlReader.Name, parentUId);
            }

            // From here on the call's own UId replaces the caller's, so errors raised by the child
            // importers point at this CallInfo rather than at its parent.
            parentUId = attr.UId.ToString();
            // Only OB and FB calls are accepted in BRIVOBEX; other block types are reported to the
            // user.
            if (attr.BlockType != BlockClass.OB_CALL && attr.BlockType != BlockClass.FB_CALL)
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_InvalidBlockType", attr.BlockType.ToString(), "CallInfo", parentUId);
            }

            // instanceFound doubles as an "already advanced" flag: Skip leaves the reader on the
            // next sibling, so when it is true the loop must not call Read again or that sibling
            // would be passed over unread.
            bool instanceFound = false;
            while (instanceFound || xmlReader.Read())
            {
                instanceFound = false;

                // Only start elements are dispatched; end tags, whitespace and text nodes are
                // consumed by Read and have no effect.
                if (xmlReader.IsStartElement())
                {
                    XmlReader tempXmlReader;
                    switch (xmlReader.Name)
                    {
                        case "IntegerAttribute":
                            // Each branch hands its handler a subtree reader so the handler cannot
                            // read past this child; the outer reader is then moved past the
                            // element by Skip, however far the handler got.
                            tempXmlReader = xmlReader.ReadSubtree();
                            tempXmlReader.MoveToContent();

                            // Informative block number and date attributes are checked and then
                            // dropped; they do not produce BRIVOBEX text.
                            AttributeTagHandlerOpns<InterfaceFlags> blockNumberAsIntAttr = AttributeTagHandlerOpns<InterfaceFlags>.Import(tempXmlReader, parentUId);
                            if (blockNumberAsIntAttr != null && blockNumberAsIntAttr.Attributes != null && blockNumberAsIntAttr.Attributes.IsInformative == false)
                            {
                                // BlockNumber attribute as Integer is only accepted when informative.
                                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
                            }

                            instanceFound = true;
                            xmlReader.Skip();
                            break;

                        case "DateAttribute":
                            tempXmlReader = xmlReader.ReadSubtree();
                            tempXmlReader.MoveToContent();

                            AttributeTagHandlerOpns<InterfaceFlags> parametersModifiedTS = AttributeTagHandlerOpns<InterfaceFlags>.Import(tempXmlReader, parentUId);
                            if (parametersModifiedTS != null && parametersModifiedTS.Attributes != null && parametersModifiedTS.Attributes.IsInformative == false)
                            {
                                // Date attribute for ParametersModifiedTS is only accepted when informative.
                                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
                            }

                            instanceFound = true;
                            xmlReader.Skip();
                            break;

                        // The Instance element is the only child whose handler receives the
                        // operand scope passed in by the caller.
                        case "Instance":
                            tempXmlReader = xmlReader.ReadSubtree();
                            tempXmlReader.MoveToContent();

                            // The instance writes its BRIVOBEX text differently depending on whether
                            // the call has a name.
                            InstanceOpns.ImportBrivobex(sb, tempXmlReader, brivobexSupport, scope, attr.IsNameDefined, parentUId);

                            instanceFound = true;
                            xmlReader.Skip();
                            break;

                        case "Parameter":
                            tempXmlReader = xmlReader.ReadSubtree();
                            tempXmlReader.MoveToContent();

                            ParameterOpns.ImportBRIVOBEXParameter(sb, tempXmlReader, brivobexSupport, parentUId);

                            instanceFound = true;
                            xmlReader.Skip();
                            break;

                        case "NamelessParameter":
                            tempXmlReader = xmlReader.ReadSubtree();
                            tempXmlReader.MoveToContent();

                            NamelessParameterOpns.ImportBRIVOBEX(sb, tempXmlReader, brivobexSupport, parentUId);

                            instanceFound = true;
                            xmlReader.Skip();
                            break;

                        default:
                            tempXmlReader = xmlReader.ReadSubtree();
                            tempXmlReader.MoveToContent();

                            // The shared importer reports through its return value whether it
                            // recognised the element, and false falls through to the error below.
                            instanceFound = StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX(sb, tempXmlReader, brivobexSupport, parentUId);

                            xmlReader.Skip();

                            break;
                    }

                    if (!instanceFound)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", xmlReader.Name, parentUId);
                    }
                }
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            // Every Is...Defined flag is cleared and each content object is replaced by a fresh
            // default, and the new Instance is marked as an instance symbol right away. The
            // comment lists and BlockNumberIntegerAttribute are not assigned here, and code that
            // reads them checks the matching flag first.
            this.Attributes = new CallInfoAttributesOpns();
            this.Instance = new InstanceOpns();
            this.Instance.SymbolTInstanceT.IsInstance = true;
            this.IsBlockNumberIntegerAttributeDefined = false;
            this.IsCommentListAfterTokenDefined = false;
            this.IsCommentListBeforeTokenDefined = false;
            this.IsInstanceDefined = false;
            this.IsParameterListDefined = false;
            this.IsParameterModifiedTSDateAttributeDefined = false;
            this.IsTokenDefined = false;
            this.Language = ProgrammingLanguage.ANY;
            this.ParameterList = new List<ParameterOpns>();
            this.ParameterModifiedTSDateAttribute = new AttributeTagHandlerOpns<DateTime>();
            this.StructuredItems = new List<IOpnsClass>();
            this.Token = new TokenOpns();
        }
    }
}
