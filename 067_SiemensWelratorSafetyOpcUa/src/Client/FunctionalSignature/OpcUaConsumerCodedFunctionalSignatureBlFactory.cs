/*
 * Variant of the base factory whose consumer elements read their data through a coded accessor
 * built from the consumer, the coded tree and the shared data member resolver; the runtimegroup
 * argument is not passed on.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal class OpcUaConsumerCodedFunctionalSignatureBlFactory : BaseOpcUaConsumerFunctionalSignatureBlFactory
    {
        private readonly ICodedTree m_CodedTree;

        public OpcUaConsumerCodedFunctionalSignatureBlFactory(ICodedTree codedTree, IFSignatureFactory signatureFactory,
            IDataMemberResolver dataMemberResolver) : base(signatureFactory, dataMemberResolver)
        {
            // Stored without a null check and handed to every accessor this factory creates.
            m_CodedTree = codedTree;
        }
        protected override IOpcUaConsumerDataAccessor GetOpcUaConsumerDataAccessor(IFOpcUaConsumer fOpcUaConsumer, IFRuntimegroup runtimegroup)
        {
            return new OpcUaConsumerCodedDataAccessor(fOpcUaConsumer, m_CodedTree, m_DataMemberResolver);
        }
    }
}
