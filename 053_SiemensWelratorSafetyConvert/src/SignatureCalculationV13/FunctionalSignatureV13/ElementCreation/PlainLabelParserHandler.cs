/*
 * Parser handler for label nodes. It accepts any node whose IsLabel flag is set. For each such
 * node it creates a functional element through the inherited TryCreateFunctionalElement. If that
 * succeeds, it first makes the element the context's current basic block and then adds it as a
 * child element of the block being parsed. When creation fails it returns false, which makes
 * PlainBlockParser throw for the node.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using IFunctionalElementFactory = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories.IFunctionalElementFactory;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class PlainLabelParserHandler : PlainBaseParserHandler
    {
        public PlainLabelParserHandler(
            IFunctionalElementFactory functionalElementFactory,
            ISatelliteElementsHandler satelliteElementsHandler,
            IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFNodeInfoFactory fNodeInfoFactory,
            IOperandResolverContainer<IFNode, IFNode> operandResolverContainer)
            : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, fNodeInfoFactory, operandResolverContainer)
        {
        }

        /// <summary>
        /// A null element throws rather than returning false.
        /// </summary>
        public override bool CanHandle(IFNodeInfo elem)
        {
            if (elem == null)
            {
                throw new ArgumentNullException("elem");
            }

            return elem.IsLabel;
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

            IFunctionalElement jumpLabel;
            if (TryCreateFunctionalElement(context, elem, out jumpLabel))
            {
                // Both inherited steps run on the same element: first it becomes the current basic
                // block of the context, then it is added as a child of the block. Keep this order
                // when changing the method.
                SetCurrentBasicBlock(context, jumpLabel);
                AddChildElementToBlock(context, jumpLabel);

                return true;
            }

            // False is reported to PlainBlockParser, which then throws; no other handler is tried
            // for the label.
            return false;
        }
    }
}
