/*
 * Reference object element rebuilt from persisted, know-how-protected signature data. It collects
 * local data elements like the live reference object and exposes the stored element through the
 * restored-element calculation interface. Unlike ReferenceObjectFunctionalElement, it overrides
 * neither the identity parts, the data type nor visualization, so those come from its base.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class RestoredReferenceObjectFunctionalElement : IntrinsicFunctionalElement, IReferenceObjectFunctionalElement, IRestoredElementSignatureCalculationDataProvider,IFEFSignatureCalculationDataProvider
    {
        public IList<IReferenceObjectOwner> LocalDataElements { get; }

        private readonly Entities.FOM.IKnowHowProtectedFunctionalSignatureElement m_PersistentElementStorage;

        public RestoredReferenceObjectFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory,Entities.FOM.IKnowHowProtectedFunctionalSignatureElement functionalSignatureElementStorage) : base(parent, fSignatureFactory)
        {
            LocalDataElements = new List<IReferenceObjectOwner>();
            // Kept as given and returned unchanged by FunctionalSignatureElementStorage.
            this.m_PersistentElementStorage = functionalSignatureElementStorage;
        }

        public void AddLocalDataElement(IReferenceObjectOwner functionalElement)
        {
            // Appended in arrival order; nothing in this class reads the list.
            LocalDataElements.Add(functionalElement);
        }

        Entities.FOM.IKnowHowProtectedFunctionalSignatureElement IRestoredElementSignatureCalculationDataProvider.FunctionalSignatureElementStorage
        {
            get
            {
                return m_PersistentElementStorage;
            }
        }
    }
}
