/*
 * Coded variant of the OPC UA provider element factory: provider data is read through a coded tree
 * and a data member resolver. Both are kept from construction and passed to each new accessor.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation.SignatureParts;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderCodedFunctionalSignatureBlFactory : BaseOpcUaProviderFunctionalSignatureBlFactory
    {
        private readonly ICodedTree m_CodedTree;
        private readonly IDataMemberResolver m_DataMemberResolver;

        public OpcUaProviderCodedFunctionalSignatureBlFactory(ICodedTree codedTree, IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver) : base(signatureFactory)
        {
            // The coded tree is stored as given with no null check; only the resolver below is
            // required.
            m_CodedTree = codedTree;
            m_DataMemberResolver = dataMemberResolver ?? throw new System.ArgumentNullException(nameof(dataMemberResolver));
        }

        protected override IOpcUaProviderDataAccessor GetOpcUaProviderDataAccessor(IFOpcUaProvider fOpcUaProvider)
        {
            // A new coded accessor is created for each provider, and all of them share the tree
            // and resolver held by this factory.
            return new OpcUaProviderCodedDataAccessor(fOpcUaProvider, m_CodedTree, m_DataMemberResolver);
        }

    }
}
