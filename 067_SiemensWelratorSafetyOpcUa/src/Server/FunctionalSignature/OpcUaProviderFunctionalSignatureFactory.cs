using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    /// <summary>
    /// Service-container factory that produces OPC UA provider signature objects. It offers a plain
    /// or a coded BL factory, which differ only in how provider data is read, and a plain system
    /// signature factory. Each Get method returns a new instance, and RegisterServices adds nothing
    /// to the container.
    /// </summary>
    internal class OpcUaProviderFunctionalSignatureFactory : AbstractFactory, IOpcUaProviderFunctionalSignatureFactory
    {
        public OpcUaProviderFunctionalSignatureFactory(IServiceContainer serviceContainer) : base(serviceContainer) { }

        protected override void RegisterServices() { }

        public IOpcUaProviderFunctionalSignatureBlFactory GetPlainOpcUaProviderFunctionalSignatureBlFactory(IFSignatureFactory signatureFactory)
        {
            // The plain variant needs only the signature factory; a null one is rejected by the
            // base constructor.
            return new OpcUaProviderPlainFunctionalSignatureBlFactory(signatureFactory);
        }

        public IOpcUaProviderFunctionalSignatureBlFactory GetCodedOpcUaProviderFunctionalSignatureBlFactory(ICodedTree codedTree, IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver)
        {
            // Tree and resolver are passed straight through; the constructor throws on a null
            // resolver or a null signature factory, while a null tree is accepted.
            return new OpcUaProviderCodedFunctionalSignatureBlFactory(codedTree, signatureFactory, dataMemberResolver);
        }

        public IOpcUaProviderPlainSystemSignatureFactory GetPlainOpcUaProviderSystemSignatureFactory()
        {
            return new OpcUaProviderPlainSystemSignatureFactory();
        }
    }
}
