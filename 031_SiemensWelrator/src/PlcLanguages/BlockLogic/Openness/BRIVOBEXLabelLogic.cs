/*
 * Turns Openness XML for a label into BRIVOBEX source text, and writes labels back out as XML.
 * ImportBRIVOBEX reads the label's attributes and requires a UId, then walks the elements that
 * follow. StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX renders common structured items
 * into a separate buffer, and a BooleanAttribute may set whether the label is quoted. Only after
 * the loop is the label name decorated through ISCLOpennessSupport and appended to the caller's
 * builder, followed by the buffered item text. The instance Import refuses the BRIVOBEX language,
 * and Export hands the node to the generic structured export under the element name "Label".
 */
using System;
using System.Linq;
using System.Xml;
using System.Text;


using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Openness strategy for labels: export writes a generic "Label" element, while BRIVOBEX import goes
    /// through ImportBRIVOBEX rather than Import.
    /// </summary>
    internal class BRIVOBEXLabelLogic : ICalculateInterface
    {
        #region ICalculateInterface Members

        public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // The cast requires a LabelOpns; any other IOpnsClass raises InvalidCastException
            // before anything is written.
            StructuredOpnsClass.Export("Label", null, xmlWriter, flags, (LabelOpns)opns);
        }
        #endregion

        public void Import(IOpnsClass opns,
                            XmlReader xmlReader,
                            ProgrammingLanguage language = ProgrammingLanguage.Undef,
                            string parentUId = "",
                            object extraParams = null
                            )
        {
            if (opns == null) throw new ArgumentNullException("opns");
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");

            // The BRIVOBEX path rejects this entry point, so BRIVOBEX labels must be read with ImportBRIVOBEX;
            // for other languages nothing is read here.
            if (language == ProgrammingLanguage.BRIVOBEX) {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
        }

        /// <summary>
        /// sb only receives the finished result: nothing is appended to it until the whole label
        /// has been read, so a label that throws part way leaves sb unchanged.
        /// </summary>
        internal static void ImportBRIVOBEX(
               StringBuilder sb,                          //out
               XmlReader xmlReader,
               ISCLOpennessSupport BRIVOBEXOpennessSupport,
               OpnsOperandScope scope,
               string parentUId,
               ProgrammingLanguage language = ProgrammingLanguage.Undef)
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");

            LabelAttributesOpns labelAttributesOpns = LabelAttributesOpns.ImportWithInstance(xmlReader, parentUId);
            if (!labelAttributesOpns.IsUIdDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", new MultilingualText[] { "UId", xmlReader.Name, parentUId });
            }
            // From here on parentUId is the label's own UId, so error messages and nested items
            // refer to this label rather than its parent.
            parentUId = labelAttributesOpns.UId.ToString();

            StringBuilder sbLabel = new StringBuilder();
            bool flagQuoted = false;

            bool hasNext = false;
            bool alreadyQuoteAttrExists = false;

            // The BooleanAttribute branch ends with Skip, which already moves the reader to the
            // next node, and a true result from the common handler is treated the same way.
            // hasNext makes the next pass use that node instead of calling Read and stepping over
            // it.
            while (hasNext || xmlReader.Read())
            {
                hasNext = false;
                // End tags, text and whitespace between elements are passed over.
                if (!xmlReader.IsStartElement())
                {
                    continue;
                }
                hasNext = StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX(sbLabel, xmlReader, BRIVOBEXOpennessSupport, parentUId);

                // A BooleanAttribute is only examined when the common handler did not take the
                // element.
                if (!hasNext && xmlReader.Name == "BooleanAttribute")
                {
                    XmlReader subReader1 = xmlReader.ReadSubtree();
                    subReader1.MoveToContent();

                    BooleanAttributeOpns isQuotedOpns = new BooleanAttributeOpns(subReader1, ProgrammingLanguage.BRIVOBEX, parentUId);
                    // A hashed boolean attribute is rejected for labels.
                    if (isQuotedOpns.IsHashed)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] { "Label", parentUId });
                    }
                    if (isQuotedOpns.IsQuoteDefined)
                    {
                        // A second BooleanAttribute that defines the quote flag counts as a
                        // duplicate and is rejected. A BooleanAttribute without a quote flag is
                        // simply skipped.
                        if (alreadyQuoteAttrExists)
                        {
                            throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] { "Label", parentUId });
                        }
                        flagQuoted = isQuotedOpns.IsQuoted;
                        alreadyQuoteAttrExists = true;
                    }
                    hasNext = true;
                    xmlReader.Skip();
                }
                // Any element that neither handler consumed is reported as unsupported in a label.
                if (!hasNext)
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] { "Label", parentUId });
                }
            }
            // Decoration runs after the loop so that a quote attribute found anywhere among the
            // children applies. With no quote attribute, flagQuoted stays false.
            labelAttributesOpns.Name = BRIVOBEXOpennessSupport.DecorateLabel(labelAttributesOpns.Name, flagQuoted);

            // The decorated name comes first, then whatever text the common item handler gathered
            // in sbLabel.
            sb.Append(labelAttributesOpns.Name);
            sb.Append(sbLabel);
        }

    }

}
