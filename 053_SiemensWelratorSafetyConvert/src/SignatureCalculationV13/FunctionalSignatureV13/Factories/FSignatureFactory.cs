/*
 * Builds the pieces of a functional signature: signatures, containers, proxies, signature values
 * and CRC calculators. The constructor stores its dependencies and asks the functional signature
 * factory for a value factory that matches the bit width. All value requests are then delegated to
 * that value factory. CRC requests go back to the functional signature factory, always with the
 * shared algorithm and with an order algorithm that is either given directly or looked up by type
 * group. Each signature created for a concrete element or a callee parameter is recorded in an
 * internal list, and the factory passes itself to the signatures and containers it builds.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    /// <summary>
    /// Default factory to create sub part of a functional signature.
    /// Like crc calculators, signature values and functional signature components.
    /// </summary>
    internal class FSignatureFactory : IFSignatureFactory
    {
        #region Fields
        /// <summary>
        /// Every signature produced by the two creation methods is appended here; proxies and
        /// containers are not added.
        /// </summary>
        private readonly IList<IFSignature> m_FSignatures;
        private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;
        // shared between all signatures
        private readonly FSignatureAlgorithm m_SignatureAlgorithm;
        private readonly ICompensationValueProviderFactory m_CompensationValueProviderFactory;

        private IFSignatureValueFactory m_FSignatureValueFactory;
        private IFSignatureTypeGroupMappings m_SignatureTypeGroupMappings;
        #endregion

        #region Properties
        /// <summary>
        /// Get the w index bit width
        /// </summary>
        public FSignatureBitWidth BitWidth { get; }
        #endregion
        #region Constructor
        /// <summary>
        /// The constructor rejects only a null functional signature factory. The value factory is
        /// created before the constructor returns, so the value methods work on any constructed
        /// instance.
        /// </summary>
        public FSignatureFactory(IFunctionalSignatureFactory functionalSignatureFactory,
            FSignatureAlgorithm algorithm,
            FSignatureBitWidth bitWidth, ICompensationValueProviderFactory compensationValueProviderFactory)
        {
            if (functionalSignatureFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureFactory");
            }
            m_FunctionalSignatureFactory = functionalSignatureFactory;
            m_SignatureAlgorithm = algorithm;
            m_CompensationValueProviderFactory = compensationValueProviderFactory;
            BitWidth = bitWidth;
            m_FSignatures = new List<IFSignature>();
            InitializeSignature();
        }
        #endregion

        #region Methods
        public IFSignatureProvider CreateForReferenceObjectToLocalSignature(IFunctionalElement fElement, FSignatureType sigType)
        {
            // The element's existing signature of the requested type is wrapped in a proxy marked
            // as a reference to a local signature, so no new signature is created or registered.
            return new FSignatureProxy(fElement.GetFElementFSignature(sigType).GetFSignature(),FReferenceType.Ref2SLocalSignature);
        }

        public IFSignatureTypeGroupMappings FSignatureTypeGroupMappings
        {
            get
            {
                // The mappings are created on first access and the same instance is reused after
                // that.
                if (m_SignatureTypeGroupMappings == null)
                {
                    m_SignatureTypeGroupMappings = new FSignatureTypeGroupMappings();
                }
                return m_SignatureTypeGroupMappings;
            }
        }

        public IFSignatureCompensationValueProvider GetFSignatureCompensationValueProvider()
        {
            return m_CompensationValueProviderFactory.GetFSignatureCompensationValueProvider();
        }

        public IInterfaceCompensationValueProvider GetInterfaceCompensationValueProvider()
        {
            return m_CompensationValueProviderFactory.GetInterfaceCompensationValueProvider();
        }

        public IFSignature CreateForConcreteElementFSignature(IFunctionalElement fElement, FSignatureType sigType)
        {
            // The signature receives this factory so that it can create its own values and CRCs
            // with the same bit width and algorithm.
            IFSignature r = new FSignature(fElement, sigType, BitWidth,this);
            RegisterFSignature(r);
            return r;
        }

        public IFSignature CreateForCalleesParameterReference(IFunctionalElement fElement, string sectionName, uint sectionPos)
        {
            // The CRC uses the default order-invariant ordering and is fed the section name first
            // and the position second. The resulting value becomes the call signature's initial
            // value.
            IFSignatureCrc crc = CreateFSignatureCrc();
            crc.CalcFuncSigCRC_NextValue(sectionName);
            crc.CalcFuncSigCRC_NextValue(sectionPos);
            // Important RefChartNameToAccessToCallee and the position of the callees parameter leds to a unique value according to the line context switch lines
            string refChartName = string.Format("{0}_{1}", sectionName, sectionPos);
            IFSignature r = new FSignature(fElement, FSignatureType.CallSignature, BitWidth, crc.CurrentValue, refChartName);
            RegisterFSignature(r);
            return r;
        }

        public IFSignatureContainer CreateFSignatureContainer(IFunctionalElement fElement, int validSignatures)
        {
            return new FSignatureContainer(fElement, validSignatures, this);
        }

        /// <summary>
        /// The value factory is always set here, because the constructor calls InitializeSignature.
        /// </summary>
        public IFSignatureValue GetEmptySignatureValue()
        {
            return m_FSignatureValueFactory.GetEmptySignatureValue();
        }

        public IFSignatureValue CreateFSignatureValue(int value)
        {
            return m_FSignatureValueFactory.CreateFSignatureValue(value);
        }

        public IFSignatureValue CreateFSignatureValue(uint value)
        {
            return  m_FSignatureValueFactory.CreateFSignatureValue(value);
        }

        public IFSignatureCrc CreateFSignatureCrc(FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The type group is mapped to its order algorithm through the lazily created mappings,
            // and the CRC is then built by the overload below.
            return CreateFSignatureCrc(FSignatureTypeGroupMappings.GetOrderAlgorithm(fSignatureTypeGroup));
        }

        public IFSignatureCrc CreateFSignatureCrc(FSignatureOrderAlgorithm fSignatureOrder = FSignatureOrderAlgorithm.OrderInvariant)
        {
            // Whatever the order, the algorithm passed to the constructor is used, so all CRCs
            // from one factory share it.
            return m_FunctionalSignatureFactory.CreateFSignatureCrc(m_SignatureAlgorithm, fSignatureOrder);
        }
        #endregion

        #region Helpers
        private void InitializeSignature()
        {
            // This must run after BitWidth is assigned, because the bit width selects the kind of
            // value factory that is created.
            m_FSignatureValueFactory = m_FunctionalSignatureFactory.CreateFSignatureValueFactory(BitWidth);
        }

        private void RegisterFSignature(IFSignature fSignature)
        {
            m_FSignatures.Add(fSignature);
        }
        #endregion
    }
}
