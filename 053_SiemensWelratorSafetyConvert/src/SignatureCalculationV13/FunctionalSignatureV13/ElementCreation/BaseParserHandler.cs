/*
 * Shared base for parser handlers that turn source elements of type TElem into functional elements
 * and place them in the parser context. Derived handlers implement CanHandle and Handle and rely
 * on the helpers here. TryCreateFunctionalElement obtains an element from the factory,
 * SetCurrentBasicBlock makes an element the context's current basic block, and
 * AddChildElementToBlock registers elements. Registration adds the element to the context's
 * current block element and then to the current basic block. After that the satellite handler adds
 * any dependent elements.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Ixx;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal abstract class BaseParserHandler<TElem, TKey> : IParserHandler<TElem, TKey>
        where TElem : class, ISourceElement
    {
        protected readonly IFunctionalElementFactory m_FeFactory;
        private readonly ISatelliteElementsHandler m_SatelliteElementsHandler;
        protected readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;

        public abstract bool CanHandle(TElem elem);
        public abstract bool Handle(TElem elem, IParserContext<TKey> context);

        protected BaseParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory)
        {
            if (functionalElementFactory == null)
            {
                throw new ArgumentNullException(nameof(functionalElementFactory));
            }

            if (satelliteElementsHandler == null)
            {
                throw new ArgumentNullException(nameof(satelliteElementsHandler));
            }
            if (functionalElementFactory == null)
            {
                throw new ArgumentNullException(nameof(functionalElementFactory));
            }
            m_FeFactory = functionalElementFactory;

            m_SatelliteElementsHandler = satelliteElementsHandler;
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
        }

        public bool TryCreateFunctionalElement(IParserContext<TKey> parserContext, TElem sourceObject, out IFunctionalElement functionalElement)
        {
            // Delegates to the factory with the context's current block element as parent. The
            // factory's return value tells whether functionalElement was produced.
            return m_FeFactory.TryGetFunctionalElement(parserContext.CurrentBlockElement, sourceObject, out functionalElement);
        }

        /// <summary>
        /// Adds the elements in enumeration order through the single-element overload. Each one
        /// therefore gets its basic-block relation and satellite elements before the next is added.
        /// </summary>
        public void AddChildElementToBlock(IParserContext<TKey> parserContext, IEnumerable<IFunctionalElement> functionalElements)
        {
            foreach (var functionalElement in functionalElements)
            {
                AddChildElementToBlock(parserContext, functionalElement);
            }
        }

        /// <summary>
        /// Precondition: parserContext.CurrentBasicBlock must be set, because both the basic-block
        /// relation and the satellite handling use it.
        /// </summary>
        public void AddChildElementToBlock(IParserContext<TKey> parserContext, IFunctionalElement functionalElement)
        {
            parserContext.CurrentBlockElement.AddChildElement(functionalElement);
            
            // Runs after the block-level add. The element is skipped here when it is the current
            // basic block, so a basic block is never its own child. Example: calling
            // SetCurrentBasicBlock(bb) and then this method with bb adds bb only to the block
            // element. In the reverse order, bb becomes a child of the previous basic block.
            AddBasicBlockRelation(parserContext, functionalElement);

            // Satellite elements are created last, after the element is already in both the block
            // element and the basic block.
            HandleSatelliteElements(parserContext, parserContext.CurrentBlockElement, functionalElement);
        }

        private void HandleSatelliteElements(IParserContext<TKey> parserContext, ICodeBlockFunctionalElement blockElement, IFunctionalElement functionalElement)
        {
            m_SatelliteElementsHandler.CheckAndAddNeededSatelliteElements(blockElement, functionalElement, parserContext.CurrentBasicBlock);
        }

        /// <summary>
        /// Switches the context's current basic block, so later AddChildElementToBlock calls attach
        /// their elements to it.
        /// </summary>
        protected void SetCurrentBasicBlock(IParserContext<TKey> parserContext, IFunctionalElement functionalElement)
        {
            var basicBlock = functionalElement as IBasicBlock<IFunctionalElement>;
            // Throws FunctionalSignatureException for an element that does not implement
            // IBasicBlock<IFunctionalElement>. In that case the current basic block is left
            // unchanged.
            if (basicBlock == null)
            {
                throw new FunctionalSignatureException($"Tried to use a element of type {functionalElement.FEType} as basicblock");
            }
            parserContext.CurrentBasicBlock = basicBlock;
        }

        private void AddBasicBlockRelation(IParserContext<TKey> parserContext, IFunctionalElement functionalElement)
        {
            if (!ReferenceEquals(functionalElement, parserContext.CurrentBasicBlock))
            {
                parserContext.CurrentBasicBlock.AddChildElement(functionalElement);
            }
        }
    }
}
