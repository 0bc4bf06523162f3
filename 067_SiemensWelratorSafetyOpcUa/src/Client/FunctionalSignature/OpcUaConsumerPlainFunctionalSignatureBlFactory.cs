/*
 * Variant of the base factory whose consumer elements read their data through a plain accessor
 * built from the consumer, the shared data member resolver and the runtimegroup.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal class OpcUaConsumerPlainFunctionalSignatureBlFactory : BaseOpcUaConsumerFunctionalSignatureBlFactory
    {
        public OpcUaConsumerPlainFunctionalSignatureBlFactory(IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver) : base(signatureFactory, dataMemberResolver)
        {
        }
        protected override IOpcUaConsumerDataAccessor GetOpcUaConsumerDataAccessor(IFOpcUaConsumer fOpcUaConsumer, IFRuntimegroup runtimegroup)
        {
            // Here the runtimegroup given to CreateFOpcUaConsumerFunctionalElement is used,
            // whereas the coded variant ignores it.
            return new OpcUaConsumerPlainDataAccessor(fOpcUaConsumer, m_DataMemberResolver, runtimegroup);
        }
    }
}
