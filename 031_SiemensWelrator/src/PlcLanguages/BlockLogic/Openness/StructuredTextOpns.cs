/*
 * Moves the structured-text part of a code block between XML, an in-memory list of items and plain
 * text. Import reads the StructuredText element's attributes, then passes each child start element
 * to ImportCommonStructuredItems, which appends to StructuredItems. Export writes a StructuredText
 * element holding the UId and each item's own export. Fill builds items from a chain of openness
 * nodes linked through NextSib and draws a fresh UId for each new object. ImportBRIVOBEX renders
 * the same XML into a text buffer instead, rejects unsupported children and oversized text, and
 * keeps a static UId-check flag switched on while it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Block.Basic.Comment.PLCodeBlockIntegratedComments;

using PLIDesignType = Siemens.Welrator.PlcLanguages.PLI.DataTypes.PLIDesignType;
using PLIIECType = Siemens.Welrator.PlcLanguages.PLI.DataTypes.PLIIECType;
using PLIPathType = Siemens.Welrator.PlcLanguages.PLI.DataTypes.PLIPathType;
using PLIDebugState = Siemens.Welrator.PlcLanguages.PLI.DataTypes.PLIDebugState;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    #region Document Index U

    public class StructuredTextOpns : StructuredOpnsClass
    {
        #region constructors + destructors

        public StructuredTextOpns()
        {
            // Clear runs first, so Attributes, StructuredItems and Language are set before any
            // other constructor that chains through this() assigns its own values.
            this.Clear();
        }

        public StructuredTextOpns(StructuredTextAttributesOpns attributes, List<IOpnsClass> structuredItems)
            : this()
        {
            // Because this() has already run Clear, these assignments replace the defaults it set.
            this.Attributes = attributes;
            this.StructuredItems = structuredItems;
        }

        protected StructuredTextOpns(StructuredTextOpns opns)
            : base(opns)
        {
            if (opns == null) throw new ArgumentNullException("opns");
        }

        public StructuredTextOpns(XmlReader xmlReader, string parentUId, ProgrammingLanguage language)
        {
            this.Import(xmlReader, language, parentUId);
        }
        #endregion


        #region public methods
        public override void Clear()
        {
            this.Attributes = new StructuredTextAttributesOpns();
            this.StructuredItems = new List<IOpnsClass>();
            this.Language = ProgrammingLanguage.EMPTY_BRIVOBEX; // valid Language is e.g. BRIVOBEX or SRC1 or BTEXT, but not Language.Any
        }

        /// <summary>
        /// Imports the structured text elements.
        /// </summary>
        /// <param name="xmlReader">the xml reader object.</param>
        /// <exception cref="ArgumentNullException"/>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.Any, string parentUId = "", object extraParams = null)
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");

            this.Attributes = new StructuredTextAttributesOpns(xmlReader, parentUId);
            this.Language = language;
            // When the element carries its own UId, that UId, not the caller's, becomes the parent
            // UId handed to every child item.
            if (this.Attributes.IsUIdDefined)
            {
                parentUId = this.Attributes.UId.ToString();
            }

            // A true result from ImportCommonStructuredItems makes the next pass skip Read, so the
            // node the reader is now on gets examined again rather than stepped over.
            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;

                // Only start elements are dispatched; end tags, whitespace and text fall through.
                // The loop stops only when Read returns false, and nothing here looks for the
                // closing StructuredText tag.
                if (xmlReader.IsStartElement())
                {
                    skipRead = ImportCommonStructuredItems(xmlReader, this.StructuredItems
                        , language ,parentUId , extraParams
                        );
                }
            }
        }

        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, StructuredOpnsClass structuredText)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (structuredText == null)
            {
                throw new ArgumentNullException("structuredText");
            }

            // The parameter has the base type so that any StructuredOpnsClass can be passed, but
            // only a StructuredTextOpns is accepted; any other subtype throws ArgumentException.
            if (!(structuredText is StructuredTextOpns)) throw new ArgumentException("structuredText is not StructuredTextOpns", "structuredText");

            xmlWriter.WriteStartElement("StructuredText", GetLatestValidSchemaVersion());

            // The UId is written before any item, while the StructuredText start tag is still
            // open.
            GeneralAttributesOpns.ExportUId(structuredText.Attributes, xmlWriter);

            // generate structuredItems
            
            foreach (IOpnsClass item in structuredText.StructuredItems)
            {
                // Items serialise themselves in list order with the same flags, so the XML order
                // matches StructuredItems.
                item.Export(xmlWriter, flags);
            }

            xmlWriter.WriteEndElement();
        }

        internal static void Fill(StructuredTextOpns structuredTextOpns, ISCLOpennessNode oNode, UIdProvider uidProvider)
        {
            // Walks siblings until NextSib is null and adds at most one item per node. Node types
            // that no case lists add nothing. Each item created draws its UIds from uidProvider in
            // walk order.
            for (; oNode != null; oNode = oNode.NextSib)
            {
                switch (oNode.NodeType)
                {
                    case BRIVOBEXOpennessNodeType.Constant:
                    case BRIVOBEXOpennessNodeType.LocalVariable:
                    case BRIVOBEXOpennessNodeType.GlobalVariable:
                    case BRIVOBEXOpennessNodeType.PredefinedVariable:
                    case BRIVOBEXOpennessNodeType.NamedValueConstant:
                    case BRIVOBEXOpennessNodeType.Label:
                    case BRIVOBEXOpennessNodeType.CallInfo:
                    case BRIVOBEXOpennessNodeType.Instruction:
                        {
                            // The as-cast yields null for nodes that are not operands, which
                            // leaves identDataEOM null too.
                            ISCLOpennessOperand brivobexOpennessOperand = oNode as ISCLOpennessOperand;
                            IIdentDataEOM identDataEOM = brivobexOpennessOperand != null ? brivobexOpennessOperand.OperandData : null;
                            // identDataEOM is null if the operand is something local like a label (constants are never null)
                            if (identDataEOM == null && oNode.NodeType != BRIVOBEXOpennessNodeType.Instruction && oNode.NodeType != BRIVOBEXOpennessNodeType.PredefinedVariable) continue;

                            AccessOpns access = AccessOpns.Fill(oNode, uidProvider);
                            structuredTextOpns.StructuredItems.Add(access);
                            break;
                        }
                    case BRIVOBEXOpennessNodeType.DataType:
                        {
                            ISCLOpennessDataType dataType = oNode as ISCLOpennessDataType;
                            // The enum member name is used as the scope text: UserType when
                            // UsedDefined is true, otherwise SystemType.
                            string pattern = dataType.UsedDefined ? OpnsOperandScope.UserType.ToString() : OpnsOperandScope.SystemType.ToString();
                            // Arguments are evaluated left to right, so two GetUId calls happen
                            // here. If the provider hands out 5 and then 6, the attributes get 5
                            // and the DataTypeOpns gets 6.
                            AccessOpns access = new AccessOpns(new AttributesOpns(true, uidProvider.GetUId(), pattern),
                                                               true,
                                                               new DataTypeOpns(oNode.Text, true, ProgrammingLanguage.EMPTY_BRIVOBEX, uidProvider.GetUId()))
                            { Language = ProgrammingLanguage.EMPTY_BRIVOBEX };
                            structuredTextOpns.StructuredItems.Add(access);
                            break;
                        }
                    case BRIVOBEXOpennessNodeType.Blank:
                        {
                            // Keeps the node's blank count, so a run of several spaces stays a
                            // single item.
                            BlankOpns blankOpns = new BlankOpns(new BlankAttributesOpns(uidProvider.GetUId(), oNode.NumBlanks));
                            structuredTextOpns.StructuredItems.Add(blankOpns);
                            break;
                        }
                    case BRIVOBEXOpennessNodeType.NewLine:
                        {
                            // Keeps the node's line count as a single NewLine item.
                            NewLineOpns newLineOpns = new NewLineOpns(new NewLineAttributesOpns(uidProvider.GetUId(), oNode.NumLines));
                            structuredTextOpns.StructuredItems.Add(newLineOpns);
                            break;
                        }
                    case BRIVOBEXOpennessNodeType.Text:
                        {
                            TextOpns textOpns = new TextOpns(new TextAttributesOpns(uidProvider.GetUId()), oNode.Text, ProgrammingLanguage.EMPTY_BRIVOBEX);
                            structuredTextOpns.StructuredItems.Add(textOpns);
                            break;
                        }
                    case BRIVOBEXOpennessNodeType.LineComment:
                    case BRIVOBEXOpennessNodeType.LineCommentInserted:
                        {
                            // Both line-comment kinds go through the same conversion.
                            LineCommentOpns lineCommentOpns = new LineCommentOpns(oNode, uidProvider, ProgrammingLanguage.EMPTY_BRIVOBEX, new BRIVOBEXLineCommentLogicV16());
                            structuredTextOpns.StructuredItems.Add(lineCommentOpns);
                            break;
                        }
                    case BRIVOBEXOpennessNodeType.CommentInserted:
                        {
                            CommentOpns commentOpns = new CommentOpns(new CommentTOpns(oNode, uidProvider), ProgrammingLanguage.EMPTY_BRIVOBEX, new BRIVOBEXCommentLogicV16());
                            structuredTextOpns.StructuredItems.Add(commentOpns);
                            break;
                        }
                    case BRIVOBEXOpennessNodeType.Token:
                    case BRIVOBEXOpennessNodeType.Operator:
                    case BRIVOBEXOpennessNodeType.Keyword:
                    case BRIVOBEXOpennessNodeType.Delimiter:
                        {
                            // Token, Operator, Keyword and Delimiter nodes all become a TokenOpns
                            // built only from the node text.
                            TokenOpns tokenOpns = TokenOpns.Fill(oNode.Text, NumBlCrIndex.EMPTY_BRIVOBEX, uidProvider.GetUId());
                            structuredTextOpns.StructuredItems.Add(tokenOpns);
                            break;
                        }
                    case BRIVOBEXOpennessNodeType.Address:
                        {
                            // The access gets scope Address and wraps an absolute address built
                            // from the node.
                            AccessOpns access = new AccessOpns(new AttributesOpns(true, uidProvider.GetUId(), OpnsOperandScope.Address.ToString())
                                                      , AddressOpns.FillAbsoluteAddress(oNode, uidProvider) // not symbolic address inside
                                                      , ProgrammingLanguage.EMPTY_BRIVOBEX);
                            structuredTextOpns.StructuredItems.Add(access);
                            break;
                        }
                }
                
            }
        }

        internal static string GetLatestValidSchemaVersion()
        {
            // Namespace for the StructuredText element that Export writes.
            return "http://www.siemens.com/automation/Openness/SW/NetworkSource/StructuredText/v4"; 
        }

        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // Passing this always satisfies the StructuredTextOpns type check in the static
            // Export.
            Export(xmlWriter, flags, this);
        }
        #endregion //public methods

        #region XML to BRIVOBEX export methods
        // Import structured text from Xml to BRIVOBEX
        internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
        {
            // Convenience overload that starts from an empty buffer and returns the text the
            // buffer overload appends.
            StringBuilder sb = new StringBuilder();
            ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, parentUId);
            return sb.ToString();
        }

        /// <summary>
        /// Appends the BRIVOBEX text for the XML element to sb and fails on any child element the BRIVOBEX
        /// importer does not handle.
        /// </summary>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
        {
            if (sb == null) throw new ArgumentNullException("sb");
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            if (BRIVOBEXOpennessSupport == null) throw new ArgumentNullException("BRIVOBEXOpennessSupport");

            // The attributes are read from the reader's current element before the loop starts
            // advancing it.
            StructuredTextAttributesOpns attributes = new StructuredTextAttributesOpns(xmlReader, parentUId);
            // Uid checking is switched on for the length of this import; the finally block at the
            // end switches it off again, also when an exception is thrown below.
            GeneralAttributesOpns.IsUidCheckEnabled = true;
            try
            {
            if (attributes.IsUIdDefined)
            {
                // As in Import, the element's own UId becomes the parent UId for its children when
                // it has one.
                parentUId = attributes.UId.ToString();
            }

            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;

                if (xmlReader.IsStartElement())
                {
                    // Every child start element either is handled, which returns true so the loop
                    // skips the next Read, or throws. The exception names the element and the
                    // parent UId.
                    skipRead = ImportCommonStructuredItemsBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, parentUId);
                    if (!skipRead) 
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr",
                                                new MultilingualText[] { xmlReader.Name, parentUId });
                }
            }

            // Check the maxLines
            string[] lines = sb.ToString().Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            
            // The count includes that trailing empty entry. With MaxLinesPerBlock at 2, "a\r\nb\n"
            // is rejected with "Line number: 3".
            if (lines.Count() > BRIVOBEXOpennessSupport.MaxLinesPerBlock)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_LanguageSpecificNotSupportedTagOrAttribute",
                                 new MultilingualText[] { "Line number: " + lines.Count(), "the BRIVOBEX editor"});
            }

            // Check the maxCharsPerLine
            for (int i = 0; i < lines.Count(); i++)
            {
                // Line terminators are already removed by Split, so only visible characters count.
                // The first line longer than MaxCharsPerLine stops the import and reports its
                // length.
                if (lines[i].Length > BRIVOBEXOpennessSupport.MaxCharsPerLine)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_LanguageSpecificNotSupportedTagOrAttribute",
                                 new MultilingualText[] { "Character number: " + lines[i].Length, "the BRIVOBEX editor" });
                }
            }

            }
            finally
            {
                GeneralAttributesOpns.IsUidCheckEnabled = false;
            }
        }
        #endregion //XML to BRIVOBEX export methods


        #region IOpnsClass Member

        public override object Clone()
        {
            // Copying goes through the protected constructor, which hands everything to the base
            // copy constructor.
            return new StructuredTextOpns(this);
        }
        #endregion
    }
    #endregion
}
