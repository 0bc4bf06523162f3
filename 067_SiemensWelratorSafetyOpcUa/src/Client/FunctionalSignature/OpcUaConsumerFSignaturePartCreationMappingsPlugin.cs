/*
 * Registers one signature part creator. For the OpcUaConsumerProperties part type, it supplies a
 * delegate that builds an FSignaturePartOpcUaConsumerProperties for a given functional element.
 * The part factory, the signature factory and both block interface calculator objects are taken
 * from the FunctionalSignatureBlFactory of the extension context each time the delegate runs.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation.SignatureParts;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal class OpcUaConsumerFSignaturePartCreationMappingsPlugin : IFSignaturePartCreationMappingsPlugin
    {
        private readonly IFunctionalSignatureExtensionContext m_FunctionalSignatureExtensionContext;

        public OpcUaConsumerFSignaturePartCreationMappingsPlugin(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            m_FunctionalSignatureExtensionContext = functionalSignatureExtensionContext ?? throw new ArgumentNullException(nameof(functionalSignatureExtensionContext));
        }

        /// <summary>
        /// Yields a single mapping, and only on enumeration. The delegate is bound to the instance
        /// method below, so it keeps this plugin and its context reachable.
        /// </summary>
        public IEnumerable<Tuple<FSignaturePartType, Func<IFunctionalElement, object[], IFSignaturePart>>> FSignaturePartCreationMappings
        {
            get
            {
                yield return new Tuple<FSignaturePartType, Func<IFunctionalElement, object[], IFSignaturePart>>(
                    FSignaturePartType.OpcUaConsumerProperties, GetOpcUaConsumerPropertiesPart);
            }
        }

        /// <summary>
        /// args is ignored. The element is cast directly to IFEFSignatureCalculationDataProvider,
        /// so an element that does not implement it causes an InvalidCastException when the
        /// delegate is invoked.
        /// </summary>
        private IFSignaturePart GetOpcUaConsumerPropertiesPart(IFunctionalElement element, object[] args)
        {
            return new FSignaturePartOpcUaConsumerProperties(
                m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignaturePartFactory(),
                m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(),
                (IFEFSignatureCalculationDataProvider)element,
                m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculatorFactory(),
                m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculator());
        }
    }
}
