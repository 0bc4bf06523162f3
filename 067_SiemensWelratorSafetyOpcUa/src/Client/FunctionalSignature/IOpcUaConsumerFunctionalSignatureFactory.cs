/*
 * Top-level entry for consumer functional signature factories. It supplies one plain system
 * signature factory and two ways to get a BL factory. The plain one needs a signature factory and
 * a data member resolver, and the coded one needs an ICodedTree on top of those two.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal interface IOpcUaConsumerFunctionalSignatureFactory
    {
        IOpcUaConsumerPlainSystemSignatureFactory GetPlainOpcUaConsumerSystemSignatureFactory();
        IOpcUaConsumerFunctionalSignatureBlFactory GetPlainOpcUaConsumerFunctionalSignatureBlFactory(IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver);
        IOpcUaConsumerFunctionalSignatureBlFactory GetCodedOpcUaConsumerFunctionalSignatureBlFactory(ICodedTree codedTree, IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver);
    }
}
