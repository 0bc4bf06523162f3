/*
 * Reads and writes the XML form of a symbol or instance operand. SymbolTAttributesOpns keeps an
 * optional scope and an optional UId, each with its own defined flag, and writes them as XML
 * attributes; whether the UId is written depends on the Language set on it just before export.
 * SymboltTInstanceLogicV14SP1 walks the child elements Component, AbsoluteOffset, Token,
 * Comment/LineComment and Address into the symbol's ComponentAndCommentList, attaching comments to
 * the element read just before them. On export it writes that list back inside an "Instance" or
 * "Symbol" element. SymboltTInstanceLogicV15 replaces the import loop so that Address may only
 * come last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;



using Siemens.Welrator.Lang.IdentManager.DOLExternal;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.CommonServices;
using BlkItf = Siemens.Welrator.Lang.BlockInterface.Interfaces;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Holds the attributes of a symbol or instance element, each optional value paired with a flag
    /// that tells whether it was given.
    /// </summary>
    public class SymbolTAttributesOpns : GeneralAttributesOpns
    {
        #region Properties

        /// <summary>
        /// Meaningful only while IsScopeDefined is true; otherwise it keeps its default and Export
        /// leaves it out.
        /// </summary>
        internal OpnsOperandScope Scope { get; set; }

        public bool IsScopeDefined { get; set; }

        /// <summary>
        /// Not filled by Import or Fill here; it only takes part in the copy constructor and in
        /// Equals.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Not read from XML; the symbol export sets it right before writing, and Export uses it
        /// only to decide whether the UId is written.
        /// </summary>
        public ProgrammingLanguage Language { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Works on the attributes of the element the reader is positioned on. GetAttribute does
        /// not move the reader, so the caller's loop can go on from the same node.
        /// </summary>
        public override void Import(System.Xml.XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            this.ImportUId(xmlReader, parentUId);

            string att = xmlReader.GetAttribute("Scope");
            // A missing or empty Scope attribute leaves IsScopeDefined false and Scope at its
            // default.
            if (!string.IsNullOrEmpty(att))
            {
                // The mapper receives the element's own UId when one was read, otherwise the
                // parent's UId.
                this.Scope = OpnsOperandScopeMapper.GetOpnsOperandScope(att, (this.IsUIdDefined) ? this.UId.ToString() : parentUId);
                this.IsScopeDefined = true;
            }
        }

        internal static SymbolTAttributesOpns Fill(OpnsOperandScope scope, int uId = default(int))
        {
            SymbolTAttributesOpns attributes = new SymbolTAttributesOpns();
            // The assignment inside the condition sets IsUIdDefined to uId != 0, so the default 0
            // means no UId. For example, Fill(scope) leaves the UId undefined, while Fill(scope,
            // 7) defines UId 7.
            if (attributes.IsUIdDefined = uId != 0)
            {
                attributes.UId = uId;
            }

            attributes.Scope = scope;
            attributes.IsScopeDefined = true;
            return attributes;
        }

        /// <summary>
        /// Writes attributes onto the element the writer has open, so it must be called after
        /// WriteStartElement and before any child content. Scope is written first, then UId.
        /// </summary>
        internal static void Export(System.Xml.XmlWriter xmlWriter, SymbolTAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            if (attributes.IsScopeDefined)
            {
                xmlWriter.WriteAttributeString("Scope", OpnsOperandScopeMapper.GetOpnsOperandString(attributes.Scope));
            }

            // The UId is written only for BRIVOBEX, LAD/FBD and GRAPH. For any other language, a UId
            // that is defined is left out of the output.
            if (attributes.IsUIdDefined && (attributes.Language == ProgrammingLanguage.BRIVOBEX
                || OpnsStaticHelper2.IsKopFup(attributes.Language) || OpnsStaticHelper2.IsGraph(attributes.Language)))
            {
                xmlWriter.WriteAttributeString("UId", attributes.UId.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Compares both defined flags, Scope, Type and UId, including values whose flag is false.
        /// Language is not compared and isImport has no effect.
        /// </summary>
        public override bool Equals(object other, bool isImport)
        {
            var comp = other as SymbolTAttributesOpns;

            if (comp == null)
            {
                return false;
            }
            else
            {
                Boolean condition = (this.IsScopeDefined == comp.IsScopeDefined);
                condition = condition && (this.IsUIdDefined == comp.IsUIdDefined);
                condition = condition && (this.Scope == comp.Scope);
                condition = condition && (this.Type == comp.Type);
                condition = condition && (this.UId == comp.UId);

                return condition;
            }
        }

        public override bool Equals(object other)
        {
            return Equals(other, false);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Ctor (6)

        public SymbolTAttributesOpns()
        {
        }

        internal SymbolTAttributesOpns(OpnsOperandScope scope)
        {
            this.Scope = scope;
            this.IsScopeDefined = true;
        }

        /// <summary>
        /// Unlike Fill, this marks the UId as defined even when uId is 0.
        /// </summary>
        public SymbolTAttributesOpns(int uId)
        {
            this.UId = uId;
            this.IsUIdDefined = true;
        }

        /// <summary>
        /// Copies all six values, including Language. Clone relies on this.
        /// </summary>
        public SymbolTAttributesOpns(SymbolTAttributesOpns attributes)
        {
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            this.UId = attributes.UId;
            this.IsUIdDefined = attributes.IsUIdDefined;
            this.Scope = attributes.Scope;
            this.IsScopeDefined = attributes.IsScopeDefined;
            this.Type = attributes.Type;
            this.Language = attributes.Language;
        }

        /// <summary>
        /// Same effect as Import on a new instance; the reader must be on the element that carries
        /// the attributes.
        /// </summary>
        public SymbolTAttributesOpns(System.Xml.XmlReader xmlReader, string parentUId)
        {
            this.Import(xmlReader, parentUId);
        }

        /// <summary>
        /// Defines the UId unconditionally and presets the language used by Export for the UId
        /// decision.
        /// </summary>
        public SymbolTAttributesOpns(int uId, ProgrammingLanguage language)
        {
            this.UId = uId;
            this.IsUIdDefined = true;
            this.Language = language;
        }

        #endregion Ctor

        public override object Clone()
        {
            return new SymbolTAttributesOpns(this);
        }

        /// <summary>
        /// The flags are not used; the attributes are written only by the static Export.
        /// </summary>
        public override void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            SymbolTAttributesOpns.Export(xmlWriter, this);
        }
    }



    /// <summary>
    /// Import and export logic for the children of a symbol or instance. The V15 subclass reuses
    /// its static element readers.
    /// </summary>
    internal class SymboltTInstanceLogicV14SP1 : ICalculateInterface
    {

        #region Methods

        /// <summary>
        /// An Address is accepted only after at least one list element has been read. Otherwise the
        /// feedback reports parentUId, and the list is left as it was.
        /// </summary>
        protected static void ImportAddress(System.Xml.XmlReader xmlReader, SymbolTInstanceTOpns symbol,
            ProgrammingLanguage language, string parentUId)
        {
            if (symbol.ComponentAndCommentList != null && symbol.ComponentAndCommentList.Count > 0)
            {
                symbol.IsAddressDefined = true;
                symbol.Address = new AddressOpns(xmlReader, language, parentUId);
            }
            else
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingComponentOrComment",
                new Siemens.Automation.Basics.MultilingualText[]{
                    string.Empty
                    , parentUId});
            }
        }

        /// <summary>
        /// The element is parsed through a subtree reader. Skip then moves the outer reader past
        /// the whole element onto the next node, which is why callers set readAgain instead of
        /// calling Read. When several offsets occur, the symbol-level AbsoluteOffset keeps the last
        /// one.
        /// </summary>
        protected static void ImportAbsoluteOffset(System.Xml.XmlReader xmlReader, SymbolTInstanceTOpns symbol, string parentUId)
        {
            SymbolTInstanceTElementOpns element = new SymbolTInstanceTElementOpns();

            System.Xml.XmlReader subtreeAbsoluteOffset = xmlReader.ReadSubtree();
            subtreeAbsoluteOffset.MoveToContent();
            //Read "AbsoluteOffset"

            element.AbsoluteOffset = AbsoluteOffsetOpns.Import(subtreeAbsoluteOffset, parentUId);
            symbol.AbsoluteOffset = element.AbsoluteOffset;
            symbol.IsAbsoluteOffsetDefined = true;
            element.IsAbsoluteOffsetDefined = true;

            symbol.ComponentAndCommentList.Add(element);

            xmlReader.Skip();//Skip "AbsoluteOffset"
        }

        protected static void ImportCommentLastComponentIteration(System.Xml.XmlReader xmlReader, SymbolTInstanceTOpns symbol,
            int iterationCount, ref int lastComponentIteration, string parentUId, ProgrammingLanguage language)
        {
            SymbolTInstanceTElementOpns element;
            // A comment joins the last list element only when the element just before it was a
            // Component, AbsoluteOffset or Token, or a comment that already joined. Example:
            // Component at iteration 1 sets last=1. A Comment at iteration 2 matches 1 and joins
            // it, setting last=2. A LineComment at iteration 3 matches 2 and joins as well. A
            // comment at iteration 1 finds an empty list and starts its own element. Because last
            // is not updated in that branch, a second comment also starts a new element.
            if (lastComponentIteration == iterationCount - 1 && symbol.ComponentAndCommentList.Count > 0)
            {
                element = symbol.ComponentAndCommentList[symbol.ComponentAndCommentList.Count - 1];
                lastComponentIteration = iterationCount;
            }
            else
            {
                element = new SymbolTInstanceTElementOpns();
                symbol.ComponentAndCommentList.Add(element);
            }

            // The comment list is created once per element and then extended by each further
            // comment.
            if (!element.IsCommentGListDefined)
            {
                element.CommentGList = new List<CommentGOpns>();
                element.IsCommentGListDefined = true;
            }

            System.Xml.XmlReader commentReader = xmlReader.ReadSubtree();
            commentReader.MoveToContent();
            element.CommentGList.Add(CommentGOpns.Import(commentReader, parentUId, language));

            xmlReader.Skip();
        }

        /// <summary>
        /// The token is always parsed with the default language and 0, whatever language the symbol
        /// has.
        /// </summary>
        protected static void ImportToken(System.Xml.XmlReader xmlReader, SymbolTInstanceTOpns symbol, string parentUId)
        {
            SymbolTInstanceTElementOpns element = new SymbolTInstanceTElementOpns();

            System.Xml.XmlReader subtreeToken = xmlReader.ReadSubtree();
            subtreeToken.MoveToContent();
            //Read "Token"

            element.Token = new TokenOpns(subtreeToken, default(ProgrammingLanguage), parentUId, 0);
            element.IsTokenDefined = true;

            symbol.ComponentAndCommentList.Add(element);

            xmlReader.Skip();//Skip "Token"
        }

        /// <summary>
        /// The component parser is chosen from the reader's schema version: the V14SP1 logic for
        /// schema V1, the V15 logic otherwise.
        /// </summary>
        protected static void ImportComponent(System.Xml.XmlReader xmlReader, SymbolTInstanceTOpns symbol,
            Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language, string parentUId, int accessCount)
        {
            SymbolTInstanceTElementOpns element = new SymbolTInstanceTElementOpns();

            System.Xml.XmlReader subtreeComponent = xmlReader.ReadSubtree();
            subtreeComponent.MoveToContent();
            //Read "Component"

            ICalculateInterface calculateInterface = new OtherLanguageComponentLogicV15();
            if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
            {
                calculateInterface = new OtherLanguageComponentLogicV14SP1();
            }
            element.Component = new ComponentOpns(calculateInterface, subtreeComponent, language, parentUId, accessCount);
            element.IsComponentDefined = true;

            symbol.ComponentAndCommentList.Add(element);

            xmlReader.Skip();//Skip "Component"
        }

        /// <summary>
        /// Reads the symbol's attributes from its start element, then walks the nodes after it.
        /// Element handlers leave the reader on the following node, so readAgain skips the next
        /// Read. The loop stops only when Read returns false, and end elements and unknown elements
        /// are passed over.
        /// </summary>
        protected virtual void ImportSymbolTInstanceT(SymbolTInstanceTOpns symbol, System.Xml.XmlReader xmlReader, string parentUId,
            int accessCount, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {

            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            symbol.Attributes = new SymbolTAttributesOpns(xmlReader, parentUId);
            // The symbol's own UId becomes the parent UId passed to its children.
            if (symbol.Attributes.IsUIdDefined)
            {
                parentUId = symbol.Attributes.UId.ToString();
            }

            // Any earlier list content is discarded.
            symbol.ComponentAndCommentList = new List<SymbolTInstanceTElementOpns>();

            int lastComponentIteration = 0;
            int iterationCount = 0;
            Boolean readAgain = false;
            do
            {
                readAgain = false;

                if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // Counts every element node, including Address and unknown names. An element
                    // between a Component and a comment therefore breaks the attachment.
                    iterationCount++;
                    switch (xmlReader.Name)
                    {
                        case "Component":
                            SymboltTInstanceLogicV14SP1.ImportComponent(xmlReader, symbol, language, parentUId, accessCount);
                            readAgain = true;
                            lastComponentIteration = iterationCount;
                            break;
                        case "AbsoluteOffset":
                            SymboltTInstanceLogicV14SP1.ImportAbsoluteOffset(xmlReader, symbol, parentUId);
                            readAgain = true;
                            lastComponentIteration = iterationCount;
                            break;
                        case "Token":
                            SymboltTInstanceLogicV14SP1.ImportToken(xmlReader, symbol, parentUId);
                            readAgain = true;
                            lastComponentIteration = iterationCount;
                            break;
                        case "Comment":
                        case "LineComment":
                            SymboltTInstanceLogicV14SP1.ImportCommentLastComponentIteration(xmlReader, symbol,
                                iterationCount, ref lastComponentIteration, parentUId, language);
                            readAgain = true;
                            break;
                        // readAgain stays false here, so Read is called again after the Address.
                        case "Address":
                            SymboltTInstanceLogicV14SP1.ImportAddress(xmlReader, symbol, language, parentUId);
                            break;
                        default:
                            break;
                    }
                }
            } while (readAgain || xmlReader.Read());
        }

        /// <summary>
        /// The element name comes from IsInstance, which Import sets only after the children are
        /// read.
        /// </summary>
        private static void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags, SymbolTInstanceTOpns symbol, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = default(ProgrammingLanguage))
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (symbol == null)
            {
                throw new System.ArgumentNullException("symbol");
            }

            string elementName = symbol.IsInstance ? "Instance" : "Symbol";
            xmlWriter.WriteStartElement(elementName);

            // This changes the symbol's own attributes, so the UId decision in the attribute
            // export follows the language passed here.
            symbol.Attributes.Language = language;
            SymbolTAttributesOpns.Export(xmlWriter, symbol.Attributes);

            if (symbol.ComponentAndCommentList != null && symbol.ComponentAndCommentList.Count > 0)
            {
                // Each element writes its parts in a fixed order: component, comments, token, then
                // offset. A component and the comments attached to it are therefore written back
                // together.
                foreach (SymbolTInstanceTElementOpns element in symbol.ComponentAndCommentList)
                {
                    if (element.IsComponentDefined)
                    {
                        element.Component.Export(xmlWriter, flags);
                    }

                    if (element.IsCommentGListDefined)
                    {
                        CommentGOpns.Export(xmlWriter, flags, element.CommentGList, language);
                    }

                    if (element.IsTokenDefined)
                    {
                        // Tokens are left out for STL unless the read-only flags are set.
                        if (OpnsStaticHelper2.WithReadOnly(flags) || language != ProgrammingLanguage.STL)
                        {
                            TokenOpns.Export(xmlWriter, flags, element.Token);
                        }
                    }

                    if (element.IsAbsoluteOffsetDefined)
                    {
                        AbsoluteOffsetOpns.Export(xmlWriter, element.AbsoluteOffset);
                    }
                }
            }

            if (symbol.IsAddressDefined)
            {
                // Without the ReadOnly flags, the Address is left out for STL, LAD/FBD and BRIVOBEX,
                // and is written only for the other languages.
                if (OpnsStaticHelper2.WithReadOnly(flags) || (language != ProgrammingLanguage.STL && !OpnsStaticHelper2.IsKopFup(language) && language != ProgrammingLanguage.BRIVOBEX))
                {
                    symbol.Address.Export(xmlWriter, flags);
                }
            }

            xmlWriter.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Only InstanceOpns and SymbolOpns are accepted. The operand's own Language decides which
        /// parts are written.
        /// </summary>
        public virtual void Export(IOpnsClass opns, System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (opns == null)
            {
                throw new System.ArgumentNullException("opns");
            }

            if (!(opns is InstanceOpns) && !(opns is SymbolOpns))
            {
                throw new System.ArgumentException("opns is not InstanceOpns or not SymbolOpns", "opns");
            }

            ISymbolTInstanceTOpns opnsInstance = (ISymbolTInstanceTOpns)opns;

            Export(xmlWriter, flags, opnsInstance.SymbolTInstanceT, opns.Language);
        }


        /// <summary>
        /// BRIVOBEX is rejected before anything else is checked. extraParams, when it is not null, is
        /// converted to the access count that is passed on to the components.
        /// </summary>
        public virtual void Import(IOpnsClass opns, System.Xml.XmlReader xmlReader, ProgrammingLanguage language,
            string parentUId, object extraParams)
        {
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("This import method must not be used for BRIVOBEX!");
            }

            if (opns == null)
            {
                throw new System.ArgumentNullException("opns");
            }

            if (!(opns is InstanceOpns) && !(opns is SymbolOpns))
            {
                throw new System.ArgumentException("opns is not InstanceOpns or SymbolOpns", "opns");
            }

            if ((xmlReader == null))
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            // A null extraParams gives an access count of 0. A value that Convert.ToInt32 cannot
            // convert throws.
            int accessCount = 0;
            if (extraParams != null)
            {
                accessCount = Convert.ToInt32(extraParams);
            }

            // The language is stored before the children are read.
            opns.Language = language;

            ISymbolTInstanceTOpns symbol = (ISymbolTInstanceTOpns)opns;
            this.ImportSymbolTInstanceT(symbol.SymbolTInstanceT, xmlReader, parentUId, accessCount, language);
            // Set after the import; Export later picks "Instance" or "Symbol" from it.
            symbol.SymbolTInstanceT.IsInstance = (opns is InstanceOpns);
        }
    }


    /// <summary>
    /// Import variant in which Address, if present, must be the last child of the symbol.
    /// </summary>
    internal class SymboltTInstanceLogicV15 : SymboltTInstanceLogicV14SP1
    {
        /// <summary>
        /// Unlike the base loop, Read is called before the first check, and only the five known
        /// child names are counted. Reading stops at an Address, and any node other than an end
        /// element after it raises feedback.
        /// </summary>
        protected override void ImportSymbolTInstanceT(SymbolTInstanceTOpns symbol, System.Xml.XmlReader xmlReader, string parentUId,
            int accessCount, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            SymbolTAttributesOpns attributes = new SymbolTAttributesOpns();
            attributes.Import(xmlReader, parentUId);
            symbol.Attributes = attributes;
            if (symbol.Attributes.IsUIdDefined)
            {
                //Do not change parentUId, in case a new section without Id was created.
                parentUId = (symbol.Attributes.UId == 0) ? parentUId : symbol.Attributes.UId.ToString();
            }

            symbol.ComponentAndCommentList = new List<SymbolTInstanceTElementOpns>();
            int lastComponentIteration = 0;
            int iterationCount = 0;
            String lastName = string.Empty;
            Boolean addressDefined = false;
            Boolean readAgain = false;
            while (readAgain || xmlReader.Read())
            {
                if (addressDefined)
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr",
                        new Siemens.Automation.Basics.MultilingualText[]{
                "Address", parentUId});
                }

                readAgain = false;
                if (xmlReader.IsStartElement())
                {
                    if (xmlReader.Name == "Component" || xmlReader.Name == "AbsoluteOffset" || xmlReader.Name == "Token" || xmlReader.Name == "LineComment" || xmlReader.Name == "Comment")
                    {
                        lastName = xmlReader.Name;
                        iterationCount++;
                        readAgain = this.ImportComponentAbsoluteOffsetCommentG(symbol, xmlReader, language,
                            parentUId, accessCount, lastName, iterationCount, ref lastComponentIteration);
                    }

                    // The name is checked against the node the reader is on now. After a handler
                    // this may already be the next sibling, so an Address right after a Component
                    // is handled in the same pass.
                    if (xmlReader.Name == "Address")
                    {
                        addressDefined = true;
                        SymboltTInstanceLogicV14SP1.ImportAddress(xmlReader, symbol, language, parentUId);
                        // Skip moves past the Address element before the loop is left, so the
                        // check below sees the node that follows it.
                        xmlReader.Skip();
                        break;
                    }
                }
            }

            //there is still xml data after Address that shouldn't be there
            if (addressDefined && xmlReader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr",
                new Siemens.Automation.Basics.MultilingualText[]{
                    xmlReader.Name, parentUId});
            }
        }

        /// <summary>
        /// Does the same dispatch as the base loop, without Address. It returns true when a handler
        /// consumed an element and left the reader on the next node.
        /// </summary>
        private bool ImportComponentAbsoluteOffsetCommentG(SymbolTInstanceTOpns symbol, System.Xml.XmlReader xmlReader, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language, string parentUId, int accessCount, string lastReadName, int iterationCount, ref int lastComponentIteration)
        {
            bool readAgain = false;
            switch (xmlReader.Name)
            {
                case "Component":
                    SymboltTInstanceLogicV14SP1.ImportComponent(xmlReader, symbol, language, parentUId, accessCount);
                    readAgain = true;
                    lastComponentIteration = iterationCount;
                    break;
                case "AbsoluteOffset":
                    SymboltTInstanceLogicV14SP1.ImportAbsoluteOffset(xmlReader, symbol, parentUId);
                    readAgain = true;
                    lastComponentIteration = iterationCount;
                    break;
                case "Token":
                    SymboltTInstanceLogicV14SP1.ImportToken(xmlReader, symbol, parentUId);
                    readAgain = true;
                    lastComponentIteration = iterationCount;
                    break;
                case "Comment":
                case "LineComment":
                    SymboltTInstanceLogicV14SP1.ImportCommentLastComponentIteration(xmlReader, symbol,
                        iterationCount, ref lastComponentIteration, parentUId, language);
                    readAgain = true;
                    break;
                default:
                    break;
            }// switch

            return readAgain;
        }

    }
}
