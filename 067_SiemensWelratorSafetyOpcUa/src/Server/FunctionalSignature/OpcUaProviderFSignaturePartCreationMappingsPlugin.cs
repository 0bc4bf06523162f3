/*
 * Registers how the OpcUaProviderProperties signature part is created. That part type is mapped to
 * a delegate which builds the part from the context's part factory and signature factory plus the
 * element being signed.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation.SignatureParts;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderFSignaturePartCreationMappingsPlugin : IFSignaturePartCreationMappingsPlugin
    {
        private readonly IFunctionalSignatureExtensionContext m_FunctionalSignatureExtensionContext;

        public OpcUaProviderFSignaturePartCreationMappingsPlugin(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {

            // The context is required because the creation delegate reads both factories from it
            // each time a part is made.
            m_FunctionalSignatureExtensionContext = functionalSignatureExtensionContext ?? throw new System.ArgumentNullException(nameof(functionalSignatureExtensionContext));
        }

        /// <summary>
        /// Each mapping pairs a part type with a function that takes the element and extra
        /// arguments and returns the part; only one mapping is yielded here.
        /// </summary>
        public IEnumerable<System.Tuple<FSignaturePartType, System.Func<IFunctionalElement, object[], IFSignaturePart>>> FSignaturePartCreationMappings
        {
            get
            {
                // The delegate is bound to this instance, so it keeps using this plugin's context
                // after the enumeration ends.
                yield return new System.Tuple<FSignaturePartType, System.Func<IFunctionalElement, object[], IFSignaturePart>>(FSignaturePartType.OpcUaProviderProperties, GetOpcUaProviderPropertiesPart);
            }
        }

        /// <summary>
        /// The factories are fetched from the context on each call rather than cached, so a part
        /// always uses the context's current BL factory.
        /// </summary>
        private IFSignaturePart GetOpcUaProviderPropertiesPart(IFunctionalElement element, object[] args)
        {
            return new FSignaturePartOpcUaProviderProperties(
                m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignaturePartFactory(),
                m_FunctionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(),
                (IFEFSignatureCalculationDataProvider)element);
        }
    }
}
