/*
 * Parser handler for contact nodes. It accepts any node whose IsContact flag is set. It creates
 * the node's functional element through the inherited TryCreateFunctionalElement and registers it
 * in the context's variable scope under the node's source element. It does not add the element to
 * the block as a child, unlike the label handler. When creation fails it returns false, which
 * PlainBlockParser turns into a "no handler" exception.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.PSScope;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using IFunctionalElementFactory = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories.IFunctionalElementFactory;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class PlainContactParserHandler : PlainBaseParserHandler
    {
        public PlainContactParserHandler(
            IFunctionalElementFactory functionalElementFactory,
            ISatelliteElementsHandler satelliteElementsHandler,
            IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFNodeInfoFactory fNodeInfoFactory,
            IOperandResolverContainer<IFNode, IFNode> operandResolverContainer)
            : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, fNodeInfoFactory, operandResolverContainer)
        {
        }

        /// <summary>
        /// A null element throws instead of answering false, so callers must not probe with null.
        /// </summary>
        public override bool CanHandle(IFNodeInfo elem)
        {
            if (elem == null)
            {
                throw new ArgumentNullException("elem");
            }

            return elem.IsContact;
        }

        public override bool Handle(IFNodeInfo elem, IParserContext<IFNode> context)
        {
            if (elem == null)
            {
                throw new ArgumentNullException("elem");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            IFunctionalElement contactFe;

            if (TryCreateFunctionalElement(context, elem, out contactFe))
            {
                // Keying by the source element lets later handlers that share this context find
                // the contact through the scope; the contact is not added as a child element of
                // the block here.
                context.VariablesScope.AddVariable(elem.SourceElement, contactFe, false);
                return true;
            }

            // Returning false makes PlainBlockParser throw for this node instead of trying another
            // handler.
            return false;
        }
    }
}
