/*
 * Creates the reference object that a newly added functional element needs and registers it on the
 * enclosing code block. HandleObjectCreation first checks HandlesElement. It builds a reference
 * object through the shared element factory only when the block has none associated with the
 * element yet. It then attaches the element's local data to that associated reference in every
 * handled case. Subclasses can narrow HandlesElement or change how the reference object is built.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    // DISCLAIMER!!!
    // This default implementation is very dangerous,
    // because it also handles reference objects that are not handled yet (e.g. FB)
    // Be careful and consider using a more precise filter (but still not tighter than necessary)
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

        public bool HandleObjectCreation(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newFE, IBasicBlock<IFunctionalElement> basicBlock)
        {
            if (HandlesElement(newFE))
            {
                // The reference object is created once per associated interface reference. A later
                // element that maps to an existing one skips creation and only adds its local
                // data.
                if (!blockFElem.IsAssociatedInterfaceRefDefined(newFE))
                {
                    IFunctionalElement refObj =
                        CreateAppropriateReferenceObjectFunctionalElement(blockFElem, newFE);
                    blockFElem.AddInterfaceRef(refObj);
                    ((IReferenceObjectOwner)newFE).ReferencedObject = refObj;
                }

                // This step runs on both paths, so the first element and each later element
                // sharing the reference all contribute their local data.
                blockFElem.AddLocaDataToAssociatedInterfaceRef(newFE);

                return true;
            }
            // Returning false tells the caller this creator did not accept the element and added
            // nothing to the block.
            return false;
        }

        protected virtual IFunctionalElement CreateAppropriateReferenceObjectFunctionalElement(
            ICodeBlockFunctionalElement parentFElement, IFunctionalElement localDataElement)
        {
            return m_FunctionalElementFactory.GetReferenceObjectFunctionalElement(parentFElement, localDataElement);
        }
    }
}
