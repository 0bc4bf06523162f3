/*
 * Builds and tracks the signature objects for functional elements under one chosen algorithm and
 * bit width. The constructor stores its collaborators and then creates a value factory for the bit
 * width. That value factory backs every value-creation and empty-value call, while CRC objects
 * come from the injected functional signature factory, using the current algorithm and the
 * debug-info flag. Each concrete signature created here is kept in a list, so resets (all of them,
 * or by signature type) can reinitialize them with an empty value of the current width. Changing
 * the algorithm or bit width swaps the value factory first and then resets every tracked
 * signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Central class with high specialisation and load")]
    internal class FSignatureFactory : IFSignatureFactory
    {
        #region private fields

        /// <summary>
        /// Holds every signature made by CreateForConcreteElementFSignature, in creation order;
        /// entries are only ever added here, and both reset methods walk this list.
        /// </summary>
        private readonly IList<IFSignature> m_FSignatures;

        private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;

        /// <summary>
        /// Replaced whenever InitializeSignature runs; until it has run, no signature value can be
        /// created, which is why the constructor calls it last.
        /// </summary>
        private IFSignatureValueFactory m_FSignatureValueFactory;
        /// <summary>
        /// Passed to every CRC request; after construction it is changed only by
        /// ChangeSignatureParametersAndReinitialize.
        /// </summary>
        private FSignatureAlgorithm m_SignatureAlgorithm;
        /// <summary>
        /// Stays null until FSignatureTypeGroupMappings is first read.
        /// </summary>
        private IFSignatureTypeGroupMappings m_SignatureTypeGroupMappings;

        private readonly ICompensationValueProviderFactory m_CompensationValueProviderFactory;
        /// <summary>
        /// Read once from the developer setting; when true, every CRC is requested with debug
        /// information.
        /// </summary>
        private readonly bool m_CreateDebugInfos;


        #endregion

        #region Constructors

        public FSignatureFactory(IFunctionalSignatureFactory functionalSignatureFactory, IFunctionalSignatureCompilerStorage functionalSignatureCompilerStorage, FSignatureAlgorithm algorithm,
            FSignatureBitWidth bitWidth, ICompensationValueProviderFactory compensationValueProviderFactory, IFailsafeDevSetting failsafeDevSetting)

        {
            m_FunctionalSignatureFactory = functionalSignatureFactory ?? throw new ArgumentNullException("functionalSignatureFactory");
            FunctionalSignatureCompilerStorage = functionalSignatureCompilerStorage ?? throw new ArgumentNullException("functionalSignatureCompilerStorage");
            m_SignatureAlgorithm = algorithm;
            m_CompensationValueProviderFactory = compensationValueProviderFactory ?? throw new ArgumentNullException("compensationValueProviderFactory");

            BitWidth = bitWidth;
            m_FSignatures = new List<IFSignature>();

            m_CreateDebugInfos = failsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SaveDetailedCompareInfosForFsProgram);

            // Must run after BitWidth is assigned, because the value factory is created for that
            // width.
            InitializeSignature();
        }

        #endregion

        #region Public Interface / Implementation of IFSignatureFactory

        /// <summary>
        /// Provides the appropriate FSignature for a reference to another FSignature.
        /// This is neccessary because the SignatureType of the referenced signature (local/global) can alter the signature value.
        /// </summary>
        /// <param name="fElement">a reference coresponding to a FElement</param>
        /// <param name="sigType">global or local Signature??</param>
        /// <returns>a proxy to the FSignature of the concrete datatype(partialelement), but with a specific local/global value</returns>
        public IFSignatureProvider CreateForReferenceObjectToLocalSignature(IFunctionalElement fElement, FSignatureType sigType)
        {
            // The sigType only picks which of the element's signatures is wrapped; the proxy is
            // tagged Ref2SLocalSignature whatever sigType is.
            return new FSignatureProxy(fElement.GetFElementFSignature(sigType).GetFSignature(), FReferenceType.Ref2SLocalSignature);
        }

        public IFunctionalSignatureCompilerStorage FunctionalSignatureCompilerStorage { get; }

        public IFSignatureTypeGroupMappings FSignatureTypeGroupMappings
        {
            get
            {
                // Created on first access and then reused for the lifetime of this factory.
                if (m_SignatureTypeGroupMappings == null)
                {
                    m_SignatureTypeGroupMappings = new FSignatureTypeGroupMappings();

                }
                return m_SignatureTypeGroupMappings;
            }
        }

        /// <summary>
        /// After construction only ChangeSignatureParametersAndReinitialize changes this, and it
        /// also rebuilds the value factory for the new width.
        /// </summary>
        public FSignatureBitWidth BitWidth { get; private set; }

        public IFSignatureCompensationValueProvider GetFSignatureCompensationValueProvider(IFunctionalElement element)
        {
            // The provider is chosen by the element's FEType, so elements of the same type get the
            // provider for that type.
            return m_CompensationValueProviderFactory.GetFSignatureCompensationValueProvider(element.FEType);
        }

        public IInterfaceCompensationValueProvider GetInterfaceCompensationValueProvider()
        {
            return m_CompensationValueProviderFactory.GetInterfaceCompensationValueProvider();
        }

        /// <summary>
        /// Create new realsignature.
        /// </summary>
        /// <param name="fElement">the element of this real signature</param>
        /// <param name="sigType">the type of the signature.</param>
        /// <param name="mayBeZero">some signatures may be zero, some not. Zero means empty/not there.</param>
        /// <returns>A real signature (concrete value that can not be virtual)</returns>
        public IFSignature CreateForConcreteElementFSignature(IFunctionalElement fElement, FSignatureType sigType, bool mayBeZero)
        {
            var sig = new FSignature(fElement, sigType, BitWidth, this, mayBeZero);

            // Registration is what lets ResetAllSignatures and ResetSignatures reach this
            // signature later; containers and proxies from the other create methods are not
            // registered.
            this.RegisterFSignature(sig);

            return sig;
        }

        public IFSignatureContainer CreateFSignatureContainer(IFunctionalElement fElement, SignatureValidity validSignatures)
        {
            return new FSignatureContainer(fElement, validSignatures, this);
        }

        public void ChangeSignatureParametersAndReinitialize(FSignatureAlgorithm algorithm, FSignatureBitWidth bitWidth)
        {
            // Nothing happens when both parameters are unchanged, so existing signature values
            // survive a call with the current settings.
            if ((m_SignatureAlgorithm != algorithm) ||
                (BitWidth != bitWidth))
            {
                m_SignatureAlgorithm = algorithm;

                BitWidth = bitWidth;

                // The value factory must be replaced before the reset, since the reset asks it for
                // the empty value; in the other order the signatures would be refilled with an
                // empty value of the old width.
                InitializeSignature();

                ResetAllSignatures();
            }
        }

        public void ResetAllSignatures()
        {
            // One set is passed to every call in the loop, so parts reachable from more than one
            // signature can be recognized as already reinitialized.
            var alreadyResetedFSignatureParts = new HashSet<IFSignaturePart>();

            foreach (var item in m_FSignatures.OfType<IFSignaturePart>())
            {
                item.ReInitializeValues(alreadyResetedFSignatureParts, BitWidth, GetEmptySignatureValue());
            }
        }

        public void ResetSignatures(FSignatureType signatureType)
        {
            ResetAllFSignaturesByType(signatureType);
        }

        public IFSignatureValue GetEmptySignatureValue()
        {
            return m_FSignatureValueFactory.GetEmptySignatureValue();
        }

        public IFSignatureValue CreateFSignatureValue(Int32 value)
        {
            return m_FSignatureValueFactory.CreateFSignatureValue(value);
        }
        public IFSignatureValue CreateFSignatureValue(UInt32 value)
        {
            return m_FSignatureValueFactory.CreateFSignatureValue(value);
        }

        public IFSignatureValue CreateFSignatureValue(UInt64 value)
        {
            return m_FSignatureValueFactory.CreateFSignatureValue(value);
        }

        public IFSignatureCrc CreateFSignatureCrc(FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The group selects the order algorithm through the type group mappings, and the CRC
            // is then requested as in the overload below.
            return CreateFSignatureCrc(FSignatureTypeGroupMappings.GetOrderAlgorithm(fSignatureTypeGroup));
        }

        public IFSignatureCrc CreateFSignatureCrc(FSignatureOrderAlgorithm fSignatureOrder = FSignatureOrderAlgorithm.OrderInvariant)
        {
            // Asks the injected factory for a CRC using the current algorithm, the requested order
            // and the debug flag; OrderInvariant is the default order.
            return m_FunctionalSignatureFactory.CreateFSignatureCrc(m_SignatureAlgorithm, fSignatureOrder, m_CreateDebugInfos);
        }

        void InitializeSignature()
        {
            m_FSignatureValueFactory = m_FunctionalSignatureFactory.CreateFSignatureValueFactory(BitWidth);
        }

        #endregion

        #region Private Support Stuff

        private void RegisterFSignature(IFSignature fSignature)
        {
            m_FSignatures.Add(fSignature);
        }

        private void ResetAllFSignaturesByType(FSignatureType signatureType)
        {
            var alreadyResetedFSignatureParts = new HashSet<IFSignaturePart>();

            // Only list entries that are both signature parts and signatures of the requested type
            // are reset; all others keep their values.
            foreach (var fSignature in m_FSignatures.OfType<IFSignaturePart>().Where(t => t is IFSignature && ((IFSignature)t).SignatureType == signatureType))
            {
                fSignature.ReInitializeValues(alreadyResetedFSignatureParts, BitWidth, GetEmptySignatureValue());
            }
        }
        #endregion
    }
}
