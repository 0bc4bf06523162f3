/*
 * Represents a symbol operand in one of two forms. One is an instance tree in SymbolTInstanceT,
 * filled from identifier data and used by Create, ToString and Equals. The other is a flat
 * StructuredItems list of components, tokens, comments, blanks and addresses for BRIVOBEX. Import
 * and Export hand the node to calculateStrategy, so the constructor used decides the XML
 * behaviour: the default keeps SymbolLogicV15, while constructors that take a strategy or build
 * the BRIVOBEX form replace it. The static ImportBRIVOBEX methods forward to BRIVOBEXSymbolLogic
 * to render a symbol as text, and Fill(ISCLOpennessNode, ...) walks an operand node's children to
 * build the item list, drawing UIds from UIdProvider as it goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using System.Text;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.STL.BlockTransfer;
using Siemens.Welrator.PlcLanguages.STL.Language;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Symbol node: holds either an instance form in SymbolTInstanceT or BRIVOBEX structured items, and
    /// delegates import and export to calculateStrategy.
    /// </summary>
    public class SymbolOpns : StructuredOpnsClass, ISymbolTInstanceTOpns
    {

        #region ISymbolTInstanceTOpns Members

        /// <summary>
        /// Reads the name from the first ComponentOpns in StructuredItems. With no component, or a
        /// component without attributes, it returns an empty string.
        /// </summary>
        public string ComponentName
        {
            get
            {
                string componentName = string.Empty;
                List<IOpnsClass> instanceStructuredItems = this.StructuredItems;
                var component = instanceStructuredItems.OfType<ComponentOpns>().FirstOrDefault();
                if (component != null && component.Attributes != null)
                {
                    ComponentAttributesOpns componentAttrs = component.Attributes as ComponentAttributesOpns;
                    componentName = componentAttrs.Name;
                }
                return componentName;
            }
        }
        #endregion

        /// <summary>
        /// The default strategy is SymbolLogicV15; BRIVOBEX constructors replace it with BRIVOBEXSymbolLogic.
        /// </summary>
        private ICalculateInterface calculateStrategy = new SymbolLogicV15();

        /// <summary>
        /// Clear gives every part a fresh empty value. The strategy keeps the SymbolLogicV15
        /// default from its field initializer.
        /// </summary>
        public SymbolOpns()
        {
            this.Clear();
        }

        /// <summary>
        /// Instance form: the given attributes and instance replace the empty ones from Clear, and
        /// the strategy stays SymbolLogicV15.
        /// </summary>
        public SymbolOpns(
                            SymbolTAttributesOpns attributes,
                            SymbolTInstanceTOpns instance,
                            ProgrammingLanguage language)
            : this()
        {
            this.Attributes = attributes;
            this.SymbolTInstanceT = instance;
            this.Language = language;
        }

        /// <summary>
        /// BRIVOBEX form: the instance is left empty, the items come from the caller, and Language
        /// is set to BRIVOBEX whatever strategy is passed.
        /// </summary>
        public SymbolOpns(
                            SymbolTAttributesOpns attributes,
                            List<IOpnsClass> structuredItems,
                            ICalculateInterface strategy)
            : this()
        {
            this.SymbolTInstanceT = new SymbolTInstanceTOpns();
            this.Attributes = attributes;
            this.StructuredItems = structuredItems;
            calculateStrategy = strategy;
            this.Language = ProgrammingLanguage.BRIVOBEX;
        }

        /// <summary>
        /// This constructor does not chain to the default one but sets the instance, language,
        /// attributes, items and strategy itself. The item list holds exactly one ComponentOpns
        /// built from the given attributes, and uId becomes the symbol's own UId.
        /// </summary>
        public SymbolOpns(ComponentAttributesOpns componentAttributesOpns, int uId)
        {
            this.SymbolTInstanceT = new SymbolTInstanceTOpns();
            this.Language = ProgrammingLanguage.BRIVOBEX;
            this.Attributes = new SymbolTAttributesOpns(uId, ProgrammingLanguage.BRIVOBEX);
            this.StructuredItems = new List<IOpnsClass>()
            {
                new ComponentOpns(componentAttributesOpns, ProgrammingLanguage.BRIVOBEX)
            };
            this.calculateStrategy = new BRIVOBEXSymbolLogic();
        }

        /// <summary>
        /// Convenience overload that renders the symbol into a new builder and returns its text.
        /// compCount is passed through by reference, so changes made further down reach the caller.
        /// </summary>
        internal static string ImportBRIVOBEX(XmlReader xmlReader,
                                         ISCLOpennessSupport BRIVOBEXOpennessSupport,
                                         OpnsOperandScope scope,
                                         ref int compCount,
                                         string parentUId)
        {
            StringBuilder sb = new StringBuilder();
            SymbolOpns.ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, ref compCount, parentUId);
            return sb.ToString();
        }

        /// <summary>
        /// All the work happens in BRIVOBEXSymbolLogic.ImportBRIVOBEX, which appends to sb;
        /// language defaults to Undef when not given.
        /// </summary>
        internal static void ImportBRIVOBEX(StringBuilder sb,    //out
                                     XmlReader xmlReader,
                                     ISCLOpennessSupport BRIVOBEXOpennessSupport,
                                     OpnsOperandScope scope,
                                     ref int compCount,
                                     string parentUId,
                                     ProgrammingLanguage language = ProgrammingLanguage.Undef
                                     )
        {
            BRIVOBEXSymbolLogic.ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, scope, ref compCount, parentUId, language);
        }

        // Fill the symbol element with operand
        internal static SymbolOpns Fill(ISCLOpennessNode oNode, UIdProvider uidprovider, OpnsOperandScope scope)
        {
            // The symbol's own UId is drawn first, before those of any child item built below.
            SymbolOpns Symbol = new SymbolOpns(
                            new SymbolTAttributesOpns(uidprovider.GetUId(), ProgrammingLanguage.BRIVOBEX),
                            new List<IOpnsClass>(),
                            new BRIVOBEXSymbolLogic());

            {
                ISCLOpennessOperand localVarOperand = oNode as ISCLOpennessOperand;
                IIdentDataEOM lcoalVar = localVarOperand != null ? localVarOperand.OperandData : null;

                // Only an operand node that carries operand data gets children; for any other node
                // no items are added and the bare symbol is returned.
                if (lcoalVar != null)
                {
                    oNode = oNode.FirstChild;
                    // Children are visited in sibling order through FirstChild and NextSib, so
                    // items are added in the same order as the handled child nodes.
                    while (oNode != null)
                    {
                        switch (oNode.NodeType)
                        {
                            case BRIVOBEXOpennessNodeType.LineComment:
                            case BRIVOBEXOpennessNodeType.LineCommentInserted:
                                LineCommentOpns lineCommentOpns = new LineCommentOpns(oNode, uidprovider, ProgrammingLanguage.BRIVOBEX, new BRIVOBEXLineCommentLogicV16());
                                Symbol.StructuredItems.Add(lineCommentOpns);
                                break;
                            case BRIVOBEXOpennessNodeType.CommentInserted:
                                CommentOpns commentOpns = new CommentOpns(new CommentTOpns(oNode, uidprovider), ProgrammingLanguage.BRIVOBEX, new BRIVOBEXCommentLogicV16());
                                Symbol.StructuredItems.Add(commentOpns);
                                break;
                            case BRIVOBEXOpennessNodeType.NewLine:
                                NewLineOpns newLineOpns = new NewLineOpns(new NewLineAttributesOpns(uidprovider.GetUId(), oNode.NumLines));
                                Symbol.StructuredItems.Add(newLineOpns);
                                break;
                            case BRIVOBEXOpennessNodeType.Blank:
                                BlankOpns blankOpns = new BlankOpns(new BlankAttributesOpns(uidprovider.GetUId(), oNode.NumBlanks));
                                Symbol.StructuredItems.Add(blankOpns);
                                break;
                            // Tokens, operators, keywords and delimiters all become plain
                            // TokenOpns holding the node text.
                            case BRIVOBEXOpennessNodeType.Token:
                            case BRIVOBEXOpennessNodeType.Operator:
                            case BRIVOBEXOpennessNodeType.Keyword:
                            case BRIVOBEXOpennessNodeType.Delimiter:
                                {
                                    TokenOpns tokenOpns = TokenOpns.Fill(oNode.Text, NumBlCrIndex.CrTextInformationReferences, uidprovider.GetUId());
                                    Symbol.StructuredItems.Add(tokenOpns);
                                }
                                break;
                            case BRIVOBEXOpennessNodeType.Constant:
                                {
                                    // Four UIds are drawn here, in the left-to-right order the
                                    // arguments are evaluated: for the access attributes, the
                                    // constant, its type and its value. The type comes from the
                                    // constant data and the value is the node text.
                                    ISCLOpennessConstant constant = (ISCLOpennessConstant)oNode;
                                    AccessOpns accessOpns = new AccessOpns(new AttributesOpns(true, uidprovider.GetUId(), constant.ConstantData.Kind.ToString()),
                                                                           true,
                                                                        new ConstantOpns(new ConstantAttributesOpns(uidprovider.GetUId()),
                                                                                         // dateType and value
                                                                                         new ConstantTypeOpns(new ConstantTypeAttributesOpns(true, true, uidprovider.GetUId()),
                                                                                                                   constant.ConstantData.Type, ProgrammingLanguage.BRIVOBEX),
                                                                                         new ConstantValueOpns(new ConstantValueAttributesOpns(false, false, uidprovider.GetUId()),
                                                                                                                    (oNode).Text,
                                                                                                                      ProgrammingLanguage.BRIVOBEX),
                                                                                                                       ProgrammingLanguage.BRIVOBEX,//language
                                                                                                                      OpnsOperandScope.Undef),
                                                                                                                       ProgrammingLanguage.BRIVOBEX); //language);
                                    Symbol.StructuredItems.Add(accessOpns);
                                }
                                break;
                            case BRIVOBEXOpennessNodeType.Component:
                                {
                                    string names = oNode.Text;
                                    if (string.IsNullOrEmpty(names))
                                    {
                                        if (oNode.NodeType == BRIVOBEXOpennessNodeType.GlobalVariable)
                                        {
                                            names = lcoalVar.GlobalVariable.Name;

                                        }
                                        else if (oNode.NodeType == BRIVOBEXOpennessNodeType.LocalVariable)
                                        {
                                            names = lcoalVar.LocalVariable.SymbolPath.FirstOrDefault().Name;
                                        }
                                    }
                                    // Array components go through FillArray and all others through
                                    // Fill, both with the name taken above.
                                    if (BRIVOBEXComponentLogic.IsArrayComponent(oNode))
                                    {
                                        ComponentOpns arraycomponentOpns = ComponentOpns.FillArray(uidprovider, oNode, names);
                                        Symbol.StructuredItems.Add(arraycomponentOpns);
                                    }
                                    else
                                    {
                                        ComponentOpns componentOpns = ComponentOpns.Fill(uidprovider, oNode, names);
                                        Symbol.StructuredItems.Add(componentOpns);
                                    }
                                }
                                break;
                            case BRIVOBEXOpennessNodeType.Address:
                                ISCLOpennessAddress oo = oNode as ISCLOpennessAddress;
                                // A node with a known type class becomes an absolute address.
                                // Otherwise the address is rebuilt from the operand data and given
                                // a fresh UId and the BRIVOBEX language.
                                if (oo.Type != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Undef)
                                {
                                    Symbol.StructuredItems.Add(AddressOpns.FillAbsoluteAddress(oNode, uidprovider));
                                }
                                else
                                {
                                    ISCLOpennessOperand operandNode = oNode as ISCLOpennessOperand;
                                    AddressOpns addressOpns = AddressOpns.Fill(lcoalVar);
                                    addressOpns.Language = ProgrammingLanguage.BRIVOBEX;
                                    addressOpns.Attributes.UId = uidprovider.GetUId();
                                    addressOpns.Attributes.IsUIdDefined = true;
                                    Symbol.StructuredItems.Add(addressOpns);
                                }
                                break;
                            // These node types add no item to the symbol.
                            case BRIVOBEXOpennessNodeType.Text:
                            case BRIVOBEXOpennessNodeType.Comment:
                            case BRIVOBEXOpennessNodeType.Region:
                            case BRIVOBEXOpennessNodeType.EndRegion:
                            case BRIVOBEXOpennessNodeType.PragmaBegin:
                            case BRIVOBEXOpennessNodeType.PragmaEnd:
                            case BRIVOBEXOpennessNodeType.Access:
                            case BRIVOBEXOpennessNodeType.Operand:
                            default:
                                break;
                        }
                        oNode = oNode.NextSib;
                    }

                    // Outside the Address and LocalVariable scopes, an extra address is appended
                    // after all child items. It is built from the operand data and flagged
                    // informative.
                    if (scope != OpnsOperandScope.Address && scope != OpnsOperandScope.LocalVariable)
                    {
                        AddressOpns addressOpn = AddressOpns.Fill(lcoalVar);
                        if (addressOpn != null && addressOpn.Attributes != null)
                        {
                            ((AddressAttributesOpns)addressOpn.Attributes).IsInformative = true;
                            ((AddressAttributesOpns)addressOpn.Attributes).IsInformativeDefined = true;
                        }
                        Symbol.StructuredItems.Add(addressOpn);
                    }
                }
            }

            return Symbol;
        }

        public SymbolTInstanceTOpns SymbolTInstanceT { get; set; }

        #region interface members

        /// <summary>
        /// Only the instance form is rendered; a BRIVOBEX symbol built by the constructors above
        /// holds an empty SymbolTInstanceTOpns here.
        /// </summary>
        public override string ToString()
        {
            return this.SymbolTInstanceT.ToString();
        }
        #endregion

        /// <summary>
        /// The instance, attributes and items are copied through their own copy constructor or
        /// Clone, while the strategy reference is reused. Parts that are null on the source are not
        /// assigned, since this constructor does not chain to the default one.
        /// </summary>
        public SymbolOpns(SymbolOpns opns)
        {
            if (opns == null) throw new ArgumentNullException("opns");

            if (opns.SymbolTInstanceT != null)
            {
                this.SymbolTInstanceT = new SymbolTInstanceTOpns(opns.SymbolTInstanceT);
            }
            calculateStrategy = opns.calculateStrategy;

            if (opns.Attributes != null)
            {
                this.Attributes = (IOpnsAttribute)opns.Attributes.Clone();
            }
            if (opns.StructuredItems != null)
            {
                this.StructuredItems = opns.StructuredItems
                    .Select(item => (IOpnsClass)item.Clone()).ToList();
            }

            this.Language = opns.Language;
        }

        #region local variables
        /// <summary>
        /// Builds the instance form with one component per attribute entry, then adds an address
        /// built from addressAttributesOpns; a null addressAttributesOpns is rejected.
        /// </summary>
        public SymbolOpns(
              IList<ComponentAttributesOpns> componentAttributesOpns,
              AddressAttributesOpns addressAttributesOpns,
              ProgrammingLanguage language,
              ICalculateInterface strategy
              )
            : this(componentAttributesOpns, strategy)
        {
            if (addressAttributesOpns == null) throw new ArgumentNullException("addressAttributesOpns");

            this.SymbolTInstanceT.Address = new AddressOpns(addressAttributesOpns, language);
            if (addressAttributesOpns != null)
                this.SymbolTInstanceT.IsAddressDefined = true;
        }

        /// <summary>
        /// Each entry in componentAttributesOpns becomes one ComponentOpns in
        /// ComponentAndCommentList, in list order. The strategy is stored last, exactly as the
        /// caller passes it.
        /// </summary>
        public SymbolOpns(
            IList<ComponentAttributesOpns> componentAttributesOpns,
            ICalculateInterface strategy)
        {
            if (componentAttributesOpns == null) throw new ArgumentNullException("componentAttributesOpns");

            this.SymbolTInstanceT = new SymbolTInstanceTOpns();

            this.Attributes = new SymbolTAttributesOpns();

            if (this.SymbolTInstanceT.ComponentAndCommentList == null)
                this.SymbolTInstanceT.ComponentAndCommentList = new List<SymbolTInstanceTElementOpns>();

            foreach (var componentAttributeOpns in componentAttributesOpns)
            {
                ComponentOpns componentOpns = new ComponentOpns(componentAttributeOpns, this.Language);

                SymbolTInstanceTElementOpns symbolTInstanceTElementOpns = new SymbolTInstanceTElementOpns(componentOpns);

                this.SymbolTInstanceT.ComponentAndCommentList.Add(symbolTInstanceTElementOpns);
            }
            calculateStrategy = strategy;
        }

        #endregion

        /// <summary>
        /// The strategy must be assigned before Import, which throws when it is null. The items are
        /// reset to an empty list so that the strategy's import starts from nothing.
        /// </summary>
        public SymbolOpns(ICalculateInterface strategy,
                XmlReader xmlReader,
                ProgrammingLanguage language = ProgrammingLanguage.Undef,
                string parentUId = "",
                object extraParams = null)
            : this()
        {
            calculateStrategy = strategy;
            this.StructuredItems = new List<IOpnsClass>();
            this.Import(xmlReader, language, parentUId, extraParams);  // used to Import openness compile unit
        }

        #region Override methods

        /// <summary>
        /// Clear leaves calculateStrategy untouched, so a cleared symbol keeps importing and
        /// exporting the way it did before.
        /// </summary>
        public override void Clear()
        {
            this.SymbolTInstanceT = new SymbolTInstanceTOpns();
            this.Language = ProgrammingLanguage.Undef;
            this.Attributes = new SymbolTAttributesOpns();
            this.StructuredItems = new List<IOpnsClass>();
        }
        #endregion

        #region Create(),Fill()methods

        /// <summary>
        /// Only the instance form is used, so content held in StructuredItems contributes nothing
        /// here.
        /// </summary>
        internal static IIdentDataEOM Create(SymbolOpns symbol, CreateParameters createParams,
                                    ProgrammingLanguage language = ProgrammingLanguage.Undef)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            return SymbolTInstanceTOpns.Create(symbol.SymbolTInstanceT, createParams, language);
        }

        /// <summary>
        /// Fills SymbolOpns from SymbolData filled by UMAC( for Symbol for address)
        /// </summary>
        /// <param name="dependency">the dependencies between the objects in symbol data tree</param>
        /// <param name="symbolData">the data for filling</param>
        /// <param name="currentTokenNumber">the number of tokens of all symbols in current symbol</param>
        /// <param name="language">program language</param>
        /// <returns></returns>
        internal static SymbolOpns Fill(CreateDependency dependency, IIdentDataEOM symbolData,
                                        ref int currentTokenNumber, IDictionary<int,ICommentItemEOM> commentItems,
                                        ProgrammingLanguage language = ProgrammingLanguage.Undef)
        {
            // currentTokenNumber is passed by reference to SymbolTInstanceTOpns.Fill, so the
            // caller's token count moves on by whatever that call consumes.
            SymbolOpns symbolOpns = new SymbolOpns();
            symbolOpns.SymbolTInstanceT = SymbolTInstanceTOpns.Fill(dependency, symbolData, ref currentTokenNumber, 0, language);
            // Scope is marked undefined on the filled instance attributes, and the strategy stays
            // the SymbolLogicV15 default.
            symbolOpns.SymbolTInstanceT.Attributes.IsScopeDefined = false;
            symbolOpns.Language = language;
            return symbolOpns;
        }

        #endregion

        public override void Import(XmlReader xmlReader,
                           ProgrammingLanguage language = ProgrammingLanguage.Undef,
                           string parentUId = "",
                            object extraParams = null)
        {
            if (calculateStrategy == null)
                throw new BlockLogicException("Symbol strategy is null");

            // Language is set before delegating so the strategy sees the language it is importing.
            // A null extraParams is replaced by the boxed integer 0.
            this.Language = language;

            calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams ?? 0);
        }

        #region ICompileUnitOpns Members
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // Export writes nothing itself; the strategy decides the element and its content.
            if (calculateStrategy == null)
                throw new BlockLogicException("Symbol strategy is null");

            calculateStrategy.Export(this, xmlWriter, flags);
        }
        #endregion
        #region ICloneable Members

        public override object Clone()
        {
            // Cloning goes through the copy constructor: attributes, instance and items are
            // cloned, and the strategy is shared.
            return new SymbolOpns(this);
        }
        #endregion
        #region IEquals Members
        public override bool Equals(object obj, bool isImport)
        {
            // A non-SymbolOpns argument, like null, reaches the false return.
            SymbolOpns other = obj as SymbolOpns;
            if (other == null) return false;
            // Both the base comparison and the SymbolTInstanceT comparison must hold; the &= keeps
            // a false from either one.
            bool result = base.Equals(obj, isImport);

            result &= OpnsStaticHelper2.AreObjectsEquals(
                this.SymbolTInstanceT,
                other.SymbolTInstanceT
                );
            return result;
        }
        #endregion
    }

}
