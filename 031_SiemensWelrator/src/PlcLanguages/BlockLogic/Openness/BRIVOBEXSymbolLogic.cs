/*
 * Converts a Symbol XML element into BRIVOBEX text, and writes a symbol back out as a "Symbol"
 * element. ImportBRIVOBEX first calls Validate to take the UId from the element. It then walks
 * every child start element, offering each to the common structured-item handler and then to
 * ImportSymbolStructuredItems, and throws for anything neither consumes. Component children go to
 * ComponentOpns with a shared running compCount, and Address children go to AddressOpns; both
 * append to the same StringBuilder. After the walk, the counts of Component and Token elements
 * decide whether the symbol is a short form, which is rejected.
 */
using System;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Export/import strategy for a symbol; export writes a "Symbol" element, while import only
    /// checks its arguments and rejects BRIVOBEX.
    /// </summary>
    class BRIVOBEXSymbolLogic : ICalculateInterface
    {
        public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // opns is cast to SymbolOpns, so passing any other IOpnsClass implementation throws
            // InvalidCastException here.
            StructuredOpnsClass.Export("Symbol", null, xmlWriter, flags, (SymbolOpns)opns);
        }

        public void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.Unknown, string parentUId = "", object extraParams = null)
        {
            if (Object.ReferenceEquals(xmlReader, opns))
            {
                throw new ArgumentNullException(nameof(opns));
            }
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }
            // BRIVOBEX symbols are imported as text through ImportBRIVOBEX instead, so this entry point
            // refuses BRIVOBEX.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
        }

        /// <summary>
        /// Returns true only when it consumed the current element and moved the reader past it,
        /// which tells the caller's read loop not to call Read again. False means the element was
        /// neither Component nor Address, and the caller must reject it.
        /// </summary>
        internal static bool ImportSymbolStructuredItems(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport,
            OpnsOperandScope scope, ref int compCount, string uId)
        {
            if (sb == null)
            {
                throw new ArgumentNullException(nameof(sb));
            }
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }
            if (BRIVOBEXOpennessSupport == null)
            {
                throw new ArgumentNullException(nameof(BRIVOBEXOpennessSupport));
            }

            bool ret = false;


            // The reader must be positioned on a start element; its name selects the handler.
            switch (xmlReader.Name)
            {
                case "Component":
                    // The subtree reader limits the component import to this one element. The Skip
                    // on the outer reader afterwards moves past the whole element, so the caller's
                    // loop never sees the component's children.
                    XmlReader subXmlReaderComponent = xmlReader.ReadSubtree();
                    subXmlReaderComponent.MoveToContent();
                    // compCount is incremented before delegating and passed by ref, so nested
                    // components add to one count shared across the whole symbol.
                    compCount++;
                    ComponentOpns.ImportBRIVOBEX(sb, subXmlReaderComponent, BRIVOBEXOpennessSupport, scope, ref compCount, uId);
                    ret = true;
                    xmlReader.Skip();
                    break;
                // An absolute offset is a known tag but is not supported in BRIVOBEX text, so it is
                // rejected with the element name and the nearest UId.
                case "AbsoluteOffset":
                    throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                        "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)xmlReader.Name, (MultilingualText)uId);
                case "Address":
                    XmlReader subXmlReaderAddress = xmlReader.ReadSubtree();
                    subXmlReaderAddress.MoveToContent();
                    AddressOpns.ImportBRIVOBEX(sb, subXmlReaderAddress, BRIVOBEXOpennessSupport, uId);
                    ret = true;
                    xmlReader.Skip();
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Builds the Symbol's attributes from the reader. A defined UId replaces uId, so later
        /// errors name this symbol instead of its parent; a missing UId throws.
        /// </summary>
        internal static void Validate(XmlReader xmlReader, ref string uId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }
            SymbolTAttributesOpns tmpTAttributes = new SymbolTAttributesOpns(xmlReader, uId);
            if (tmpTAttributes.IsUIdDefined)
            {
                uId = tmpTAttributes.UId.ToString();
            }
            // At this point uId still holds the value passed in, so the error cites the enclosing
            // element's UId.
            if (!tmpTAttributes.IsUIdDefined)
            {
                throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                    "Openness_FeedBack_MissingAttribute", (MultilingualText)"UId", (MultilingualText)"Symbol", (MultilingualText)uId);
            }
        }

        /// <summary>
        /// Turns one Symbol element into BRIVOBEX text in sb and rejects any child that neither the
        /// common nor the symbol handler accepts.
        /// </summary>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport BRIVOBEXOpennessSupport, 
            OpnsOperandScope scope, ref int compCount, string parentUId, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            // uId starts as the parent's and is overwritten by Validate when the symbol has its
            // own, so every error below refers to this symbol.
            string uId = parentUId;
            Validate(xmlReader, ref uId);

            int cAbsCounter = 0;
            int tokenCount = 0;
            // bAlreadyClosed is true after a handler consumed an element with Skip, which already
            // leaves the reader on the next node; short-circuiting Read in that case keeps that
            // node from being passed over.
            bool bAlreadyClosed = false;
            while (bAlreadyClosed || xmlReader.Read())
            {
                bAlreadyClosed = false;
                // Only start elements are dispatched; text, whitespace and end tags fall through
                // to the next Read.
                if (xmlReader.IsStartElement())
                {
                    if (xmlReader.Name == "Component")
                    {
                        // Counts only Component elements seen at this level, since consumed
                        // components are skipped whole; the int.MaxValue guard stops the counter
                        // from overflowing.
                        if (int.MaxValue > cAbsCounter)
                        {
                            cAbsCounter++;
                        }
                    }
                    else if (xmlReader.Name == "Token")
                    {
                        if (int.MaxValue > tokenCount)
                        {
                            tokenCount++;
                        }
                    }
                    bAlreadyClosed = StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, uId);
                    if (!bAlreadyClosed)
                    {
                        bAlreadyClosed = ImportSymbolStructuredItems(sb, xmlReader, BRIVOBEXOpennessSupport, scope, ref compCount, uId);
                    }
                    if (!bAlreadyClosed)
                    {
                        throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                            "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)xmlReader.Name, (MultilingualText)uId);
                    }
                }
            }
            // n Components need at least n - 1 Tokens. Example: three Components and one Token
            // give 3 - 2 = 1 >= 1, so it throws; three Components with two Tokens pass. Zero or
            // one Component never throws.
            if (cAbsCounter > 1 && cAbsCounter - 2 >= tokenCount)
            {
                throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness",
                    "Opns_Fbk_ShortFormDoesNotSupported", (MultilingualText)"Symbol", (MultilingualText)uId);
            }
        }

    }
}
