/*
 * Converts an Instance between XML and its text or node form in both directions. ImportBrivobex
 * reads the symbol attributes, then walks the child elements. It hands Component and Address
 * children to their own importers after a scope check, and routes Token and every other element to
 * the common structured-item importer, all writing into the caller's StringBuilder. Fill goes the
 * other way: starting from a node's first child it walks the siblings and builds an InstanceOpns
 * whose items are components, addresses, delimiter tokens, comments, new lines and blanks, each
 * given a UId from the provider.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    internal class BRIVOBEXInstanceLogic : ICalculateInterface
    {
        public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // The cast requires an InstanceOpns, which the shared structured exporter writes under
            // the Instance tag.
            StructuredOpnsClass.Export(TagEnumOpns.Instance, null, xmlWriter, flags, (InstanceOpns)opns);
        }

        public void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (xmlReader == opns)
            {
                throw new ArgumentNullException("opns");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // For BRIVOBEX this entry point throws, and ImportBrivobex handles that language;
            // other languages return here without reading.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
        }

        /// <summary>
        /// Modularize the Symbol Attributes from import method.
        /// </summary>
        /// <param name="stringBuilder">BRIVOBEX stringbuilder.</param>
        /// <param name="xmlReader">xmlReader.</param>
        /// <param name="brivobexSupport">BRIVOBEXOpennessSupport.</param>
        /// <param name="scope">.</param>
        /// <param name="isCallInfoNameDefined">isCallInfoNameDefined.</param>
        /// <param name="parentUId">parentUId.</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException.</exception>
        /// <exception cref="UserException">UserException.</exception>
        internal static void ImportBrivobex(StringBuilder stringBuilder, XmlReader xmlReader, ISCLOpennessSupport brivobexSupport, OpnsOperandScope scope, bool isCallInfoNameDefined, string parentUId)
        {
            if (stringBuilder == null)
            {
                throw new ArgumentNullException("stringBuilder");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // The symbol attributes come from the current element before any child is read; when
            // UId is missing, the error falls back to parentUId.
            SymbolTAttributesOpns symbolTAttributesOpns = new SymbolTAttributesOpns(xmlReader, parentUId);
            string uId = symbolTAttributesOpns.IsUIdDefined ? symbolTAttributesOpns.UId.ToString() : parentUId;
            if (!symbolTAttributesOpns.IsUIdDefined)
            {
                throw new UserException(
                       FeedBackOpenness.LocalizationContext,
                       FeedBackOpenness.Openness_FeedBack_MissingAttribute,
                       "UId",
                            xmlReader.Name,
                            uId);
            }

            // Both counters are compared as children arrive, so that every Component after the
            // first is preceded by enough Tokens.
            int componentCount = 0;
            int tokenCount = 0;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // A subtree reader is created for every element, but only the Component case
                    // reads from it; Address and the other cases use the outer reader.
                    XmlReader xmlReaderSubTree = xmlReader.ReadSubtree();
                    xmlReaderSubTree.MoveToContent();
                    switch (xmlReader.Name)
                    {
                        case TagEnumOpns.Component:
                            if (int.MaxValue > componentCount)
                            {
                                ++componentCount;
                            }

                            // The n-th Component (n ≥ 2) needs at least n-1 Tokens before it. For
                            // example, the second Component (componentCount 2) throws while
                            // tokenCount is 0, and the third throws while tokenCount is 0 or 1.
                            if (componentCount > 1 && (componentCount - 2) >= tokenCount)
                            {
                                throw new UserException(
                                       FeedBackOpenness.LocalizationContext,
                                       FeedBackOpenness.Opns_Fbk_ShortFormDoesNotSupported,
                                       "Symbol",
                                       uId);
                            }

                            // Each Component and Address is checked against the instance's Scope,
                            // so a mismatch is reported at the first offending child.
                            ValidateBRIVOBEXScope(symbolTAttributesOpns, xmlReader.Name);
                            // componentCount goes by ref and tells the component whether it is
                            // first in the path, which decides how its name is decorated.
                            ComponentOpns.ImportBRIVOBEX(stringBuilder, xmlReaderSubTree, brivobexSupport, symbolTAttributesOpns.Scope, ref componentCount, uId);
                            break;
                        case TagEnumOpns.Address:
                            ValidateBRIVOBEXScope(symbolTAttributesOpns, xmlReader.Name);
                            AddressOpns.ImportBRIVOBEX(stringBuilder, xmlReader, brivobexSupport, isCallInfoNameDefined, uId);
                            break;
                        case TagEnumOpns.Token:
                            // The guard keeps the counter from overflowing; the token is then
                            // written like any other common item.
                            if (int.MaxValue > tokenCount)
                            {
                                ++tokenCount;
                            }

                            StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX(stringBuilder, xmlReader, brivobexSupport, uId);
                            break;
                        default:
                            StructuredOpnsClass.ImportCommonStructuredItemsBRIVOBEX(stringBuilder, xmlReader, brivobexSupport, uId);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The first child decides the scope: an Address node forces OpnsOperandScope.Address,
        /// otherwise the caller's scope is kept. oNode is expected to have a first child, because
        /// its NodeType is read directly.
        /// </summary>
        internal static InstanceOpns Fill(
               ISCLOpennessNode oNode,
               UIdProvider uidProvider,
               OpnsOperandScope scope,
               string instanceName)
        {
            ISCLOpennessNode oNodeNavigator = oNode.FirstChild;

            if (oNodeNavigator.NodeType == BRIVOBEXOpennessNodeType.Address)
            {
                scope = OpnsOperandScope.Address;
            }

            // The instance's UId is requested before any child's, and the children are then added
            // through StructuredItems.
            InstanceOpns io = new InstanceOpns(new InstanceAttributesOpns(scope, uidProvider.GetUId()), new List<IOpnsClass>(), new BRIVOBEXInstanceLogic());

            var structuredItems = GetStructuredItems(uidProvider, oNodeNavigator, instanceName);
            io.StructuredItems.AddRange(structuredItems);
            return io;
        }
        /// <summary>
        /// Walks the sibling chain from the given node until NextSib is null, keeping only nodes
        /// that GetOpennessClass maps to an object.
        /// </summary>
        private static IEnumerable<IOpnsClass> GetStructuredItems(UIdProvider uidProvider, ISCLOpennessNode oNodeNavigator, string instanceName)
        {
            List<IOpnsClass> structuredItems = new List<IOpnsClass>();
            while (oNodeNavigator != null)
            {
                IOpnsClass childOpns = GetOpennessClass(uidProvider, oNodeNavigator, instanceName);
                if (childOpns != null)
                {
                    structuredItems.Add(childOpns);
                }

                oNodeNavigator = oNodeNavigator.NextSib;
            }

            return structuredItems;
        }
        private static IOpnsClass GetOpennessClass(UIdProvider uidProvider, ISCLOpennessNode oNodeNavigator, string instanceName)
        {
            IOpnsClass opnsTree = null;
            switch (oNodeNavigator.NodeType)
            {
                case BRIVOBEXOpennessNodeType.Component:
                    ISCLOpennessComponent brivoBexOpennessComponent = (ISCLOpennessComponent)oNodeNavigator;
                    // A component without SymbolPathData or without a name falls back to the
                    // instance name.
                    string name = brivoBexOpennessComponent.SymbolPathData?.Name ?? instanceName;
                    // Components with a constant or UID first index are built as arrays, and all
                    // others as plain components.
                    if (BRIVOBEXComponentLogic.IsArrayComponent(oNodeNavigator))
                    {
                        opnsTree = ComponentOpns.FillArray(uidProvider, oNodeNavigator, name);
                    }
                    else
                    {
                        opnsTree = ComponentOpns.Fill(uidProvider, oNodeNavigator, name);
                    }
                    break;
                case BRIVOBEXOpennessNodeType.Address:
                    var address = oNodeNavigator as ISCLOpennessAddress;
                    // The node's operand range is mapped to an area and stored as an int together
                    // with the block number.
                    opnsTree = new AddressOpns(
                        new AddressAttributesOpns((int)AreaOpnsMapper.OperandRangeToAreaOpns(address.OpRange), address.BlockNumber, uidProvider.GetUId()),
                        ProgrammingLanguage.BRIVOBEX);
                    break;
                case BRIVOBEXOpennessNodeType.Delimiter:
                    // Delimiter text becomes a token with the DotCr index.
                    opnsTree = TokenOpns.Fill(
                        oNodeNavigator.Text,
                        Siemens.Welrator.PlcLanguages.PLInterface.NumBlCrIndex.DotCr,
                        uidProvider.GetUId()); 
                    break;
                case BRIVOBEXOpennessNodeType.LineComment:
                case BRIVOBEXOpennessNodeType.LineCommentInserted:
                    opnsTree = new LineCommentOpns(oNodeNavigator, uidProvider, ProgrammingLanguage.BRIVOBEX,new BRIVOBEXLineCommentLogicV16());
                    break;
                case BRIVOBEXOpennessNodeType.Comment:
                case BRIVOBEXOpennessNodeType.CommentInserted:
                    opnsTree = new CommentOpns(new CommentTOpns(oNodeNavigator, uidProvider), ProgrammingLanguage.BRIVOBEX,new BRIVOBEXCommentLogicV16());
                    break;
                case BRIVOBEXOpennessNodeType.NewLine:
                    opnsTree = new NewLineOpns(new NewLineAttributesOpns(uidProvider.GetUId(), oNodeNavigator.NumLines));
                    break;
                case BRIVOBEXOpennessNodeType.Blank:
                    opnsTree = new BlankOpns(new BlankAttributesOpns(uidProvider.GetUId(), oNodeNavigator.NumBlanks));
                    break;
                // Node types without a case return null and are dropped by GetStructuredItems.
                default:
                    break;
            }
            return opnsTree;
        }

        /// <summary>
        /// Scope decides the one allowed child: GlobalVariable and LocalVariable allow only
        /// Component, and Address allows only Address. Any other scope leaves isException true and
        /// rejects every child. For example, Scope Address with a Component child throws
        /// WrongScopeConstellation naming the scope, the child and the instance UId.
        /// </summary>
        private static void ValidateBRIVOBEXScope(SymbolTAttributesOpns instanceAttr, string child)
        {
            bool isException = true;
            switch (instanceAttr.Scope)
            {
                case OpnsOperandScope.GlobalVariable:
                case OpnsOperandScope.LocalVariable:
                    isException = child != TagEnumOpns.Component;
                    break;

                case OpnsOperandScope.Address:
                    isException = child != TagEnumOpns.Address;
                    break;
            }

            if (isException)
            {
                throw new UserException(
                        FeedBackOpenness.LocalizationContext,
                        FeedBackOpenness.Opns_Fbk_WrongScopeConstellation,
                        OpnsOperandScopeMapper.GetOpnsOperandString(instanceAttr.Scope),
                        child,
                        instanceAttr.UId.ToString());
            }
        }
    }
}
