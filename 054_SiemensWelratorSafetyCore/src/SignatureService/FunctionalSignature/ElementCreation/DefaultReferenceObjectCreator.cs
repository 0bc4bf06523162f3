using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Reference creator used when no more specific one in the provider's list accepts the element;
    /// it accepts any IReferenceObjectOwner.
    /// </summary>
    internal class DefaultReferenceObjectCreator : ISatelliteObjectCreator
    {
        protected readonly IFunctionalElementFactory m_FunctionalElementFactory;

        public DefaultReferenceObjectCreator(IFunctionalElementFactory functionalElementFactory)
        {
            if (functionalElementFactory == null)
            {
                throw new ArgumentNullException("functionalElementFactory");
            }

            m_FunctionalElementFactory = functionalElementFactory;
        }

        public virtual bool HandlesElement(IFunctionalElement functionalElement)
        {
            return functionalElement is IReferenceObjectOwner;
        }

        /// <summary>
        /// Creates a FunctionalElement which represents the reference object for an IReferenceObjectOwner. The method expects that the given codeBlock FunctionalElement
        /// supports a child element as a result of some code analysis of its coded code block. Finally a method adds the created reference element as a child to the given
        /// code block element and to the basic block, because every FunctionalElement required a BasicBlock element as special functional element which contains
        /// all classified elements of a code block
        /// </summary>
        /// <param name="blockFElem">A functional element which represents the coded code block.</param>
        /// <param name="newFE">The new child functional element as a result of some code analysis for the given block functional element.</param>
        /// <param name="basicBlock">The basic block to which the new functional element should be added as well.</param>
        /// <returns>true, in case of success; otherwise false</returns>
        public bool HandleObjectCreation(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newFE, IBasicBlock<IFunctionalElement> basicBlock)
        {
            // Returns false without touching the block when the element owns no reference object.
            if (HandlesElement(newFE))
            {
                // At most one interface reference is created per associated owner; later owners
                // that share it only add their local data below.
                if (!blockFElem.IsAssociatedInterfaceRefDefined(newFE))
                {
                    IFunctionalElement interfaceRef = CreateAppropriateReferenceObjectFunctionalElement(blockFElem, newFE);
                    blockFElem.AddInterfaceRef(interfaceRef);
                    ((IReferenceObjectOwner) newFE).ReferencedObject = interfaceRef;
                }

                // Runs on every call, whether or not the interface reference was just created, so
                // each owner's local data is recorded.
                blockFElem.AddLocaDataToAssociatedInterfaceRef(newFE);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Override point for creators that need a different reference element; the default asks
        /// the factory.
        /// </summary>
        protected virtual IFunctionalElement CreateAppropriateReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement localDataElement)
        {
            return m_FunctionalElementFactory.GetReferenceObjectFunctionalElement(parentFElement, localDataElement);
        }
    }
}
