/*
 * Derives the signatures of a program tree from one tree object, which has to implement
 * BaseFunctionalElement, IModuleDriverHwDataProvider and IShsDataProvider, and is cast to each as
 * a property needs it. Software and communication signatures are read from the tree's element
 * signatures by FSignatureType. Hardware signatures are raw provider data wrapped by the signature
 * factory. The two overall values combine these. Nothing is cached, so every property read
 * computes its value again.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class CalculatedSignatures : ICalculatedSignatures
    {
        private readonly IFProgramFETree m_FProgramFeTree;
        private readonly IFSignatureFactory m_SignatureFactory;

        public CalculatedSignatures(IFProgramFETree fProgramFeTree, IFSignatureFactory signatureFactory)
        {
            // Both dependencies are required, so a null fails at construction instead of on the
            // first property read.
            this.m_FProgramFeTree = fProgramFeTree ?? throw new ArgumentNullException("fProgramFeTree");
            this.m_SignatureFactory = signatureFactory ?? throw new ArgumentNullException("signatureFactory");
        }
 
        public IFSignatureValue OverallFunctionalSignature
        {
            get
            {
                // Combines software functional, then hardware functional, then communication
                // address; CommunicationPropertiesSignature is not part of this sum.
                var result = SoftwareFunctionalSignature.Clone();
                result.Add(HardwareFunctionalSignature);
                result.Add(CommunicationAdressSignature);
 
                return result;
            }
        }
 
        public IFSignatureValue OverallSystemSignature
        {
            get
            {
                // Same pattern without any communication part: software system plus hardware
                // system.
                var result = SoftwareSystemSignature.Clone();
                result.Add(HardwareSystemSignature);
 
                return result;
            }
        }
 
        public IFSignatureValue SoftwareFunctionalSignature
        {
            get { return ((BaseFunctionalElement)m_FProgramFeTree).GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue; }
        }
 
        public IFSignatureValue SoftwareSystemSignature
        {
            get { return ((BaseFunctionalElement)m_FProgramFeTree).GetFElementFSignature(FSignatureType.SystemSignature).SignatureValue; }
        }
 
        public IFSignatureValue HardwareFunctionalSignature
        {
            // The cast throws InvalidCastException if the tree object lacks this provider
            // interface, and the raw hardware data goes through the factory again on each read.
            get { return m_SignatureFactory.CreateFSignatureValue(((IModuleDriverHwDataProvider)m_FProgramFeTree).GetHwDataSignature()); }
        }
 
        public IFSignatureValue HardwareSystemSignature
        {
            get { return m_SignatureFactory.CreateFSignatureValue(((IShsDataProvider)m_FProgramFeTree).GetSystemHardwareSignature()); }
        }

        public IFSignatureValue CommunicationPropertiesSignature
        {
            get { return ((BaseFunctionalElement)m_FProgramFeTree).GetFElementFSignature(FSignatureType.CommunicationPropertiesSignature).SignatureValue; }
        }

        public IFSignatureValue CommunicationAdressSignature
        {
            get { return ((BaseFunctionalElement)m_FProgramFeTree).GetFElementFSignature(FSignatureType.CommunicationAddressSignature).SignatureValue; }
        }
    }
}
