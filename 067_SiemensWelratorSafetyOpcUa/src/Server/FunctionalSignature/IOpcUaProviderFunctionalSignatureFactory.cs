/*
 * Hands out a plain system signature factory and two variants of the functional signature Bl
 * factory. The plain variant needs only an IFSignatureFactory. The coded variant also needs an
 * ICodedTree and an IDataMemberResolver.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal interface IOpcUaProviderFunctionalSignatureFactory
  {
    IOpcUaProviderPlainSystemSignatureFactory GetPlainOpcUaProviderSystemSignatureFactory();

    IOpcUaProviderFunctionalSignatureBlFactory
      GetPlainOpcUaProviderFunctionalSignatureBlFactory(
        IFSignatureFactory signatureFactory);

    IOpcUaProviderFunctionalSignatureBlFactory
      GetCodedOpcUaProviderFunctionalSignatureBlFactory(
        ICodedTree codedTree, IFSignatureFactory signatureFactory,
        IDataMemberResolver dataMemberResolver);
  }
}
