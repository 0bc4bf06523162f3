/*
 * Reference object element whose identity and data type are taken from the first of its local data
 * elements. Elements are appended through AddLocalDataElement in arrival order, and only index 0
 * feeds GetIdentityPart, HasIdentityPart and DataType.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class ReferenceObjectFunctionalElement : IntrinsicFunctionalElement, IReferenceObjectFunctionalElement
    {
        public override IFSignaturePart GetIdentityPart(IdentityType identityType)
        {
           // Needs at least one local data element, or the List indexer throws
           // ArgumentOutOfRangeException; the first element must also implement
           // IFSignatureCalculationPartProvider, or the cast throws InvalidCastException.
           return ((IFSignatureCalculationPartProvider)LocalDataElements[0]).GetIdentityPart(identityType);
        }

        public override bool HasIdentityPart(IdentityType identityType)
        {
          return ((IFSignatureCalculationPartProvider)LocalDataElements[0]).HasIdentityPart(identityType);
        }

        public IList<IReferenceObjectOwner> LocalDataElements
        {
            get;
        }

        protected override uint DataType
        {
            get
            {
                // Has the same precondition as the identity members: the first element added
                // decides the type.
                return LocalDataElements[0].ReferencedDataType;
            }
        }

        public ReferenceObjectFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory) : base(parent, fSignatureFactory)
        {
            LocalDataElements = new List<IReferenceObjectOwner>();
        }

        public void AddLocalDataElement(IReferenceObjectOwner functionalElement)
        {
            // No duplicate check is made, so the same owner can be added more than once; the order
            // of addition decides which element is first.
            LocalDataElements.Add(functionalElement);
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this);
        }
    }
}
