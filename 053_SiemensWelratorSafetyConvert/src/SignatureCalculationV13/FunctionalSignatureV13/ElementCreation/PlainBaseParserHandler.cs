/*
 * Abstract base for parser handlers that turn plain IFNodeInfo nodes into functional elements. The
 * constructor accepts only a plain kind of functional-signature factory and non-null node-info and
 * operand-resolver dependencies, so the plain-typed factory property below can cast without
 * checking. Subclasses inherit two helpers: one fetches the functional element that stands for an
 * irrelevant node in the current block, and one records which contact element feeds a parameter of
 * an operation element.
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
    internal abstract class PlainBaseParserHandler : BaseParserHandler<IFNodeInfo, IFNode>, IPlainParserHandlerActions, IParserHandlerActions
    {
        protected PlainBaseParserHandler(
            IFunctionalElementFactory functionalElementFactory,
            ISatelliteElementsHandler satelliteElementsHandler,
            IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFNodeInfoFactory fNodeInfoFactory,
            IOperandResolverContainer<IFNode, IFNode> operandResolverContainer)
            : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory)
        {
            // The `is` test also fails for a null factory, so a missing factory reaches the caller
            // as an ArgumentException here rather than an ArgumentNullException. Passing this
            // check is what makes the cast in FunctionalSignatureBlFactory below succeed.
            if (!(functionalSignatureBlFactory is IPlainFunctionalSignatureBlFactory))
            {
                throw new ArgumentException("Got a FunctionalSignatureBlFactory that is not a plain one");
            }
            if (fNodeInfoFactory == null)
            {
                throw new ArgumentNullException("fNodeInfoFactory");
            }
            if (operandResolverContainer == null)
            {
                throw new ArgumentNullException("operandResolverContainer");
            }

            FNodeInfoFactory = fNodeInfoFactory;
            OperandResolvers = operandResolverContainer;
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public IFNodeInfoFactory FNodeInfoFactory { get; private set; }

        protected IOperandResolverContainer<IFNode, IFNode> OperandResolvers { get; private set; }

        /// <summary>
        /// Hides the base property and casts the base factory field to the plain interface; this
        /// works only because the constructor rejected any factory that is not plain.
        /// </summary>
        public new IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory
        {
            get
            {
                return (IPlainFunctionalSignatureBlFactory)m_FunctionalSignatureBlFactory;
            }
        }

        /// <summary>
        /// Asks the element factory for the element of the current block element that matches the
        /// shared irrelevant node info. It never falls through silently: when the lookup reports
        /// failure, the method throws FunctionalSignatureException instead of returning null.
        /// </summary>
        public IFunctionalElement CreateFeForIrrelevantNode(IParserContext<IFNode> parserContext)
        {
            IFunctionalElement irrelevantFE;
            if (m_FeFactory.TryGetFunctionalElement(
                parserContext.CurrentBlockElement,
                FNodeInfoFactory.GetIrrelevantFNodeInfo(),
                out irrelevantFE))
            {
                return irrelevantFE;
            }

            throw new FunctionalSignatureException("Tried to get a irrelevant FunctionalElement fails");
        }

        /// <summary>
        /// The cast throws InvalidCastException when operationFe is not an
        /// AttributedBaseFunctionalElement of IFNodeInfo; the contact element is stored under the
        /// parameter node in that element's ParameterTargets.
        /// </summary>
        public void LinkParameterTargets(IFunctionalElement operationFe, IFNode param, IFunctionalElement contactFe)
        {
            ((AttributedBaseFunctionalElement<IFNodeInfo>)operationFe).SourceData.ParameterTargets[param] = contactFe;
        }
    }
}
