/*
 * Container-based factory that hands out business logic factories for consumer signatures, in
 * plain and coded form, plus a plain system signature factory. Each Get method returns a new
 * instance on every call and passes its arguments straight to the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    internal class OpcUaConsumerFunctionalSignatureFactory : AbstractFactory, IOpcUaConsumerFunctionalSignatureFactory
    {
        public OpcUaConsumerFunctionalSignatureFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Left empty because every product is created directly with new rather than resolved from
        /// the service container.
        /// </summary>
        protected override void RegisterServices()
        {
        }

        public IOpcUaConsumerFunctionalSignatureBlFactory GetPlainOpcUaConsumerFunctionalSignatureBlFactory(IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver)
        {
            return new OpcUaConsumerPlainFunctionalSignatureBlFactory(signatureFactory, dataMemberResolver);
        }

        /// <summary>
        /// The coded variant also takes the coded tree, which its consumer data accessors read
        /// from.
        /// </summary>
        public IOpcUaConsumerFunctionalSignatureBlFactory GetCodedOpcUaConsumerFunctionalSignatureBlFactory(ICodedTree codedTree, IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver)
        {
            return new OpcUaConsumerCodedFunctionalSignatureBlFactory(codedTree, signatureFactory, dataMemberResolver);
        }

        public IOpcUaConsumerPlainSystemSignatureFactory GetPlainOpcUaConsumerSystemSignatureFactory()
        {
            return new OpcUaConsumerPlainSystemSignatureFactory();
        }
    }
}
