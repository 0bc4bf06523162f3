/*
 * Base for parser handlers that turn source elements of type TElem into functional elements and
 * attach them to the code block held in an IParserContext. Subclasses decide per element through
 * CanHandle and do the work in Handle, using the shared helpers here. Adding a child puts it into
 * the current code block, then into the current basic block unless it is that basic block, and
 * finally lets the satellite handler add dependent elements. So SetCurrentBasicBlock must have run
 * first, since the context's CurrentBasicBlock is dereferenced.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	abstract class BaseParserHandler<TElem, TKey> : IParserHandler<TElem, TKey>
		where TElem : class, ISourceElement
	{
		protected readonly IFunctionalElementFactory m_FeFactory;
		private readonly ISatelliteElementsHandler m_SatelliteElementsHandler;
		protected readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;

		protected BaseParserHandler(IFunctionalElementFactory functionalElementFactory, ISatelliteElementsHandler satelliteElementsHandler, IFunctionalSignatureBlFactory functionalSignatureBlFactory)
		{
			if (functionalElementFactory == null)
			{
				throw new ArgumentNullException("functionalElementFactory");
			}
			if (satelliteElementsHandler == null)
			{
				throw new ArgumentNullException(nameof(satelliteElementsHandler));
			}
			if (functionalElementFactory == null)
			{
				throw new ArgumentNullException("functionalElementFactory");
			}
			m_FeFactory = functionalElementFactory;
			m_SatelliteElementsHandler = satelliteElementsHandler;
			m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
		}

		public abstract bool CanHandle(TElem elem);
		public abstract bool Handle(TElem elem, IParserContext<TKey> context);


		/// <summary>
		/// Delegates to the factory with the context's current code block as parent; the factory's
		/// boolean result decides whether functionalElement is usable.
		/// </summary>
		public bool TryCreateFunctionalElement(IParserContext<TKey> parserContext, TElem sourceObject, out IFunctionalElement functionalElement)
		{
			return m_FeFactory.TryGetFunctionalElement(parserContext.CurrentBlockElement, sourceObject, out functionalElement);
		}

		/// <summary>
		/// Each element goes through the single-element overload in enumeration order, so every one
		/// gets its basic-block relation and satellite handling.
		/// </summary>
		public void AddChildElementToBlock(IParserContext<TKey> parserContext, IEnumerable<IFunctionalElement> functionalElements)
		{
			foreach (var functionalElement in functionalElements)
			{
				AddChildElementToBlock(parserContext, functionalElement);
			}
		}

		public void AddChildElementToBlock(IParserContext<TKey> parserContext, IFunctionalElement functionalElement)
		{
			parserContext.CurrentBlockElement.AddChildElement(functionalElement);
			AddBasicBlockRelation(parserContext, functionalElement);

			// Runs after both insertions, so satellite creators see the element already placed;
			// they receive the current basic block to add their own elements there.
			HandleSatelliteElements(parserContext, parserContext.CurrentBlockElement, functionalElement);
		}

		private void HandleSatelliteElements(IParserContext<TKey> parserContext, ICodeBlockFunctionalElement blockElement, IFunctionalElement functionalElement)
		{
			m_SatelliteElementsHandler.CheckAndAddNeededSatelliteElements(blockElement, functionalElement, parserContext.CurrentBasicBlock);
		}

		protected void SetCurrentBasicBlock(IParserContext<TKey> parserContext, IFunctionalElement functionalElement)
		{
			// Only elements implementing IBasicBlock can become the current basic block; any other
			// raises FunctionalSignatureException naming its FEType.
			var bb = functionalElement as IBasicBlock<IFunctionalElement>;

			if (bb == null)
			{
				throw new FunctionalSignatureException($"Tried to use a element of type {functionalElement.FEType} as basicblock");
			}

			parserContext.CurrentBasicBlock = bb;
		}

		private void AddBasicBlockRelation(IParserContext<TKey> parserContext, IFunctionalElement functionalElement)
		{
			// An element that was made the current basic block is still added to the code block
			// but is not nested into itself.
			if (functionalElement != parserContext.CurrentBasicBlock)
			{
				parserContext.CurrentBasicBlock.AddChildElement(functionalElement);
			}
		}
	}
}
