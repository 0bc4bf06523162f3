/*
 * Base class for parser handlers that work on plain-language nodes. The constructor checks that it
 * gets the plain kind of signature BL factory, a node-info factory and an operand resolver
 * container, and keeps the last two for derived handlers. The class adds two helpers. One asks the
 * element factory for the element that stands for an irrelevant node in the current block. The
 * other records, in an operation element's source data, which contact element a parameter node
 * points at.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using static Constants;
    using Entities;
    using Entities.Components;
    using Entities.Factories;
    using Factories;
    using Interface.TreeBuilder.Nodes;
    using IFNodeInfo = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFNodeInfo;
    using IFNodeInfoFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFNodeInfoFactory;
    using IFunctionalElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFunctionalElement;
    using IFunctionalElementFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.IFunctionalElementFactory;

    internal abstract class PlainBaseParserHandler : BaseParserHandler<IFNodeInfo, IFNode>, IPlainParserHandlerActions
    {
        protected PlainBaseParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler,
            IFunctionalSignatureBlFactory functionalSignatureBlFactory, IFNodeInfoFactory fNodeInfoFactory, IOperandResolverContainer<IFNode, IFNode> operandResolverContainer)
            : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory)
        {
            // The `is` test is also false for null, so a null factory fails here with
            // ArgumentException rather than ArgumentNullException.
            if (!(functionalSignatureBlFactory is IPlainFunctionalSignatureBlFactory))
            {
                throw new ArgumentException("Got a FunctionalSignatureBlFactory that is not a plain one");
            }

            if (fNodeInfoFactory == null)
            {
                throw new ArgumentNullException(nameof(fNodeInfoFactory));
            }

            if (operandResolverContainer == null)
            {
                throw new ArgumentNullException(nameof(operandResolverContainer));
            }

            FNodeInfoFactory = fNodeInfoFactory;
            OperandResolvers = operandResolverContainer;
        }

        /// <summary>
        /// Derived handlers use this, for example for the irrelevant node info requested in
        /// CreateFeForIrrelevantNode.
        /// </summary>
        public IFNodeInfoFactory FNodeInfoFactory { get; }

        protected IOperandResolverContainer<IFNode, IFNode> OperandResolvers { get; }

        /// <summary>
        /// Relies on the constructor's type check; if the stored factory were not the plain kind,
        /// this cast would throw InvalidCastException.
        /// </summary>
        public IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory => (IPlainFunctionalSignatureBlFactory)m_FunctionalSignatureBlFactory;

        /// <summary>
        /// Looks up an element keyed by the context's current block element and the factory's
        /// irrelevant node info; if the lookup reports failure, a FunctionalSignatureException is
        /// thrown instead of returning null.
        /// </summary>
        public IFunctionalElement CreateFeForIrrelevantNode(IParserContext<IFNode> parserContext)
        {
            if (m_FeFactory.TryGetFunctionalElement(parserContext.CurrentBlockElement, FNodeInfoFactory.GetIrrelevantFNodeInfo(), out IFunctionalElement irrelevantFe))
            {
                return irrelevantFe;
            }

            throw new FunctionalSignatureException("Tried to get a irrelevant FunctionalElement fails");
        }

        /// <summary>
        /// The operation element must be an AttributedBaseFunctionalElement over IFNodeInfo,
        /// otherwise the cast throws InvalidCastException; the parameter node itself is the key
        /// under which the contact element is stored.
        /// </summary>
        public void LinkParameterTargets(IFunctionalElement operationFe, IFNode param, IFunctionalElement contactFe)
        {
            ((global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.AttributedBaseFunctionalElement<IFNodeInfo>)operationFe).SourceData.ParameterTargets[param] = contactFe;
        }
    }
}
